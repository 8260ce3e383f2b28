/*
 * Static helpers that turn raw bytes, relative picture paths and picked media files into image
 * sources or byte arrays, returning null when the input is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharedLibrary;
using XLabs.Platform.Services.Media;
using Xamarin.Forms;

namespace Mobile.Helpers
{
	public class Converter
	{
		public static ImageSource ConvertByteArrayToImageSource (byte[] imgByte)
		{
			if (imgByte != null) {
				// The factory opens a fresh stream over the same bytes each time it is called.
				return ImageSource.FromStream (() => new MemoryStream (imgByte));
			}
			return null;
		}

		public static ImageSource ConvertUriToImageSource (string path)
		{
			if (path != null && path != "") {
				return ImageSource.FromUri (new Uri (Paths.PicturePath + path));
			}
			return null;
		}

		public static byte[] ConvertMediaFileToByteArray (MediaFile mf)
		{
			// Convert MediaFile to stream
			if (mf != null) {
				using (MemoryStream ms = new MemoryStream ()) {
					mf.Source.CopyTo (ms);

					return ms.ToArray ();
				}
			}
			return null;
		}
	}
}

/*
 * Binding converter that turns a favorite flag into a filled or outline star image and, converting
 * back, treats a file image source naming the filled star as true.
 */
using System;
using System.Text;
using Xamarin.Forms;

namespace Mobile.Helpers
{
	public class BoolToFavoriteIcon : IValueConverter
	{
		object IValueConverter.Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try {
				if (value != null) {
					if ((bool)value) {
						return ImageSource.FromFile (Icons.FilledStar);
					} else
						return ImageSource.FromFile (Icons.OutlineStar);
				}
			} catch (Exception e) {
				throw e;
			}
			// A null value yields an image source with an empty file name.
			return ImageSource.FromFile ("");
		}

		object IValueConverter.ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try {
				if (value != null && ((FileImageSource)value).File == Icons.FilledStar) {
					return true;
				}
			} catch (Exception e) {

				throw e;
			}
			return false;
		}
	}
}

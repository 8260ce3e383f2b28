/*
 * Static layout and timing values shared by pages: padding, list image size, text opacities, a
 * shadow height and a refresh threshold in days.
 */
using Xamarin.Forms;

namespace Mobile.Helpers
{
	public class AppSettings
	{
		/* size is in days 
		 * use fractional part for less*/
		public static readonly double MinBeforeExpireToRefresh = 1;

		/// <summary>
		/// OnPlatform takes the iOS, Android and Windows Phone values in that order, and all three
		/// are 3 here.
		/// </summary>
		public static readonly int ShadowHeight = Device.OnPlatform<int>(3, 3, 3);

		public static readonly int PaddingSize = 16;

		public static readonly int StandardListImageSize = 75;
		public static readonly int iOSTopPadding = 20;
		public static readonly double PrimaryOpacity = 0.87;
		public static readonly double SecondaryOpacity = 0.54;
	}
}

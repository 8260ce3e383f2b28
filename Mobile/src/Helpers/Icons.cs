/*
 * Image file names for icons. Fixed resource names are static fields. Per-platform names come from
 * methods that call Device.OnPlatform with iOS, Android and Windows Phone values in that order, so
 * iOS gets the 48pt file, Android the 48dp file and Windows Phone an empty string. Paid-program
 * and miscellaneous names are const strings.
 */
using Xamarin.Forms;

namespace Mobile.Helpers
{
	public class Icons
	{
		#region resource images
		public static readonly string EldedexIcon = "eldedexLogo.png";
		public static readonly string LoginUser = "userIcon.png";
		public static readonly string LoginPass = "passIcon.png";
		public static readonly string LoginLogo = "eldedexLogoFull.png";
		public static readonly string MenuHamburger = "ic_menu_white_24dp.png";
		public static readonly string NotFavorited = "ic_favorite_border_black_48dp.png";
		public static readonly string Favorited = "ic_favorite_black_48dp.png";
		public static readonly string LocalResaurants = "ic_restaurant_menu_black_48dp.png";
		public static readonly string Directions = "ic_directions_black_48dp.png";
		public static readonly string Schedule = "ic_schedule_black_48dp.png";
		public static readonly string Share = "ic_share_white_24dp.png";
		public static readonly string FilledStar = "strFilled.png";
		public static readonly string OutlineStar = "strBorder.png";
		public static readonly string Photo = "ic_photo_camera_white_24dp.png";
		#endregion
		#region based on platform
		/// <summary>
		/// These are methods rather than fields, so the platform choice is evaluated on every call.
		/// </summary>
		public static string BlackThumbUp()
		{
			return Device.OnPlatform<string>("ic_thumb_up_48pt.png", "ic_thumb_up_black_48dp.png","");
		}
		public static string WhiteThumbUp()
		{
			return Device.OnPlatform<string>("ic_thumb_up_white_48pt.png", "ic_thumb_up_white_48dp.png","");
		}
		public static string MenuLogout()
		{
			return Device.OnPlatform<string>("ic_exit_to_app_white_48pt.png", "ic_exit_to_app_white_48dp.png","");
		}
		public static string MenuPassword()
		{
			return Device.OnPlatform<string>("ic_lock_open_white_48pt.png","ic_lock_open_white_48dp.png","");
		}
		public static string MenuEvents()
		{
			return Device.OnPlatform<string>("ic_event_white_48pt.png","ic_event_white_48dp.png","");
		}
		public static string MenuAudience()
		{
			return Device.OnPlatform<string>("ic_stars_white_48pt.png","ic_stars_white_48dp.png","");
		}
		public static string News()
		{
			return Device.OnPlatform<string>("ic_web_white_48pt.png","ic_web_white_48dp.png","");
		}
		#endregion
		#region paid program
		/// <summary>
		/// These three names have no file extension, unlike the rest; as const values they are
		/// copied into calling code at compile time.
		/// </summary>
		public const string Poll = "ic_poll_black_48dp";
		public const string ViewProgram = "ic_library_books_black_48dp";
		public const string AddProgram = "ic_library_add_black_48dp";
		/// <summary>
		/// These names include the .png extension.
		/// </summary>
		public const string acListImg = "acListImg.png";
		public const string acTabImg = "acTabImg.png";
		public const string pgLogo = "smLogo.png";
		#endregion
		#region MISC
		/// <summary>
		/// Cloud-off icon; like the other names in this class, it is only a file name, not a loaded
		/// image.
		/// </summary>
		public const string CloudOff = "ic_cloud_off_black_24dp.png";
		#endregion
	}
}

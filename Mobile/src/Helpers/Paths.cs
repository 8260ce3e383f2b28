/*
 * Builds the server addresses the app uses by string concatenation on two roots: the API base,
 * taken from the SITE_URL environment variable when set, and a separate document retrieval host.
 * Static fields initialize in textual order, so each derived field has to stay below the fields it
 * concatenates. Methods build the addresses that need ids or paging values.
 */
using Xamarin.Forms;

namespace Mobile.Helpers
{
	public class Paths
	{
		//Paths
		public static readonly string SiteURL = System.Environment.GetEnvironmentVariable ("SITE_URL") ?? "https://api.talentcomp.example/";
		public static readonly string RetreivalPath = "http://www.talentcomp.example/";

		//Account
		public static readonly string Login = SiteURL + "token";
		public static readonly string Logout = SiteURL + "api/Account/Logout";
		public static readonly string Competitions = SiteURL + "api/Competitions/";
		public static readonly string FavoriteCompetitions = Competitions + "UpdateFavorite";

		public static readonly string PushSubscription = SiteURL + "api/Devices";

		public static readonly string Judges = SiteURL + "api/Judges/Search";

		public static string PaidEntryForms (int id)
		{
			// Example: id 12 gives Competitions plus "12/PaidEntryForms", and FavoriteRoutines(12)
			// appends "/UpdateFavorite" to that.
			return Paths.Competitions + id + "/PaidEntryForms";
		}

		public static string FavoriteRoutines (int id)
		{
			return Paths.PaidEntryForms (id) + "/UpdateFavorite";
		}

		public static readonly string Registration = SiteURL + "api/Account/Register";
		public static readonly string UpdatePass = SiteURL + "api/Account/UpdatePassword";
		public static readonly string ForgotPass = SiteURL + "api/Account/ResetPassword";

		public static readonly string AudienceRatings = SiteURL + "api/AudienceRatings";
		public static readonly string AudienceLikes = SiteURL + "api/AudienceLikes";

		public static readonly string UploadPicture = SiteURL + "api/ImageGallery/Upload";

		/// <summary>
		/// These hang off RetreivalPath, not SiteURL, so overriding SITE_URL does not move document
		/// or picture locations.
		/// </summary>
		public static readonly string DocumentsPath = Paths.RetreivalPath + "EldedexDocuments/";
		public static readonly string JudgeMediaPath = Paths.DocumentsPath + "JudgeMediaFiles/";
		public static readonly string PicturePath = Paths.DocumentsPath + "Pictures/";
		public static readonly string NewsImagesPath = Paths.DocumentsPath + "NewsMediaFiles/";
		public static readonly string CompetitionDocuments = Paths.DocumentsPath + "CompetitionDocuments/";


		//News
		public static string News (int skip, int take)
		{
			// skip and take are appended unchecked, so News(20, 10) ends with
			// "api/News?skip=20&take=10".
			return SiteURL + "api/News?skip=" + skip + "&take=" + take;
		}

		public static string Images (int compID, int skip, int take)
		{
			return SiteURL + "api/ImageGallery/" + compID + "/" + skip + "/" + take;
		}

		public static readonly string InAppPurchases = SiteURL + "api/InAppPurchases";

		public static readonly string EldedexFacebook = "https://www.facebook.com/Talent-Competition-Page-000000000000000/";
		public static readonly string EldedexTwitter = "https://twitter.com/talentcompdance";
		public static readonly string EldedexInstagram = "https://instagram.com/talentcompcomp/";
	}
}

/*
 * Gallery photo model with computed display strings. Image and thumbnail locations sit under the
 * picture folder, in a subfolder named for the competition. It also gives a short relative age, a
 * local timestamp and Unix seconds, all derived from DatePosted.
 */
using System;

using SQLite;
using SharedLibrary.ImageGallery;
using System.IO;

namespace Mobile.Models
{
	public  class GalleryImage: ICompetitionMobileImage
	{
		#region Properties
		public int ImageID { get; set; }
		public int MobileUserID { get; set; }
		public string UserName { get; set; }
		public int CompetitionID { get; set; }
		public string ImagePath { get; set; }
		public DateTime DatePosted { get; set; }
		public bool Flagged { get; set; }
		public bool Active { get; set; }
		public string ThumbnailPath { get; set; }
		public string Caption { get; set; }
		public string ThumbnailURL
		{
			get
			{
				// For example, competition 7 and thumbnail "a.jpg" give PicturePath/7/a.jpg using
				// the platform separator. A blank ThumbnailPath gives an empty string instead.
				if (!string.IsNullOrWhiteSpace (ThumbnailPath))
					return Path.Combine(Path.Combine(Helpers.Paths.PicturePath, CompetitionID.ToString()), ThumbnailPath);
				else
					return "";
			}
		}
		public string ImageURL
		{
			get
			{
				if (!string.IsNullOrWhiteSpace (ImagePath))
					return Path.Combine(Path.Combine(Helpers.Paths.PicturePath, CompetitionID.ToString()), ImagePath);
				else
					return "";
			}
		}
		public string TimeSincePost
		{
			get
			{
				string output = "";
				// DatePosted is subtracted from UtcNow, so it is read as a UTC time. A future
				// DatePosted gives a negative span and shows "now".
				var diff = DateTime.UtcNow - DatePosted;
				// Each branch picks the largest unit under its limit. For example, 90 minutes
				// gives "1h", 45 days gives "1m" (45/30 truncated) and 400 days gives "1y".
				// Minutes and months both use the "m" suffix.
				if (diff.TotalMinutes < 1)
					output = "now";
				else if (diff.TotalMinutes < 60)
					output = diff.Minutes.ToString () + "m";
				else if (diff.TotalHours < 24)
					output = diff.Hours.ToString () + "h";
				else if (diff.TotalDays < 30)
					output = diff.Days.ToString () + "d";
				else if (diff.TotalDays < 365)
					output = ((int)(diff.TotalDays/30)).ToString () + "m";
				else
					output = ((int)(diff.TotalDays / 365)).ToString () + "y";

				return output;
			}
		}
		public string Timestamp
		{
			get
			{
				DateTime stamp = DatePosted;
				// ToLocalTime treats a DateTime of Unspecified kind as UTC when converting.
				stamp = stamp.ToLocalTime ();
				return stamp.ToString ("MM/dd/yy h:mmtt");
			}
		}
		public string Epoch
		{
			get
			{
				// Whole seconds since the Unix epoch; the int cast drops any fraction.
				return ((int)(DatePosted - new DateTime(1970,1,1)).TotalSeconds).ToString();
			}
		}
		#endregion
	}
}

/*
 * Gallery entry built from a MediaFile taken on the device rather than from server paths. It holds
 * that file, an ImageSource for display and the picture orientation. The time strings follow the
 * same rules as GalleryImage, and Rotation maps the orientation to a fixed angle in degrees.
 */
using System;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using Xamarin.Forms;
using SharedLibrary.ImageGallery;

namespace Mobile.Models
{
    public class LocalGalleryImage
    {
        public string UserName { get; set; }
        public int CompetitionID { get; set; }
        public string Caption { get; set; }
        public MediaFile Image { get; set; }
        public ImageSource Source { get; set; }
        public PicOrientation Orientation { get; set; }
        public DateTime DatePosted { get; set; }
        public string TimeSincePost
        {
            get
            {
                string output = "";
                // DatePosted is read as UTC; a time in the future gives a negative span and
                // therefore "now".
                var diff = DateTime.UtcNow - DatePosted;
                // Limits are under 1 minute for "now", then under 60 minutes, 24 hours, 30 days
                // and 365 days. For example, 3 days and 5 hours gives "3d", and 70 days gives
                // "2m".
                if (diff.TotalMinutes < 1)
                    output = "now";
                else if (diff.TotalMinutes < 60)
                    output = diff.Minutes.ToString() + "m";
                else if (diff.TotalHours < 24)
                    output = diff.Hours.ToString() + "h";
                else if (diff.TotalDays < 30)
                    output = diff.Days.ToString() + "d";
                else if (diff.TotalDays < 365)
                    output = ((int)(diff.TotalDays / 30)).ToString() + "m";
                else
                    output = ((int)(diff.TotalDays / 365)).ToString() + "y";

                return output;
            }
        }
        public string Timestamp
        {
            get
            {
                DateTime stamp = DatePosted;
                // An Unspecified-kind value is treated as UTC before it is converted to local
                // time.
                stamp = stamp.ToLocalTime();
                return stamp.ToString("MM/dd/yy h:mmtt");
            }
        }
        public string Epoch
        {
            get
            {
                // Whole seconds since the Unix epoch, truncated by the int cast.
                return ((int)(DatePosted - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            }
        }
        public int Rotation
        {
            get
            {
                // Portrait maps to 90, FlippedPortrait to -90 and FlippedLandscape to 180. Any
                // other orientation maps to 0.
                if (Orientation == PicOrientation.Portrait)
                    return 90;
                else if (Orientation == PicOrientation.FlippedPortrait)
                    return -90;
                else if (Orientation == PicOrientation.FlippedLandscape)
                    return 180;
                else
                    return 0;
            }
        }
    }
}

/*
 * Upload request carrying raw image bytes with the user, competition, orientation and caption.
 */
using System;

namespace SharedLibrary.ImageGallery
{
    public class PicUpload
    {
        public int MobileUserID { get; set; }
        public int CompetitionID { get; set; }
        public Byte[] ImageBytes { get; set; }
        public PicOrientation orientation { get; set; }
        public string Caption { get; set; }
    }
}

/*
 * Describes an image a mobile user posted for a competition, with full and thumbnail paths, a
 * caption, the posting date, and flagged and active states.
 */
using System;

namespace SharedLibrary.ImageGallery
{
    public interface ICompetitionMobileImage
    {
        int ImageID { get; set; }
        int MobileUserID { get; set; }
        int CompetitionID { get; set; }
        string ImagePath { get; set; }
        DateTime DatePosted { get; set; }
        bool Flagged { get; set; }
        bool Active { get; set; }
        string ThumbnailPath { get; set; }
        string Caption { get; set; }
    }
}

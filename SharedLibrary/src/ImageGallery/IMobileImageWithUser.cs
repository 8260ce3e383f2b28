/*
 * Adds the posting user's name to a competition image record.
 */
namespace SharedLibrary.ImageGallery
{
    public interface IMobileImageWithUser : ICompetitionMobileImage
    {
        string UserName { get; set; }
    }
}

/*
 * A mobile user's rating of a paid entry form within one competition.
 */
namespace SharedLibrary.AudienceChoice
{
    public interface IAudienceRating
    {
        int PaidFormID { get; set; }
        int MobileUserID { get; set; }
        int CompetitionID { get; set; }
        /// <summary>
        /// The byte type limits a rating to 0 through 255.
        /// </summary>
        byte Rating { get; set; }
    }
}

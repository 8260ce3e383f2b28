/*
 * Request data to set or clear a user's favorite mark on a competition.
 */
namespace SharedLibrary.Competitions
{
    public class UpdateFavoriteParams
    {
        public int MobileUserID { get; set; }
        public int CompetitionID { get; set; }
        public bool IsFavorite { get; set; }
    }
}

/*
 * Request data to set or clear a user's favorite mark on a paid entry form.
 */
namespace SharedLibrary.EntryForms
{
    public class UpdateFavoriteParams
    {
        public int MobileUserID { get; set; }
        public int PaidEntryFormID { get; set; }
        public bool IsFavorite { get; set; }
    }
}

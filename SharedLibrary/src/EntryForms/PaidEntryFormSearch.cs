/*
 * Carries a mobile user's ID and free-text search terms for paid entry forms.
 */
namespace SharedLibrary.EntryForms
{
    public class PaidEntryFormSearch
    {
        public int MobileUserID { get; set; } 
        public string Terms { get; set; } 
    }
}

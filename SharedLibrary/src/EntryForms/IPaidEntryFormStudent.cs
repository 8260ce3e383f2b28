/*
 * Join record linking one student to one paid entry form; both links are nullable.
 */
namespace SharedLibrary.EntryForms
{
    public interface IPaidEntryFormStudent
    {
        int PaidFormStudentID { get; set; }
        int? PaidFormID { get; set; }
        int? StudentID { get; set; }
    }
}

/*
 * Defines the fields of a student record: name and contact details, date of birth, the owning
 * studio's id, creator and modifier ids with their dates, and an active flag.
 */
using System;

namespace SharedLibrary.Students
{
    public interface IStudent
    {
        int StudentID { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Phone1 { get; set; }
        string Phone2 { get; set; }
        string Fax { get; set; }
        string Email { get; set; }
        DateTime DOB { get; set; }
        int StudioID { get; set; }
        int CreatedBy { get; set; }
        int ModifiedBy { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }
        bool Active { get; set; }
    }
}

/*
 * Student record implementing IStudent with contact details, date of birth, studio link, audit
 * fields and an active flag. Routine reads FirstName and LastName to build its comma-separated
 * student text.
 */
using System;
using SharedLibrary.Students;

namespace Mobile.Models

{
    public class Student : IStudent
	{
		#region Properties
		public int StudentID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Phone1 { get; set; }
		public string Phone2 { get; set; }
		public string Fax { get; set; }
		public string Email { get; set; }
		/// <summary>
		/// DOB is not nullable, so an unset value is DateTime.MinValue.
		/// </summary>
		public DateTime DOB { get; set; }
		public int StudioID { get; set; }
		public int CreatedBy { get; set; }
		public int ModifiedBy { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime ModifiedDate { get; set; }
		public bool Active { get; set; }
		#endregion
	}
}

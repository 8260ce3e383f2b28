/*
 * Judge profile model. FullName joins first and last names with a space, and FullImgPath prefixes
 * ImagePath with the judge media path.
 */
using System;

using Mobile.Helpers;
using SQLite;
using SharedLibrary.Judges;

namespace Mobile.Models
{
	public class Judge : IJudge
	{
		#region properties
		public int JudgeID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Description { get; set; }
		public string ImagePath { get; set; }
		public DateTime DateCreated { get; set; }
		public int? CreatedBy { get; set; }
		public DateTime? DateModified { get; set; }
		public int? ModifiedBy { get; set; }
		public bool Active { get; set; }

		/// <summary>
		/// A null name part concatenates as empty, so a missing LastName leaves a trailing space.
		/// </summary>
		public string FullName { get { return FirstName + " " + LastName; } }

		public string FullImgPath { get { return Paths.JudgeMediaPath + ImagePath; } }
		#endregion
	}
}

/*
 * Display model for a routine: a PaidEntryForm with its students, plus lookup names, rating, like
 * and favourite flags. It implements IPaidEntryFormWithStudents by casting to the concrete
 * PaidEntryForm and List<Student>. It raises ItemTapped whenever Tapped is assigned.
 */
using System;
using System.Collections.Generic;
using XLabs;

using SharedLibrary.EntryForms;
using SharedLibrary.Students;

namespace Mobile.Models
{
    public class Routine : IPaidEntryFormWithStudents
    {
		#region Properties
		public string Division { get; set; }
		public int? AgeFrom { get; set; }
		public int? AgeTo { get; set; }
		public string AgeRange
        {
            get
            {
                // Both bounds are needed; for example, 9 and 12 give "Ages: 9 - 12", and if either
                // is missing the result is empty.
                if (AgeFrom.HasValue && AgeTo.HasValue)
                    return "Ages: " + AgeFrom.ToString () + " - " + AgeTo.ToString ();
                else
                    return "";
            }
        }
		public string StyleCategory { get; set; }
		public string Level { get; set; }
		public PaidEntryForm paidEntryForm { get; set; }
		public List<Student> students { get; set; }
		public bool IsFavorite { get; set; }
		public byte Rating { get; set; }
		public double WeightedAverage { get; set; }
		public bool IsLiked { get; set; }

		public string StudentCSV
		{
			get
			{
				// students must not be null. For example, two students give "Students: A B, C D".
				if (students.Count > 0)
				{
					string output = "Students: ";
					foreach (Student student in students)
					{
						output += student.FirstName + " " + student.LastName + ", ";
					}
					// Drops the ", " appended after the last student.
					output = output.Remove (output.Length-2);
					return output;
				}
				else
					return "";
			}
		}

		private bool tapped;
		public bool Tapped
		{
			get{ return tapped;}
			// ItemTapped fires on every assignment, even when the value does not change.
			set
			{
				tapped = value;
				if (ItemTapped != null)
					ItemTapped (this, new EventArgs());
			}
		}
		#endregion
		#region methods
		#region Events
		public delegate void Handler (object sender, EventArgs e);
		public event Handler ItemTapped;
		#endregion
		public string Time
		{
			get{
				// "ddd h:mmtt" gives the abbreviated weekday, the hour without a leading zero, the
				// minutes and an AM/PM designator, such as "Sat 2:05PM" in an English culture.
				if (StartTime.HasValue)
					return StartTime.Value.ToString ("ddd h:mmtt");
				else
					return "";
			}
		}
        #endregion
        #region IPaidEntryFormWithSTudents
         IPaidEntryForm IPaidEntryFormWithStudents.PaidEntryForm
        {
            get
            {
                return paidEntryForm;
            }
            set
            {
                // Only a Mobile.Models.PaidEntryForm or null can be assigned; other
                // implementations throw InvalidCastException.
                paidEntryForm = (PaidEntryForm)value;
            }
        }

        IEnumerable<IStudent> IPaidEntryFormWithStudents.Students
        {
            get
            {
                return students;
            }
            set
            {
                // Any sequence that is not a List<Student> throws InvalidCastException.
                students = (List<Student>)value;
            }
        }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        #endregion
    }
 
}

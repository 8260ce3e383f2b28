/*
 * Paid entry form record implementing IPaidEntryForm. It links a routine to form, batch,
 * competition, division, style, age range and level IDs, and carries amounts and music details.
 * Most IDs and amounts are nullable, so unset values stay null rather than zero.
 */
using System;
using SQLite;
using SharedLibrary.EntryForms;


namespace Mobile.Models
{
	public class PaidEntryForm : IPaidEntryForm
	{
		public int PaidFormID { get; set; }
		public int? FormID { get; set; }
		public int? RoutineID { get; set; }
		public int? BatchID { get; set; }
		public int? CompetitionID { get; set; }
		public decimal? TotalAmount { get; set; }
		public decimal? PaidAmount { get; set; }
		public DateTime? DateCreated { get; set; }
		public int? DivisionID { get; set; }
		public int? StyleCategoryID { get; set; }
		public int? AgeRangeID { get; set; }
		public string MusicName { get; set; }
		public string FileName { get; set; }
		public string RoutineName { get; set; }
		public decimal? RoutineLength { get; set; }
		/// <summary>
		/// Stored as a string here, unlike Competition's int? ContestantNumber.
		/// </summary>
		public string ContestantNumber { get; set; }
		public bool Novice { get; set; }
		public bool ForceRebate { get; set; }
		public int? LevelID { get; set; }		
	}
}

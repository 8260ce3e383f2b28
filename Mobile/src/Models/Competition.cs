/*
 * Competition record stored in SQLite under CompetitionID. It holds dates and times, a venue link,
 * payment and rebate settings, document file names and a local favourite flag. DateRange joins
 * start and end dates in MM/dd/yy form with " - ".
 */
using System;
using SQLite;
using SharedLibrary.Competitions;

namespace Mobile.Models
{
    public class Competition : ICompetition {

		#region Properties
		/// <summary>
		/// No AutoIncrement, so the caller supplies the ID, and a plain insert with an existing ID
		/// breaks the key constraint.
		/// </summary>
		[PrimaryKey]
		public int CompetitionID { get; set; }
		public string CompetitionName { get; set; }
		public int CompetitionStatusID { get; set; }
		public bool NoManuallyPayment { get; set; }
		public int CompetitionType { get; set; }
        public string City { get; set; }
        public string State { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
        /// <summary>
        /// The "/" in a custom format string becomes the current culture's date separator.
        /// </summary>
        public string DateRange { get { return StartDate.ToString ("MM/dd/yy") + " - " + EndDate.ToString("MM/dd/yy"); } }
		public int VenueID { get; set; }
		public int NoManuallyPaymentOption { get; set; }
		public decimal Rebate { get; set; }
		public int RebateDay { get; set; }
		public bool Active { get; set; }
		public int CreatedBy { get; set; }
		public int ModifiedBy { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime ModifiedDate { get; set; }
		public int Capacity { get; set; }
		public int? ContestantNumber { get; set; }
		/// <summary>
		/// CompetitionDetails treats a null, empty or whitespace file name here, or in
		/// ContestWinnersFile and ProgramFile, as the document being absent.
		/// </summary>
		public string ScheduleFileName { get; set; }
		public bool ShowOnWebsite { get; set; }
		public string InformationFileName { get; set; }
		public DateTime? LockDate { get; set; }
		public int CountryID { get; set; }
		public DateTime? StartTime { get; set; }
		public DateTime? EndTime { get; set; }
		public DateTime? DoorOpentime { get; set; }
		public string ContentHeader { get; set; }
        public bool IsFavorite { get; set; }
        public string TimeZone { get; set; }
        public string ContestWinnersFile { get; set; }
        public string ProgramFile { get; set; }
		#endregion
    }
}

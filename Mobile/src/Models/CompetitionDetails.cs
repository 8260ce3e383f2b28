/*
 * Joins a Competition with its Venue for display and exposes both through ICompetitionWithVenue.
 * The interface setters cast to the concrete Competition and Venue types. The derived properties
 * build the program button caption, a competition type label, a date range, a multi-line address
 * and a plus-joined address for map queries. Every derived property dereferences competition or
 * venue, so both must be set before any of them is read.
 */
using System;
using Mobile.Helpers;

using SharedLibrary.Venues;
using SharedLibrary.Competitions;
using SharedLibrary.Enums;

namespace Mobile.Models
{
	public class CompetitionDetails : ICompetitionWithVenue
    {
        public Competition competition { get; set; }
        public Venue venue { get; set; }
        #region Support Methods
        /// <summary>
        /// This is the backing flag for both purchase properties.
        /// </summary>
        private bool purchasedProgram { get; set; }
        public string ProgramSKU { get; set; }
        /// <summary>
        /// The setter goes through NotPurchasedProgram's setter, which stores !(!value), so the
        /// backing flag ends up equal to value.
        /// </summary>
        public bool PurchasedProgram { get { return purchasedProgram; } set { NotPurchasedProgram = !value; } }
        public bool NotPurchasedProgram
        {
            get
            {
                // This is true only when a program file exists and it has not been bought. A file
                // with no purchase gives true, a purchased program gives false, and an empty
                // ProgramFile gives false either way.
                return (!string.IsNullOrWhiteSpace(competition.ProgramFile) && !purchasedProgram);
            }
            set
            {
                purchasedProgram = !value;
            }
        }
        public string ProgramButton
        {
            get
            {
                // The caption depends only on the purchase flag, not on whether a program file
                // exists.
                if (PurchasedProgram)
                    return "View Program";
                else
                    return "Purchase Program";
            }
        }
        public bool ScheduleExists { get { return !string.IsNullOrWhiteSpace(competition.ScheduleFileName) ; } }
        public bool ResultsExists { get { return !string.IsNullOrWhiteSpace(competition.ContestWinnersFile); } }

        #endregion
        #region ICompetitionWithVenue
        ICompetition ICompetitionWithVenue.Competition
        {
            get
            {
                return competition;
            }
            set
            {
                // This explicit cast throws InvalidCastException for any other ICompetition
                // implementation; null passes through as null.
                competition = (Competition)value;
            }
        }

        IVenue ICompetitionWithVenue.Venue
        {
            get
            {
                return venue;
            }
            set
            {
                // Same cast rule as Competition: only a Mobile.Models.Venue or null is accepted.
                venue = (Venue)value;
            }
        }
        #endregion
        public string CityStateZip
        {
            get
            {
                // Format is "City State, Zip"; null parts become empty strings.
                return venue.City + " " + venue.State + ", " + venue.Zip;
            }
        }
        public string CompetitionType
        {
            get
            {
                // Compares the stored int against the shared enum; any value other than Regional
                // or National gives an empty string.
                if (competition.CompetitionType == (int)Enums.CompetitionType.Regional)
                    return "Regional";
				else if(competition.CompetitionType == (int)Enums.CompetitionType.National)
                    return "National";
                else
                    return "";
            }
        }
        public string DateRange
        {
            get
            {
                return competition.StartDate.ToString ("MM/dd/yy") + " - " + competition.EndDate.ToString("MM/dd/yy");
            }
        }
        public string AddressFull
        {
            get
            {
                // Address2 appears on its own line only when it is non-blank; otherwise there are
                // two lines, Address1 and CityStateZip.
                if (!string.IsNullOrWhiteSpace(venue.Address2))
                    return venue.Address1 + "\n" + venue.Address2 + "\n" + CityStateZip;
                else
                    return venue.Address1 + "\n" + CityStateZip;
            }
        }
        public string GooleMapsAddress
        {
            get
            {
                // Spaces become '+' and parts are joined with commas, so a part "A B" becomes
                // "A+B". Only spaces are replaced, so other characters stay as they are.
                if (!string.IsNullOrWhiteSpace(venue.Address2))
                    return venue.Address1.Replace(' ', '+') + "," + venue.Address2.Replace(' ', '+') + "," + CityStateZip.Replace(' ', '+');
                else
                    return venue.Address1.Replace(' ', '+') + "," + CityStateZip.Replace(' ', '+');
            }
        }
    }
}

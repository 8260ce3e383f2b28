/*
 * Describes a competition event: its name, status and type, its city, state, country and venue,
 * and its dates, times and time zone. It also holds payment and rebate settings, capacity, and the
 * names of published schedule, information, winners and program files. Audit fields, website
 * visibility, an active flag and a favorite flag complete it. All members are get/set properties
 * with no behavior.
 */
using System;

namespace SharedLibrary.Competitions
{
    public interface ICompetition
    {
        int CompetitionID { get; set; }
        string CompetitionName { get; set; }
        /// <summary>
        /// Held as a plain int rather than an enum type, so any integer can be assigned.
        /// </summary>
        int CompetitionStatusID { get; set; }

        bool NoManuallyPayment { get; set; }

        int CompetitionType { get; set; }
        string City { get; set; }
        string State { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        int VenueID { get; set; }

        int NoManuallyPaymentOption { get; set; }
        decimal Rebate { get; set; }
        int RebateDay { get; set; }

        bool Active { get; set; }
        int CreatedBy { get; set; }
        int ModifiedBy { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }
        int Capacity { get; set; }
        /// <summary>
        /// Nullable, so a competition can carry no contestant number.
        /// </summary>
        int? ContestantNumber { get; set; }
        string ScheduleFileName { get; set; }
        bool ShowOnWebsite { get; set; }

        string InformationFileName { get; set; }
        /// <summary>
        /// Null when no lock date is stored.
        /// </summary>
        DateTime? LockDate { get; set; }
        int CountryID { get; set; }

        /// <summary>
        /// These nullable times sit beside StartDate and EndDate, which cannot be null.
        /// </summary>
        DateTime? StartTime { get; set; }
        DateTime? EndTime { get; set; }
        DateTime? DoorOpentime { get; set; }
        string ContentHeader { get; set; }

        bool IsFavorite { get; set; }

        string TimeZone { get; set; }

        string ContestWinnersFile { get; set; }

        string ProgramFile { get; set; }
    }
}

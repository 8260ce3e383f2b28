/*
 * Describes a paid entry form for a routine in a competition. It holds the form's division, style
 * category, age range and level, its total and paid amounts, and its music and file names. It also
 * carries the routine name and length, a contestant number, and the novice and forced-rebate
 * flags.
 */
using System;

namespace SharedLibrary.EntryForms
{
    public interface IPaidEntryForm
    {
        int PaidFormID { get; set; }
        int? FormID { get; set; }
        int? RoutineID { get; set; }
        int? BatchID { get; set; }
        int? CompetitionID { get; set; }
        decimal? TotalAmount { get; set; }
        decimal? PaidAmount { get; set; }
        DateTime? DateCreated { get; set; }
        int? DivisionID { get; set; }
        int? StyleCategoryID { get; set; }
        int? AgeRangeID { get; set; }
        String MusicName { get; set; }
        String FileName { get; set; }
        String RoutineName { get; set; }
        decimal? RoutineLength { get; set; }
        /// <summary>
        /// A string here, unlike the nullable int ContestantNumber on ICompetition.
        /// </summary>
        string ContestantNumber { get; set; }
        bool Novice { get; set; }
        bool ForceRebate { get; set; }
        int? LevelID { get; set; }
    }
}

/*
 * Combines a paid entry form with its students and readable division, age range, style category
 * and level values. It adds favorite, like and rating fields, a start time and a weighted average.
 */
using SharedLibrary.Students;
using System;
using System.Collections.Generic;

namespace SharedLibrary.EntryForms
{
    public interface IPaidEntryFormWithStudents
    {
        IPaidEntryForm PaidEntryForm { get; set; }
        IEnumerable<IStudent> Students { get; set; }
        string Division { get; set; }
        int? AgeFrom { get; set; }
        int? AgeTo { get; set; }
        string StyleCategory { get; set; }
        string Level { get; set; }
        bool IsFavorite { get; set; }
        DateTime? StartTime { get; set; }
        double WeightedAverage { get; set; }
        /// <summary>
        /// A byte, the same range as IAudienceRating.Rating.
        /// </summary>
        byte Rating { get; set; }
        bool IsLiked { get; set; }
    }
}

/*
 * Describes a judge with name, description and image path, audit fields for creation and
 * modification, and an active flag.
 */
using System;

namespace SharedLibrary.Judges
{
    public interface IJudge
    {
        int JudgeID { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Description { get; set; }
        string ImagePath { get; set; }

        System.DateTime DateCreated { get; set; }
        /// <summary>
        /// The creator and modification fields are nullable, but DateCreated is not.
        /// </summary>
        Nullable<int> CreatedBy { get; set; }
        Nullable<System.DateTime> DateModified { get; set; }
        Nullable<int> ModifiedBy { get; set; }
        bool Active { get; set; }
    }
}

/*
 * Groups six integer-backed enumerations in one static class: application types, OS types, list
 * item types, notification job types, competition types and competition statuses.
 */
namespace SharedLibrary.Enums
{
    public static class Enums
    {
        public enum ApplicationType
        {
            NativeConfidential = 1,
            Unconfidential = 2
        }

        /// <summary>
        /// Values start at 1, so a default 0 matches no member.
        /// </summary>
        public enum OSTypes
        {
            Android = 1,
            iOS = 2
        }

        /// <summary>
        /// The values are non-contiguous, 2 and 6, so they must stay as written and not be
        /// renumbered.
        /// </summary>
        public enum ListItemTypes
        {
            StyleCategory = 2,
            Levels = 6
        }

        public enum NotificationJobType
        {
            Competition = 1,
            Routine = 2,
            AdminScheduled = 3
        }

        public enum CompetitionType
        {
            Regional = 1,
            National = 2
        }

        public enum CompetitionStatus
        {
            Active = 1,
            Full = 2,
            Inactive = 3,
            Past = 4
        }
    }
}

/*
 * String names for the three kinds of competition document: schedule, results and program.
 */
namespace Mobile.Helpers
{
	public class CompetitionDocTypes
	{
		public static readonly string SCHEDULE = "Schedule";
		public static readonly string RESULTS = "Results";
		public static readonly string PROGRAM = "Program";
	}
}

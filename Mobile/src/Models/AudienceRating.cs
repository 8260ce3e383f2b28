/*
 * One user's rating of a paid entry form within a competition; as a byte, Rating ranges from 0 to
 * 255.
 */
using SQLite;
using XLabs;
using SharedLibrary.AudienceChoice;

namespace Mobile.Models
{
	public class AudienceRating : IAudienceRating
	{
        public int PaidFormID { get; set; }
        public int MobileUserID { get; set; }
        public int CompetitionID { get; set; }
        public byte Rating { get; set; }
	}
}

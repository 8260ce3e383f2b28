/*
 * Pairs a paid entry form with the mobile user who liked it.
 */
using SQLite;
using XLabs;
using SharedLibrary.AudienceChoice;

namespace Mobile.Models
{
	public class AudienceLike : IAudienceLike{
		public int PaidFormID { get; set; }
		public int MobileUserID { get; set;}
	}
}

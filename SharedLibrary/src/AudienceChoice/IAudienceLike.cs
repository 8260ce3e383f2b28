/*
 * Pairs a mobile user with a paid entry form they have liked.
 */
namespace SharedLibrary.AudienceChoice
{
    public interface IAudienceLike
    {
        int PaidFormID { get; set; }
        int MobileUserID { get; set; }
    }
}

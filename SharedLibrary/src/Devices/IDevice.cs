/*
 * Links a mobile user to a device token and an integer OS type.
 */
namespace SharedLibrary.Devices
{
    public interface IDevice
    {
        int DeviceID { get; set; }
        int MobileUserID { get; set; }
        string DeviceToken { get; set; }
        int OSType { get; set; }
    }
}

/*
 * Links a device token and an integer OS type to a mobile user, implementing IDevice.
 */
using SQLite;
using Mobile.Helpers;
using XLabs;
using SharedLibrary.Devices;

namespace Mobile.Models
{
    public class Device : IDevice
    {
		public int DeviceID { get; set; }
		public int MobileUserID { get; set; }
		public string DeviceToken { get; set; }
		public int OSType { get; set; }
    }
}

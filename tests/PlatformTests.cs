/*
 * Exercises three phone dependency services directly: scheduled notifications, address lookup from
 * a place file named by GEOCODER_PLACES, and network status events. Each service is fetched with
 * DependencyService.Get once SignIn or a network toggle has started the shared app.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Mobile.DependencyServices;
using Mobile.Models;
using Xamarin.Forms;
using Xunit;
using static Tests.Phone;

namespace Tests
{
    public class PlatformTests
    {
        [Fact]
        public void ReminderIsShownAtItsTimeAndTappingItRefreshesTheSignIn()
        {
            var user = SignIn();
            var factory = DependencyService.Get<INotificationFactory>();
            factory.CreateNotificationDate(new Notification { NotificationID = 41, Title = "Starts soon", Text = "Spring Fling" }, DateTime.Now.AddSeconds(1));
            factory.CreateNotificationDate(new Notification { NotificationID = 42, Title = "Called off", Text = "Grand Finale" }, DateTime.Now.AddSeconds(1));
            // Notification 42 is destroyed before it is due, so only 41 shows after the two-second
            // wait.
            factory.DestroyNotification(42);
            Assert.DoesNotContain("Starts soon", Last);

            Do("wait 2");
            Assert.Contains("-- notification 41 Starts soon: Spring Fling", Last);
            Assert.DoesNotContain("Called off", Last);

            var refreshToken = user.RefreshToken;
            Assert.DoesNotContain("Starts soon", Do("notification Starts soon"));
            // Tapping the reminder refreshes the sign-in. Wait polls until the user's refresh
            // token in the server store changes.
            Assert.NotEqual(refreshToken, Wait(() => user.RefreshToken, t => t != refreshToken));
        }

        [Fact]
        public async Task AddressGivesItsCoordinatesFromThePhonesPlaceList()
        {
            SignIn();
            var places = Path.GetTempFileName();
            // Each place line holds latitude, longitude and then the address. The lookup below
            // still matches despite a leading space and lower case, while an unlisted address
            // yields 0,0.
            File.WriteAllLines(places, new[] { "30.2672,-97.7431,12 Main St, Austin TX, 78701", "40.7128,-74.006,1 Broadway, New York NY, 10004" });
            Environment.SetEnvironmentVariable("GEOCODER_PLACES", places);
            try
            {
                var geocode = DependencyService.Get<IGeocode>();
                var found = await geocode.LatLongFromAddress(" 12 main st, Austin TX, 78701");
                Assert.Equal((30.2672, -97.7431), (found.Latitude, found.Longitude));
                var unknown = await geocode.LatLongFromAddress("9 Elm St, Dallas TX, 75201");
                Assert.Equal((0.0, 0.0), (unknown.Latitude, unknown.Longitude));
            }
            finally
            {
                // The variable is cleared so that later lookups in this process do not read the
                // temporary file.
                Environment.SetEnvironmentVariable("GEOCODER_PLACES", null);
            }
        }

        [Fact]
        public void NetworkStatusFollowsThePhoneAndReportsEachChange()
        {
            Do("network on");
            var network = DependencyService.Get<INetworkConnection>();
            var changes = 0;
            // Each reported change increments the counter. Since the network starts on, going off
            // and then on gives exactly two.
            network.SetConnectionChangedEvent(() => changes++);
            Assert.Equal(NetworkStatus.ReachableViaWiFiNetwork, network.InternetConnectionStatus());

            Do("network off");
            Assert.Equal(NetworkStatus.NotReachable, network.InternetConnectionStatus());
            Do("network on");
            Assert.Equal(2, changes);
        }
    }
}

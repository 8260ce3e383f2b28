using System;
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
            factory.DestroyNotification(42);
            Assert.DoesNotContain("Starts soon", Last);

            Do("wait 2");
            Assert.Contains("-- notification 41 Starts soon: Spring Fling", Last);
            Assert.DoesNotContain("Called off", Last);

            var refreshToken = user.RefreshToken;
            Assert.DoesNotContain("Starts soon", Do("notification Starts soon"));
            Assert.NotEqual(refreshToken, Wait(() => user.RefreshToken, t => t != refreshToken));
        }

        [Fact]
        public void NetworkStatusFollowsThePhoneAndReportsEachChange()
        {
            Do("network on");
            var network = DependencyService.Get<INetworkConnection>();
            var changes = 0;
            network.SetConnectionChangedEvent(() => changes++);
            Assert.Equal(NetworkStatus.ReachableViaWiFiNetwork, network.InternetConnectionStatus());

            Do("network off");
            Assert.Equal(NetworkStatus.NotReachable, network.InternetConnectionStatus());
            Do("network on");
            Assert.Equal(2, changes);
        }
    }
}

/*
 * Checks whether the device can reach the internet through a platform-registered
 * INetworkConnection, and supplies the shared alert text and cloud-off image shown when it cannot.
 * Callers either test IsConnected or call ConnectedOrThrow before doing network work.
 */
using Xamarin.Forms;
using Mobile.Exceptions;
using Mobile.DependencyServices;


namespace Mobile.Services
{
    public static class NetworkConnectionService
    {
        /// <summary>
        /// Resolved once from the Xamarin.Forms DependencyService, when the class is first used.
        /// </summary>
        static INetworkConnection networkConnection = DependencyService.Get<INetworkConnection>();
        public const string NO_CONNECTION = "NoConnection";
        public const string NO_CONNECTION_TITLE = "Whoops!";
        public const string CONNECTION_ALERT_TEXT = "We couldn't reach the server. Please verify your connection.";

        public static NetworkStatus GetStatus()
        {
            return networkConnection.InternetConnectionStatus();
        }

        public static bool IsConnected()
        {
            // Any status other than NotReachable counts as connected.
            return GetStatus() != NetworkStatus.NotReachable;
        }

        public static void ConnectedOrThrow()
        {
            if (!IsConnected())
            {
                // The exception carries the same message used as the alert text.
                throw new NotConnectedException(CONNECTION_ALERT_TEXT);
            }
        }

        public static Image GetNoConnectionImg()
        {
            return new Image
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("ic_cloud_off_black_24dp.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start

            };
        }
    }
}

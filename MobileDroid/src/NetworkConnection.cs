/*
 * Reports the current network type to shared code and lets it subscribe to connectivity changes.
 * Status comes from the active network info of the system ConnectivityManager. Change
 * notifications come through a NetworkReceiver registered on the Forms activity for the
 * connectivity-change broadcast, and only one receiver is kept at a time.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Mobile.DependencyServices;
using Xamarin.Forms;
using System;

[assembly: Dependency(typeof(Mobile.Droid.NetworkConnection))]

namespace Mobile.Droid
{
    public class NetworkConnection : INetworkConnection
    {
        readonly ConnectivityManager connectivityManager;
        readonly Context context;
        NetworkReceiver networkChangeReceiver;

        public NetworkConnection()
        {
            // Forms.Context is captured here and later cast to Activity, so this service has to be
            // created after Forms.Init with an activity context.
            context = Forms.Context;
            connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
        }

        NetworkStatus INetworkConnection.InternetConnectionStatus()
        {
            // With no active or connected network, the status stays NotReachable. Wifi maps to the
            // WiFi status, Mobile to carrier data, and any other type to the other-network status.
            NetworkStatus status = NetworkStatus.NotReachable;
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            if ((activeConnection != null) && activeConnection.IsConnected)
            {
                if (connectivityManager.ActiveNetworkInfo.Type == ConnectivityType.Wifi)
                    status = NetworkStatus.ReachableViaWiFiNetwork;
                else if (connectivityManager.ActiveNetworkInfo.Type == ConnectivityType.Mobile)
                    status = NetworkStatus.ReachableViaCarrierDataNetwork;
                else
                    status = NetworkStatus.ReachableViaOtherNetwork;
            }

            return status;
        }

        /// <summary>
        /// The receiver is registered on the Forms activity; a later call replaces the receiver of
        /// the one before.
        /// </summary>
        void INetworkConnection.SetConnectionChangedEvent(Action function)
        {
            // The previous receiver is unregistered before the new one is registered.
            if (networkChangeReceiver != null)
                ((Activity)context).UnregisterReceiver(networkChangeReceiver);
            networkChangeReceiver = new NetworkReceiver(function);
            IntentFilter intentFilter = new IntentFilter(ConnectivityManager.ConnectivityAction);
            ((Activity)context).RegisterReceiver(networkChangeReceiver, intentFilter);
        }
    }
}

/*
 * Receives the broadcast sent when a scheduled notification is tapped and asks the account service
 * to refresh.
 */
using Android.App;
using Android.Content;
using Android.Util;




namespace Mobile.Droid
{
    [BroadcastReceiver]
    public class RefreshReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Mobile.Services.AccountService.Instance.Refresh();
        }
    }
}

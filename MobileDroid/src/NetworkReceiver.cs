/*
 * A broadcast receiver that invokes a stored callback on every broadcast it receives, whatever the
 * intent holds.
 */
using Android.Content;
using System;

namespace Mobile.Droid
{
    public class NetworkReceiver : BroadcastReceiver
    {
        private Action function;

        public NetworkReceiver(Action f)
        {
            if (f != null)
            {
                function = f;
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            function();
        }
    }
}

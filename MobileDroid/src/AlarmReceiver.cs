/*
 * Turns a fired alarm broadcast into a system notification. It reads the text, title and id extras
 * from the intent and posts the notification under that id. Tapping the notification removes it
 * and sends a broadcast to RefreshReceiver.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Mobile.Droid
{
    [BroadcastReceiver]
    public class AlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            //Get the  message and title to display
            string message = intent.GetStringExtra("text");
            string title = intent.GetStringExtra("title");
            // A missing id extra falls back to 0, so all such notifications share one slot and
            // replace each other.
            int notificationId = intent.GetIntExtra("id", 0);

            Intent myIntent = new Intent(context, typeof(RefreshReceiver));
            myIntent.PutExtra("refresh", true);
            // Request code 99 and an identical intent each time mean every notification reuses one
            // pending intent, so all of them trigger the same refresh broadcast.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(context, 99, myIntent, PendingIntentFlags.UpdateCurrent);

            //create the notification item
            Android.Support.V4.App.NotificationCompat.Builder notification = new Android.Support.V4.App.NotificationCompat.Builder(context)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Resource.Drawable.Icon);

            //Show the notification
            (context.GetSystemService(Context.NotificationService) as NotificationManager).Notify(notificationId, notification.Build());
        }
    }
}

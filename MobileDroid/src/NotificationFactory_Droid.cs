/*
 * Schedules and cancels local notifications with AlarmManager. Each notification becomes a pending
 * broadcast to AlarmReceiver carrying its text, title and id. The pending intent is keyed by the
 * notification id, so the same id can later cancel it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Mobile.DependencyServices;
using Mobile.Models;
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(Mobile.Droid.NotificationFactory_Droid))]

namespace Mobile.Droid
{
    public class NotificationFactory_Droid : INotificationFactory
    {
        Context _context { get { return Android.App.Application.Context; } }

        void INotificationFactory.CreateNotificationDate(Mobile.Models.Notification n, DateTime notificationTime)
        {
            // this is triggered on date

            var intent = new Intent(_context, typeof(AlarmReceiver));
            intent.PutExtra("text", n.Text);
            intent.PutExtra("title", n.Title);
            intent.PutExtra("id", n.NotificationID);
            // The notification id is the request code, so each id has its own pending intent, and
            // scheduling an id again updates the extras of the earlier one.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(_context, n.NotificationID, intent, PendingIntentFlags.UpdateCurrent);

            // The target time becomes a delay from now added to the elapsed-realtime clock; for
            // example, a time 90 minutes ahead gives 5,400,000 ms past the current
            // ElapsedRealtime.
            var alarmManager = (AlarmManager)_context.GetSystemService(Context.AlarmService);
            // define the time
            var milSecs = (long)notificationTime.Subtract(DateTime.Now).TotalMilliseconds;
            // set the notification as inexact because we don't need the alarm to go off at an exact time
            alarmManager.Set(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + milSecs, pendingIntent);
        }

        public void DestroyNotification(int id)
        {

            // Extras play no part in intent matching, so a bare intent with the same target and id
            // matches the scheduled alarm and cancels it.
            var intent = new Intent(_context, typeof(AlarmReceiver));
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(_context, id, intent, PendingIntentFlags.UpdateCurrent);

            var alarmManager = (AlarmManager)_context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);
        }
    }
}

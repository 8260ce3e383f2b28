// Plain stand-in for Android: Android.App, the members the app calls, doing for the app what the
// OS does (alarms, notifications, services).
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// An activity started for a result, such as the store's purchase screen, answers here.
        /// </summary>
        internal void SendActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public abstract class Service : Context
    {
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name)
        {
        }

        protected abstract void OnHandleIntent(Intent intent);

        internal void HandleIntent(Intent intent)
        {
            // This stub runs OnHandleIntent on the calling thread, while Android's IntentService
            // runs it on its own worker thread, one intent at a time.
            OnHandleIntent(intent);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000
    }

    /// <summary>
    /// One PendingIntent per receiver class and request code; extras don't tell two apart.
    /// </summary>
    public class PendingIntent
    {
        static readonly Dictionary<Tuple<Type, int>, PendingIntent> all = new Dictionary<Tuple<Type, int>, PendingIntent>();

        Intent intent;

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                // This stub matches only on the intent's Component and the request code, ignores
                // the flags and replaces the stored intent every time. Android also compares the
                // action, data, type and categories, and keeps the earlier extras unless a flag
                // such as UpdateCurrent asks for an update.
                var key = Tuple.Create(intent.Component, requestCode);
                PendingIntent pending;
                if (!all.TryGetValue(key, out pending))
                    all[key] = pending = new PendingIntent();
                pending.intent = intent;
                return pending;
            }
        }

        /// <summary>
        /// Delivers the broadcast to a new instance of its receiver class on the main thread.
        /// </summary>
        public void Send()
        {
            var target = intent;
            Phone.Post(() => ((BroadcastReceiver)Activator.CreateInstance(target.Component)).OnReceive(Application.Context, target));
        }
    }

    public enum AlarmType
    {
        ElapsedRealtimeWakeup = 2
    }

    public class AlarmManager
    {
        readonly Dictionary<PendingIntent, Timer> alarms = new Dictionary<PendingIntent, Timer>();

        /// <summary>
        /// Sends the PendingIntent at its time; setting it again replaces the earlier alarm.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            // This stub ignores the alarm type and fires exactly when due, while Android may
            // deliver a set alarm late to batch it with others.
            var due = Math.Max(0, triggerAtMillis - SystemClock.ElapsedRealtime());
            lock (alarms)
                alarms[operation] = new Timer(_ => { Cancel(operation); operation.Send(); }, null, due, Timeout.Infinite);
        }

        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
            {
                Timer timer;
                if (alarms.TryGetValue(operation, out timer))
                {
                    timer.Dispose();
                    alarms.Remove(operation);
                }
            }
        }
    }

    public class Notification
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationManager
    {
        /// <summary>
        /// Shows the notification; one with the same id replaces it.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            Phone.Post(() => Phone.Notifications[id] = notification);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }
}

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Android.App.Notification notification = new Android.App.Notification();

            public Builder(Context context)
            {
            }

            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(Android.App.PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Android.App.Notification Build() { return notification; }
        }
    }
}

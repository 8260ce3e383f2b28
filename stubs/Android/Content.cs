// Plain stand-in for Android: Android.Content and Android.Content.PM, the members the app calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Net;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";

        static readonly NotificationManager notificationManager = new NotificationManager();
        static readonly AlarmManager alarmManager = new AlarmManager();
        static readonly ConnectivityManager connectivityManager = new ConnectivityManager();

        public Context ApplicationContext { get { return Application.Context; } }

        public PackageManager PackageManager { get; } = new PackageManager();

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return notificationManager;
                case AlarmService: return alarmManager;
                case ConnectivityService: return connectivityManager;
                default: return null;
            }
        }

        /// <summary>
        /// The phone shows the activity that starts; no second app is installed to run it.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Phone.StartedActivities.Add(intent);
        }

        /// <summary>
        /// Creates the intent's IntentService and runs it on a worker thread.
        /// </summary>
        public void StartService(Intent intent)
        {
            // Unlike Android, which keeps one running IntentService and handles its intents one at
            // a time on a single worker thread, each call here makes a new instance and runs it on
            // the thread pool, so two intents can be handled at the same time.
            var service = (IntentService)Activator.CreateInstance(intent.Component, true);
            Task.Run(() => service.HandleIntent(intent));
        }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Phone.Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            Phone.Receivers.RemoveAll(r => r.Key == receiver);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(Context context, Type type)
        {
            // The context argument is ignored here; Android uses it to give the component its
            // package name.
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }
        public Type Component { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public string Package { get; private set; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }

        public string GetStringExtra(string name)
        {
            object value;
            return extras.TryGetValue(name, out value) ? value as string : null;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            object value;
            return extras.TryGetValue(name, out value) && value is int ? (int)value : defaultValue;
        }

        public Intent SetPackage(string packageName) { Package = packageName; return this; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public override string ToString()
        {
            return string.Join(" ", new[] { Action, Data == null ? null : Data.ToString(), Type, Package == null ? null : "package " + Package }).Trim();
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter
    {
        public IntentFilter(string action)
        {
            Action = action;
        }

        public string Action { get; private set; }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo
    {
    }

    public class PackageManager
    {
        /// <summary>
        /// No second app is installed on this phone.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Every name throws here, even the app's own package, which Android would find.
            throw new NameNotFoundException(packageName);
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        Multiple,
        SingleTop
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

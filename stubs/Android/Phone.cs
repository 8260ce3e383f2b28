// Plain stand-in for Android: what the phone shows beside the app (notifications, opened links,
// started activities), its network switch and its main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;

namespace Android
{
    public static class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int inFlight;
        static DateTime lastActivity = DateTime.UtcNow;
        static readonly object stateLock = new object();

        public static Thread MainThread { get; private set; }

        /// <summary>
        /// Notifications shown, by id.
        /// </summary>
        public static readonly SortedDictionary<int, Notification> Notifications = new SortedDictionary<int, Notification>();
        public static readonly List<Intent> StartedActivities = new List<Intent>();
        public static readonly List<System.Uri> OpenedUris = new List<System.Uri>();
        internal static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        public static bool NetworkOn { get; private set; } = true;

        static Phone()
        {
            // Outgoing requests count as work in progress until their response arrives.
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") { Interlocked.Decrement(ref inFlight); Touch(); }
                    }));
            }));
        }

        /// <summary>
        /// Makes the calling thread the main thread: its queue runs the posted actions and the
        /// continuations of the app's async handlers.
        /// </summary>
        public static void StartMainThread()
        {
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
        }

        public static bool IsMainThread { get { return Thread.CurrentThread == MainThread; } }

        public static void Post(Action action)
        {
            Touch();
            queue.Add(action);
        }

        static void Touch()
        {
            lock (stateLock) lastActivity = DateTime.UtcNow;
        }

        /// <summary>
        /// Runs the main thread until nothing is queued, no request is under way and nothing has
        /// happened for a moment (longer than the app's 250 ms search throttle).
        /// </summary>
        public static void RunUntilSettled(int quietMilliseconds = 400, int maxMilliseconds = 30000)
        {
            var started = DateTime.UtcNow;
            Touch();
            while ((DateTime.UtcNow - started).TotalMilliseconds < maxMilliseconds)
            {
                Action action;
                if (queue.TryTake(out action, 20))
                {
                    action();
                    Touch();
                    continue;
                }
                // Work queued on the thread pool (a response being finished) may still post to the main thread.
                if (ThreadPool.PendingWorkItemCount > 0)
                    Touch();
                DateTime last;
                lock (stateLock) last = lastActivity;
                if (Volatile.Read(ref inFlight) <= 0 && (DateTime.UtcNow - last).TotalMilliseconds >= quietMilliseconds)
                    return;
            }
        }

        /// <summary>
        /// Switches the network off or on; registered receivers get ConnectivityAction.
        /// </summary>
        public static void SetNetwork(bool on)
        {
            if (NetworkOn == on)
                return;
            NetworkOn = on;
            var intent = new Intent(ConnectivityManager.ConnectivityAction);
            foreach (var receiver in Receivers.ToArray())
                if (receiver.Value.Action == intent.Action)
                    Post(() => receiver.Key.OnReceive(Application.Context, intent));
        }

        /// <summary>
        /// A tap on a shown notification sends its PendingIntent.
        /// </summary>
        public static void TapNotification(int id)
        {
            Notification notification;
            if (!Notifications.TryGetValue(id, out notification))
                return;
            if (notification.AutoCancel)
                Notifications.Remove(id);
            if (notification.ContentIntent != null)
                notification.ContentIntent.Send();
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Phone.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) d(state);
                else using (var done = new ManualResetEventSlim()) { Phone.Post(() => { d(state); done.Set(); }); done.Wait(); }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            public Observer(Action<T> onNext) { this.onNext = onNext; }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) { onNext(value); }
        }
    }
}

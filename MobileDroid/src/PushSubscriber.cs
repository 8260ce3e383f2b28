/*
 * Registers this device for push messages under a user. RegisterUserWithDevice starts an
 * IntentService with the user id. On its worker thread, that service fetches a Google Cloud
 * Messaging token and passes it, with the user id and the Android OS type, to
 * PushSubscriptionService. Failures are reported to Insights and logged, with no retry.
 */
using Android.Gms.Gcm.Iid;
using Android.Util;
using Mobile.DependencyServices;
using Mobile.Services;
using SharedLibrary.Enums;
using System;
using Android.Content;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(Mobile.Droid.PushSubscriber))]

namespace Mobile.Droid
{
    public class PushSubscriber : IPushSubscriber
    {
        public void RegisterUserWithDevice(int userID)
        {
            Intent intent = new Intent(Application.Context, typeof(RegistrationIntentService));
            intent.PutExtra("userID", userID);
            Application.Context.StartService(intent);
        }
    }

    [Service(Exported = false)]
    class RegistrationIntentService : IntentService
    {
        /// <summary>
        /// A static lock, so token fetches and registrations from separate service instances run
        /// one at a time.
        /// </summary>
        static object locker = new object();

        public RegistrationIntentService() : base("RegistrationIntentService") { }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                Log.Info("RegistrationIntentService", "Calling InstanceID.GetToken");
                lock (locker)
                {
                    // GetToken blocks on network I/O, which is allowed here because OnHandleIntent
                    // runs off the main thread.
                    var token = InstanceID.GetInstance(this).GetToken("YOUR_GCM_SENDER_ID", Android.Gms.Gcm.GoogleCloudMessaging.InstanceIdScope, null);
                    // A missing userID extra reads as 0.
                    var userID = intent.GetIntExtra("userID", 0);
                    var osType = Enums.OSTypes.Android;
                    PushSubscriptionService.Instance.RegisterDevice(userID, token, osType);
                    Log.Info("RegistrationIntentService", "GCM Registration Token: " + token);
                }
            }
            catch (System.Exception e)
            {
                Xamarin.Insights.Report(e);
                Log.Debug("RegistrationIntentService", "Failed to get a registration token");
                return;
            }
        }
    }
}

/*
 * Hosts the Forms app in one portrait, single-top activity. OnCreate initialises Forms, Insights,
 * the media picker and the pull-to-refresh renderer before loading App. The billing connection
 * shared with IAPService receives activity results here and is disconnected when the activity is
 * destroyed.
 */
using Android.Content.PM;
using Android.OS;
using Android.App;
using Refractored.XamForms.PullToRefresh.Droid;
using Xamarin.Forms;
using XLabs.Platform.Services.Media;
using Android.Content;
using Xamarin;

namespace Mobile.Droid
{
	[Activity (Label = "Eldedex Mobile"
		, MainLauncher = true
		, ConfigurationChanges = ConfigChanges.ScreenSize 
		| ConfigChanges.Orientation
        , LaunchMode = LaunchMode.SingleTop
        , Theme = "@android:style/Theme.Holo.Light"
        , ScreenOrientation = ScreenOrientation.Portrait
    )]
    public class MainActivity : XLabs.Forms.XFormsApplicationDroid
	{
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Forms must be initialised before LoadApplication and before services that read
            // Forms.Context, such as IAPService, are built.
            Forms.Init(this, bundle);
            Insights.Initialize("YOUR_INSIGHTS_API_KEY", ApplicationContext, false);
            DependencyService.Register<MediaPicker>();
            new MediaPicker();
            PullToRefreshLayoutRenderer.Init();
            LoadApplication(new App());
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Every activity result goes to the billing handler so a purchase flow started by
            // Purchase can finish; until IAPService is first built, there is no connection to
            // forward to.
            if(IAPService._serviceConnection != null)
            {
                IAPService._serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnDestroy()
        {
            if (IAPService._serviceConnection != null)
            { 
                IAPService._serviceConnection.Disconnect();
            }
            base.OnDestroy();
        }
    }
}

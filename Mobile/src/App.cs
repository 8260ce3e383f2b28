using Xamarin.Forms;
using Mobile.Views;
using Mobile.Services;
using System.Linq;
using Mobile.DependencyServices;
using Mobile.Models;
using System.Collections.Generic;
using Mobile.Navigation;
using Mobile.Data;
using Mobile.Helpers;
using System.Threading.Tasks;

namespace Mobile
{
	/// <summary>
	/// Application root that picks the first page from the sign-in state and, at start-up,
	/// resubmits stored in-app purchases.
	/// </summary>
	public class App : Application
	{
		public string cache;

		public App()
		{
			// The root page of your application
			//set temp page
			this.MainPage = new ContentPage();

			Init();
		}

		/// <summary>
		/// Async void, so the constructor cannot await it and any exception thrown here goes
		/// unobserved by the caller.
		/// </summary>
		public async void Init()
		{
			var isSignedIn = await AccountService.Instance.SignedIn ();
			
			if (isSignedIn)
			{
				//go to main
				Device.BeginInvokeOnMainThread( () =>
					this.MainPage = new MasterDetail()
				);
			}
			else
			{
				//still login
				Device.BeginInvokeOnMainThread( () => LoginActions() );
			}

			// Queued after the page swaps, so the icon lands on the page that replaces the placeholder.
			Device.BeginInvokeOnMainThread( () => this.MainPage.Icon = "miles_icon.png" );

			await CheckPurchases(NetworkConnectionService.GetStatus());
		}

		void LoginActions()
		{
			this.MainPage = new Navigation.Onboarding.WelcomePage ();
		}

		/// <summary>
		/// If this is called by nav page, the titlebar on iOS will show.
		/// </summary>
		/// <param name="pg">Page to show.</param>
		public void SetMainPage(ContentPage pg, bool isNavPage = false)
		{
			if(isNavPage)
			{
				this.MainPage = new NavigationPage(pg) {
					BarBackgroundColor = Colors.Primary,
					BarTextColor = Colors.White,
					Icon = "miles_icon.png"
				};
			}
			else
			{
				this.MainPage = pg;
			}
		}

		protected override void OnStart()
		{
			// Handle when your app starts
		}

		protected override void OnSleep()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume()
		{
			// Handle when your app resumes
		}

		/// <summary>
		/// Does nothing when offline or when the local store holds no purchases; only iOS and
		/// Android are handled.
		/// </summary>
		async Task CheckPurchases(NetworkStatus connectionStatus)
		{
			if (connectionStatus != NetworkStatus.NotReachable)
			{
				// get purchases
				var purchases = InAppPurchaseDatabase.Instance.GetPurchases();
				if (purchases.Count() > 0)
				{
					//send receipt to server to get the response for the purchase
					Device.OnPlatform(
						iOS: async () => await ResendPurchases(purchases),

						Android: async () => await CheckConsumption(purchases, connectionStatus),

						WinPhone: () => { }
					);
				}
			}
		}

		/// <summary>
		/// Purchases not yet consumed must be consumed before any receipt is resent; resending only
		/// happens once every stored purchase is consumed.
		/// </summary>
		async Task CheckConsumption(InAppPurchase[] purchases, NetworkStatus connectionStatus)
		{
			var notConsumed = purchases.Where(p => !p.Consumed);

			if (notConsumed.Count() > 0)
			{
				await HandleNotConsumed(notConsumed, connectionStatus);
			}
			else
			{
				await ResendPurchases(purchases);
			}
		}

		async Task ResendPurchases(InAppPurchase[] purchases)
		{
			var ps = new PurchaseService();
			await ps.ResendPurchases(purchases); 
		}

		/// <summary>
		/// Only purchases whose consumption succeeds are saved, so failures keep Consumed false and
		/// are retried on a later start.
		/// </summary>
		async Task HandleNotConsumed(IEnumerable<InAppPurchase> notConsumed, NetworkStatus connectionStatus)
		{
			var updated = true;
			var iapService = DependencyService.Get<IIAPService>();
			foreach (var nc in notConsumed) {
				nc.Consumed = await iapService.TryToConsumeAgain(nc.Receipt);

				if (nc.Consumed)
				{
					InAppPurchaseDatabase.Instance.Save(nc);
				}
				else
				{
					updated = false;
				}
			}

			// Re-entering CheckPurchases reloads the store; now that all are consumed, this leads
			// to ResendPurchases on Android. If any consumption failed, nothing is resent this
			// run.
			if (updated)
			{
				await CheckPurchases(connectionStatus);
			}
		}
	}
}

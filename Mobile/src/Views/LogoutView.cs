/*
 * Logs out on construction: AccountService.Logout runs, the root page (cast to MasterDetail, which
 * throws if it is any other type) unsubscribes, and a new LoginView inside a NavigationPage
 * becomes the root.
 */
using Xamarin.Forms;
using Mobile.Services;

namespace Mobile.Views
{
	public class LogoutView: ContentPage
	{
		public LogoutView ()
		{
            BackgroundColor = Helpers.Colors.BG;

			AccountService.Instance.Logout ();

			((Navigation.MasterDetail)Application.Current.MainPage).Unsubscribe();

			Application.Current.MainPage = new NavigationPage( new LoginView()) 
			{
				BarBackgroundColor = Helpers.Colors.Primary,
				BarTextColor = Helpers.Colors.White
			};
		}
	}
}

/*
 * Builds the dark master pane: a logo, a "MENU" heading, the menu list and a tappable credit line
 * that opens a website in the device browser. The constructor creates the list before Init lays
 * everything out in a single padded vertical stack.
 */
using Xamarin.Forms;

using Mobile.Controls;
using Mobile.Helpers;
using Mobile.ViewModels;
using Mobile.Data;

namespace Mobile.Navigation
{
	/// <summary>
	/// The Menu property is the same list that MasterDetail hooks ItemTapped on.
	/// </summary>
	public class MenuPage : ContentPage
	{
		public MenuListView Menu { get; set; }

		/// <summary>
		/// Menu is created before Init so that the layout can place it.
		/// </summary>
		public MenuPage()
		{
			BackgroundColor = Color.FromHex ("#161616");
			Icon = Icons.MenuHamburger;
			Title = "Menu";
			Menu = new MenuListView();
			Init();
		}

		protected void Init()
		{
			var logoHeader = new Image { Source = Icons.LoginLogo } ;

			// The account info is read here but not used by the layout below.
			var accountInfo = AccountDatabase.Instance.GetInfo ();

			var menuHeader = new ContentView { Padding = new Thickness(10, 16, 0, 5) };

			menuHeader.Content = new Label { TextColor = Color.White, Opacity = AppSettings.PrimaryOpacity, Text = "MENU" };

			var copyright = new Label {
				Text = "Powered by Northwind Studio", 
				HorizontalOptions = LayoutOptions.Center, 
				VerticalOptions = LayoutOptions.End,
				TextColor = Colors.Accent,
				FontAttributes = FontAttributes.Bold,
			};
				
			var tapped = new TapGestureRecognizer ();
			tapped.Tapped += (s, e) => 
			{
				Device.OpenUri(new System.Uri("https://www.northwind.example/"));
			};

			copyright.GestureRecognizers.Add (tapped);

			// Stacked top to bottom; the list expands to fill the space, leaving the credit line
			// at the bottom.
			var bg = new StackLayout
			{ 
				Padding = new Thickness (AppSettings.PaddingSize),
				Children = {
					logoHeader,
					menuHeader,
					Menu,
					copyright,
				} 
			};
					
			Content = bg;
		}
	}
}

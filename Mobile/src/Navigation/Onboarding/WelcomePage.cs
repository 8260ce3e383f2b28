/*
 * First onboarding screen. It stacks greeting labels, an image loaded from a remote URI, and two
 * buttons on the accent background. The constructor runs SetupUI before SetupBindings because the
 * handlers attach to buttons that SetupUI creates, and reversing the calls would throw
 * NullReferenceException. Start replaces the main page with the Favoriting onboarding page without
 * a navigation page, and Skip goes to LoginView.
 */
using System;

using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Views;

namespace Mobile.Navigation.Onboarding
{
	public class WelcomePage : ContentPage
	{
		Label lblLarge, lblWelcome;
		Button btnStart, btnSkip;
		Image imgLarge;
		public WelcomePage ()
		{
			SetupUI ();
			SetupBindings ();
		}

		public void SetupUI()
		{
			BackgroundColor = Helpers.Colors.Accent;
			Title = "Welcome";

			lblLarge = new Label {
				TextColor = Color.White,
				Opacity = AppSettings.PrimaryOpacity,
				Text = "Hi there",
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label)) * 2
			};

			lblWelcome = new Label {
				TextColor = Color.White,
				Opacity = AppSettings.PrimaryOpacity,
				Text = "Welcome to the Eldedex Event Companion App!",
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.Center
			};

			btnStart = new Button {
				TextColor = Color.White,
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Button)),
				Text = "Get Started!",
				Opacity = AppSettings.PrimaryOpacity,
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.Transparent
			};

			btnSkip = new Button {
				TextColor = Color.White,
				FontSize = Device.GetNamedSize (NamedSize.Medium, typeof(Button)),
				Text = "skip >",
				Opacity = AppSettings.SecondaryOpacity,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = Color.Transparent
			};

			imgLarge = new Image {
				HorizontalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = ImageSource.FromUri (new Uri ("http://www.dzzyn.com/wp-content/uploads/2015/09/10-Athlete-PNG-Images-Free-Cutout-People-for-Architecture-Landscape-Interior-Renderings-Dancer-Contemporary.png")),
			};

			// With PaddingSize 16, padding is 32 left, 64 top, 32 right and 16 bottom.
			var stack = new StackLayout {
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness(
					AppSettings.PaddingSize*2,
					AppSettings.PaddingSize * 4,
					AppSettings.PaddingSize * 2,
					AppSettings.PaddingSize
				),
				Children = {
					lblLarge, imgLarge, lblWelcome, btnStart, btnSkip
				}
			};
			Content = stack;
		}

		public void SetupBindings()
		{
			// Application.Current is cast to App, so these handlers work only when the running
			// application is this App class.
			btnSkip.Clicked += (s, e) => {
				((App)Application.Current).SetMainPage (new LoginView (), true);
				};
			// isNavPage is false, unlike the Skip path, which passes true.
			btnStart.Clicked += (s, e) => {
				((App)Application.Current).SetMainPage (new Onboarding.Favoriting (), isNavPage: false);
			};
		}
	}
}

/*
 * Builds the login screen in code and wires up its controls. The constructor creates every view in
 * SetupUI, then attaches handlers in SetupBindings, because those handlers use fields that SetupUI
 * fills. A login tap calls AccountService; on success it registers the device for push with the
 * stored user id and replaces the application's root page with MasterDetail. The other buttons
 * push the registration or password-recovery pages onto the surrounding navigation stack.
 */
using System;

using Xamarin.Forms;

using Mobile.Services;
using Mobile.Data;
using Mobile.DependencyServices;
using Mobile.Exceptions;
using Mobile.Helpers;
using Mobile.Navigation;

namespace Mobile.Views
{
	public class LoginView : ContentPage
	{
		Image imgLogo;
		Entry entUser;
		Entry entPass;
		Button btnLogin;
		Button btnRegister;
		Button btnForgot;
		ActivityIndicator activityIndicator;
		Button btnNew;

		public LoginView ()
		{
            BackgroundColor = Colors.BG;

			// SetupUI must run first, because SetupBindings subscribes to events on entUser,
			// entPass and the buttons, which stay null until SetupUI assigns them.
			SetupUI ();
			SetupBindings ();
		}
			
		protected void SetupUI ()
		{
            Title = "Login";
            Icon = Icons.EldedexIcon;

            imgLogo = new Image {
				Aspect = Aspect.AspectFit,
				Source = Icons.LoginLogo,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

			// Eight equal star columns and two equal rows; each entry spans all eight columns of
			// its row, so the columns only divide the width evenly.
			Grid entryContainer = new Grid {
				ColumnDefinitions = new ColumnDefinitionCollection { 
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				},
				RowDefinitions = new RowDefinitionCollection { 
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
				},
				Padding = new Thickness(0, AppSettings.PaddingSize),
			};

			entUser = new Entry () { 
				Keyboard = Keyboard.Default, Text = "", Placeholder = "Username"
			};

			entPass = new Entry () {
				Keyboard = Keyboard.Default, Text = "", Placeholder = "Password", IsPassword = true,
			};

			// The arguments are left, right, top and bottom, with right and bottom exclusive: (0,
			// 8, 0, 1) covers columns 0–7 of row 0, and the password entry takes row 1.
			entryContainer.Children.Add (entUser, 0, 8, 0, 1);
			entryContainer.Children.Add (entPass, 0, 8, 1, 2);

			activityIndicator = new ActivityIndicator {
                Style = Styles.ActivityIndicatorOff,
			};

			btnLogin = new Button {
				Text = "Log In",
                Style = Styles.ActionButton,
			};

			btnNew = new Button {
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Center,
				Opacity = AppSettings.PrimaryOpacity,
				Text = "New to Eldedex?",
                BorderColor = Colors.Action,
                TextColor = Colors.Action,
			};

			btnRegister = new Button {
				BackgroundColor = Color.Transparent,
				Text = "Sign Up",
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
                BorderColor = Colors.Action,
                TextColor = Colors.Action
            };

			btnForgot = new Button {
				BackgroundColor = Color.Transparent,
				Text = "Forgot Password",
				TextColor = Colors.Action,
				HorizontalOptions = LayoutOptions.End,
			};

			StackLayout regStack = new StackLayout{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, AppSettings.PaddingSize),
				HorizontalOptions = LayoutOptions.End,
				Children = { btnNew, btnRegister }
			};

			ScrollView ourScroll = new ScrollView {
				Content = new StackLayout {
					Padding = new Thickness(20, AppSettings.iOSTopPadding, 20, 0),
					Spacing = 0,
					Children = { 
						imgLogo,
						entryContainer,
						activityIndicator,
						btnLogin,
						btnForgot,
						regStack
					}
				}
			};

			Content = ourScroll;
		}
			
		protected void SetupBindings ()
		{
			entUser.Completed += (sender, e) => entPass.Focus ();
			btnLogin.Clicked += async (sender, e) => {
				// Shows progress and disables the button, so a second tap cannot start another
				// login while this one is awaited.
				activityIndicator.Style = Styles.ActivityIndicatorOn;
				btnLogin.IsEnabled = false;
                var connection = true;
                var cancelled = false;

                try {
                    if (await AccountService.Instance.Login(entUser.Text, entPass.Text))
                    {
                        // Reached only when Login returns true; the stored account's user_id, cast
                        // to int, links this device's push subscription to the user.
                        DependencyService.Get<IPushSubscriber>().RegisterUserWithDevice((int)AccountDatabase.Instance.GetInfo().user_id);

                        // Replacing MainPage drops this page and its navigation stack, so back
                        // navigation cannot return to the login screen.
                        Application.Current.MainPage = new MasterDetail();
                    }
                    else
                        await DisplayAlert("Authentication Error", "Please enter a valid username and password.", "OK");
				} catch(System.Threading.Tasks.TaskCanceledException) {
                    // A cancelled request and a NotConnectedException lead to the same No
                    // Connection alert below; a false Login result has already shown its own alert
                    // inside the try.
                    cancelled = true;
				} catch(NotConnectedException){
					connection = false;
				}

				if(!connection || cancelled)
					await DisplayAlert("No Connection", "We couldn't reach the server. Please verify your connection.", "OK");
				
				// This reset runs after every handled outcome, including a rejected login, so the
				// user can try again.
				btnLogin.IsEnabled = true;
				activityIndicator.Style = Styles.ActivityIndicatorOff;
			};
			// "New to Eldedex?" and "Sign Up" both open the registration page.
			btnNew.Clicked += async (sender, args) => {
				await Navigation.PushAsync(new RegistrationPage());
			};
			btnRegister.Clicked += async (sender, args) => {
				await Navigation.PushAsync(new RegistrationPage());
			};
			btnForgot.Clicked += async (sender, args) => {
				await Navigation.PushAsync(new ForgotPasswordPage());
			};
		}
			
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Runs each time the page is shown, including on return from registration or password
			// recovery, and puts the cursor in the username field.
			entUser.Focus ();
		}
	}
}

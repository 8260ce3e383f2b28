/*
 * Shows a sign-up form and, on submit, registers the account, logs straight in with the same
 * credentials and replaces the app's main page with the master-detail view. SetupUI lays the
 * controls out in a scrolling stack and SetupBindings attaches the handlers, so the constructor
 * must call them in that order. The Completed handlers move focus from username to email to
 * password to confirmation, and OnAppearing puts the cursor in the username field.
 */
using System;
using SharedLibrary.Users;
using Xamarin.Forms;
using Mobile.Controls;
using Mobile.Helpers;
using Mobile;
using Mobile.Services;
using Mobile.DependencyServices;
using Mobile.Data;
using Mobile.Navigation;
using Mobile.Exceptions;



namespace Mobile.Views
{
	public class RegistrationPage:ContentPage
	{

		private Image imgLogo;

		private Label lblUser,lblEmail, lblPassword, lblPassValidation, lblUserValidation;
		private Entry entUser, entEmail, entPass, entConfPass;

		private Button btnSubmit;
		private ActivityIndicator ai;

		public RegistrationPage()
		{
			this.BackgroundColor = Colors.BG;
			Title = "Eldedex Registration";
			SetupUI ();
			SetupBindings ();
		}

		protected void SetupUI()
		{
			imgLogo = new Image { 
				Aspect = Aspect.AspectFit, 
				Source = Icons.LoginLogo,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
			};

			lblEmail = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold, Text = "Email" };
			lblPassword = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold, Text = "Password" };
			lblUser = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold, Text = "Username" };
			lblPassValidation = new Label {TextColor = Colors.Text, Text = "at least 8 characters, at least 1 uppercase, and at least 1 number or symbol", Style = Styles.ValidationLabel};
			lblUserValidation = new Label { TextColor = Colors.Text, Text = "at least 3 characters and at least 1 uppercase", Style = Styles.ValidationLabel };
			entConfPass = new Entry { Placeholder = "Confirm Password", IsPassword = true };
			entEmail = new Entry { Placeholder = "Email" };
			entPass = new Entry { Placeholder = "Password", IsPassword = true };
			entUser = new Entry { Placeholder = "Username" };
			btnSubmit = new Button { Text = "Sign Up", Style = Styles.ActionButton };
			ai = new ActivityIndicator();
			ai.Style = Styles.ActivityIndicatorOff;

			var page = new StackLayout
			{ 
			Children = 
				{ 	imgLogo,
					ai,
					lblUser,
					entUser,
					lblUserValidation,
					lblEmail,
					entEmail,
					lblPassword,
					entPass,
					entConfPass,
					lblPassValidation,
					btnSubmit,

				},
			Padding = new Thickness(20,AppSettings.iOSTopPadding, 20, 0)
				


			};
			var scrollView = new ScrollView
			{
				Content = page
			};
			Content = scrollView;



		}

		protected void SetupBindings()
		{
			entUser.Completed += (send,e) => {
				entEmail.Focus();
			};

			entEmail.Completed += (send,e) => {
				entPass.Focus();
			};

			entPass.Completed += (send,e) => {
				entConfPass.Focus();
			};


			// While a request is in flight the activity indicator shows and the button is
			// disabled, so repeated taps can't start overlapping registrations; both are reset
			// once the attempt finishes.
			btnSubmit.Clicked += async (sender, args) => {
				ai.Style = Styles.ActivityIndicatorOn;
				btnSubmit.IsEnabled = false;		
				// An entry that was never edited can have null Text, so each value falls back to
				// an empty string before trimming; for example "  Bob " is sent as "Bob".
				var paramaters = new RegisterParams
				{
					Confirm = (entConfPass.Text ?? "").Trim(),
					Password = (entPass.Text ?? "").Trim(),
					UserName = (entUser.Text ?? "").Trim(),
					Email = (entEmail.Text ?? "").Trim()
				};
				bool network = true;

				try 
				{
				var result = await AccountService.Instance.RegisterUser(paramaters);
					// The service signals success with the exact string "ok"; any other string is
					// treated as the error message and shown to the user in an alert.
					if (result == "ok")
					{
						var success = await AccountService.Instance.Login(paramaters.UserName,paramaters.Password);
						if (success) {
							// The stored account record supplies the user id for push
							// registration, and this only happens after the login succeeds.
							DependencyService.Get<IPushSubscriber>().RegisterUserWithDevice((int)AccountDatabase.Instance.GetInfo().user_id);
							Application.Current.MainPage = new MasterDetail ();
						}
					}
					else
					{
						await DisplayAlert ("Error", result, "OK");
					}
				}
				catch (NotConnectedException) {
					// Only a lost connection is caught here; the flag defers the "No Connection"
					// alert until after the try block.
					network = false;
				}

				if (!network) await DisplayAlert("No Connection","We couldn't reach the server. Please verify your connection.", "OK");

				ai.Style = Styles.ActivityIndicatorOff;
				btnSubmit.IsEnabled = true;
			};




		}
		protected override void OnAppearing()
		{
			base.OnAppearing ();
			entUser.Focus ();
		}
	}

	
}

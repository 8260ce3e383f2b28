/*
 * Lets a user request a temporary password by email. SetupUI builds the controls, and
 * SetupBindings then attaches a submit handler that uses them. On a tap, the handler shows the
 * activity indicator and disables the button, calls AccountService and reports the outcome in an
 * alert. It then restores the controls and navigates back only when the server answered "ok".
 */
using System;
using Xamarin.Forms;
using Mobile.Services;
using Mobile.Exceptions;
using Mobile.Helpers;

namespace Mobile.Views
{
	public class ForgotPasswordPage : ContentPage
	{
		Image imgLogo;
		Label lblTitle;
		Label lblEmail;
		Entry entEmail;
		Button btnSubmit;
		ActivityIndicator ai;

		public ForgotPasswordPage ()
		{
			BackgroundColor = Colors.BG;
			Title = "Forgot Password";

			SetupUI ();
			SetupBindings ();
		}

		void SetupBindings()
		{
			bool success = false;

			btnSubmit.Clicked += async (object sender, EventArgs args) => {

				ai.Style = Styles.ActivityIndicatorOn;
				btnSubmit.IsEnabled = false;

				var connected = true;

				try
				{
					// A null entry is sent as an empty string, and surrounding whitespace is
					// trimmed first.
					var result = await AccountService.Instance.ForgotPassword((entEmail.Text ?? string.Empty).Trim()); 

					switch (result)
					{
						//All good
						case "ok":
							await DisplayAlert("Temporary Password Sent", "Your temporary password has been sent. Check your email soon.", "OK");
							success = true;
							break;

						//The server reported a problem
						default:
							// Any reply other than "ok" is shown to the user as the error text
							// itself.
							await DisplayAlert("Error", result, "OK");
							break;
					}
				}
				catch(NotConnectedException)
				{ 
					connected = false;
				}

				// This alert runs after the try block, so the indicator and button are restored
				// only once the user dismisses it.
				if (!connected)
					await DisplayAlert("No Connection", "We couldn't reach the server. Please verify your connection.", "OK");

				ai.Style = Styles.ActivityIndicatorOff;
				btnSubmit.IsEnabled = true;

				//if the temporary password was sent, then navigate back
				if (success) {
					// The controls are re-enabled before popping. PopAsync needs this page to sit
					// on a navigation stack.
					await Navigation.PopAsync ();
				}
			};
		}

		void SetupUI()
		{
			imgLogo = new Image 
			{
				Aspect = Aspect.AspectFit,
				Source = Icons.LoginLogo,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

			lblEmail = new Label{
				TextColor=Colors.Text,
				FontAttributes=FontAttributes.Bold,
				Text="Account Email"
			};

			lblTitle = new Label{
				TextColor=Colors.Text,
				FontAttributes=FontAttributes.Bold,
				Text="Forgot Password", 
				FontSize=Device.GetNamedSize(NamedSize.Large, typeof(Label))
			};

			entEmail = new Entry {Placeholder="Email"};

			btnSubmit = new Button { Text = "Send me a temporary Password" };
			btnSubmit.Style = Styles.ActionButton;

			ai = new ActivityIndicator{ Style = Styles.ActivityIndicatorOff };


			var sl = new StackLayout ();

			sl.Children.Add (imgLogo);

			sl.Children.Add (lblEmail);
			sl.Children.Add (entEmail);

			sl.Children.Add (ai);
			sl.Children.Add (btnSubmit);

			sl.Padding = new Thickness (20, AppSettings.iOSTopPadding, 20, 0);

			Content = sl;
		}
	}
}

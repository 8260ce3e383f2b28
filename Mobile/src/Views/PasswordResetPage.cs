/*
 * A password change screen: it builds a scrolling form with current, new and confirm entries,
 * moves focus between them as each is completed, and on the update button sends the change through
 * the account service. While the request runs, the spinner style is switched on and the button is
 * disabled. A not-connected exception gets its own alert, and after a success a "newDetail"
 * message asks for the detail page to be swapped for an events page.
 */
using System;
using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Services;
using SharedLibrary.Users;
using Mobile.Exceptions;

using Mobile.Data;

namespace Mobile.Views
{
	public class PasswordResetPage : ContentPage
	{
		private Image imgLogo;
		private Label lblTitle, lblOld, lblPass, lblPassConf;

		private Entry entOld, entPass, entPassConf;
		private Button btnUpdate;

		private ActivityIndicator activityIndicator;

		public PasswordResetPage ()
		{
			BackgroundColor = Colors.BG;
			SetupUI ();
			SetupBindings ();
		}

		protected void SetupUI(){

			Title = @"Change Password";
			Icon = Icons.EldedexIcon;

			imgLogo = new Image {
				Aspect = Aspect.AspectFit,
				Source = Icons.LoginLogo,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

			lblTitle = new Label {
				TextColor = Colors.Text,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				FontAttributes = FontAttributes.Bold,
				Text = @"Change Password"
			};

			lblPass = new Label {
				TextColor = Colors.Text,
				FontAttributes = FontAttributes.Bold,
				Text = @"New Password"
			};

			lblPassConf = new Label {
				TextColor = Colors.Text,
				FontAttributes = FontAttributes.Bold,
				Text = @"Confirm New Password"
			};

			lblOld = new Label {
				TextColor = Colors.Text,
				FontAttributes = FontAttributes.Bold,
				Text = @"Current Password"
			};

			// Text starts as an empty string so the click handler's Trim calls have a string to
			// work on before anything is typed.
			entOld = new Entry { Keyboard = Keyboard.Default, Text = "", Placeholder = @"Current Password", IsPassword = true };
			entPass = new Entry { Keyboard = Keyboard.Default, Text = "", Placeholder = @"New Password", IsPassword = true };
			entPassConf = new Entry { Keyboard = Keyboard.Default, Text = "", Placeholder = @"Confirm New Password", IsPassword = true };

			activityIndicator = new ActivityIndicator { Style = Styles.ActivityIndicatorOff };

			btnUpdate = new Button { Text = @"Update Password", Style = Styles.ActionButton };


			var scrollView = new ScrollView ();

			scrollView.Content = new StackLayout {
				Padding = new Thickness (20, AppSettings.iOSTopPadding, 20, 0),
				Children = { imgLogo, lblTitle, lblOld, entOld, lblPass, entPass, lblPassConf, entPassConf, activityIndicator, btnUpdate }
			};

			Content = scrollView;
		}

		protected void SetupBindings () {
			entOld.Completed += (sender, e) => {
				entPass.Focus ();
			};

			entPass.Completed += (sender, e) => {
				entPassConf.Focus ();
			};

			btnUpdate.Clicked += async (sender, e) => {
				var success = false;

				// Both values are trimmed before comparing, so "abc " and "abc" count as a match,
				// and the trimmed text is what gets sent.
				if (entPass.Text.Trim () == entPassConf.Text.Trim ()) {

					activityIndicator.Style = Styles.ActivityIndicatorOn;
					// Disabling the button stops a second tap from starting another request while
					// this one is awaited.
					btnUpdate.IsEnabled = false;

					var isConnected = true;

					try {
						var result = await AccountService.Instance.UpdatePassword (
							    new UpdatePasswordParams {
								MobileUserID = AccountService.Instance.UserID,
								OldPassword = entOld.Text.Trim (),
								NewPassword = entPass.Text.Trim (),
								Confirm = entPass.Text.Trim (),
								UserName = AccountDatabase.Instance.GetInfo ().userName
							});

						// A reply of "ok" means success; any other string is shown to the user as
						// the error message.
						if (result == "ok") {

							success = true;
							await DisplayAlert ("Success", "Your password has been updated.", "OK");

						} else {
							await DisplayAlert ("Error", result, "OK");
						}
					} catch (NotConnectedException) {
						// The flag delays the connection alert until after the try block instead
						// of showing it inside the catch.
						isConnected = false;
					}

					if (!isConnected) {
						await DisplayAlert ("No Connection", "We couldn't reach the server. Please verify your connection.", "OK");
					}


					// This runs after either result alert is dismissed, so the form is usable
					// again for a retry.
					activityIndicator.Style = Styles.ActivityIndicatorOff;
					btnUpdate.IsEnabled = true;
				} else {
					await DisplayAlert ("Invalid Passwords", "Passwords do not match.", "OK");
				}

				if (success) {
					// Because DisplayAlert is awaited, navigation happens only after the user
					// dismisses the success alert.
					MessagingCenter.Send<ContentPage, ContentPage> (this, "newDetail", new RXEventsPage ());
				}
			};

		}
			
		protected override void OnAppearing(){
			base.OnAppearing();

			entOld.Focus ();
		}
	}
}

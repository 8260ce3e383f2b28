/*
 * Builds a static help page on Audience Choice voting: a logo and a bold centred heading, then two
 * text paragraphs, each followed by a screenshot. Everything is stacked vertically inside a padded
 * scroll view, so the long text can still be reached on small screens.
 */
using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Models;
using Mobile.ViewModels;

namespace Mobile.Views
{
	class AudienceChoicePage : ContentPage
	{
		public AudienceChoicePage ()
		{
			Title = "Audience Choice Help";
			BackgroundColor = Colors.BG;

			var logo = new Image {
				Source = "smLogo.png"
			};

			var intro = new Label {
				Text = "How to vote in Audience Choice!",
				TextColor = Colors.Text,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Center
			};

			var overview = new Label {
				TextColor = Colors.Text,
				Text = "Eldedex Audience Choice can be found within Routines at each event. To cast your vote for a particular routine at the event you’re attending, first open the event within the Eldedex application. Events can be opened by tapping on a particular event from the Events list. From the Event Details screen either tap the “Routines” icon or swipe to the left."
			};

			var overview2 = new Label {
				TextColor = Colors.Text,
				Text = "On the Routines page you can search for a Routine by Routine number, Routine Name, or any other text you know about the Routine you’d like to find. Once you find the Routine you’re looking for tap the Routine name, and you’ll see additional details about the Routine as well as a “My Vote” button. Cast your Audience Choice vote by tapping the Vote button."
			};

			var acImg = new Image {
				Source = "acTabImg.png"
			};

			var acList = new Image {
				Source = "acListImg.png"
			};

			// Padding sits on the scroll view rather than on the stack, so every child gets the
			// same inset from the screen edges.
			var scrollView = new ScrollView {
				Padding = new Thickness(AppSettings.PaddingSize)
			};

			// Children appear top to bottom in the order they are added. This puts each paragraph
			// directly above the screenshot it describes.
			var stackLayout = new StackLayout ();

			stackLayout.Children.Add (logo);

			stackLayout.Children.Add (intro);

			stackLayout.Children.Add (overview);

			stackLayout.Children.Add (acImg);

			stackLayout.Children.Add (overview2);

			stackLayout.Children.Add (acList);

			// The stack is the scroll view's only content.
			scrollView.Content = stackLayout;

			Content = scrollView;
		}
	}
}

/*
 * Builds a news row bound to an Article: a bold title, the date, an image scaled to fit and the
 * content text, stacked top to bottom. The cell watches the image and calls the bound Article's
 * Loaded each time the image finishes loading.
 */
using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Models;

namespace Mobile.Controls
{
	/// <summary>
	/// A news row: title, date, image and text; tells its Article when the image has loaded.
	/// </summary>
	public class NewsCell : ViewCell
	{
		public NewsCell ()
		{
			var lblTitle = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold };
			lblTitle.SetBinding (Label.TextProperty, "Title");

			var lblDate = new Label { TextColor = Colors.SecondaryText, Opacity = AppSettings.SecondaryOpacity };
			// Two-digit month, day and year separated by slashes.
			lblDate.SetBinding (Label.TextProperty, "NewsDate", stringFormat: "{0:MM/dd/yy}");

			var img = new Image { Aspect = Aspect.AspectFit };
			img.SetBinding (Image.SourceProperty, "FullImagePath");
			img.PropertyChanged += (s, e) => {
				var article = BindingContext as Article;
				// Only a change of IsLoading to false counts, and a context that is not an Article
				// is ignored; a reused cell reports each new image load for whichever Article is
				// bound at that moment.
				if (e.PropertyName == Image.IsLoadingProperty.PropertyName && !img.IsLoading && article != null)
					article.Loaded ();
			};

			var lblContent = new Label { TextColor = Colors.SecondaryText };
			lblContent.SetBinding (Label.TextProperty, "NewsContent");

			View = new StackLayout {
				Padding = new Thickness (AppSettings.PaddingSize, AppSettings.PaddingSize / 2),
				Children = { lblTitle, lblDate, img, lblContent }
			};
		}
	}
}

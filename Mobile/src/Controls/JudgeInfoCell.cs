/*
 * Builds a judge row bound to the item in its BindingContext: a square photo at the standard list
 * image size, cropped to fill, next to a column with the bold full name and the description, which
 * expands to take the remaining width.
 */
using Xamarin.Forms;
using Mobile.Helpers;

namespace Mobile.Controls
{
	/// <summary>
	/// A judge row: photo, name and description.
	/// </summary>
	public class JudgeInfoCell : ViewCell
	{
		public JudgeInfoCell ()
		{
			var img = new Image { WidthRequest = AppSettings.StandardListImageSize, HeightRequest = AppSettings.StandardListImageSize, Aspect = Aspect.AspectFill };
			img.SetBinding (Image.SourceProperty, "FullImgPath");

			var lblName = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold };
			lblName.SetBinding (Label.TextProperty, "FullName");

			var lblDescription = new Label { TextColor = Colors.SecondaryText };
			lblDescription.SetBinding (Label.TextProperty, "Description");

			View = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (AppSettings.PaddingSize, AppSettings.PaddingSize / 2),
				Children = {
					img,
					new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { lblName, lblDescription } }
				}
			};
		}
	}
}

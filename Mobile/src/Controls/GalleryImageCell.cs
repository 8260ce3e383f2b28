/*
 * Lays out one gallery tile bound to the item in its BindingContext: the thumbnail at a fixed
 * height, cropped to fill by AspectFill, over a row with the poster's name and the time since the
 * post, both in the micro font size.
 */
using Xamarin.Forms;
using Mobile.Helpers;

namespace Mobile.Controls
{
	/// <summary>
	/// One tile of the image gallery: the thumbnail, who posted it and how long ago.
	/// </summary>
	public class GalleryImageCell : ContentView
	{
		public GalleryImageCell ()
		{
			var img = new Image { Aspect = Aspect.AspectFill, HeightRequest = AppSettings.StandardListImageSize };
			img.SetBinding (Image.SourceProperty, "ThumbnailURL");

			var lblUser = new Label { TextColor = Colors.Text, FontSize = Device.GetNamedSize (NamedSize.Micro, typeof(Label)) };
			lblUser.SetBinding (Label.TextProperty, "UserName");

			var lblTime = new Label { TextColor = Colors.SecondaryText, FontSize = Device.GetNamedSize (NamedSize.Micro, typeof(Label)), HorizontalOptions = LayoutOptions.End };
			lblTime.SetBinding (Label.TextProperty, "TimeSincePost");

			Content = new StackLayout {
				Spacing = 0,
				Children = {
					img,
					new StackLayout { Orientation = StackOrientation.Horizontal, Children = { lblUser, lblTime } }
				}
			};
		}
	}
}

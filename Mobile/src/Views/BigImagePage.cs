/*
 * Shows one gallery image full width with its user name, timestamp and caption. If the device is
 * offline when the page is built, it shows only a "No connection" label instead. Connectivity is
 * checked once in the constructor, so the page does not rebuild when the connection returns. The
 * controls get their values through bindings to GalleryImage properties, resolved against whatever
 * BindingContext the page is given; the constructor sets none.
 */
using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Models;

namespace Mobile.Views
{
	public class BigImagePage : ContentPage
	{
		Label lblUser;
		Label lblTime;
		Label lblCaption;
		Image img;
		Image logo;
				
		public BigImagePage ()
		{
			BackgroundColor = Colors.BG;

			if (Services.NetworkConnectionService.IsConnected ()) {
				SetupUI ();
				// The bindings attach to controls that SetupUI creates, so this call must come
				// after it.
				SetupBindings ();
			} else {
				SetupNoLoad ();
			}
		}

		void SetupNoLoad() 
		{
			var nl = new Label () {
				Text = "No connection",
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Start,
				IsVisible = true
			};

			Content = nl;
		}

		protected void SetupUI() {
			logo = new Image{Source="smLogo.png", Aspect = Aspect.AspectFit};
			lblUser = new Label{FontAttributes = FontAttributes.Bold, TextColor=Colors.Text, XAlign=TextAlignment.Start};
			lblTime = new Label{TextColor=Colors.Text, FontAttributes=FontAttributes.Bold, Opacity=AppSettings.SecondaryOpacity, HorizontalOptions= LayoutOptions.End, XAlign=TextAlignment.End};
			lblCaption = new Label{TextColor=Colors.Text, XAlign=TextAlignment.Start};
			img = new Image{HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand};

			// Two equal star columns split the row that holds the user name and the time. The four
			// auto rows size to their content.
			var grid = new Grid {
				ColumnDefinitions = {
					new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)}
				},
				RowDefinitions = {
					new RowDefinition{Height=GridLength.Auto},
					new RowDefinition{Height=GridLength.Auto},
					new RowDefinition{Height=GridLength.Auto},
					new RowDefinition{Height=GridLength.Auto}
				},
				Padding = new Thickness(AppSettings.PaddingSize)
			};

			// This overload takes left, right, top and bottom, so the logo spans columns 0 to 2 of
			// row 0, the full width. The image and caption below span the same way.
			grid.Children.Add(logo, 0, 2, 0, 1);
			grid.Children.Add(lblUser, 0, 1);
			grid.Children.Add(lblTime, 1, 1);
			grid.Children.Add(img, 0, 2, 2, 3);
			grid.Children.Add(lblCaption, 0, 2, 3, 4);

			Content = new ScrollView{Content = grid};
		}

		protected void SetupBindings() {

			lblTime.SetBinding<GalleryImage>(Label.TextProperty, v => v.Timestamp);
			img.SetBinding<GalleryImage>(Image.SourceProperty, v => v.ImageURL);
			lblUser.SetBinding<GalleryImage>(Label.TextProperty, v => v.UserName);
			lblCaption.SetBinding<GalleryImage>(Label.TextProperty, v => v.Caption);
		}

	}
}

/*
 * Shows one competition's details as a carousel of pages with a row of three pager tabs above it,
 * both bound to a TabbedCarouselViewModel built from the competition's ID. The tabs and the
 * carousel share the view model's CurrentPage through two-way bindings, so moving either one moves
 * the other. Toolbar items let the user share to social media and, while the event is running,
 * take a photo, which is sent out with a new gallery upload page. While the page is visible it
 * listens for NoConnection messages from five sender types and shows a connection alert for each
 * message.
 */
using System;
using Xamarin.Forms;
using SharedLibrary;
using Mobile.Views;
using Mobile.Controls;
using Mobile.ViewModels;
using Mobile.Models;
using XLabs.Platform.Services.Media;

using Mobile.Exceptions;
using Mobile.Helpers;
using Mobile.Data;
using Mobile.DependencyServices;
using Mobile.Services;

namespace Mobile.Navigation
{ 
	public class TabbedCarouselPage: ContentPage
	{
		View _tabs;
		StackLayout stackLayout;
		CarouselLayout carousel;
		/// <summary>
		/// The competition's ID, kept so uploaded photos are tagged with the event they belong to.
		/// </summary>
		int id;
		Image topLogo;

		/// <summary>
		/// Subscribing on appear and unsubscribing on disappear keeps one set of handlers active
		/// only while the page is shown, so returning to the page does not register duplicates.
		/// </summary>
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			SubscribeToNCMessages ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			UnsubscribeToNCMessages ();
		}

		public TabbedCarouselPage(Competition comp): base()
		{
			BackgroundColor = Helpers.Colors.BG;

			id = comp.CompetitionID;

			// The Pages, CurrentPage and Titles binding paths used below resolve against this view
			// model.
			BindingContext = new TabbedCarouselViewModel (id);

			Title = "Event Details";

			// Layout
			stackLayout = new StackLayout () {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, AppSettings.PaddingSize, 0, 0)
				};

			var pagesCarousel = CreatePagesCarousel ();

			// Pager tabs
			_tabs = CreateTabs ();

			topLogo = new Image { 
				Source = "smLogo.png",
				Aspect = Aspect.AspectFit
			};

			stackLayout.Children.Add (topLogo);
			stackLayout.Children.Add (_tabs);
			stackLayout.Children.Add (pagesCarousel);

			// The upload item appears only when today's date lies within the start and end dates,
			// inclusive at both ends and ignoring times; for an event running Monday to Wednesday,
			// it shows on Wednesday but not on Thursday.
			if (DateTime.Now.Date >= comp.StartDate.Date)
			{
				if (DateTime.Now.Date <= comp.EndDate.Date)
				{
					var uploadToolbarItem = new ToolbarItem(
						"Upload Photo",
						Icons.Photo,
						() => TakePhoto(),
						ToolbarItemOrder.Default);
					ToolbarItems.Add(uploadToolbarItem);
				}
			}

			var shareToolbarItem = new ToolbarItem(
				"Share",
				Icons.Share,
				() => ShareClicked(),
				ToolbarItemOrder.Default);

			// Share is added after upload, so when both items exist Share comes second.
			ToolbarItems.Add(shareToolbarItem);

			Content = stackLayout;

			// Checked once, at construction, so an offline user sees the alert as soon as the page
			// opens.
			CheckConnection ();
		}

		void CheckConnection()
		{
			if (!NetworkConnectionService.IsConnected ()) {
				ConnectionAlert ();
			}
		}

		CarouselLayout CreatePagesCarousel()
		{
			carousel = new CarouselLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// SelectedItem is bound TwoWay, so a swipe writes the new page back to CurrentPage,
			// and the tabs, bound to the same property, follow it.
			carousel.SetBinding(CarouselLayout.ItemsSourceProperty, "Pages");
			carousel.SetBinding(CarouselLayout.SelectedItemProperty, "CurrentPage", BindingMode.TwoWay);

			return carousel;
		}

		View CreateTabsContainer()
		{
			var tabContainer = new StackLayout();
			tabContainer.Children.Add(CreateTabs());
			return tabContainer;
		}

		View CreateTabs()
		{
			// Three equal columns in one 50-unit row, one column per tab; the labels come from
			// Titles, and the items and selection come from the same Pages and CurrentPage the
			// carousel uses.
			var pagerIndicatorTabs = new PagerIndicatorTabs
			{
				RowDefinitions =
				{
					new RowDefinition{Height=50},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
				},
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

			pagerIndicatorTabs.SetBinding(PagerIndicatorTabs.TitleListProperty, "Titles");
			pagerIndicatorTabs.SetBinding(PagerIndicatorTabs.ItemsSourceProperty, "Pages");
			pagerIndicatorTabs.SetBinding(PagerIndicatorTabs.SelectedItemProperty, "CurrentPage", BindingMode.TwoWay);
			return pagerIndicatorTabs;
		}

		protected async void ShareClicked()
		{
			var actionOptions = new string[] { 
				"Facebook", 
				"Twitter", 
				"Instagram" 
			};
				
			// Returns the chosen option's text; dismissing gives the cancel text or null, which
			// fall to the default case and do nothing.
			string result = await DisplayActionSheet ("Eldedex Social Media", "Cancel", null, actionOptions);

			IOpenInApp app = DependencyService.Get<IOpenInApp> ();

			switch (result) {
			case "Facebook":
				app.OpenInFacebook ("");
				break;
			case "Twitter":
				Device.OpenUri (new Uri (Paths.EldedexTwitter));
				break;
			case "Instagram":
				app.OpenInInstagram ("");
				break;
			default:
				break;

			}
		}

		protected async void TakePhoto()
		{
			try {
				// A null result skips all the work below; a NotConnectedException raised anywhere
				// in this block is turned into a NoConnection message.
				MediaFile mf = await ((TabbedCarouselViewModel)BindingContext).TakePicture();

				if(mf != null)
				{
					// The upload page is sent on the push message before it has a BindingContext;
					// the image is assigned to it at the end of this block.
					ContentPage p = new ImageGalleryUploadPage();

					//send desired relative page (via the p variable) to preform any work neccessary to transition to the next page
					MessagingCenter.Send<ContentPage, ContentPage>(this, "push", p);

					SharedLibrary.ImageGallery.PicOrientation orientation = SharedLibrary.ImageGallery.PicOrientation.Landscape;

					Converter.ConvertMediaFileToByteArray(mf);

					// Without EXIF data the orientation stays Landscape; any EXIF value not listed
					// below also maps to Landscape.
					if(mf.Exif != null)
					{
						// Top-right maps to Portrait, bottom-left to FlippedLandscape and
						// bottom-right to FlippedPortrait; top-left stays Landscape.
						switch (mf.Exif.Orientation) {
						case ExifLib.ExifOrientation.TopLeft:
							orientation = SharedLibrary.ImageGallery.PicOrientation.Landscape;
							break;
						case ExifLib.ExifOrientation.TopRight:
							orientation = SharedLibrary.ImageGallery.PicOrientation.Portrait;
							break;
						case ExifLib.ExifOrientation.BottomLeft:
							orientation = SharedLibrary.ImageGallery.PicOrientation.FlippedLandscape;
							break;
						case ExifLib.ExifOrientation.BottomRight:
							orientation = SharedLibrary.ImageGallery.PicOrientation.FlippedPortrait;
							break;
						default:
							orientation = SharedLibrary.ImageGallery.PicOrientation.Landscape;
							break;
						}
					}

					// The source lambda returns mf.Source whenever the image asks for its stream;
					// the post time is recorded in UTC, and the user name comes from the stored
					// account info.
					LocalGalleryImage image = new LocalGalleryImage(){
						CompetitionID = id,
						Image = mf,
						Source = ImageSource.FromStream(()=> mf.Source),
						Orientation = orientation,
						DatePosted = DateTime.UtcNow,
						UserName = AccountDatabase.Instance.GetInfo().userName
					};

					p.BindingContext = image;
				}


			}
			catch(NotConnectedException){
				//if NotConnected exception occurs --> send message
				MessagingCenter.Send<TabbedCarouselPage>( this, "NoConnection");
			}
		}


		//alerts
		void ConnectionAlert()
		{
			// Runs the alert on the main thread, so message handlers and other callers can raise
			// it from any thread.
			Device.BeginInvokeOnMainThread (() => {
				DisplayAlert("Whoops!", "We couldn't reach the server. Please verify your connection.", "OK");
			});
		}

		//Messaging center
		void SubscribeToNCMessages()
		{
			// Each sender type needs its own subscription, because MessagingCenter matches on the
			// sender type as well as on the message name.
			MessagingCenter.Subscribe<EventDetailView>(this, "NoConnection", s => {
				ConnectionAlert();
			});

			MessagingCenter.Subscribe<RXSearchViewModel<Routine>>(this, "NoConnection", s => {
				ConnectionAlert();
			});

			MessagingCenter.Subscribe<RXSearchViewModel<Judge>>(this, "NoConnection", s => {
				ConnectionAlert();
			});

			MessagingCenter.Subscribe<RoutineCell>(this, "NoConnection", s => {
				ConnectionAlert();
			});

			MessagingCenter.Subscribe<ImageGalleryView>(this, "NoConnection", s => {
				ConnectionAlert();
			});
		}

		void UnsubscribeToNCMessages()
		{
			// Removes the same five sender types that SubscribeToNCMessages registers; the order
			// of the calls does not matter.
			MessagingCenter.Unsubscribe<EventDetailView>(this, "NoConnection");
			MessagingCenter.Unsubscribe<RXSearchViewModel<Judge>>(this, "NoConnection");
			MessagingCenter.Unsubscribe<RXSearchViewModel<Routine>>(this, "NoConnection");
			MessagingCenter.Unsubscribe<RoutineCell>(this, "NoConnection");
			MessagingCenter.Unsubscribe<ImageGalleryView>(this, "NoConnection");
		}


	}
}

/*
 * Shows the details of one competition and lets the user open its schedule, program and results
 * PDFs or buy the program. The constructor starts Init, which builds the controls in SetupUI and
 * then loads CompetitionDetails through SetContext. Bindings and click handlers are then attached
 * by SetupBindings, once per view. Pull-to-refresh reloads through the same SetContext path. A
 * NotConnectedException from loading shows a placeholder and sends a "NoConnection" message. The
 * PDF buttons go through OpenAPDF, which records each downloaded file in
 * CompetitionDocumentDatabase and reopens that saved file when a later download cannot connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Controls;
using Mobile.Helpers;
using Mobile.Services;
using Mobile.Data;
using Mobile.Models;
using Mobile.DependencyServices;
using Mobile.Exceptions;
using Refractored.XamForms.PullToRefresh;
using System.Linq.Expressions;

namespace Mobile.Views
{
	/// <summary>
	/// A content view built for a single competition id; its controls are created in code rather
	/// than XAML.
	/// </summary>
	public class EventDetailView : ContentView
	{
		#region UI Components

		/// <summary>
		/// Text comes from bindings attached in SetupBindings, except lblNoItems, which is a
		/// placeholder shown when no details could be loaded.
		/// </summary>
		Label lblDates, lblType, 
		lblVenueName,
		lblNoItems,
		lblAdd;		

		/// <summary>
		/// Every button starts hidden. The venue check in SetupBindings shows or hides the map
		/// buttons, and the other four follow bindings to flags on the details.
		/// </summary>
		ListButton btnDirections, btnRestaurants, 
		btnSchedule, btnPurchase, btnViewProgram, 
		btnResults;		

		/// <summary>
		/// The competition id passed to every EventService call and used to key saved documents and
		/// purchase records.
		/// </summary>
		int compID;

		/// <summary>
		/// Composed in Init from the id, so an id of 42 gives "42_details".
		/// </summary>
		string key;
		PullToRefreshLayout refreshLayout;
		Image noConnectionImg;
		#endregion

		/// <summary>
		/// Stays false after a first load that fails, so a later successful refresh can still
		/// attach the bindings.
		/// </summary>
		bool bound = false;

		/// <summary>
		/// Init is started without being awaited, so the constructor returns as soon as the
		/// controls exist, before any details arrive.
		/// </summary>
		public EventDetailView (int id)
		{
			this.BackgroundColor = Colors.BG;
			Init (id);
		}

		/// <summary>
		/// SetupUI runs before the first await, so Content is set synchronously and the placeholder
		/// controls exist for the catch block.
		/// </summary>
		public async void Init (int id)
		{
			compID = id;

			key = id.ToString () + "_details";

			SetupUI ();

			try
			{
				// Must finish before SetupBindings, which casts BindingContext to
				// CompetitionDetails and reads its venue.
				await SetContext ();

				// A pull that finished while this load was pending has already attached them.
				if (!bound)
					SetupBindings ();

				lblNoItems.IsVisible = false;
				noConnectionImg.IsVisible = false;

				// Marks that bindings and click handlers are attached. Both this load and the
				// refresh command check this flag so handlers are added only once.
				bound = true;
			}
			catch (NotConnectedException e) 
			{				
				// Nothing was bound on this path, so both the label and the image are shown in
				// place of the details.
				SendConnectionMessage ();

				lblNoItems.IsVisible = true;
				noConnectionImg.IsVisible = true;
			}
			
		}

		public void SetupUI ()
		{
			lblNoItems = new Label() {				
				Text = "No details loaded",
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Start,
				IsVisible = false
			};

			// Shown alongside lblNoItems whenever a load or refresh hits no connection.
			noConnectionImg = NetworkConnectionService.GetNoConnectionImg ();

			lblDates = new Label () { 
				TextColor = Colors.Text, 
				HorizontalOptions = LayoutOptions.Center,
				Opacity = AppSettings.PrimaryOpacity
			};

			lblVenueName = new Label () { 
				TextColor = Colors.Text,
				Opacity = AppSettings.PrimaryOpacity,
				FontAttributes = FontAttributes.Bold,

			};

			lblType = new Label () { 
				TextColor = Colors.Text, 
				HorizontalOptions = LayoutOptions.Center,
				Opacity = AppSettings.PrimaryOpacity};

			lblAdd = new Label () { 
				TextColor = Colors.Text, 
				Opacity = AppSettings.PrimaryOpacity
			};

			btnDirections = new ListButton(){
				Image = Icons.Directions,
				Opacity = AppSettings.SecondaryOpacity,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions= LayoutOptions.CenterAndExpand,
				IsVisible = false};

			btnRestaurants = new ListButton(){
				Image = Icons.LocalResaurants,
				Opacity = AppSettings.SecondaryOpacity,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions= LayoutOptions.CenterAndExpand,
				IsVisible = false};

			btnSchedule = new ListButton(){
				TextColor = Colors.Text,
				Image = Icons.Schedule,
				Text = "View Schedule",
				Opacity = AppSettings.SecondaryOpacity,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions= LayoutOptions.Start,
				IsVisible = false};

			btnResults = new ListButton(){				
				Image = "ic_poll_black_48dp",
				TextColor = Colors.Text,
				Text = "View Results",
				Opacity = AppSettings.SecondaryOpacity,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions= LayoutOptions.Start,
				IsVisible = false};

			btnPurchase = new ListButton(){
				TextColor = Colors.Text,
				Image = "ic_library_add_black_48dp",
				Text = "Purchase Program",
				Opacity = AppSettings.SecondaryOpacity,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions= LayoutOptions.Start,
				IsVisible = false};

			btnViewProgram = new ListButton(){
				Image = "ic_library_books_black_48dp",
				TextColor = Colors.Text,
				Text = "View Program",
				Opacity = AppSettings.SecondaryOpacity,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions= LayoutOptions.Start,
				IsVisible = false};

			var venueAdd = new StackLayout () { 
				Orientation = StackOrientation.Vertical,
				Children = { lblVenueName,lblAdd}
			};

			// Five equal star columns. The venue name and address span columns 0 to 3, three
			// fifths of the width, and the restaurant and directions icons take one column each.
			var grid = new Grid(){
				ColumnDefinitions = new ColumnDefinitionCollection {
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  }					
				}
			};

			grid.Children.Add (venueAdd,0,3,0,1);
			grid.Children.Add (btnRestaurants,3,4,0,1);
			grid.Children.Add (btnDirections,4,5,0,1);

			// Two columns and four auto-height rows. Each action button spans both columns on a
			// row of its own, in the order schedule, purchase, program, results.
			var gridButtons = new Grid(){
				ColumnDefinitions = new ColumnDefinitionCollection {
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  },
					new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)  }
				},
				RowDefinitions = new RowDefinitionCollection {
					new RowDefinition{ Height = GridLength.Auto },
					new RowDefinition{ Height = GridLength.Auto },
					new RowDefinition{ Height = GridLength.Auto },
					new RowDefinition{ Height = GridLength.Auto }
				}
			};

			gridButtons.Children.Add (btnSchedule,0,2,0,1);
			gridButtons.Children.Add (btnPurchase,0,2,1,2);
			gridButtons.Children.Add(btnViewProgram,0,2,2,3);
			gridButtons.Children.Add (btnResults,0,2,3,4);

			var stack = new StackLayout () { 
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(AppSettings.PaddingSize, Device.OnPlatform(AppSettings.iOSTopPadding, 0, 0), AppSettings.PaddingSize, 0),
				Children = {lblNoItems, noConnectionImg, lblDates, lblType, grid, gridButtons}
			};

			var scroll = new ScrollView () { 
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Content = stack
			};

			// Wraps the scroll view so a pull gesture anywhere on the details triggers
			// RefreshCommand.
			refreshLayout = new PullToRefreshLayout () { 
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Content = scroll,
				RefreshColor = Color.FromHex("#3498db"),
				BackgroundColor = Color.White
			};

			// Repeats the Init sequence. IsRefreshing is cleared on both the success and the
			// no-connection path so the spinner always stops.
			refreshLayout.RefreshCommand = new Command (async() => {
				try {
					refreshLayout.IsRefreshing = true;				
					await SetContext ();
					refreshLayout.IsRefreshing = false;
					if(!bound)
					{
						SetupBindings();
						bound = true;
					}					
					lblNoItems.IsVisible = false;	
					noConnectionImg.IsVisible = false;
				} 
				catch (NotConnectedException e) 
				{
					refreshLayout.IsRefreshing = false;
					SendConnectionMessage();
					noConnectionImg.IsVisible = true;
					// After an earlier successful load the old details stay on screen, so only the
					// image is shown. The label appears only if nothing was ever bound.
					lblNoItems.IsVisible = !bound;
				}
				
			});			

			Content = refreshLayout;					
		}
		/// <summary>
		/// Sets the binding context for each element
		/// </summary>
		/// <returns>The context.</returns>
		public async Task SetContext()
		{
			// A NotConnectedException from here passes up to Init or the refresh command.
			// BindingContext is then left unchanged.
			var deets = await EventService.Instance.GetDetails(compID);
			// The view's context is inherited by every control without its own context, including
			// the four action buttons bound in SetupBindings.
			BindingContext = deets;
			// The labels keep an explicit binding context, so each load hands them the new details.
			lblDates.BindingContext = lblType.BindingContext = lblVenueName.BindingContext = lblAdd.BindingContext = deets;
		}
		/// <summary>
		/// Sets up the bindings for each UI element
		/// </summary>
		public async void SetupBindings()
		{
			// Runs once per view. It casts BindingContext to CompetitionDetails, so SetContext
			// must have succeeded first.
			lblDates.BindingContext = 
				lblType.BindingContext = BindingContext;

			lblDates.SetBinding (Label.TextProperty, "DateRange", BindingMode.Default);
			lblType.SetBinding (Label.TextProperty, "CompetitionType", BindingMode.Default);

			// The venue block below reads this first-loaded instance. mapUrl and restaurantsUrl
			// are built once from it and keep that address for the life of the view.
			var deets = (CompetitionDetails)BindingContext;
			if (deets.venue != null) {				

				// A chained assignment: all six properties become true, showing the venue text and
				// enabling both map buttons.
				lblVenueName.IsVisible = lblAdd.IsVisible = btnDirections.IsVisible = btnDirections.IsEnabled =  btnRestaurants.IsEnabled = btnRestaurants.IsVisible =  true;
				lblVenueName.BindingContext = 
					lblAdd.BindingContext = BindingContext;

				lblVenueName.SetBinding (Label.TextProperty, "venue.VenueName", BindingMode.TwoWay);
				lblAdd.SetBinding (Label.TextProperty, "AddressFull", BindingMode.Default);
				// The geocoder is fetched only on iOS. On other platforms gmaps is null, and
				// latLong keeps the default values of a new LatLong.
				var gmaps = Device.OnPlatform<IGeocode>(DependencyService.Get<IGeocode>(),null,null);

				var latLong = new LatLong ();

				if(gmaps != null)
				{
					// Only the iOS restaurants link below uses these coordinates.
					latLong = await gmaps.LatLongFromAddress(deets.AddressFull);
				}

				// Directions go to Apple Maps on iOS and to Google Maps on Android, with the
				// address as the destination. Other platforms get an empty string.
				string mapUrl = Device.OnPlatform (
				"http://www.maps.apple.com/?daddr=" + deets.GooleMapsAddress,
					"http://maps.google.com?daddr=" + deets.GooleMapsAddress, "");

				// On iOS the search is centred on the geocoded latitude and longitude. On Android
				// the address text is embedded in the search path instead.
				string restaurantsUrl = Device.OnPlatform (
				     "http://www.maps.apple.com/?q=Restaurants&near=" + latLong.Latitude + ',' + latLong.Longitude,
					"http://www.google.com/maps/search/Restaurants+near+" + deets.GooleMapsAddress, "");

				btnDirections.Clicked += (s, e) => 
				{		
					Device.OpenUri(new Uri(mapUrl)); 
				};

				btnRestaurants.Clicked += (s, e) => { Device.OpenUri(new Uri(restaurantsUrl)); };
			}
			else{
				lblVenueName.IsVisible = lblAdd.IsVisible = btnDirections.IsVisible = btnDirections.IsEnabled =  btnRestaurants.IsEnabled = btnRestaurants.IsVisible =false;
			}

			//Create button bindings for the correct button that is visible

			btnPurchase.SetBinding (ListButton.IsVisibleProperty, (CompetitionDetails vm) => vm.NotPurchasedProgram);
			// These typed bindings resolve against the inherited BindingContext, so after a
			// refresh each button's visibility follows the newly loaded flags.
			btnViewProgram.SetBinding (ListButton.IsVisibleProperty, (CompetitionDetails vm) => vm.PurchasedProgram);
			btnSchedule.SetBinding (ListButton.IsVisibleProperty, (CompetitionDetails vm) => vm.ScheduleExists);
			btnResults.SetBinding (ListButton.IsVisibleProperty, (CompetitionDetails vm) => vm.ResultsExists);	


			//Setup click event handlers
			btnPurchase.Clicked += async(s, e) => {

				// A refresh may have replaced the details since the bindings were set up.
				deets = (CompetitionDetails)BindingContext;

				// Saved so the label can be restored on every exit path, including both catch
				// blocks.
				var origText = btnPurchase.Text;

				btnPurchase.IsEnabled = false;
				btnPurchase.Text = "Purchasing...";

				// When the program is already bought, no store call is made and the button is
				// simply restored below.
				if(!deets.PurchasedProgram)
				{
					try{
						var iapPurchaser = DependencyService.Get<IIAPService>();
						// Falls back to a fixed product id when the details carry no ProgramSKU.
						var programToken = (deets.ProgramSKU != null ? deets.ProgramSKU : "com.solletia.eldedex.programtoken");
						
						var products = await iapPurchaser.GetProducts (new [] {
						            programToken
						        });
						var productList = new List<InAppProduct> (products);
						// The price is taken from the first product returned, and parsing allows a
						// currency symbol and a decimal point, so "$4.99" gives 4.99. With no
						// products the price recorded is zero.
						var price = productList.Count > 0 ? Decimal.Parse (productList.First ().Price, System.Globalization.NumberStyles.AllowCurrencySymbol | System.Globalization.NumberStyles.AllowDecimalPoint) : Decimal.Zero;
						
						NativePurchaseResult purchase = await iapPurchaser.Purchase (programToken);
						
						var purchaseService = new PurchaseService();
						// The record is created and saved locally before it is posted, so it stays
						// in InAppPurchaseDatabase when the post fails or returns zero.
						var purchaseRecord = purchaseService.CreatePurchaseRecord (purchase, programToken,compID,price);
						
						InAppPurchaseDatabase.Instance.Save (purchaseRecord);
						
						// An unconsumed purchase is not posted. The user gets an error message
						// instead.
						if (purchase.Consumed) {
							
							// A result above zero counts as success. Only then is the local record
							// deleted and the program opened.
							var postResult = await purchaseService.PostPurchase (purchaseRecord);
							
							//If the post was successful delete the charge from ste
							if (postResult > 0) {
								
								InAppPurchaseDatabase.Instance.DeletePurchase (purchaseRecord);
								
								// Sets the flag on the current details object, and the buttons are
								// swapped directly so the change shows without a reload.
								deets.PurchasedProgram = true;
								
								btnPurchase.IsVisible = false;
								btnViewProgram.IsVisible = true;
								
								// Downloads and shows the program at once, through the same
								// OpenAPDF path as the View Program button.
								await OpenProgram (s, e);
							}
						} else {
							// Sent through MessagingCenter under "DisplayError", so whatever page
							// subscribes with a ContentView sender shows it.
							MessagingCenter.Send<ContentView,string> (this, "DisplayError", "There was an error with your purchase, be sure you are connected and restart the application.");
						}

						//release IAP Service
						iapPurchaser = null;
						programToken = null;
						purchaseRecord = null;
					}
					catch(TaskCanceledException tce){
						btnPurchase.IsEnabled = true;
						btnPurchase.Text  = origText;
					}
					catch(Exception ex)
					{
						btnPurchase.IsEnabled = true;
						btnPurchase.Text = origText;
						MessagingCenter.Send<ContentView,string> (this, "DisplayError", "Purchase Canceled or Failed");
					}
				}

				// Runs after the success path and both catch blocks, so the button is re-enabled
				// and relabelled however the purchase ended.
				btnPurchase.IsEnabled = true;
				btnPurchase.Text = origText;
			};

			// The schedule, program and results handlers follow the same pattern: disable the
			// button, show "Downloading...", await the open, then restore the label.
			btnSchedule.Clicked += async(s, e) => 
			{
				var origText = btnSchedule.Text;

				btnSchedule.IsEnabled = false;
				btnSchedule.Text = "Downloading...";
				
				await OpenSchedule(s,e);

				btnSchedule.IsEnabled = true;
				btnSchedule.Text = origText;
			};

			btnViewProgram.Clicked += async(s, e) => 
			{
				var origText = btnViewProgram.Text;
				
				btnViewProgram.IsEnabled = false;
				btnViewProgram.Text = "Downloading...";
				
				await OpenProgram(s,e);

				btnViewProgram.IsEnabled = true;
				btnViewProgram.Text = origText;
			};

			btnResults.Clicked += async(s, e) => 
			{
				var origText = btnResults.Text;
				
				btnResults.IsEnabled = false;
				btnResults.Text = "Downloading...";
				
				await OpenResults(s,e);

				btnResults.IsEnabled = true;
				btnResults.Text = origText;
			};
		}
		/// <summary>
		/// Opens a pdf from the web and displays it on the device using a PDF Viewer, saves the document info to be avaiable for offline viewing
		/// </summary>
		/// <returns>The APD.</returns>
		/// <param name="docType">Doc type.</param>
		/// <param name="APICall">API call.</param>
		public async Task OpenAPDF(DocumentType docType, Task<string> APICall)
		{
			// APICall is a task started by the caller, so awaiting it here is where a
			// NotConnectedException surfaces. A null or whitespace path saves and shows nothing.
			var path = "";
			try 
			{
				//get document
				path = await APICall;
				// generate information about the pdf to store
				if(!String.IsNullOrWhiteSpace(path))
				{
					// Info is saved before the viewer opens, so this path is available to the
					// offline fallback below on later attempts.
					GenAndSaveDocInfo(path,docType);
					//open pdf
					ShowPDF(path);
				}
				
			}
			catch(NotConnectedException e) 
			{
				// With no connection, the most recently saved document of this type for this
				// competition is shown. The user is told about the connection only when none was
				// saved.
				var doc = GetDoc(docType);
				
				if (doc != null) 
				{
					ShowPDF(doc.Path);
				}
				else {
					SendConnectionMessage ();
				}				
			}
		}
		/// <summary>
		/// Opens the schedule PDF.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Argument args.</param>
		public async Task OpenSchedule (object sender, EventArgs args)
		{
			// The schedule request starts when this argument is evaluated. OpenAPDF only awaits
			// it.
			await OpenAPDF(DocumentType.Schedule, EventService.Instance.GetCompetitionSchedule (this.compID));
		}
		/// <summary>
		/// Opens the program PDF.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Event Args.</param>
		public async Task OpenProgram (object sender, EventArgs args)
		{
			await OpenAPDF(DocumentType.Program, EventService.Instance.GetCompetitionProgram (this.compID));
		}
		/// <summary>
		/// Opens the result PDF.
		/// </summary>
		/// <returns>The async.</returns>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Event Args.</param>
		public async Task OpenResults (object sender, EventArgs args)
		{
			await OpenAPDF(DocumentType.Result, EventService.Instance.GetCompetitionResults (this.compID));
		}
		/// <summary>
		/// Shows the PDF.
		/// </summary>
		/// <param name="path">Path.</param>
		private void ShowPDF (string path)
		{
			// Resolves the platform PDF viewer through DependencyService each time a document is
			// shown.
			var pdfViewer = DependencyService.Get<IViewPDF> ();
			pdfViewer.OpenPDF(path);
		}
		/// <summary>
		/// Gets the document info.
		/// </summary>
		/// <returns>The document.</returns>
		/// <param name="docType">Document type.</param>
		private CompetitionDocumentInfo GetDoc(DocumentType docType)
		{	
			// Looks the document up by competition id and document type, the same pair stored by
			// GenCompDocInfo.
			return CompetitionDocumentDatabase.Instance.GetDocument (compID,docType);		
		}
		/// <summary>
		/// Generates and saves the doc info.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="docType">Doc type.</param>
		private void GenAndSaveDocInfo(string path, DocumentType docType)
		{
			var docInfo = GenCompDocInfo(path,docType);
			
			CompetitionDocumentDatabase.Instance.Save(docInfo);	
		}
		/// <summary>
		/// Generates the competition document info.
		/// </summary>
		/// <returns>The comp document info.</returns>
		/// <param name="path">Path.</param>
		/// <param name="docType">Document type.</param>
		private CompetitionDocumentInfo GenCompDocInfo(string path, DocumentType docType)
		{
			// The enum is stored as an int, and DateDownloaded uses local time.
			return new CompetitionDocumentInfo () { 
				CompetitionID = compID,
				DocumentType = (int)docType,
				DateDownloaded = DateTime.Now,
				Path = path
			};
		}

		//Sends a no connection warning to the mobile MasterDetailPage or tabbed page when it is subscribed to
		public void SendConnectionMessage()
		{
			// Sent with no payload. Subscribers must register for the EventDetailView sender type
			// and the "NoConnection" message name.
			MessagingCenter.Send<EventDetailView> (this, "NoConnection");
		}
	}
}

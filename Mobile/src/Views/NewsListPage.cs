using System;

using Mobile.Models;
using Mobile.ViewModels;
using Xamarin.Forms;
using System.Linq;

namespace Mobile.Views
{
	/// <summary>
	/// News screen with search turned off: loads the first page on construction, pages in more
	/// items when the last row appears, and asks before opening an article link outside the app.
	/// </summary>
	public class NewsListPage : SearchPage<Article>
	{
	 
		bool eventSet = false; // keeps track of whether or not the event handler has been attached

		public NewsListPage ()
		{
			BackgroundColor = Helpers.Colors.BG;
			Title = @"News";
			Searchable (false);

			// Runs after the base constructor, so BindingContext and listView must already be set
			// up by SetupBindings.
			SetupRX();
		}

		protected override void SetupUI(){
			base.SetupUI();
			lblNoItems.Text = @"No news loaded";
		}

		protected override void SetupBindings(){
			BindingContext = new NewsViewModel();
			//Binding XAML types not supported in PCLs, so element must be set in C#
			listView.ItemTemplate = new DataTemplate (typeof(Controls.NewsCell));
			listView.HasUnevenRows = true; // this allows the news pictures to be of variable size

			base.SetupBindings ();

			listView.ItemTapped += (s, e) => {
				listView.SelectedItem = null; // deselect the cell upon tapping it
			};
		}
			
		public void SetupRX(){
			var nvm = BindingContext as NewsViewModel;

			// Initial load with an empty query and no skip count.
			nvm.GetObservable("").Subscribe(nvm.OnSearchResult, nvm.HandleConnectionError);

			listView.ItemAppearing+= (object sender, ItemVisibilityEventArgs e) => {

				// Loads more only when the last row appears, no request is in flight and the list
				// has more than one item; the skip count is the current count, e.g. 20 loaded
				// means the next call skips 20.
				if (e.Item == nvm.ListSource[nvm.ListSource.Count -1]
					&& !nvm.IsBusy
					&& nvm.ListSource.Count > 1) { 

					// do a whole new search except skip all the elements we already got
					nvm.GetObservable("", nvm.ListSource.Count).Subscribe(nvm.OnLoadMoreItems, nvm.HandleConnectionError);
				} 

				else if (Device.OS == TargetPlatform.iOS && !eventSet){
					// since news images are downloaded after the page is created, the initial layout will be off
					// we will attach an event on the first object that will detect it's image finishing, and redraw the page as a whole
					// the event will then be removed. iOS only.
					((Article)e.Item).ImgLoaded += RemeasureList;
					eventSet = true;
				}
			};

			listView.ItemSelected += async (object sender, SelectedItemChangedEventArgs e) => {

				// when you select the cell, have an alert box pop up with a message
				// if okay, then the user will be redirected to the link. if not, nothing happens
				if (e.SelectedItem != null) {
					Article selected = e.SelectedItem as Article;

					if(!String.IsNullOrWhiteSpace(selected.LinkURL)){
						var cont = await DisplayAlert("External Navigation", "Would you like to open " + selected.LinkURL+ "? This will take you out of the Starbound App.", "Yes", "No");
						if(cont) Device.OpenUri(new Uri (selected.LinkURL));
					}
				}
			};
		}

		/// <summary>
		/// Inserting and removing a blank item at index 1 makes the list lay out its rows again, so
		/// the first image's real size is used. It then detaches itself, so this runs once.
		/// </summary>
		public void RemeasureList(object sender, EventArgs e){
			NewsViewModel nvm = BindingContext as NewsViewModel; 
			nvm.ListSource[0].ImgLoaded -= RemeasureList; // remove the event
			Article blank = new Article();

			nvm.ListSource.Insert(1, blank);
			nvm.ListSource.RemoveAt(1);
		}

		/// <summary>
		/// Returning true consumes the back button, so this page is never popped by it.
		/// </summary>
		protected override bool OnBackButtonPressed(){
			return true;
		}
	}
}

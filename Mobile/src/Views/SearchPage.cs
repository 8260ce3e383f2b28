/*
 * Builds a generic search page that stacks a no-items label, a no-connection image, a search bar,
 * a pull-to-refresh list and an activity indicator. The constructor creates the controls first and
 * then binds them to the RXSearchViewModel<T> in BindingContext. A subclass must therefore set
 * BindingContext in its SetupBindings override before calling the base. Pulling the list reloads
 * the first page for the search bar's text and passes results and errors to the view model.
 */
using System;
using Mobile.Helpers;
using Mobile.Services;
using Mobile.ViewModels;
using Xamarin.Forms;
using Mobile.Controls;

namespace Mobile.Views
{
	/// <summary>
	/// The page form of RXSearchView: a search bar over a list of the view model's ListSource.
	/// </summary>
	public class SearchPage<T>: ContentPage
	{
		protected SearchBar searchBar;
		public InnerListView listView;
		public ActivityIndicator ai;
		public Label lblNoItems;
		public Image noConnectionImg;

		/// <summary>
		/// SetupUI runs before SetupBindings, which a subclass uses to set the BindingContext.
		/// </summary>
		public SearchPage() {
			this.BackgroundColor = Colors.BG;
			SetupUI ();
			SetupBindings ();
			// Set after both setup steps, so it also applies when a subclass's SetupUI replaces
			// listView.
			listView.HasUnevenRows = true;
		}

		protected virtual void SetupUI()
		{
			searchBar = new SearchBar { Placeholder = "Search Text", BackgroundColor = Color.Transparent };
			noConnectionImg = NetworkConnectionService.GetNoConnectionImg ();
			lblNoItems = new Label {TextColor = Colors.Text, Text = "No items loaded", XAlign = TextAlignment.Center, YAlign = TextAlignment.Center, IsVisible = false  };
			listView = new InnerListView();
			if (Device.OS == TargetPlatform.Android) listView.BackgroundColor = Colors.BG;
			ai = new ActivityIndicator {IsVisible = false, IsRunning = true  };

			Content = new StackLayout {
				Children = {
					lblNoItems,
					noConnectionImg,
					searchBar,
					listView,
					ai,
				},
			};
		}

		protected void Searchable(bool searchable) {
			searchBar.IsVisible = searchable;
		}

		protected virtual void SetupBindings()
		{
			// The view model is read once, here; a BindingContext set later does not reach the
			// refresh handler.
			var viewModel = (RXSearchViewModel<T>)BindingContext;
			listView.IsPullToRefreshEnabled = true;
			listView.Refreshing += (object sender, EventArgs e) => {
				viewModel.GetObservable(searchBar.Text, 0).Subscribe(viewModel.OnSearchResult, viewModel.HandleConnectionError);
				// EndRefresh runs as soon as Subscribe returns, without waiting for
				// OnSearchResult.
				listView.EndRefresh();
			};
			// The list shares the page's view model, so it follows ListSource when search results
			// replace it.
			listView.BindingContext = BindingContext;
			listView.SetBinding (Xamarin.Forms.ItemsView<Cell>.ItemsSourceProperty, "ListSource");
			lblNoItems.SetBinding<RXSearchViewModel<T>>(Xamarin.Forms.VisualElement.IsVisibleProperty, vm => vm.NoListItems);
			noConnectionImg.SetBinding<RXSearchViewModel<T>>(Xamarin.Forms.VisualElement.IsVisibleProperty, vm => vm.NoConnection);
		}
	}
}

/*
 * Provides a generic search screen: a search bar over a pull-to-refresh list, plus a no-items
 * label, a no-connection image and a hidden activity indicator. SetupUI builds the controls and
 * SetupBindings wires them to an RXSearchViewModel<T> held in BindingContext, so the context must
 * be set before either runs. The constructor taking a view model does that itself, while
 * subclasses use the parameterless constructor, set BindingContext, then call Init.
 */
using System;
using Mobile.Helpers;
using Mobile.Services;
using Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Controls;

namespace Mobile.Views
{
	public class RXSearchView<T>: ContentView
	{
		protected SearchBar searchBar;
		public InnerListView listView;
		public BoxView boxView;
		public ActivityIndicator ai;
		public Label lblNoItems;
		public Image noConnectionImg;
		

		/// <summary>
		/// Builds no controls; the caller must set BindingContext and then call Init before the
		/// view is usable.
		/// </summary>
		public RXSearchView() {
			this.BackgroundColor = Colors.BG;

		}

		public void Init() {
			SetupUI ();
			SetupBindings ();
			listView.HasUnevenRows = true;
		}

		public RXSearchView(RXSearchViewModel<T> ctex) {
			BindingContext = ctex;
			SetupUI ();
			SetupBindings ();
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
			var stack = new StackLayout { 
				Children ={
					lblNoItems,
					noConnectionImg,
					searchBar,
					listView,
					ai,
				},

			};

			Content = stack;
		}

		/// <summary>
		/// Only valid after SetupUI has created the search bar.
		/// </summary>
		protected void Searchable(bool searchable) {
			searchBar.IsVisible = searchable;
		}

		protected virtual void SetupBindings()
		{
			var viewModel = (RXSearchViewModel<T>)BindingContext;
			listView.IsPullToRefreshEnabled = true;
			// Pull-to-refresh reruns the current search text from offset 0; EndRefresh runs right
			// after subscribing, so the spinner stops without waiting for results.
			listView.Refreshing += (object sender, EventArgs e) => {
				viewModel.GetObservable(searchBar.Text, 0).Subscribe(viewModel.OnSearchResult, viewModel.HandleConnectionError);
				listView.EndRefresh();
			};
			listView.BindingContext = BindingContext;
			listView.SetBinding (Xamarin.Forms.ItemsView<Cell>.ItemsSourceProperty, "ListSource");
			lblNoItems.SetBinding<RXSearchViewModel<T>>(Xamarin.Forms.VisualElement.IsVisibleProperty,	vm => vm.NoListItems);
			noConnectionImg.SetBinding<RXSearchViewModel<T>>(Xamarin.Forms.VisualElement.IsVisibleProperty, vm => vm.NoConnection);
		}
	}
}

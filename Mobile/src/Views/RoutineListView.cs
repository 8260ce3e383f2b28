/*
 * Lists routines for the given id with live search and endless scrolling. The constructor sets an
 * RXRoutineSearchViewModel as BindingContext before Init, because the base SetupBindings reads it,
 * and calls SetupRX last since that needs the search bar and list Init creates. Typed text flows
 * through a throttled Rx chain into OnSearchResult, reaching the bottom of the list appends the
 * next page through OnLoadMoreItems, and tapping a routine flips its Tapped flag.
 */
using System;
using System.Linq;
using Mobile.Controls;
using Mobile.Helpers;
using Mobile.Models;
using Mobile.Services;
using Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Mobile.Exceptions;
using System.Diagnostics;
using Mobile.Data;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;

namespace Mobile.Views
{
	public class RoutineListView : RXSearchView<Routine>
	{
		

		public RoutineListView(int id)
		{
			BackgroundColor = Colors.BG;
			BindingContext = new RXRoutineSearchViewModel (id);
			Init ();
			Searchable (true);
			SetupRX ();
		}

		protected override void SetupUI()
		{
			base.SetupUI ();
			lblNoItems.Text = "No routines loaded";
		}

		protected override void SetupBindings()
		{
			listView.ItemTemplate = new DataTemplate(typeof(RoutineCell));
			listView.ItemTapped += (object sender, ItemTappedEventArgs e) => {
				var item = (Routine)e.Item;
				item.Tapped = !item.Tapped;
				if(Device.OS == TargetPlatform.Android) { // Android does not update cell, so reload rows manually
					var routine = new Routine {  StyleCategory = "TEMP", students = new List<Student>{ new Student()}  };
					var viewModel = (RXRoutineSearchViewModel)BindingContext;
					// Inserting and then removing a placeholder leaves the list's contents
					// unchanged but raises collection-change notifications.
					viewModel.ListSource.Insert(0, routine);
					viewModel.ListSource.RemoveAt(0);
				}
				(listView).SelectedItem = null;
				return;
			};

			listView.BindingContext = BindingContext;
			ai.SetBinding(Xamarin.Forms.View.IsVisibleProperty, "IsBusy");
			base.SetupBindings ();
		}
		IObservable<List<Routine>> obby;
		public void SetupTextChanges(RXRoutineSearchViewModel rxvm) 
		{
			var search = Observable.FromEventPattern<TextChangedEventArgs> (addHandler: h => searchBar.TextChanged += h,
				removeHandler: h => searchBar.TextChanged -= h)
				.Select(x => ((SearchBar)x.Sender).Text);

			 // Text must settle for 250 ms before a search runs, a repeat of the same text is
			 // dropped, and Switch discards results from an earlier search once a newer one
			 // starts.
			 obby = 
			search.Throttle (TimeSpan.FromMilliseconds (250))
				.DistinctUntilChanged ()
				.Select (rxvm.SearchObservable)
				.Switch ();
			
			SubscribeToTextChanges (rxvm);

			return;
		}

		public void SubscribeToTextChanges(RXRoutineSearchViewModel rxvm) 
		{
			obby
				.Subscribe (rxvm.OnSearchResult,OnError);

			return;
		}

		public void OnError(Exception ex)
		{
			var viewModel = (RXRoutineSearchViewModel)BindingContext;
			viewModel.HandleConnectionError (ex);
			// An Rx subscription ends after its error notification, so the chain is subscribed
			// again to keep search-as-you-type working.
			SubscribeToTextChanges (viewModel);
		}

		protected async void SetupRX() 
		{
			var rxvm = (RXRoutineSearchViewModel)BindingContext;
			SetupTextChanges (rxvm);
			listView.ItemAppearing += (object sender, ItemVisibilityEventArgs e) => {
				// With 20 routines loaded, the 20th appearing requests items from offset 20;
				// nothing is requested while IsBusy is set, and whitespace-only search text is
				// sent as an empty string.
				if (!rxvm.IsBusy && rxvm.ListSource.Count > 0 && e.Item == rxvm.ListSource[rxvm.ListSource.Count - 1] ) // You are at the bottom
				{
					var text = !string.IsNullOrWhiteSpace(searchBar.Text) ? searchBar.Text : "";
					rxvm.GetObservable(text, rxvm.ListSource.Count).Subscribe(rxvm.OnLoadMoreItems,rxvm.HandleConnectionError);
				}
			};
			
			rxvm.GetObservable(searchBar.Text,0).Subscribe(rxvm.OnSearchResult, rxvm.HandleConnectionError);
		}


	}



}

/*
 * Shows a searchable competition list that loads more items as the user scrolls, driven by Rx
 * observables from RXEventSearchViewModel. An initial empty search fills the list, typing runs
 * throttled searches, and reaching the last item fetches more results using the current count as
 * the offset. Selecting an item sends a "push" message through MessagingCenter.
 */
using System;

using Xamarin.Forms;
using System.Collections.Generic;
using Mobile.ViewModels;
using Mobile.Models;
using Mobile.Controls;
using System.Reactive.Linq;
using Mobile.Navigation;
using Mobile.Helpers;
using System.Reactive;

namespace Mobile.Views
{
    public class RXEventsPage : SearchPage<Competition>
    {
        /// <summary>
        /// Kept in a field so the page can subscribe to it again after an error ends a
        /// subscription.
        /// </summary>
        IObservable<List<Competition>> obby;

        public RXEventsPage()
        {
            BackgroundColor = Colors.BG;
            Title = "Events";

            SetupRX();
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            lblNoItems.Text = "No competitions loaded";
            searchBar.Placeholder = "Search Event Name";
        }

        protected override void SetupBindings()
        {
            BindingContext = new RXEventSearchViewModel();

            listView.ItemTemplate = new DataTemplate(typeof(EventCell));
            listView.ItemSelected += (sender, e) => 
            {
                // Clearing SelectedItem below lets the same competition be tapped again; the reset
                // raises ItemSelected with null, which this check skips.
                if(e.SelectedItem != null) {
                    var vm = (Competition)e.SelectedItem;
                    var page = new TabbedCarouselPage(vm)
                    {
                        Title = vm.CompetitionName
                    };

                    MessagingCenter.Send<ContentPage,ContentPage>(this, "push", page);

                    listView.SelectedItem = null;
                }
            };

            ai.SetBinding(ActivityIndicator.IsVisibleProperty, "IsBusy");

            base.SetupBindings();
        }

        /// <summary>
        /// Casts BindingContext, so it needs the view model that SetupBindings assigns. IsBusy
        /// starts as true so the load-more handler waits for the initial search.
        /// </summary>
        protected void SetupRX() {
            var rxvm = (RXEventSearchViewModel)BindingContext;

            rxvm.IsBusy = true;
            SetupTextChanges (rxvm);

            //Load More
            listView.ItemAppearing += (sender, e) => {
                // Example: with 20 items loaded and none in flight, item 19 coming into view
                // requests GetObservable(text, 20).
                if(!rxvm.IsBusy && rxvm.ListSource.Count > 0 && e.Item == rxvm.ListSource[rxvm.ListSource.Count-1])
                    rxvm.GetObservable(searchBar.Text, rxvm.ListSource.Count)
                    .Subscribe(rxvm.OnLoadMoreItems, rxvm.HandleConnectionError);
            };


            //Initial Search
            rxvm.GetObservable("", 0).Subscribe(rxvm.OnSearchResult, rxvm.HandleConnectionError);
        }

        public void SetupTextChanges(RXEventSearchViewModel rxvm) {
            // After 250 ms without typing, and only if the text has changed, each search-bar text
            // becomes a search; Switch discards results from any earlier search still running.
            var textChangedObs = Observable.FromEventPattern<TextChangedEventArgs>(
                    add => searchBar.TextChanged += add,
                    remove => searchBar.TextChanged -= remove)
                    .Select (x => ((SearchBar)x.Sender).Text);

            //Text Changed Search
            obby = (from tc in textChangedObs
                    .Throttle(TimeSpan.FromMilliseconds(250))
                    .DistinctUntilChanged()
                    select rxvm.SearchObservable(tc)).Switch ();

            SubscribeToTextChanges (rxvm);
        }

        public void SubscribeToTextChanges(RXEventSearchViewModel rxvm) {
            obby.Subscribe(rxvm.OnSearchResult, OnError);
        }

        /// <summary>
        /// An Rx error ends the subscription, so after reporting the error this subscribes again to
        /// keep searching on later text changes.
        /// </summary>
        public void OnError(Exception ex) {
            var rxvm = (RXEventSearchViewModel)BindingContext;
            rxvm.HandleConnectionError (ex);
            SubscribeToTextChanges (rxvm);
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so it never pops this page.
        /// </summary>
        protected override bool OnBackButtonPressed() { return true; }
    }
}

/*
 * Builds the app's root split-view page, with the menu list as master and a navigation-wrapped
 * page as detail. Tapping a menu item replaces the detail with a fresh instance of that item's
 * target type, asking for confirmation first when the item is marked modal. The constructor also
 * subscribes to MessagingCenter messages, so other views can push or pop pages, swap the detail or
 * raise alerts on whatever detail is current. Unsubscribe removes those same subscriptions.
 */
using System;

using Xamarin.Forms;

using Mobile.Views;
using Mobile.Models;
using Mobile.Data;
using Mobile.Helpers;
using Mobile.Controls;
using Mobile.ViewModels;

namespace Mobile.Navigation
{
    public class MasterDetail : MasterDetailPage
    {
        public MasterDetail()
        {
            Icon = Icons.MenuHamburger;
            Title = "Eldedex";
            MasterBehavior = MasterBehavior.SplitOnPortrait;
            var menuPage = new MenuPage();

            // Clearing the selection removes the row highlight after a tap, so the menu shows no
            // lingering selected item.
            menuPage.Menu.ItemTapped += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
                NavigateTo(e.Item as MenuItem);
            };
            Master = menuPage;
            // The events page is the initial detail until a menu item is tapped.
            Detail = GetNavPage(new RXEventsPage());

            MessageSubscriptions();
        }

        /// <summary>
        /// TargetType must be a Page type with a public parameterless constructor, otherwise the
        /// instance creation or the cast throws.
        /// </summary>
        private async void NavigateTo(MenuItem menu)
        {
            bool nav = true;

            if (menu.Modal)
            {
                // A "No" answer leaves the current detail in place.
                nav = await DisplayAlert("Confirm Navigation", menu.ModalMessage, "Yes", "No");
            }

            if (nav)
            {
                Page displayPage = (Page)Activator.CreateInstance(menu.TargetType);
                Detail = GetNavPage(displayPage);
                // Closing the master flyout returns the user to the new detail.
                IsPresented = false;
            }
        }

        /// <summary>
        /// MessagingCenter matches both the sender type and the message name, so "NoConnection" is
        /// subscribed once per publishing type.
        /// </summary>
        void MessageSubscriptions()
        {
            MessagingCenter.Subscribe<EventDetailView>(this, "noSchedule", async (EventDetailView s) =>
            {
                await Detail.DisplayAlert("No Schedule", "There is currently no schedule for this competition.", "OK");
            });

            MessagingCenter.Subscribe<ContentView, string>(this, "DisplayError", async (sender, message) =>
            {
                await Detail.DisplayAlert("Error", message, "OK");
            });

            MessagingCenter.Subscribe<ContentPage>(this, "pop", async (sender) =>
            {
                // Alerts and push/pop always target the current Detail, so they follow later
                // detail swaps.
                await Detail.Navigation.PopAsync();
            });

            MessagingCenter.Subscribe<ContentPage, ContentPage>(this, "push", async (sender, args) =>
            {
                await Detail.Navigation.PushAsync(args);
            });

            MessagingCenter.Subscribe<ContentPage, ContentPage>(this, "newDetail", (sender, args) =>
            {
                Detail = GetNavPage(args);
            });

            MessagingCenter.Subscribe<ContentView>(this, "NoConnection", (s) => 
            {
                ConnectionAlert();
            });

            MessagingCenter.Subscribe<RXSearchViewModel<Competition>>(this, "NoConnection", (s) => 
            {
                ConnectionAlert();
            });

            MessagingCenter.Subscribe<RXSearchViewModel<Article>>(this, "NoConnection", (s) => 
            {
                ConnectionAlert();
            });

            MessagingCenter.Subscribe<EventCell>(this, "NoConnection", (s) => 
            {
                ConnectionAlert();
            });
        }

        /// <summary>
        /// The alert is marshalled onto the UI thread so it can be shown when the message is sent
        /// from another thread.
        /// </summary>
        private void ConnectionAlert()
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                Detail.DisplayAlert("Whoops!", "We couldn't reach the server. Please verify your connection.", "OK");
            });
        }

        /// <summary>
        /// Each call must repeat the exact type arguments and name used in MessageSubscriptions, or
        /// that subscription stays registered.
        /// </summary>
        public void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<EventDetailView>(this, "noSchedule");
            MessagingCenter.Unsubscribe<ContentView, String>(this, "DisplayError");
            MessagingCenter.Unsubscribe<ContentPage>(this, "pop");
            MessagingCenter.Unsubscribe<ContentPage, ContentPage>(this, "push");
            MessagingCenter.Unsubscribe<ContentPage, ContentPage>(this, "newDetail");
            MessagingCenter.Unsubscribe<ContentView>(this, "NoConnection");
            MessagingCenter.Unsubscribe<RXSearchViewModel<Competition>>(this, "NoConnection");
            MessagingCenter.Unsubscribe<RXSearchViewModel<Article>>(this, "NoConnection");
            MessagingCenter.Unsubscribe<EventCell>(this, "NoConnection");
        }

		/// <summary>
		/// Every detail is wrapped in a NavigationPage so the push and pop messages have a
		/// navigation stack to work on.
		/// </summary>
		private NavigationPage GetNavPage(Page page)
		{
			return new NavigationPage(page) 
			{
				BarBackgroundColor = Colors.Primary,
				BarTextColor = Colors.White,
				Icon = "miles_icon.png"
			};
		}
    }
}

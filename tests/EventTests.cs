using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Mobile.Data;
using Mobile.Models;
using Mobile.Views;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms;
using Xamarin.InAppBilling;
using Xunit;
using static Tests.Phone;

namespace Tests
{
    public class EventTests
    {
        [Fact]
        public void EventsListPagesSearchesRefreshesAndShowsWhenOffline()
        {
            SignIn();
            // The first page holds ten events. Scrolling with "end" brings in the last two, and a
            // pull resets the list to its first page of ten.
            Assert.Equal(10, Rows(Last));
            Do("type Search Event Name=waltz");
            Assert.Equal(1, Rows(Until(s => Rows(s) == 1)));
            Do("type Search Event Name=");
            Assert.Equal(10, Rows(Until(s => Rows(s) == 10)));
            Do("end");
            Assert.Equal(12, Rows(Until(s => Rows(s) == 12)));
            Assert.Contains("*Grand Finale*", Last);
            Do("pull");
            Assert.Equal(10, Rows(Until(s => Rows(s) == 10)));

            // Offline, a pull shows the cloud-off icon and an alert. Once the network is back, a
            // pull removes the icon, and Until waits for that.
            Do("network off", "pull");
            Assert.Contains("<ic_cloud_off_black_24dp.png>", Last);
            Assert.Contains("-- alert Whoops!", Last);
            Do("answer OK", "network on", "pull");
            Assert.DoesNotContain("cloud_off", Until(s => !s.Contains("cloud_off")));
        }

        [Fact]
        public void FavouriteFromTheRowIsStoredAndShownOnTheNextLoad()
        {
            var user = SignIn();
            Do("tap strBorder.png @ City Lights");
            // City Lights is competition 7 here, and the favourite is stored as a (user,
            // competition) pair.
            Assert.Contains(Tuple.Create(user.MobileUserID, 7), Api.FavoriteCompetitions);
            Restart();
            Assert.Contains("<strFilled.png>", Last.Split('\n').Single(r => r.StartsWith("- *City Lights")));
            Do("tap strFilled.png @ City Lights");
            Assert.DoesNotContain(Tuple.Create(user.MobileUserID, 7), Api.FavoriteCompetitions);
        }

        [Fact]
        public void EventDetailsShowVenueAndOpenTheMaps()
        {
            SignIn();
            Do("tap Starlight Regional");
            Assert.StartsWith("== Starlight Regional  [Share]", Last);
            // The expected start date is today minus forty days in MM/dd/yy form, followed by the
            // range dash.
            Assert.Contains(DateTime.Today.AddDays(-40).ToString("MM/dd/yy") + " - ", Last);
            Assert.Contains("Regional\n*Grand Hall*\n400 Oak Ave\nSuite 2\nDenver CO, 80202", Last);
            Assert.Contains("-- opened http://maps.google.com/?daddr=400+Oak+Ave,Suite+2,Denver+CO,+80202", Do("tap ic_directions_black_48dp.png"));
            Assert.Contains("-- opened http://www.google.com/maps/search/Restaurants+near+400+Oak+Ave", Do("tap ic_restaurant_menu_black_48dp.png"));
        }

        [Fact]
        public void ScheduleAndResultsAreSavedOpenedAndOpenOffline()
        {
            SignIn();
            Do("tap Starlight Regional", "tap View Schedule");
            var started = Last.Split('\n').Single(l => l.StartsWith("-- started"));
            Assert.EndsWith("/Download/schedule_2.pdf application/pdf", started);
            var path = started.Split(' ')[3].Substring("file://".Length);
            Assert.StartsWith("%PDF", File.ReadAllText(path));
            Assert.Contains("/Download/results_2.pdf", Do("tap View Results"));

            // Offline, the same tap opens the copy saved earlier: the viewer line matches the
            // online one and no alert appears.
            Do("network off", "tap View Schedule");
            Assert.Contains(started, Last);
            Assert.DoesNotContain("-- alert", Last);
            Do("network on");

            // A pull while the details are still on their way leaves one download a tap.
            EventDetailView details = null;
            Task settled;
            // Until the using block ends, the first reply whose path matches Competitions/+2$ is
            // held. Inside it, the view is built and a refresh is issued and completes while that
            // first load is still pending.
            using (var slow = new SlowResponse("Competitions/+2$"))
            {
                // View creation and the refresh command are posted to the phone's UI thread. "wait
                // 1" runs on a worker so the phone keeps advancing while this thread polls with
                // Wait.
                Android.Phone.Post(() => details = new EventDetailView(2));
                settled = Task.Run(() => Do("wait 1"));
                Wait(() => slow.Holding && details != null, ready => ready);
                var layout = (PullToRefreshLayout)details.Content;
                Android.Phone.Post(() => layout.RefreshCommand.Execute(null));
                // The refresh counts as done once the view has a binding context and the layout is
                // no longer refreshing. Leaving the block then releases the held first reply.
                Wait(() => details.BindingContext != null && !layout.IsRefreshing, done => done);
            }
            settled.Wait();
            // The detail view is pushed through the "push" message so it becomes the visible
            // screen and its schedule button can be tapped.
            Android.Phone.Post(() => MessagingCenter.Send<ContentPage, ContentPage>(new ContentPage(), "push", new ContentPage { Content = details }));
            Do("wait 0.5", "tap View Schedule");
            // After both loads have settled, one tap must start exactly one viewer.
            Assert.Single(Last.Split('\n'), l => l.StartsWith("-- started"));
        }

        [Fact]
        public void ProgramIsBoughtOnlyWhenTheStorePaysAndThenOpens()
        {
            var user = SignIn();
            Do("tap Spring Fling", "tap Purchase Program");
            // Unpaid by default, the store fails the purchase, and no purchase for this user
            // reaches the server.
            Assert.Contains("-- alert Error: Purchase Canceled or Failed", Last);
            Assert.DoesNotContain(Api.Purchases, p => p.MobileUserID == user.MobileUserID);
            Do("answer OK");

            InAppBillingHandler.PayForTests(true);
            // The finally block restores the unpaid default even if the tap throws.
            try { Do("tap Purchase Program"); }
            finally { InAppBillingHandler.PayForTests(false); }
            Assert.True(Api.Purchases.Any(p => p.MobileUserID == user.MobileUserID && p.CompetitionID == 1), Last);
            Assert.Contains("/Download/program_1.pdf application/pdf", Last);
            // Once the purchase is delivered, no local purchase record remains for start-up to
            // resend.
            Assert.Empty(InAppPurchaseDatabase.Instance.GetPurchases());

            Do("back", "tap Spring Fling");
            Assert.Contains("(View Program", Last);
            Assert.DoesNotContain("(Purchase Program", Last);
        }

        [Fact]
        public void StoredPurchasesAreConsumedResentAndRemovedAtStart()
        {
            var user = SignIn();
            // Two stored purchases, one unconsumed and one already consumed, are told apart on the
            // server by their receipts.
            InAppPurchaseDatabase.Instance.Save(new InAppPurchase { MobileUserID = user.MobileUserID, CompetitionID = 1, SKU = "sku.a", Receipt = "receipt.a", PaymentID = "order.a" });
            InAppPurchaseDatabase.Instance.Save(new InAppPurchase { MobileUserID = user.MobileUserID, CompetitionID = 3, SKU = "sku.b", Receipt = "receipt.b", PaymentID = "order.b", Consumed = true });

            // An unpaid store has nothing to consume: nothing is resent.
            Restart();
            Assert.Equal(2, InAppPurchaseDatabase.Instance.GetPurchases().Length);
            Assert.DoesNotContain(Api.Purchases, p => p.Receipt == "receipt.b");

            // Still unpaid, but given receipt.a. After this restart both stored records must reach
            // the server and the local table must be empty.
            InAppBillingHandler.PayForTests(false, "receipt.a");
            Restart();
            Assert.Empty(InAppPurchaseDatabase.Instance.GetPurchases());
            Assert.Contains(Api.Purchases, p => p.Receipt == "receipt.a" && p.MobileUserID == user.MobileUserID);
            Assert.Contains(Api.Purchases, p => p.Receipt == "receipt.b");
        }

        [Fact]
        public void ShareOpensTheSocialPagesInTheBrowser()
        {
            SignIn();
            Do("tap Spring Fling", "tap Share");
            // Share offers a sheet of social links. Each choice opens a web address, and none of
            // them starts a file viewer.
            Assert.Contains("-- sheet Eldedex Social Media: [Facebook] [Twitter] [Instagram] [Cancel]", Last);
            Assert.Contains("-- opened https://www.facebook.com/", Do("answer Facebook"));
            Assert.Contains("-- opened https://twitter.com/talentcompdance", Do("tap Share", "answer Twitter"));
            Assert.Contains("-- opened https://instagram.com/talentcompcomp/", Do("tap Share", "answer Instagram"));
            Assert.DoesNotContain("-- started", Last);
        }
    }
}

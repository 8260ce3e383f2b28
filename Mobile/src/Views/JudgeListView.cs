/*
 * Lists the judges for the given id in a list built on RXSearchView, fed by an observable from
 * RXJudgeViewModel. The view model is set as BindingContext first, because SetupBindings and
 * SetupRX both read it.
 */
using System;
using Xamarin.Forms;
using Refractored.XamForms.PullToRefresh;
using Mobile.ViewModels;
using Mobile.Models;
using Mobile.Controls;
using Mobile.Helpers;
using System.Reactive.Linq;

namespace Mobile.Views
{
    public class JudgeListView : RXSearchView<Judge>
    {
        public JudgeListView (int id)
        {
            BackgroundColor = Colors.BG;
            BindingContext = new RXJudgeViewModel (id);

            Init ();
            Searchable (false);
            SetupRX ();
        }

        protected override void SetupUI ()
        {
            base.SetupUI ();

            lblNoItems.Text = "No judges loaded";
        }

        protected override void SetupBindings ()
        {
            listView.ItemTemplate = new DataTemplate (typeof(JudgeInfoCell));
            listView.BindingContext = BindingContext;
            listView.ItemTapped += (s, e) => {
                // Clearing the selection right after a tap stops rows from staying highlighted.
                listView.SelectedItem = null;
            };

            base.SetupBindings ();
        }

        protected async void SetupRX ()
        {
            RXJudgeViewModel viewModel = (RXJudgeViewModel)BindingContext;
            // Results go to OnSearchResult, and errors go to HandleConnectionError.
            viewModel.GetObservable ().Subscribe (viewModel.OnSearchResult, viewModel.HandleConnectionError);
        }
    }
}

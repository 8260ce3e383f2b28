/*
 * Builds a routine row bound to a Routine. It shows the name, contestant number, students, a
 * division line and the time, plus the inherited favourite icon and a hidden details panel with a
 * vote button, five rating stars and the weighted average. The cell listens to the bound routine's
 * ItemTapped event, and ShowDetails then shows or hides the panel from routine.Tapped and restyles
 * it. Vote and Rate call RoutineService, store the result on the routine and redraw; a
 * NotConnectedException instead posts a NoConnection message.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Exceptions;
using Mobile.Helpers;
using Mobile.Models;
using Mobile.Services;

namespace Mobile.Controls
{
	/// <summary>
	/// A routine row with a favourite toggle; a tapped routine also shows its audience vote and
	/// rating.
	/// </summary>
	public class RoutineCell : FavoriteCell
	{
		StackLayout details;
		Button btnVote;
		/// <summary>
		/// One image per rating point; star i stands for rating i + 1.
		/// </summary>
		Image[] stars = new Image[5];
		Label lblAverage;
		/// <summary>
		/// The Routine bound now, kept so the ItemTapped handler can be removed from it when the
		/// cell is rebound.
		/// </summary>
		Routine routine;

		public RoutineCell ()
		{
			var lblName = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold };
			lblName.SetBinding (Label.TextProperty, "paidEntryForm.RoutineName");

			var lblNumber = new Label { TextColor = Colors.Text };
			lblNumber.SetBinding (Label.TextProperty, "paidEntryForm.ContestantNumber", stringFormat: "#{0}");

			var lblStudents = new Label { TextColor = Colors.SecondaryText };
			lblStudents.SetBinding (Label.TextProperty, "StudentCSV");

			var lblDivision = new Label { TextColor = Colors.SecondaryText };
			// Division, level and age range are joined with single spaces.
			lblDivision.SetBinding (Label.TextProperty, new MultiBinding {
				Bindings = { new Binding ("Division"), new Binding ("Level"), new Binding ("AgeRange") },
				StringFormat = "{0} {1} {2}"
			});

			var lblTime = new Label { TextColor = Colors.SecondaryText };
			lblTime.SetBinding (Label.TextProperty, "Time");

			btnVote = new Button { Text = "My Vote", HorizontalOptions = LayoutOptions.Start };
			btnVote.Clicked += async (s, e) => await Vote ();

			var starRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			for (int i = 0; i < stars.Length; i++) {
				// Copied on each pass so each star's tap sends its own rating, 1 to 5, not the
				// value the loop ends with.
				var rating = (byte)(i + 1);
				var tap = new TapGestureRecognizer ();
				tap.Tapped += async (s, e) => await Rate (rating);
				stars [i] = new Image ();
				stars [i].GestureRecognizers.Add (tap);
				starRow.Children.Add (stars [i]);
			}

			lblAverage = new Label { TextColor = Colors.Text };

			details = new StackLayout { IsVisible = false, Children = { btnVote, starRow, lblAverage } };

			View = new StackLayout {
				Padding = new Thickness (AppSettings.PaddingSize, AppSettings.PaddingSize / 2),
				Children = {
					new StackLayout {
						Orientation = StackOrientation.Horizontal,
						Children = {
							new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { lblName, lblNumber, lblStudents, lblDivision, lblTime } },
							imgFavorite
						}
					},
					details
				}
			};
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			// Unsubscribing first keeps the old routine from redrawing this cell after the cell
			// has been reused for another routine.
			if (routine != null)
				routine.ItemTapped -= OnItemTapped;
			routine = BindingContext as Routine;
			if (routine != null) {
				routine.ItemTapped += OnItemTapped;
				// Redraws at once so a reused cell drops the previous routine's panel state.
				ShowDetails ();
			}
		}

		void OnItemTapped (object sender, EventArgs e)
		{
			ShowDetails ();
		}

		void ShowDetails ()
		{
			// The panel is open only while the routine's Tapped flag is set.
			details.IsVisible = routine.Tapped;
			// A cast vote shows the white thumb on the action colour.
			btnVote.Image = routine.IsLiked ? Icons.WhiteThumbUp () : Icons.BlackThumbUp ();
			btnVote.TextColor = routine.IsLiked ? Colors.White : Colors.Action;
			btnVote.BackgroundColor = routine.IsLiked ? Colors.Action : Color.Transparent;
			for (int i = 0; i < stars.Length; i++)
				stars [i].Source = i < routine.Rating ? Icons.FilledStar : Icons.OutlineStar;
			// The 0.0 format rounds to one decimal, so an average of 3.46 shows as "Average: 3.5".
			lblAverage.Text = "Average: " + routine.WeightedAverage.ToString ("0.0");
		}

		/// <summary>
		/// An entry form with no competition id gives 0.
		/// </summary>
		int CompetitionID { get { return routine.paidEntryForm.CompetitionID ?? 0; } }

		async Task Vote ()
		{
			try {
				// Sends the opposite of the current vote; the local flag flips only when the
				// service returns true, and the panel is redrawn either way.
				if (await RoutineService.Instance.LikeRoutine (routine.paidEntryForm.PaidFormID, !routine.IsLiked))
					routine.IsLiked = !routine.IsLiked;
				ShowDetails ();
			} catch (NotConnectedException) {
				SendNoConnection ();
			}
		}

		async Task Rate (byte rating)
		{
			try {
				// A user who has rated before replaces that rating.
				routine.WeightedAverage = await RoutineService.Instance.UpdateRating (CompetitionID, routine.paidEntryForm.PaidFormID, rating, routine.Rating > 0);
				// Set only after the call returns, so a thrown exception leaves the old rating and
				// average in place.
				routine.Rating = rating;
				ShowDetails ();
			} catch (NotConnectedException) {
				SendNoConnection ();
			}
		}

		protected override bool IsFavorite { get { return routine.IsFavorite; } }

		protected override Task SaveFavorite ()
		{
			// Keyed by the signed-in user, the routine's entry form id and its competition id; the
			// flag says whether to subscribe or unsubscribe.
			return PushSubscriptionService.Instance.SubscribeToRoutine (AccountService.Instance.UserID, routine.paidEntryForm.PaidFormID, routine.IsFavorite, CompetitionID);
		}

		protected override void SendNoConnection ()
		{
			MessagingCenter.Send (this, "NoConnection");
		}
	}
}

/*
 * Builds a competition row whose labels bind to the Competition in BindingContext, with the
 * inherited favourite icon at the right end. FavoriteCell's tap handler flips the icon and calls
 * SaveFavorite, which sends the competition's IsFavorite to the push subscription service for the
 * signed-in user. On a NotConnectedException the base restores the icon and calls
 * SendNoConnection, which posts a NoConnection message from this cell.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Models;
using Mobile.Services;

namespace Mobile.Controls
{
	/// <summary>
	/// A competition row: name, dates, city and state, and a favourite toggle.
	/// </summary>
	public class EventCell : FavoriteCell
	{
		public EventCell ()
		{
			var lblName = new Label { TextColor = Colors.Text, FontAttributes = FontAttributes.Bold };
			lblName.SetBinding (Label.TextProperty, "CompetitionName");

			var lblDates = new Label { TextColor = Colors.SecondaryText };
			lblDates.SetBinding (Label.TextProperty, "DateRange");

			var lblPlace = new Label { TextColor = Colors.SecondaryText };
			// The place line is built as "City, State" from two separate bindings.
			lblPlace.SetBinding (Label.TextProperty, new MultiBinding {
				Bindings = { new Binding ("City"), new Binding ("State") },
				StringFormat = "{0}, {1}"
			});

			View = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (AppSettings.PaddingSize, AppSettings.PaddingSize / 2),
				Children = {
					new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { lblName, lblDates, lblPlace } },
					imgFavorite
				}
			};
		}

		/// <summary>
		/// Casts BindingContext directly, so a context of any other type throws
		/// InvalidCastException here.
		/// </summary>
		protected override bool IsFavorite { get { return ((Competition)BindingContext).IsFavorite; } }

		/// <summary>
		/// Stores the favourite for the signed-in user, who then gets the event's notifications.
		/// </summary>
		protected override Task SaveFavorite ()
		{
			var comp = (Competition)BindingContext;
			// The subscription is keyed by the signed-in user's id and the competition id, and the
			// flag says whether to subscribe or unsubscribe.
			return PushSubscriptionService.Instance.SubscribeToEvent (AccountService.Instance.UserID, comp.CompetitionID, comp.IsFavorite);
		}

		protected override void SendNoConnection ()
		{
			MessagingCenter.Send (this, "NoConnection");
		}
	}
}

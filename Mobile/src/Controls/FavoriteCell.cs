using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Exceptions;
using Mobile.Helpers;

namespace Mobile.Controls
{
	/// <summary>
	/// A list row with a favourite toggle bound to the item's IsFavorite.
	/// </summary>
	public abstract class FavoriteCell : ViewCell
	{
		protected Image imgFavorite;

		protected FavoriteCell ()
		{
			// TwoWay: the converter reads a tapped icon back into IsFavorite.
			imgFavorite = new Image { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
			imgFavorite.SetBinding (Image.SourceProperty, "IsFavorite", BindingMode.TwoWay, new BoolToFavoriteIcon ());

			var tap = new TapGestureRecognizer ();
			tap.Tapped += async (s, e) => await ToggleFavorite ();
			imgFavorite.GestureRecognizers.Add (tap);
		}

		async Task ToggleFavorite ()
		{
			var favorite = !IsFavorite;
			SetFavoriteIcon (favorite);
			try {
				await SaveFavorite ();
			} catch (NotConnectedException) {
				// Offline: the toggle goes back to what the server still holds.
				SetFavoriteIcon (!favorite);
				SendNoConnection ();
			}
		}

		void SetFavoriteIcon (bool favorite)
		{
			imgFavorite.Source = ImageSource.FromFile (favorite ? Icons.FilledStar : Icons.OutlineStar);
		}

		protected abstract bool IsFavorite { get; }

		protected abstract Task SaveFavorite ();

		protected abstract void SendNoConnection ();
	}
}

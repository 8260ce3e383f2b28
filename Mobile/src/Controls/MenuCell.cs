using Xamarin.Forms;

namespace Mobile.Controls
{
	/// <summary>
	/// A menu row: a Navigation.MenuItem's icon and title.
	/// </summary>
	public class MenuCell : ImageCell
	{
		public MenuCell ()
		{
			TextColor = Color.White;
			this.SetBinding (TextProperty, "Title");
			this.SetBinding (ImageSourceProperty, "IconSource");
		}
	}
}

/*
 * Shows the side-menu entries as a transparent list that fills the remaining height, with each row
 * rendered by MenuCell.
 */
using Xamarin.Forms;

using Mobile.Controls;

namespace Mobile.Navigation
{
	public class MenuListView : Xamarin.Forms.ListView
	{
		public MenuListView()
		{
			var data = new MenuListData();

			ItemTemplate = new DataTemplate(typeof(MenuCell));
			ItemsSource = data;
			VerticalOptions = LayoutOptions.FillAndExpand;
			BackgroundColor = Color.Transparent;
		}
	}
}

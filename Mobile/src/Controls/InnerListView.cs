using Xamarin.Forms;

namespace Mobile.Controls
{
	/// <summary>
	/// The list inside the search views and pages.
	/// </summary>
	public class InnerListView : ListView
	{
	}
}

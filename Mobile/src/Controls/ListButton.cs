using Xamarin.Forms;

namespace Mobile.Controls
{
	/// <summary>
	/// A button laid out as a row of a list of actions.
	/// </summary>
	public class ListButton : Button
	{
	}
}

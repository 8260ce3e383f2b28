using System.Threading.Tasks;

namespace Mobile.Controls
{
	/// <summary>
	/// The onboarding sample of an event row: its favourite toggle changes only the sample.
	/// </summary>
	public class FakeEventCell : EventCell
	{
		protected override Task SaveFavorite ()
		{
			return Task.FromResult (0);
		}
	}
}

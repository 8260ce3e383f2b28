using System.Threading.Tasks;

namespace Mobile.Controls
{
	/// <summary>
	/// The onboarding sample of a routine row: its favourite toggle changes only the sample.
	/// </summary>
	public class FakeRoutineCell : RoutineCell
	{
		protected override Task SaveFavorite ()
		{
			return Task.FromResult (0);
		}
	}
}

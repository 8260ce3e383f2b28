using SQLite;

namespace Mobile.Data
{
	/// <summary>
	/// The platform's connection to the app's database file.
	/// </summary>
	public interface ISQLite
	{
		SQLiteConnection GetConnection ();
	}
}

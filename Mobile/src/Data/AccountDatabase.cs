/*
 * Stores the login result in a SQLite table through one connection, with a static lock guarding
 * reads and saves; Save updates when any row already exists and inserts otherwise, returning 1
 * either way.
 */
using SQLite;
using Xamarin.Forms;
using Mobile.Models;
using Mobile.Helpers;
using System.Linq;

namespace Mobile.Data
{
	public class AccountDatabase
	{
		protected static object locker = new object();
		private static AccountDatabase instance;

		protected SQLiteConnection database;

		public static AccountDatabase Instance {
			get {
				if (instance == null) {
					instance = new AccountDatabase ();
				}
				return instance;
			}
		}

		public AccountDatabase ()
		{
			database = DependencyService.Get<ISQLite> ().GetConnection ();
			database.CreateTable<LoginResult> ();
		}

		public LoginResult GetInfo ()
		{
			lock (locker) {
				return database.Table<LoginResult> ().FirstOrDefault ();
			}
		}

		public int Save (LoginResult record)
		{
			lock (locker) {
				// GetInfo takes the same lock again on this thread, which Monitor allows without
				// blocking.
				if (GetInfo () != null) {
					database.Update (record);
					return 1;
				} else {
					database.Insert (record);
					return 1;
				}
			}
		}

		public void Clear ()
		{
			database.DeleteAll<LoginResult> ();
		}
	}
}

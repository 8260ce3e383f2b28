/*
 * Records in-app purchases in SQLite, looked up and deleted by SKU and competition id. Reads,
 * deletes and saves run under one static lock, and the record overload of DeletePurchase forwards
 * to the key version. Save returns 1 on both paths, updating when a matching purchase exists and
 * inserting otherwise.
 */
using SQLite;
using Xamarin.Forms;
using Mobile.Models;
using Mobile.Helpers;
using System.Linq;

namespace Mobile.Data
{
	public class InAppPurchaseDatabase
	{
		protected static object locker = new object();
		private static InAppPurchaseDatabase instance;

		protected SQLiteConnection database;

		public static InAppPurchaseDatabase Instance {
			get {
				if (instance == null) {
					instance = new InAppPurchaseDatabase ();
				}
				return instance;
			}
		}

		public InAppPurchaseDatabase ()
		{
			database = DependencyService.Get<ISQLite> ().GetConnection ();
			database.CreateTable<InAppPurchase> ();
		}

		public InAppPurchase[] GetPurchases ()
		{
			lock (locker) {
				// Builds the whole array while the lock is held, so callers do not enumerate the
				// table outside it.
				return database.Table<InAppPurchase> ().ToArray ();
			}
		}

		public InAppPurchase GetPurchase (string sku, int compID)
		{
			lock (locker) {
				// Throws if more than one stored purchase shares the SKU and competition id;
				// returns null when none does.
				return database.Table<InAppPurchase> ().Where (iap => iap.SKU == sku && iap.CompetitionID == compID).SingleOrDefault ();
			}
		}

		public void DeletePurchase (string sku, int compID)
		{
			lock (locker) {
				database.Table<InAppPurchase> ().Delete (iap => iap.SKU == sku && iap.CompetitionID == compID);
			}
		}

		public void DeletePurchase (InAppPurchase iap)
		{
			DeletePurchase (iap.SKU, iap.CompetitionID);
		}

		public int Save (InAppPurchase record)
		{
			lock (locker) {
				if (GetPurchase (record.SKU, record.CompetitionID) != null) {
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
			database.DeleteAll<InAppPurchase> ();
		}
	}
}

/*
 * Caches, for each competition and document type, one downloaded document record in SQLite.
 * Lookups and deletes filter on that pair, and the overloads taking the DocumentType enum or a
 * whole record forward to the integer versions. Save inserts a new pair and replaces an existing
 * one only when the incoming download is newer and stored at a different path.
 */
using System.IO;
using SQLite;
using Xamarin.Forms;
using Mobile.Models;
using Mobile.Helpers;
using System.Linq;

namespace Mobile.Data
{
	public class CompetitionDocumentDatabase
	{
		protected static object locker = new object();
		private static CompetitionDocumentDatabase instance;

		protected SQLiteConnection database;

		public static CompetitionDocumentDatabase Instance {
			get {
				if (instance == null) {
					instance = new CompetitionDocumentDatabase ();
				}
				return instance;
			}
		}

		public CompetitionDocumentDatabase ()
		{
			database = DependencyService.Get<ISQLite> ().GetConnection ();
			database.CreateTable<CompetitionDocumentInfo> ();
		}

		public CompetitionDocumentInfo GetDocument (int compID, int docType)
		{
			lock (locker) {
				// SingleOrDefault returns null when no row matches and throws if more than one row
				// shares the pair.
				return database.Table<CompetitionDocumentInfo> ().Where (cd => cd.CompetitionID == compID && cd.DocumentType == docType).SingleOrDefault ();
			}
		}

		public CompetitionDocumentInfo GetDocument (int compID, DocumentType docType)
		{
			return GetDocument (compID, (int)docType);
		}

		public void DeleteDocument (int compID, int docType)
		{
			lock (locker) {
				database.Table<CompetitionDocumentInfo> ().Delete (cd => cd.CompetitionID == compID && cd.DocumentType == docType);
			}
		}

		public void DeleteDocument (CompetitionDocumentInfo cdi)
		{
			DeleteDocument (cdi.CompetitionID, cdi.DocumentType);
		}

		public void DeleteDocument (int compID, DocumentType docType)
		{
			DeleteDocument (compID, (int)docType);
		}

		public int Save (CompetitionDocumentInfo record)
		{
			lock (locker) {
				var cd = GetDocument (record.CompetitionID, record.DocumentType);
				if (cd != null) {
					// Example: a stored row downloaded earlier at path a and a record downloaded
					// later at path b cause an update; the same path, or a date that is not later,
					// returns 0 and leaves the row as it was.
					if (cd.DateDownloaded < record.DateDownloaded && cd.Path != record.Path) {
						// Copies the stored row's CompDocID onto the record so the update is
						// matched to the existing row.
						record.CompDocID = cd.CompDocID;
						return database.Update (record);
					}
					return 0;
				} else
					return database.Insert (record);
			}
		}

		public void Clear ()
		{
			database.DeleteAll<CompetitionDocumentInfo> ();
		}
	}
}

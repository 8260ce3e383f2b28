/*
 * Records the local path and download time of a competition document; SQLite assigns CompDocID on
 * insert.
 */
using System;
using SQLite;

namespace Mobile.Models
{
	public class CompetitionDocumentInfo
	{
		[PrimaryKey , AutoIncrement]
		public int CompDocID { get; set; }
		public int CompetitionID { get; set; }
		/// <summary>
		/// Integer code for the document kind.
		/// </summary>
		public int DocumentType { get; set; }
		public DateTime DateDownloaded { get; set; }
		public string Path { get; set; }
	}
}

/*
 * Purchase record implementing IInAppPurchase, stored in SQLite under a locally assigned IapID.
 */
using System;
using SQLite;
using SharedLibrary.InAppPurchases;

namespace Mobile.Models
{
    public class InAppPurchase : IInAppPurchase
    {
        /// <summary>
        /// IapID is set by SQLite on insert. PurchaseID is a separate value that the caller fills
        /// in.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int IapID { get; set; }
        public int PurchaseID { get; set; }
        public int MobileUserID { get; set; }
        public int CompetitionID { get; set; }
        public string PaymentID { get; set; }
        public string Receipt { get; set; }
        public string SKU { get; set; }
        public int OSType { get; set; }
        public decimal PurchasePrice { get; set; }
        public DateTime DatePurchased { get; set; }
        /// <summary>
        /// Consumed is carried over from NativePurchaseResult's flag of the same name.
        /// </summary>
        public bool Consumed { get; set; }
    }
}

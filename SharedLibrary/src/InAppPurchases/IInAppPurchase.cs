/*
 * Records an in-app purchase a mobile user made for a competition, with payment ID, receipt, SKU,
 * OS type, price and purchase date.
 */
using System;

namespace SharedLibrary.InAppPurchases
{
    public interface IInAppPurchase
    {
        int PurchaseID { get; set; }
        int MobileUserID { get; set; }
        int CompetitionID { get; set; }
        string PaymentID { get; set; }
        string Receipt { get; set; }
        string SKU { get; set; }
        int OSType { get; set; }
        decimal PurchasePrice { get; set; }
        DateTime DatePurchased { get; set; }
    }
}

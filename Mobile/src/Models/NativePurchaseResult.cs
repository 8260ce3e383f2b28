/*
 * Result of a native store purchase: payment ID, receipt and a consumed flag.
 */
using SQLite;

namespace Mobile.Models
{
    public class NativePurchaseResult
    {
        public string PaymentID { get; set; }
        public string Receipt { get; set; }
        public bool Consumed { get; set; }
    }
}

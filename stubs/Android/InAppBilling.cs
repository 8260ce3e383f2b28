// Plain stand-in for Xamarin.InAppBilling (a billing service, not rebuilt): it connects and knows
// no product price; it answers unpaid, so BuyProduct reports the purchase as failed and there is
// nothing to consume. Only a test's own call to PayForTests makes it pay.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.InAppBilling
{
    public enum InAppBillingErrorType
    {
        Unknown
    }

    public static class ItemType
    {
        public const string Product = "inapp";
    }

    public class Product
    {
        public string ProductId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
    }

    public class Purchase
    {
        public string OrderId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class InAppBillingServiceConnection
    {
        public delegate void OnConnectedDelegate();
        public delegate void OnInAppBillingErrorDelegate(InAppBillingErrorType error, string message);

        public event OnConnectedDelegate OnConnected;
        public event OnInAppBillingErrorDelegate OnInAppBillingError;

        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
            BillingHandler = new InAppBillingHandler(activity);
        }

        public InAppBillingHandler BillingHandler { get; private set; }

        public void Connect()
        {
            // This reports a connection at once on the calling thread and never raises
            // OnInAppBillingError.
            if (OnConnected != null)
                OnConnected();
        }

        public void Disconnect()
        {
        }
    }

    public class InAppBillingHandler
    {
        public const int ResultError = 6;
        const int PurchaseRequestCode = 1001;

        readonly Activity activity;

        static bool paying;
        static readonly HashSet<string> owned = new HashSet<string>();

        public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
        public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);
        public delegate void OnPurchaseConsumedErrorDelegate(int responseCode, string token);
        public delegate void OnUserCanceledDelegate();

        public event OnProductPurchasedDelegate OnProductPurchased;
        public event OnProductPurchaseErrorDelegate OnProductPurchasedError;
        public event OnPurchaseConsumedErrorDelegate OnPurchaseConsumedError;
        public event OnUserCanceledDelegate OnUserCanceled;

        /// <summary>
        /// For tests only: whether the store takes payment from now on, and receipts it owns.
        /// </summary>
        public static void PayForTests(bool pays, params string[] ownedReceipts)
        {
            lock (owned)
            {
                paying = pays;
                owned.UnionWith(ownedReceipts);
            }
        }

        public InAppBillingHandler(Activity activity)
        {
            this.activity = activity;
        }

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            // No product comes back here for any SKU, whereas the store returns the listed
            // products with their prices.
            return Task.FromResult<IList<Product>>(new List<Product>());
        }

        /// <summary>
        /// Opens the store's purchase screen, which answers through the activity's result.
        /// </summary>
        public void BuyProduct(string sku, string itemType, string payload)
        {
            bool pays;
            lock (owned) pays = paying;
            var data = new Intent(itemType).PutExtra("sku", sku).PutExtra("payload", payload);
            Android.Phone.Post(() => activity.SendActivityResult(PurchaseRequestCode, pays ? Result.Ok : Result.Canceled, data));
        }

        /// <summary>
        /// Consumes an owned purchase; anything else is not the user's to consume.
        /// </summary>
        public bool ConsumePurchase(string token)
        {
            lock (owned) return token != null && owned.Remove(token);
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != PurchaseRequestCode)
                return;
            var sku = data.GetStringExtra("sku");
            // A declined payment reports ResultError here, and OnUserCanceled is never raised.
            if (resultCode != Result.Ok)
            {
                if (OnProductPurchasedError != null)
                    OnProductPurchasedError(ResultError, sku);
                return;
            }
            var payload = data.GetStringExtra("payload");
            var purchase = new Purchase { OrderId = "order." + payload, PurchaseToken = "token." + payload };
            lock (owned) owned.Add(purchase.PurchaseToken);
            // The signature is always empty here, and the constructor ignores the public key.
            if (OnProductPurchased != null)
                OnProductPurchased(0, purchase, "{\"productId\":\"" + sku + "\"}", "");
        }
    }
}

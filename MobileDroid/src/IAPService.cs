/*
 * Wraps Play in-app billing for shared code. The first construction creates one static service
 * connection, which is connected lazily and used to list, buy and consume products. Purchase
 * subscribes billing-handler events, starts the buy flow and then waits on a TaskCompletionSource
 * that the purchased, error or cancel handler completes. MainActivity forwards activity results to
 * the same static connection, which is how the store's purchase screen reports back. A successful
 * purchase is consumed at once and the connection is dropped, so the next call reconnects.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Java.Lang;
using Mobile.DependencyServices;
using Mobile.Models;
using Xamarin.Forms;
using Xamarin.InAppBilling;
using Mobile.Droid;
using Xamarin;

[assembly: Dependency(typeof(IAPService))]
namespace Mobile.Droid
{
    public class IAPService : IIAPService
    {
        const string playStorePublicKey = "YOUR_PLAY_STORE_PUBLIC_KEY";

        /// <summary>
        /// Static so that every instance and MainActivity share one connection; only the first
        /// constructor creates it.
        /// </summary>
        internal static InAppBillingServiceConnection _serviceConnection;

        public IAPService()
        {
            if (_serviceConnection == null)
            {
                _serviceConnection = new InAppBillingServiceConnection((Android.App.Activity)Xamarin.Forms.Forms.Context, playStorePublicKey);

                // Sets the flag that TryToConnect polls.
                _serviceConnection.OnConnected += () =>
                {
                    isConnected = true;
                };

                _serviceConnection.OnInAppBillingError += _serviceConnection_OnInAppBillingError;
            }
        }

        /// <summary>
        /// Reconnects if needed and consumes a purchase again by its token, the value stored as
        /// Receipt in NativePurchaseResult, returning whether the consume succeeded.
        /// </summary>
        public async Task<bool> TryToConsumeAgain(string receipt)
        {
            await TryToConnect();
            return _serviceConnection.BillingHandler.ConsumePurchase(receipt);
        }

        void _serviceConnection_OnInAppBillingError(InAppBillingErrorType error, string message)
        {
            throw new Java.Lang.Exception(message);
        }

        private void Connect()
        {
            _serviceConnection.Connect();
        }


        bool isConnected;

        /// <summary>
        /// When already connected it returns at once. Otherwise it starts the connection once and
        /// polls the OnConnected flag every 250 ms; after 120 polls, about 30 seconds, it throws
        /// rather than waiting on.
        /// </summary>
        async Task TryToConnect()
        {
            if (!isConnected)
            {
                await Task.Run(async () =>
                {
                    int retryCount = 0;
                    Connect();
                    do
                    {
                        await Task.Delay(250);
                        retryCount++;
                        if (retryCount == 120)
                        {
                            throw new Java.Lang.Exception();
                        }
                    } while (!isConnected);
                });
            }
        }

        public async Task<NativePurchaseResult> Purchase(string productId)
        {
            NativePurchaseResult nativePurchase = null;
            await Task.Run(async () =>
                {
                    await TryToConnect();
                    // A fresh completion source for each purchase, completed by one of the
                    // handlers below.
                    _purchaseTask = new TaskCompletionSource<NativePurchaseResult>();
                    // The purchased, purchase-error and consume-error handlers remove themselves
                    // when they fire; the cancel handler stays attached.
                    _serviceConnection.BillingHandler.OnProductPurchased += BillingHandler_OnProductPurchased;
                    _serviceConnection.BillingHandler.OnProductPurchasedError += BillingHandler_OnProductPurchasedError;
                    _serviceConnection.BillingHandler.OnPurchaseConsumedError += BillingHandler_OnPurchaseConsumedError;
                    _serviceConnection.BillingHandler.OnUserCanceled += CancellPurchase;
                    // The third argument is a new random payload for each purchase, 32 hex digits
                    // from the "N" format.
                    _serviceConnection.BillingHandler.BuyProduct(productId, "inapp", Guid.NewGuid().ToString("N"));
                    // Blocks until a handler sets a result, an exception or cancellation; an
                    // exception or cancellation is rethrown from this await.
                    nativePurchase = nativePurchase ?? await _purchaseTask.Task;
                });
            return nativePurchase;
        }


        void BillingHandler_OnPurchaseConsumedError(int responseCode, string token)
        {
            _serviceConnection.BillingHandler.OnPurchaseConsumedError -= BillingHandler_OnPurchaseConsumedError;
        }

        void BillingHandler_OnProductPurchasedError(int responseCode, string sku)
        {
            _serviceConnection.BillingHandler.OnProductPurchasedError -= BillingHandler_OnProductPurchasedError;
            if (_purchaseTask != null)
            {
                _purchaseTask.TrySetException(new Java.Lang.Exception($"Purchase error {responseCode} for {sku}"));
            }
        }

        /// <summary>
        /// Consumes the purchase right away so the product can be bought again. It then disconnects
        /// and clears the flag so the next call reconnects, and finally completes the waiting
        /// purchase with the token, the order id and whether the consume worked.
        /// </summary>
        void BillingHandler_OnProductPurchased(int response, Xamarin.InAppBilling.Purchase purchase, string purchaseData, string purchaseSignature)
        {
            _serviceConnection.BillingHandler.OnProductPurchased -= BillingHandler_OnProductPurchased;
            Insights.Track("Native Purchase", "Purchase Data", purchaseData);
            var consumed = _serviceConnection.BillingHandler.ConsumePurchase(purchase.PurchaseToken);
            _serviceConnection.Disconnect();
            isConnected = false;
            _purchaseTask.TrySetResult(new NativePurchaseResult() { Receipt = purchase.PurchaseToken, PaymentID = purchase.OrderId, Consumed = consumed });
        }

        public async Task<IEnumerable<InAppProduct>> GetProducts(IEnumerable<string> productsIds)
        {
            await TryToConnect();
            // A null response is passed on as null, not as an empty list.
            var productsResponse = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string>(productsIds), ItemType.Product);
            if (productsResponse == null)
            {
                return null;
            }
            List<InAppProduct> products = new List<InAppProduct>();

            foreach (var product in productsResponse)
            {
                var newProduct = new InAppProduct() { SKU = product.ProductId, Name = product.Title, Description = product.Description, Price = product.Price };
                // Strips each parenthesised part and one preceding space from the title; for
                // example, "Gold Pack (My App)" becomes "Gold Pack".
                newProduct.Name = Regex.Replace(newProduct.Name, " ?\\(.*?\\)", string.Empty);
                products.Add(newProduct);
            }

            return products;
        }

        /// <summary>
        /// Completes the waiting purchase as canceled, so the await in Purchase throws.
        /// </summary>
        void CancellPurchase()
        {
            if (_purchaseTask != null)
            {
                _purchaseTask.TrySetCanceled();
            }
        }

        TaskCompletionSource<NativePurchaseResult> _purchaseTask;
    }
}

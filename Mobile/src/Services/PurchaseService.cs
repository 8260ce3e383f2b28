/*
 * Sends in-app purchase records to the server's purchase endpoint with the signed-in user's bearer
 * token. CreatePurchaseRecord turns a native store result into an InAppPurchase. PostPurchase
 * sends one record and returns the ID from the response. ResendPurchases retries stored records
 * and removes each one from the local purchase database once the server accepts it. Nothing is
 * sent unless AccountService reports a signed-in user, and errors are reported to Insights as
 * warnings rather than thrown.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable;
using Mobile.Helpers;
using Mobile.Models;
using Mobile.Data;
using Xamarin;
using Xamarin.Forms;

namespace Mobile.Services
{
    public class PurchaseService
    {
        public async Task<int> PostPurchase(InAppPurchase iap)
        {
            // Stays 0 when the user is not signed in, when the response is not a success, or when
            // an exception occurs, so 0 means nothing was recorded.
            int newPurchaseID = 0;

            if (await AccountService.Instance.SignedIn())
            {
                try
                {
                    // TimeSpan(0,0,0,30) is days, hours, minutes and seconds, which gives a
                    // 30-second timeout.
                    using (var client = new RestClient(Paths.InAppPurchases) {Timeout = new TimeSpan(0,0,0,30)})
                    {
                        var request = new RestRequest(HttpMethod.Post);
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddBody(iap);

                        var response = await client.Execute<int>(request);
                        if (response.IsSuccess)
                        {         
                            newPurchaseID = response.Data;
                        }
                    }
                }
                catch(Exception ex)
                {
                    Insights.Report(ex, Insights.Severity.Warning);
                }
            }

            return newPurchaseID;
        }

        public InAppPurchase CreatePurchaseRecord(NativePurchaseResult res, string sku, int compID, decimal price)
        {
            // PurchaseID starts at 0; PostPurchase returns the ID taken from the server's
            // response.
            return new InAppPurchase
            {
                PurchaseID = 0,
                MobileUserID = AccountService.Instance.UserID,
                CompetitionID = compID,
                PaymentID = res.PaymentID,
                Receipt = res.Receipt,
                SKU = sku,
                OSType =  Device.OnPlatform(2, 1, 0), //(ios, android, windows)
                DatePurchased = DateTime.UtcNow,
                PurchasePrice = price,
                Consumed = res.Consumed
            };
        }

        public async Task ResendPurchases(InAppPurchase[] purchases)
        {
            //this retries posting any purchases that did not make it to the API.
            if (await AccountService.Instance.SignedIn())
            {
                try
                {
                    using(var client = new RestClient(Paths.InAppPurchases) {Timeout = new TimeSpan(0,0,0,30)})
                    {
                        foreach (var iap in purchases) {
                            var request = new RestRequest(HttpMethod.Post);
                            request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                            request.AddBody(iap);

                            var response = await client.Execute<int>(request);
                            // Only a success with a positive ID removes the local record, so a
                            // failed or zero result leaves the record stored for the next retry.
                            if (response.IsSuccess && response.Data > 0) {         
                                InAppPurchaseDatabase.Instance.DeletePurchase (iap);
                            }

                        } // end for
                    }
                }
                catch(Exception ex)
                {
                    // An exception ends the loop, so the purchases after the failing one stay in
                    // the local database unsent.
                    Insights.Report(ex, Insights.Severity.Warning);
                }
            }
        }
    }
}

/*
 * Singleton that posts push-related settings for a signed-in user: it registers a device token
 * with its OS type, and it marks a competition or a routine as favorite or not. Each call builds a
 * RestClient with a 30-second timeout and a Bearer token, POSTs one parameter object, and ignores
 * the response. Error handling differs: only SubscribeToEvent checks connectivity first.
 * RegisterDevice reports failures to Insights and returns normally, while both subscribe methods
 * rethrow them as NotConnectedException.
 */
using System;
using System.Threading.Tasks;
using RestSharp.Portable;
using System.Net.Http;
using Mobile.Helpers;
using Mobile.Models;
using Mobile.Exceptions;
using SharedLibrary.Enums;
using Xamarin;

namespace Mobile.Services
{
    public class PushSubscriptionService
    {
        private static PushSubscriptionService instance;
        public static PushSubscriptionService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PushSubscriptionService();
                }
                return instance;
            }
        }

        public async Task RegisterDevice(int userID, string deviceToken, Enums.OSTypes osType)
        {
            // There is no connectivity check here. A failed request is reported and swallowed, so
            // the caller cannot tell whether registration succeeded.
            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {
                    // The OS type enum is sent as its integer value.
                    var device = new Models.Device() { DeviceToken = deviceToken, MobileUserID = userID, OSType = (int)osType };

                    using (var client = new RestClient(Paths.PushSubscription))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Post);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddBody(device);

                        // The response is not inspected; reaching this line counts as done.
                        var response = await client.Execute(request);

                        return;
                    }
                }
                catch (Exception ex)
                {
                    Insights.Report(ex);
                    return;
                }
            }
        }

        public async Task SubscribeToEvent(int userID, int competitionID, bool subscribe)
        {
            NetworkConnectionService.ConnectedOrThrow();

            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {
                    // subscribe is passed through as IsFavorite, so the same call serves both
                    // setting and clearing the flag.
                    var favoriteParams = new SharedLibrary.Competitions.UpdateFavoriteParams() { CompetitionID = competitionID, IsFavorite = subscribe, MobileUserID = userID };

                    using (var client = new RestClient(Paths.FavoriteCompetitions))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Post);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddBody(favoriteParams);

                        var response = await client.Execute(request);

                        return;
                    }
                }
                catch(Exception ex)
                {
                    Insights.Report(ex);
                    // Callers must handle NotConnectedException for any failure here, including
                    // one not caused by the network.
                    throw new NotConnectedException();
                }
            }
        }

        public async Task SubscribeToRoutine(int userID, int routineID, bool subscribe, int compID)
        {
            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {

                    // No connectivity check is made first. The routine id is sent as
                    // PaidEntryFormID, while the competition id goes into the URL through
                    // Paths.FavoriteRoutines.
                    var favoriteParams = new SharedLibrary.EntryForms.UpdateFavoriteParams() { PaidEntryFormID = routineID, MobileUserID = userID, IsFavorite = subscribe };

                    using (var client = new RestClient(Paths.FavoriteRoutines(compID)))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Post);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddBody(favoriteParams);

                        var response = await client.Execute(request);

                        return;
                    }
                }
                catch(Exception ex)
                {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }
        }
    }
}

/*
 * Singleton that fetches the judges for an id, only for a signed-in user. The id is sent as the
 * body of a POST to Paths.Judges, with a Bearer token and a 30-second timeout. If the user is not
 * signed in, the request is skipped and an empty list is returned. Any failure inside the request
 * is reported to Insights and rethrown as NotConnectedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedLibrary;
using Mobile.Models;
using Mobile.Helpers;
using RestSharp.Portable;
using System.Net.Http;
using Mobile.Exceptions;
using Xamarin;

namespace Mobile.Services
{
    public class JudgeService
    {
        private static JudgeService instance;
        public static JudgeService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JudgeService();
                }
                return instance;
            }
        }

        public async Task<List<Judge>> GetList(int id)
        {
            NetworkConnectionService.ConnectedOrThrow();

            List<Judge> eList = new List<Judge>();

            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {
                    using (var client = new RestClient(Paths.Judges))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Post);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        // The id travels in the request body, not in the URL, unlike the gallery
                        // and news list calls.
                        request.AddBody(id);


                        var response = await client.Execute<List<Judge>>(request);

                        eList = response.Data;
                    }
                }
                catch(Exception ex)
                {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }

            return eList;
        }
    }
}

/*
 * Singleton that loads one page of news articles for a signed-in user, 8 per page by default.
 * Paging reaches the server only through Paths.News(skip, take), and the request is a GET with a
 * Bearer token and a 30-second timeout. If the user is not signed in, an empty list is returned
 * without a request. Any failure during the request is reported to Insights and rethrown as
 * NotConnectedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedLibrary;
using Mobile.Models;
using Mobile.Helpers;
using RestSharp.Portable;
using System.Net.Http;
using Mobile.Services;
using Mobile.Exceptions;
using Xamarin;

namespace Mobile.Services
{
    public class NewsService
    {
        private static NewsService instance;
        public static NewsService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NewsService();
                }
                return instance;
            }
        }

        public async Task<List<Article>> GetList(string filter = "", int skip = 0, int take = 8)
        {
            // Called outside the try, so its exception is not converted to NotConnectedException.
            NetworkConnectionService.ConnectedOrThrow();

            List<Article> eList = new List<Article>();

            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {
                    using (var client = new RestClient(Paths.News(skip,take)))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Get);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var response = await client.Execute<List<Article>>(request);

                        eList = response.Data;
                    }
                }
                catch (Exception ex)
                {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }

            return eList;
        }
    }
}

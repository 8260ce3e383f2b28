/*
 * Fetches competition lists and details from a web API for the signed-in user and saves
 * competition documents as PDF files on the device. Every public method first calls
 * NetworkConnectionService.ConnectedOrThrow, then checks sign-in, then sends AccountService's
 * token as a bearer header. When the user is not signed in, the methods return a default instead:
 * a new list, a new details object or an empty path. Errors during a request are reported to
 * Insights and rethrown as NotConnectedException. The three document methods share one private
 * downloader, which takes the file name from the response headers through FileNameOnly.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Models;
using Mobile.Helpers;
using Mobile.DependencyServices;
using Mobile.Exceptions;
using RestSharp.Portable;
using Xamarin;
using Xamarin.Forms;

namespace Mobile.Services
{
    public class EventService
    {
        /// <summary>
        /// Created on first read of Instance and reused after that, so every caller shares one
        /// EventService.
        /// </summary>
        private static EventService instance;
        public static EventService Instance
        {
            get
            {
                if(instance == null) {
                    instance = new EventService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns one page of competitions: skip and take are sent as query parameters along with
        /// the user ID and the filter text.
        /// </summary>
        public async Task<List<Mobile.Models.Competition>> GetList(int userID, int skip=0, int take=10, string filter="")
        {
            // This call sits outside the try, so anything it throws reaches the caller unchanged
            // rather than as NotConnectedException.
            NetworkConnectionService.ConnectedOrThrow();

            List<Mobile.Models.Competition> eList = new List<Mobile.Models.Competition>();

            var signedIn = await AccountService.Instance.SignedIn();
            if(signedIn) {
                try {
                    using (var client = new RestClient(Paths.Competitions))
                    {
                        // TimeSpan(days, hours, minutes, seconds), so the timeout here is 30
                        // seconds.
                        client.Timeout = new TimeSpan(0, 0, 0, 30);
                        var request = new RestRequest(HttpMethod.Get);
                        // PUSH THE TOKEN IN A HEADER
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddQueryParameter("skip", skip);
                        request.AddQueryParameter("take", take);
                        request.AddQueryParameter("MobileUserID", userID);
                        request.AddQueryParameter("filter", filter);

                        var response = await client.Execute<List<Mobile.Models.Competition>>(request);
                        // The empty list made above is replaced by the deserialized body, so it is
                        // returned only when the user is not signed in.
                        eList = response.Data;
                    }
                } catch(Exception ex) {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }

            return eList;
        }

        public async Task<Mobile.Models.CompetitionDetails> GetDetails(int compID)
        {
            NetworkConnectionService.ConnectedOrThrow();

            Mobile.Models.CompetitionDetails deets = new Mobile.Models.CompetitionDetails();

            var signedIn = await AccountService.Instance.SignedIn();
            if(signedIn) {
                try {
                    // The competition ID becomes the last path segment; for ID 42 the request goes
                    // to Paths.Competitions followed by "/42".
                    using (var client = new RestClient(Paths.Competitions + "/" + compID.ToString()))
                    {
                        client.Timeout = new TimeSpan(0, 0, 0, 30);
                        var request = new RestRequest(HttpMethod.Get);
                        // PUSH THE TOKEN IN A HEADER
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var response = await client.Execute<Mobile.Models.CompetitionDetails>(request);
                        deets = response.Data;
                    }
                } catch(Exception ex) {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }

            return deets;
        }

        public async Task<string> GetCompetitionSchedule(int compID)
        {
            return await GetCompetitionPDF(compID, CompetitionDocTypes.SCHEDULE);
        }

        public async Task<string> GetCompetitionResults(int compID)
        {
            return await GetCompetitionPDF(compID, CompetitionDocTypes.RESULTS);
        }

        public async Task<string> GetCompetitionProgram(int compID)
        {
            return await GetCompetitionPDF(compID, CompetitionDocTypes.PROGRAM);
        }

        /// <summary>
        /// Downloads a competition document and returns the local path where ISaveAndLoad stored
        /// it, or an empty string if nothing was saved.
        /// </summary>
        private async Task<string> GetCompetitionPDF(int compID, string route)
        {
            NetworkConnectionService.ConnectedOrThrow();

            string path = "";

            var signedIn = await AccountService.Instance.SignedIn();
            if (signedIn)
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        client.BaseAddress = new System.Uri(Paths.Competitions);
                        client.Timeout = new TimeSpan(0, 0, 0, 30);
                        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", AccountService.Instance.AuthenticationToken);

                        // The relative path is the ID, a slash and the document route, resolved
                        // against BaseAddress.
                        var response = await client.GetAsync(compID.ToString() + "/" + route, HttpCompletionOption.ResponseContentRead);
                        // A non-success status leaves path empty, and the empty string is returned
                        // without an exception.
                        if (response.IsSuccessStatusCode && response.Content != null)
                        {
                            var headers = response.Content.Headers;
                            // Used when the server sends no Content-Disposition header or its file
                            // name is unusable; for ID 42 it is "42", then the route, then ".pdf".
                            var defaultName = compID.ToString() + route + ".pdf";
                            var fileName = headers.ContentDisposition != null ? FileNameOnly(headers.ContentDisposition.FileName, defaultName) : defaultName;
                            var content = await response.Content.ReadAsByteArrayAsync();
                            path = DependencyService.Get<ISaveAndLoad>().SavePDF(fileName, content);
                        }
                    }
                } catch(Exception ex) {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }

            return path;
        }

        /// <summary>
        /// Reduces a header file name to its last segment. For "\"docs/sched.pdf\"" the quotes are
        /// trimmed and the text after the final slash, "sched.pdf", is kept. Names that are empty
        /// after this, such as "dir/", and the names "." and ".." return the fallback.
        /// </summary>
        private static string FileNameOnly(string name, string fallback)
        {
            if (string.IsNullOrEmpty(name)) return fallback;
            var result = name.Trim().Trim('"');
            var index = result.LastIndexOfAny(new[] { '/', '\\' });
            if (index >= 0) result = result.Substring(index + 1);
            if (result.Length == 0 || result == "." || result == "..") return fallback;
            return result;
        }
    }
}

/*
 * Wraps the app's authenticated REST calls for routines: listing and searching entry forms,
 * loading a competition's details, and setting favorites, ratings and likes. Callers reach it
 * through the lazily created shared instance. Each method follows the same path: check
 * connectivity, confirm the account is signed in, build a fresh client with a 30-second timeout
 * and a bearer token from AccountService, send the request, and read the deserialized reply. If
 * the user is not signed in, no request is sent and the method returns its default value. Any
 * exception inside the request block is reported to Insights and rethrown as
 * NotConnectedException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Mobile.Exceptions;
using Mobile.Helpers;
using Mobile.Models;
using RestSharp.Portable;
using SharedLibrary.EntryForms;
using Xamarin;

namespace Mobile.Services
    {
    public class RoutineService
        {
        #region singleton
        /// <summary>
        /// Backing field for the shared instance; it stays null until Instance is first read.
        /// </summary>
        private static RoutineService instance;
        public static RoutineService Instance
        {
            get
            {
                // The instance is created on first access and the same object is returned after
                // that.
                if (instance == null)
                {
                    instance = new RoutineService();
                }

                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Fetches every entry form for the given id with a GET request. A call with a single
        /// argument, such as GetList(5), binds to this overload and not the search overload,
        /// because C# prefers the candidate that needs no optional parameters filled in.
        /// </summary>
        public async Task<List<Routine>> GetList(int id)
            {
            NetworkConnectionService.ConnectedOrThrow();
            // Returned unchanged, as an empty list, when the user is not signed in.
            List<Routine> eList = new List<Routine>();
            bool isLoggedIn = await AccountService.Instance.SignedIn();
            if (isLoggedIn)
                {
                try
                    {
                    // The TimeSpan constructor takes days, hours, minutes and seconds, so this
                    // timeout is 30 seconds. Disposing the client at the end of the using block
                    // ends the request's lifetime here.
                    using (var client = new RestClient(Paths.PaidEntryForms(id))
                        {
                        Timeout = new TimeSpan(0, 0, 0, 30)
                        })
                        {
                        var request = new RestRequest(HttpMethod.Get);
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var response = await client.Execute<List<Routine>>(request);

                        // Data holds the response body deserialized into the requested type.
                        eList = response.Data;
                        }
                    }
                catch (Exception ex)
                    {
                    // Every failure in the try block, whether transport, status or
                    // deserialization, reaches callers only as NotConnectedException. The original
                    // exception goes to Insights.
                    Insights.Report(ex);
                    throw new NotConnectedException();
                    }
                }

            return eList;
            }

        /// <summary>
        /// Paged search over the same entry forms, using the /search endpoint. Skip and take are
        /// sent as query parameters, while the search terms and user id go in the POST body. For
        /// example, skip 20 with take 10 asks the server for the third page of ten.
        /// </summary>
        public async Task<List<Routine>> GetList(int id, string filter = "", int skip = 0, int take = 10)
            {
            NetworkConnectionService.ConnectedOrThrow();
            List<Routine> eList = new List<Routine>();
            bool isLoggedIn = await AccountService.Instance.SignedIn();
            if (isLoggedIn)
                {
                try
                    {
                    using (var client = new RestClient(Paths.PaidEntryForms(id) + "/search")
                        {
                        Timeout = new TimeSpan(0, 0, 0, 30)
                        })
                        {
                        var request = new RestRequest(HttpMethod.Post);
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddQueryParameter("skip", skip);
                        request.AddQueryParameter("take", take);

                        // The user id comes from the signed-in account, so the server can scope
                        // results to that user.
                        var search = new PaidEntryFormSearch() { MobileUserID = AccountService.Instance.UserID, Terms = filter };
                        request.AddBody(search);

                        var response = await client.Execute<List<Routine>>(request);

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

        /// <summary>
        /// Loads one competition by id from the Competitions path. The result is mapped onto a
        /// Routine. If the user is not signed in, a blank Routine is returned instead.
        /// </summary>
        public async Task<Routine> GetDetails(int compID)
            {
            NetworkConnectionService.ConnectedOrThrow();
            Routine deets = new Routine();
            bool isLoggedIn = await AccountService.Instance.SignedIn();
            if (isLoggedIn)
                {
                try
                    {
                    using (var client = new RestClient(Paths.Competitions + "/" + compID)
                        {
                        Timeout = new TimeSpan(0, 0, 0, 30)
                        })
                        {
                        var request = new RestRequest(HttpMethod.Get);
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var response = await client.Execute<Routine>(request);
                        deets = response.Data;
                        }
                    }
                catch (Exception ex)
                    {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                    }
                }

            return deets;
            }

        /// <summary>
        /// Sets or clears the favorite flag for one entry form. The competition id only builds the
        /// URL; the routine id and the flag travel in the body.
        /// </summary>
        public async Task<bool> UpdateFavorite(int compID, int routineID, bool isFav)
            {
            NetworkConnectionService.ConnectedOrThrow();
            bool success = false;
            bool isLoggedIn = await AccountService.Instance.SignedIn();
            if (isLoggedIn)
                {
                try
                    {
                    using (var client = new RestClient(Paths.PaidEntryForms(compID) + "/UpdateFavorite")
                        {
                        Timeout = new TimeSpan(0, 0, 0, 30)
                        })
                        {
                        var request = new RestRequest(HttpMethod.Post);
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var updateParams = new SharedLibrary.EntryForms.UpdateFavoriteParams()
                            {
                            MobileUserID = AccountService.Instance.UserID,
                            PaidEntryFormID = routineID,
                            IsFavorite = isFav
                            };
                        request.AddBody(updateParams);

                        var response = await client.Execute(request);

                        // The result reflects the HTTP outcome only. Any response body is not
                        // read.
                        success = response.IsSuccess;
                        }
                    }
                catch (Exception ex)
                    {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                    }
                }

            // False can mean either that the user is not signed in or that the call did not
            // succeed.
            return success;
            }

        /// <summary>
        /// Submits a rating for an entry form. The server replies with a double, which is returned
        /// as the average rating. The method returns 0.0 when the user is not signed in.
        /// </summary>
        public async Task<double> UpdateRating(int compID, int routineID, byte rating, bool update = false)
            {
            NetworkConnectionService.ConnectedOrThrow();
            double avgRating = 0.0;
            bool isLoggedIn = await AccountService.Instance.SignedIn();
            if (isLoggedIn)
                {
                try
                    {
                    using (var client = new RestClient(Paths.AudienceRatings)
                        {
                        Timeout = new TimeSpan(0, 0, 0, 30)
                        })
                        {
                        RestRequest request;
                        // When update is true, the request is a PUT to change an existing rating.
                        // When it is false, the request is a POST to create a new one. The body is
                        // the same either way.
                        if (update)
                            {
                            request = new RestRequest(HttpMethod.Put);
                            }
                        else
                            {
                            request = new RestRequest(HttpMethod.Post);
                            }

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var updateParams = new AudienceRating()
                            {
                            CompetitionID = compID,
                            MobileUserID = AccountService.Instance.UserID,
                            PaidFormID = routineID,
                            Rating = rating
                            };
                        request.AddBody(updateParams);

                        var response = await client.Execute<double>(request);

                        avgRating = response.Data;
                        }
                    }
                catch (Exception ex)
                    {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                    }
                }

            return avgRating;
            }

        /// <summary>
        /// Likes or unlikes a routine. The liked flag selects the endpoint, and the body sends only
        /// the user and form ids.
        /// </summary>
        public async Task<bool> LikeRoutine(int routID, bool liked)
            {
            NetworkConnectionService.ConnectedOrThrow();
            bool success = false;
            // For example, liked set to true posts to AudienceLikes + "/Like", and false posts to
            // "/Unlike". The path is worked out before the sign-in check, even though it is only
            // used after it.
            string path = liked ? Paths.AudienceLikes + "/Like" : Paths.AudienceLikes + "/Unlike";

            bool isLoggedIn = await AccountService.Instance.SignedIn();
            if (isLoggedIn)
                {
                try
                    {
                    using (var client = new RestClient(path)
                        {
                        Timeout = new TimeSpan(0, 0, 0, 30)
                        })
                        {
                        var request = new RestRequest(HttpMethod.Post);
                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);

                        var updateParams = new AudienceLike()
                            {
                            MobileUserID = AccountService.Instance.UserID,
                            PaidFormID = routID
                            };
                        request.AddBody(updateParams);

                        var response = await client.Execute(request);

                        // As with UpdateFavorite, the returned value is taken from the HTTP status
                        // alone.
                        success = response.IsSuccess;
                        }
                    }
                catch (Exception ex)
                    {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                    }
                }

            return success;
            }
        }
    }

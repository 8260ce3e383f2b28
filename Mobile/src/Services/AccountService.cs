using Mobile.Data;
using Mobile.Helpers;
using Mobile.Models;
using RestSharp.Portable;
using SharedLibrary.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin;
using Xamarin.Forms;

namespace Mobile.Services
{
    public class AccountService
    {

        private static readonly string clientSecret = "CLIENT_SECRET_PLACEHOLDER";

        private static AccountService instance;
        /// <summary>
        /// Created lazily. The first access restores a login saved by an earlier session, so a
        /// restarted app keeps its user without signing in again.
        /// </summary>
        public static AccountService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AccountService();
                    var login = AccountDatabase.Instance.GetInfo();
                    if (login != null)
                    {
                        instance.AuthenticationToken = login.access_token;
                        instance.RefreshToken = login.refresh_token;
                        instance.TokenExpiration = login.expires;
                        instance.UserID = (int)login.user_id;

                        // identify user to insights
                        var username = login.userName;
                        var info = new Dictionary<string, string>()
                        {
                            {"Username", login.userName},
                            {"UserID", login.user_id.ToString()}
                        };
                        // Crash reports are tied to the restored user only when a saved login
                        // exists.
                        Insights.Identify(username, info);
                    }
                }
                return instance;
            }
        }
        #region Properties

        /// <summary>
        /// JWT that is created from the login controller.  This is added to the 
        /// Authorization header upon each outgoing request to protected resources.
        /// Should also be added as a session item on both clients.
        /// </summary>
        public string AuthenticationToken { get; set; }
        /// <summary>
        /// String which is paired with a GUID.  This uniquely identifies a user/app pair.
        /// It is only returned once per generation.
        /// Should also be added as a session item on both clients.
        /// </summary>
        public string RefreshToken { get; set; }
        /// <summary>
        /// DateTime in UTC that the AuthenticationToken JWT expires and no longer 
        /// represents a valid token for authentication.
        /// </summary>
        public DateTime TokenExpiration { get; set; }
        /// <summary>
        /// Identifier of the database user.  This allows for the refresh token to be
        /// identifed via user id (to allow multiple applications per user) and for 
        /// requests that are only from this user.
        /// </summary>
        public int UserID { get; set; }

        #endregion // Properties
        #region Methods
        public async Task<bool> SignedIn()
        {
            if (!String.IsNullOrEmpty(AuthenticationToken))
            {
                // An expiry equal to the current UTC time already counts as expired.
                // TokenExpiration is compared in UTC.
                if (TokenExpiration <= DateTime.Now.ToUniversalTime())
                {
                    // After a successful refresh the check runs again against the new expiry. A
                    // failed refresh returns false but leaves the expired token in the properties.
                    if (await Refresh())
                        return await SignedIn();
                    else
                        return false;
                }
                else
                    return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Handle login requests for the Lightning Strikes mobile app.
        /// Obtains a JWT for verifying identity on requests to the API.
        /// Obtains a refresh token for use after the JWT expires.
        /// </summary>
        /// <param name="username">Username for the user</param>
        /// <param name="password">Password for the user</param>
        public async Task<bool> Login(string username, string password)
        {
            // This call sits outside the try below, so anything it throws reaches the caller
            // instead of being reported to Insights.
            NetworkConnectionService.ConnectedOrThrow();
            bool login = false;
            // build request
            var loginModel = new LoginModel();
            // This must match the client_id sent by Refresh; the server tells mobile and other
            // clients apart by it.
            loginModel.client_id = "2";
            loginModel.client_secret = clientSecret;
            loginModel.username = username;
            loginModel.password = password;
            try
            {
                using (var client = new RestClient(Helpers.Paths.Login))
                {
                    // configure
                    client.Timeout = TimeSpan.FromSeconds(30);

                    // create request
                    var request = new RestRequest(HttpMethod.Post);
                    // The parameters below go out as form fields, which is the format the identity
                    // server accepts for token requests.
                    request.AddHeader("Content-Type", "application/x-www-form-urlencoded");  // correct encoding format for identity server

                    // fill with our data
                    request.AddParameter("client_id", loginModel.client_id);
                    request.AddParameter("client_secret", loginModel.client_secret);
                    request.AddParameter("username", loginModel.username);
                    request.AddParameter("password", loginModel.password);
                    request.AddParameter("grant_type", loginModel.grant_type);

                    // execute and get raw response
                    var response = await client.Execute<LoginResult>(request);

                    // save access information
                    var data = response.Data;
                    // SaveLoginInfo updates the in-memory properties and persists the result, so
                    // Instance can restore this login on the next launch.
                    SaveLoginInfo(data);

                    login = true;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while saving, is reported and makes Login
                // return false.
                Insights.Report(ex);
            }
            return login;
        }
        /// <summary>
        /// Logout the user from the current mobile sessions by deleting the session from this
        /// device.
        /// </summary>
        public void Logout()
        {
            // The database must be cleared as well as the fields, since Instance reloads its state
            // from there on first access.
            AuthenticationToken = null;
            RefreshToken = null;
            TokenExpiration = DateTime.MinValue;
            UserID = 0;
            AccountDatabase.Instance.Clear();
        }
        /// <summary>
        /// If a refresh token is present it will be sent to the server and 
        /// it will fill the instance's JwtToken if successful.
        /// </summary>
        public async Task<bool> Refresh()
        {
            bool refreshed = false;

            // Refresh reads the refresh token and user id from AccountDatabase, not from the
            // RefreshToken property. With no saved login it sends nothing and returns false.
            var info = AccountDatabase.Instance.GetInfo();
            if (info != null)
            {
                try
                {
                    // build request
                    var refreshModel = new RefreshModel();
                    refreshModel.client_id = "2";                   // unique to mobile, website, etc
                    refreshModel.client_secret = clientSecret;
                    refreshModel.refresh_token = info.refresh_token;
                    // The refresh token is sent with the user id because the server identifies
                    // refresh tokens per user, allowing several apps per user.
                    refreshModel.user_id = info.user_id.ToString();

                    using (var client = new RestClient(Helpers.Paths.Login))
                    {
                        // configure
                        client.Timeout = TimeSpan.FromSeconds(30);

                        // create request
                        var request = new RestRequest(HttpMethod.Post);
                        request.AddHeader("Content-Type", "application/x-www-form-urlencoded");  // correct encoding format for identity server

                        // fill with our data
                        request.AddParameter("client_id", refreshModel.client_id);
                        request.AddParameter("client_secret", refreshModel.client_secret);
                        request.AddParameter("refresh_token", refreshModel.refresh_token);
                        request.AddParameter("user_id", refreshModel.user_id);
                        request.AddParameter("grant_type", refreshModel.grant_type);

                        // execute and get raw response
                        var response = await client.Execute<LoginResult>(request);

                        // Only a successful response replaces the stored tokens. On failure the
                        // saved login is kept as it was.
                        refreshed = response.IsSuccess;

                        // save access information
                        if (refreshed)
                        {
                            var data = response.Data;
                            SaveLoginInfo(data);
                        }

                    }

                }
                catch (Exception ex)
                {
                    Insights.Report(ex);
                }
            }
            return refreshed;
        }
        /// <summary>
        /// Save login data during login or refresh of token.
        /// </summary>
        /// <param name="data"></param>
        void SaveLoginInfo(LoginResult data)
        {
            // update properties of instance
            AuthenticationToken = data.access_token;
            // A new refresh token arrives with each login or refresh and must replace the old one,
            // because the server returns it only once per generation.
            RefreshToken = data.refresh_token;
            TokenExpiration = data.expires;
            UserID = (int)data.user_id;

            // save data
            AccountDatabase.Instance.Save(data);
        }
        /// <summary>
        /// Register the user via hitting the Registration endpoint with the required data.
        /// Will return a string which either describes the error (is not "ok") or the
        /// registration was successful.
        /// </summary>
        /// <param name="regParams"></param>
        public async Task<string> RegisterUser(RegisterParams regParams)
        {
            NetworkConnectionService.ConnectedOrThrow();
            // "ok" marks success. Any other string is a message meant to be shown to the user.
            string result = "ok";
            try
            {
                // RestSharp
                using (var client = new RestClient(Paths.Registration))
                {
                    // configure
                    client.Timeout = TimeSpan.FromSeconds(30);

                    // create request
                    var request = new RestRequest(HttpMethod.Post);
                    request.AddBody(regParams);

                    var response = await client.Execute<RegistrationResult>(request);
                    // When Success is false the server's ErrorMessage is returned. An exception
                    // here falls to the generic message below.
                    var data = response.Data;

                    // handle the result
                    if (!data.Success)
                        result = data.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
                result = "Something went wrong, please try again later.";
            }
            return result;
        }
        public async Task<string> UpdatePassword(UpdatePasswordParams upParams)
        {
            NetworkConnectionService.ConnectedOrThrow();
            string result = "ok";
            try
            {
                // The request is authorized with the current access token as a bearer token.
                using (var client = new RestClient(Paths.UpdatePass))
                {
                    //configure
                    client.Timeout = TimeSpan.FromSeconds(30);

                    // create request
                    var request = new RestRequest(HttpMethod.Post);
                    // Add auth token
                    request.AddHeader("Authorization", "Bearer " + Instance.AuthenticationToken);
                    // add password params
                    request.AddBody(upParams);

                    // execute request
                    var response = await client.Execute(request);

                    // handle the result
                    if (!response.IsSuccess)
                        result = response.StatusDescription;
                }

            }
            catch (Exception ex)
            {
                Insights.Report(ex);
                result = "Something went wrong, please try again later.";
            }

            return result;
        }
        /// <summary>
        /// Handle the forgot password screen; sending an email and showing success(or failure) message
        /// </summary>
        /// <param name="email">Stored email for the user</param>
        /// <returns></returns>
        public async Task<string> ForgotPassword(string email)
        {
            NetworkConnectionService.ConnectedOrThrow();

            string result = "ok";
            // RestSharp
            try
            {
                using (var client = new RestClient(Paths.ForgotPass))
                {
                    // configure
                    client.Timeout = TimeSpan.FromSeconds(30);

                    // create request
                    var request = new RestRequest(HttpMethod.Post);
                    // add parameters
                    request.AddBody(email);

                    // execute request
                    var response = await client.Execute(request);

                    // A non-success HTTP status returns its status description as the message.
                    if (!response.IsSuccess)
                        result = response.StatusDescription;
                }
            }
            catch (Exception ex)
            {
                Insights.Report(ex);
                // Any exception during the request is shown to the user as this message.
                result = "Email not found.";
            }
            return result;
        }
        #endregion // Methods
    }
}

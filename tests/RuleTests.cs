/*
 * Tests server rules and app parts below the screen level. Post and Token call the running server
 * over HTTP at SITE_URL, while the view model, databases, event service and REST client are used
 * in-process. Tests that change the stored sign-in or a competition put it back in finally blocks.
 * The last test replaces the server with a local HttpListener to capture the exact requests the
 * REST client forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mobile.Data;
using Mobile.Exceptions;
using Mobile.Models;
using Mobile.Services;
using Mobile.ViewModels;
using Newtonsoft.Json.Linq;
using RestSharp.Portable;
using Xamarin.Forms;
using Xunit;
using static Tests.Phone;

namespace Tests
{
    public class RuleTests
    {
        static readonly HttpClient http = new HttpClient();

        static HttpResponseMessage Post(string path, HttpContent content, string token = null)
        {
            // Reading Screen forces Phone's static constructor to run, which starts the server and
            // sets SITE_URL before the address is read.
            Assert.NotNull(Screen);
            var request = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("SITE_URL") + path) { Content = content };
            if (token != null) request.Headers.Add("Authorization", "Bearer " + token);
            return http.Send(request);
        }

        static JObject Register(string userName, string password, string confirm)
        {
            // The JSON is built by concatenation, so the names and passwords passed in must not
            // contain quotes or backslashes.
            var body = "{\"UserName\":\"" + userName + "\",\"Email\":\"" + userName + "@example.com\",\"Password\":\"" + password + "\",\"Confirm\":\"" + confirm + "\"}";
            return JObject.Parse(Post("api/Account/Register", new StringContent(body, Encoding.UTF8, "application/json")).Content.ReadAsStringAsync().Result);
        }

        static HttpResponseMessage Token(params string[] fields)
        {
            var form = new Dictionary<string, string> { { "client_id", "2" } };
            // Fields arrive as name, value pairs, so an odd count would index past the end. A
            // repeated name keeps its last value.
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            return Post("token", new FormUrlEncodedContent(form));
        }

        [Fact]
        public void ServerRegistersOnlyWhatTheSignUpPageStates()
        {
            var name = "Rule" + Guid.NewGuid().ToString("N").Substring(0, 5);
            // Each rejected call names the offending field in errorMessage, and the mismatch case
            // names the match.
            Assert.Contains("username", (string)Register("Ab", "Secret12", "Secret12")["errorMessage"]);
            Assert.Contains("username", (string)Register("lowercase", "Secret12", "Secret12")["errorMessage"]);
            Assert.Contains("password", (string)Register(name, "Sec12", "Sec12")["errorMessage"]);
            Assert.Contains("password", (string)Register(name, "secret12", "secret12")["errorMessage"]);
            Assert.Contains("password", (string)Register(name, "SecretSecret", "SecretSecret")["errorMessage"]);
            Assert.Contains("match", (string)Register(name, "Secret12", "Secret13")["errorMessage"]);
            Assert.True((bool)Register(name, "Secret!!", "Secret!!")["success"]);
            // The same name in upper case is refused as taken, so names are compared without
            // regard to case.
            Assert.Contains("taken", (string)Register(name.ToLower().ToUpperInvariant(), "Secret12", "Secret12")["errorMessage"]);
        }

        [Fact]
        public void ServerTokensExpireAndARefreshTokenWorksOnce()
        {
            var user = NewUser();
            // A wrong password returns 400, whereas the expired access token below returns 401.
            Assert.Equal(HttpStatusCode.BadRequest, Token("grant_type", "password", "username", user.UserName, "password", "wrong").StatusCode);
            var first = JObject.Parse(Token("grant_type", "password", "username", user.UserName, "password", user.Password).Content.ReadAsStringAsync().Result);
            var access = (string)first["access_token"];
            var get = new Func<string, HttpStatusCode>(t => http.Send(new HttpRequestMessage(HttpMethod.Get, Environment.GetEnvironmentVariable("SITE_URL") + "api/News") { Headers = { { "Authorization", "Bearer " + t } } }).StatusCode);
            Assert.Equal(HttpStatusCode.OK, get(access));
            // Expiring the stored token under Api.Lock turns the same bearer from 200 into 401.
            lock (Api.Lock) Api.Tokens[access].Expires = DateTime.UtcNow.AddSeconds(-1);
            Assert.Equal(HttpStatusCode.Unauthorized, get(access));

            var refresh = new[] { "grant_type", "refresh_token", "user_id", user.MobileUserID.ToString(), "refresh_token", (string)first["refresh_token"] };
            var second = Token(refresh);
            Assert.Equal(HttpStatusCode.OK, second.StatusCode);
            Assert.Equal(HttpStatusCode.OK, get((string)JObject.Parse(second.Content.ReadAsStringAsync().Result)["access_token"]));
            // Presenting the same refresh token a second time returns 400, so each one works once.
            Assert.Equal(HttpStatusCode.BadRequest, Token(refresh).StatusCode);

            // This is the object held in Api.Users, so pushing its refresh expiry into the past
            // makes its current refresh token fail too.
            user.RefreshExpires = DateTime.UtcNow.AddSeconds(-1);
            Assert.Equal(HttpStatusCode.BadRequest, Token("grant_type", "refresh_token", "user_id", user.MobileUserID.ToString(), "refresh_token", user.RefreshToken).StatusCode);
        }

        [Fact]
        public void LoadMoreAppendsWithoutRepeatsAndConnectionErrorsShowOffline()
        {
            var shown = Enumerable.Range(1, 8).Select(i => new Article { NewsID = i }).ToList();
            var vm = new NewsViewModel();
            // A copy is passed so the next call's input is sliced from an unchanged list.
            vm.OnLoadMoreItems(new List<Article>(shown));
            Assert.Equal(8, vm.ListSource.Count);
            // The second page repeats items 7 and 8 and adds 9 to 14. The result must list 1 to 14
            // once each, so repeats by NewsID are dropped.
            vm.OnLoadMoreItems(shown.Skip(6).Concat(Enumerable.Range(9, 6).Select(i => new Article { NewsID = i })).ToList());
            Assert.Equal(Enumerable.Range(1, 14), vm.ListSource.Select(a => a.NewsID));
            // IsBusy is set first to show that even an empty page clears it while leaving the 14
            // items alone.
            vm.IsBusy = true;
            vm.OnLoadMoreItems(new List<Article>());
            Assert.Equal(14, vm.ListSource.Count);
            Assert.False(vm.IsBusy);

            var sent = 0;
            // Messages are counted only between Subscribe and Unsubscribe. A NotConnectedException
            // sends NoConnection once and sets the flag, while any other exception is rethrown.
            MessagingCenter.Subscribe<RXSearchViewModel<Article>>(this, "NoConnection", s => sent++);
            vm.HandleConnectionError(new NotConnectedException());
            MessagingCenter.Unsubscribe<RXSearchViewModel<Article>>(this, "NoConnection");
            Assert.True(vm.NoConnection);
            Assert.Equal(1, sent);
            Assert.Throws<InvalidOperationException>(() => vm.HandleConnectionError(new InvalidOperationException()));
        }

        [Fact]
        public void DatabasesSaveByTheirKeys()
        {
            Assert.NotNull(Screen);
            // The current sign-in is kept and restored in finally, so the shared app stays signed
            // in.
            var saved = AccountDatabase.Instance.GetInfo();
            try
            {
                AccountDatabase.Instance.Clear();
                AccountDatabase.Instance.Save(new LoginResult { userName = "first" });
                AccountDatabase.Instance.Save(new LoginResult { userName = "second" });
                Assert.Equal("second", AccountDatabase.Instance.GetInfo().userName);
            }
            finally
            {
                AccountDatabase.Instance.Clear();
                if (saved != null) AccountDatabase.Instance.Save(saved);
            }

            var docs = CompetitionDocumentDatabase.Instance;
            var day = new DateTime(2026, 1, 10);
            // Save returns 1 when it stores the row and 0 when it keeps the existing one. With
            // dates day, day+1 and day-1, only the first is stored, because the same path at a
            // later date and an older date with a new path are both refused. A later date with a
            // new path, c.pdf, replaces it.
            Assert.Equal(1, docs.Save(new CompetitionDocumentInfo { CompetitionID = 9001, DocumentType = 0, DateDownloaded = day, Path = "a.pdf" }));
            Assert.Equal(0, docs.Save(new CompetitionDocumentInfo { CompetitionID = 9001, DocumentType = 0, DateDownloaded = day.AddDays(1), Path = "a.pdf" }));
            Assert.Equal(0, docs.Save(new CompetitionDocumentInfo { CompetitionID = 9001, DocumentType = 0, DateDownloaded = day.AddDays(-1), Path = "b.pdf" }));
            Assert.Equal("a.pdf", docs.GetDocument(9001, 0).Path);
            Assert.Equal(1, docs.Save(new CompetitionDocumentInfo { CompetitionID = 9001, DocumentType = 0, DateDownloaded = day.AddDays(2), Path = "c.pdf" }));
            // The Schedule lookup finds c.pdf, so DocumentType 0 and DocumentType.Schedule name
            // the same slot. The Result slot stays empty.
            Assert.Equal("c.pdf", docs.GetDocument(9001, Mobile.Helpers.DocumentType.Schedule).Path);
            Assert.Null(docs.GetDocument(9001, Mobile.Helpers.DocumentType.Result));
            docs.DeleteDocument(9001, 0);

            var purchases = InAppPurchaseDatabase.Instance;
            purchases.Save(new InAppPurchase { SKU = "rule.sku", CompetitionID = 9001, Receipt = "r1" });
            var stored = purchases.GetPurchase("rule.sku", 9001);
            stored.Consumed = true;
            // Saving the fetched record again updates it in place: Consumed sticks and only one
            // row with that SKU remains.
            Assert.Equal(1, purchases.Save(stored));
            Assert.True(purchases.GetPurchase("rule.sku", 9001).Consumed);
            Assert.Equal(1, purchases.GetPurchases().Count(p => p.SKU == "rule.sku"));
            purchases.DeletePurchase(stored);
            Assert.Null(purchases.GetPurchase("rule.sku", 9001));
        }

        [Fact]
        public void DocumentsAreSavedUnderTheBareNameTheServerGives()
        {
            SignIn();
            var comp = Api.Competitions.Single(c => c.CompetitionID == 5);
            try
            {
                // Only the last part of a name containing directories is kept, and the file lands
                // in the Download folder.
                comp.ScheduleFileName = "../../docs/evil.pdf";
                var path = Task.Run(() => EventService.Instance.GetCompetitionSchedule(5)).Result;
                Assert.Equal("evil.pdf", Path.GetFileName(path));
                Assert.EndsWith("/Download", Path.GetDirectoryName(path));
                comp.ScheduleFileName = "..";
                // ".." yields no usable name, so the file falls back to the competition ID plus
                // "Schedule", giving 5Schedule.pdf.
                Assert.Equal("5Schedule.pdf", Path.GetFileName(Task.Run(() => EventService.Instance.GetCompetitionSchedule(5)).Result));
                comp.ScheduleFileName = null;
                // With no file name the service returns an empty string instead of a path. The
                // program for competition 5 gives the same.
                Assert.Equal("", Task.Run(() => EventService.Instance.GetCompetitionSchedule(5)).Result);
                Assert.Equal("", Task.Run(() => EventService.Instance.GetCompetitionProgram(5)).Result);
            }
            finally { comp.ScheduleFileName = null; }
        }

        [Fact]
        public void RestClientFormsTheRequestAndThrowsOnAFailedStatus()
        {
            var listener = new HttpListener();
            // A TcpListener on port 0 obtains a free port number and is stopped at once, so
            // HttpListener can listen on that port.
            var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            var seen = new List<string>();
            var serve = Task.Run(() =>
            {
                // Exactly three requests are answered in order: a token body with 200, an empty
                // 200, and a 404.
                for (int i = 0; i < 3; i++)
                {
                    var context = listener.GetContext();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    seen.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Request.ContentType + " " + context.Request.Headers["Authorization"] + " " + body);
                    context.Response.StatusCode = i == 2 ? 404 : 200;
                    var reply = Encoding.UTF8.GetBytes(i == 0 ? "{\"access_token\":\"abc\",\"user_id\":7}" : "");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            });
            try
            {
                using (var client = new RestClient(url + "token"))
                {
                    var form = new RestRequest(HttpMethod.Post).AddHeader("Authorization", "Bearer t").AddParameter("grant_type", "password").AddParameter("username", "A b").AddQueryParameter("skip", 2);
                    var result = Task.Run(() => client.Execute<LoginResult>(form)).Result;
                    Assert.True(result.IsSuccess);
                    Assert.Equal("abc", result.Data.access_token);
                    Assert.Equal(7u, result.Data.user_id);

                    var json = new RestRequest(HttpMethod.Put).AddBody(new AudienceRating { PaidFormID = 3, Rating = 5 });
                    Assert.True(Task.Run(() => client.Execute(json)).Result.IsSuccess);

                    var failing = new RestRequest(HttpMethod.Get).AddQueryParameter("filter", "a&b");
                    // The 404 surfaces as an HttpRequestException wrapped in the
                    // AggregateException that Wait throws.
                    Assert.IsType<HttpRequestException>(Assert.Throws<AggregateException>(() => Task.Run(() => client.Execute(failing)).Wait()).InnerException);
                }
                serve.Wait();
            }
            finally { listener.Stop(); }
            // The query parameter stays on the URL even for a form POST, the form encodes the
            // space as +, and the bearer header passes through unchanged.
            Assert.Equal("POST /token?skip=2 application/x-www-form-urlencoded Bearer t grant_type=password&username=A+b", seen[0]);
            // The PUT body is JSON with a charset. No Authorization header was added, so that
            // field is blank, hence the two spaces.
            Assert.StartsWith("PUT /token application/json; charset=utf-8  {\"PaidFormID\":3,", seen[1]);
            // The & inside a query value is escaped as %26, and Trim drops the blanks left by the
            // missing content type, header and body.
            Assert.Equal("GET /token?filter=a%26b", seen[2].Trim());
        }
    }
}

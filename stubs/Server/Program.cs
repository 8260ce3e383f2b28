// Replacement for the app's web API: every route the app calls, with its rules, over the data in
// Store. Start it with `dotnet run --project stubs/Server` (127.0.0.1:5080, or --urls).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SharedLibrary.ImageGallery;
using SharedLibrary.Users;
using CompetitionFavorite = SharedLibrary.Competitions.UpdateFavoriteParams;
using RoutineFavorite = SharedLibrary.EntryForms.UpdateFavoriteParams;
using SharedLibrary.EntryForms;

namespace Server
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// The API with its own Store; tests read the store it was built with.
        /// </summary>
        public static WebApplication Build(string[] args, Store store = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            store = store ?? new Store();
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            store.AccessTokenMinutes = app.Configuration.GetValue("AccessTokenMinutes", 60.0);
            store.RefreshTokenDays = app.Configuration.GetValue("RefreshTokenDays", 14.0);
            string[] open = { "/token", "/api/Account/Register", "/api/Account/ResetPassword" };

            // The app builds some paths with a doubled "/"; every route needs a live Bearer token
            // but sign-in, sign-up and password reset.
            app.Use(async (context, next) =>
            {
                context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value, "/{2,}", "/"));
                if (!open.Any(p => context.Request.Path.Equals(p, StringComparison.OrdinalIgnoreCase)))
                {
                    var header = context.Request.Headers.Authorization.ToString();
                    Token token = null;
                    lock (store.Lock)
                        if (header.StartsWith("Bearer ") && store.Tokens.TryGetValue(header.Substring(7), out token) && token.Expires <= DateTime.UtcNow)
                            token = null;
                    if (token == null)
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                    context.Items["user"] = token.MobileUserID;
                }
                await next();
            });
            app.UseRouting();

            app.MapPost("/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                lock (store.Lock)
                {
                    User user;
                    if (form["grant_type"] == "password")
                        user = store.Users.FirstOrDefault(u => u.UserName == form["username"] && u.Password == form["password"]);
                    else if (form["grant_type"] == "refresh_token")
                        user = store.Users.FirstOrDefault(u => u.MobileUserID.ToString() == form["user_id"] && u.RefreshToken != null
                            && u.RefreshToken == form["refresh_token"] && u.RefreshExpires > DateTime.UtcNow);
                    else
                        return Results.BadRequest(new { error = "unsupported_grant_type" });
                    if (user == null)
                        return Results.BadRequest(new { error = "invalid_grant" });

                    var access = NewToken();
                    var issued = DateTime.UtcNow;
                    var expires = issued.AddMinutes(store.AccessTokenMinutes);
                    store.Tokens[access] = new Token { MobileUserID = user.MobileUserID, Expires = expires };
                    // Each sign-in or refresh replaces the refresh token.
                    user.RefreshToken = NewToken();
                    user.RefreshExpires = issued.AddDays(store.RefreshTokenDays);
                    return Results.Json(new
                    {
                        access_token = access, token_type = "bearer", expires_in = Math.Max(0, (int)(expires - issued).TotalSeconds),
                        refresh_token = user.RefreshToken, userName = user.UserName, user_id = user.MobileUserID,
                        client_id = form["client_id"].ToString(), issued, expires
                    });
                }
            });

            app.MapPost("/api/Account/Register", (RegisterParams p) =>
            {
                lock (store.Lock)
                {
                    var error = UserNameError(p.UserName) ?? PasswordError(p.Password, p.Confirm);
                    if (error == null && store.Users.Any(u => string.Equals(u.UserName, p.UserName, StringComparison.OrdinalIgnoreCase)))
                        error = "That username is already taken.";
                    if (error != null)
                        return new RegistrationResult(false, 0, error);
                    var user = new User { MobileUserID = store.Users.Max(u => u.MobileUserID) + 1, UserName = p.UserName, Email = p.Email, Password = p.Password };
                    store.Users.Add(user);
                    return new RegistrationResult(true, user.MobileUserID, null);
                }
            });

            app.MapPost("/api/Account/UpdatePassword", (UpdatePasswordParams p, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    var user = store.Users.First(u => u.MobileUserID == UserID(context));
                    if (user.Password != p.OldPassword)
                        return Results.BadRequest("The current password is not right.");
                    var error = PasswordError(p.NewPassword, p.Confirm);
                    if (error != null)
                        return Results.BadRequest(error);
                    user.Password = p.NewPassword;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/Account/ResetPassword", ([FromBody] string email) =>
            {
                lock (store.Lock)
                {
                    var user = store.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
                    if (user == null)
                        return Results.NotFound();
                    // This replacement sends no mail: the temporary password goes to its log.
                    user.Password = "Temp" + RandomNumberGenerator.GetInt32(100000, 999999) + "!";
                    Console.WriteLine("Temporary password for " + user.UserName + ": " + user.Password);
                    return Results.Ok();
                }
            });

            app.MapGet("/api/Competitions", (int? skip, int? take, string filter, HttpContext context) =>
            {
                lock (store.Lock)
                    return store.Competitions
                        .Where(c => string.IsNullOrEmpty(filter) || c.CompetitionName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                        .OrderBy(c => c.CompetitionID).Skip(skip ?? 0).Take(take ?? 10)
                        .Select(c => c.WithFavorite(store.FavoriteCompetitions.Contains(Tuple.Create(UserID(context), c.CompetitionID)))).ToList();
            });

            app.MapGet("/api/Competitions/{id:int}", (int id, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    var comp = store.Competitions.FirstOrDefault(c => c.CompetitionID == id);
                    if (comp == null)
                        return Results.NotFound();
                    return Results.Json(new
                    {
                        Competition = comp.WithFavorite(store.FavoriteCompetitions.Contains(Tuple.Create(UserID(context), id))),
                        Venue = store.Venues.FirstOrDefault(v => v.VenueID == comp.VenueID),
                        PurchasedProgram = Bought(store, UserID(context), id),
                        comp.ProgramSKU
                    });
                }
            });

            app.MapPost("/api/Competitions/UpdateFavorite", (CompetitionFavorite p, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    if (!store.Competitions.Any(c => c.CompetitionID == p.CompetitionID))
                        return Results.NotFound();
                    Toggle(store.FavoriteCompetitions, Tuple.Create(UserID(context), p.CompetitionID), p.IsFavorite);
                    return Results.Ok();
                }
            });

            app.MapGet("/api/Competitions/{id:int}/{document}", (int id, string document, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    var comp = store.Competitions.FirstOrDefault(c => c.CompetitionID == id);
                    if (comp == null)
                        return Results.NotFound();
                    string file;
                    switch (document.ToLowerInvariant())
                    {
                        case "schedule": file = comp.ScheduleFileName; break;
                        case "results": file = comp.ContestWinnersFile; break;
                        case "program":
                            if (!Bought(store, UserID(context), id))
                                return Results.StatusCode(StatusCodes.Status403Forbidden);
                            file = comp.ProgramFile;
                            break;
                        default: return Results.NotFound();
                    }
                    if (string.IsNullOrEmpty(file))
                        return Results.NotFound();
                    return Results.File(Store.Pdf(comp.CompetitionName + " " + document), "application/pdf", file);
                }
            });

            app.MapGet("/api/Competitions/{id:int}/PaidEntryForms", (int id, HttpContext context) =>
            {
                lock (store.Lock)
                    return store.Routines.Where(r => r.PaidEntryForm.CompetitionID == id).Select(r => ForUser(store, r, UserID(context))).ToList();
            });

            app.MapPost("/api/Competitions/{id:int}/PaidEntryForms/search", (int id, int? skip, int? take, PaidEntryFormSearch search, HttpContext context) =>
            {
                var terms = (search.Terms ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                lock (store.Lock)
                    return store.Routines.Where(r => r.PaidEntryForm.CompetitionID == id)
                        .Where(r => terms.All(t => SearchText(r).IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0))
                        .Skip(skip ?? 0).Take(take ?? 10).Select(r => ForUser(store, r, UserID(context))).ToList();
            });

            app.MapPost("/api/Competitions/{id:int}/PaidEntryForms/UpdateFavorite", (int id, RoutineFavorite p, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    if (!store.Routines.Any(r => r.PaidEntryForm.PaidFormID == p.PaidEntryFormID && r.PaidEntryForm.CompetitionID == id))
                        return Results.NotFound();
                    Toggle(store.FavoriteRoutines, Tuple.Create(UserID(context), p.PaidEntryFormID), p.IsFavorite);
                    return Results.Ok();
                }
            });

            app.MapPost("/api/Judges/Search", ([FromBody] int competitionID) =>
            {
                lock (store.Lock)
                    return store.Competitions.Any(c => c.CompetitionID == competitionID) ? store.Judges.Where(j => j.Active).ToList() : new List<Judge>();
            });

            app.MapGet("/api/News", (int? skip, int? take) =>
            {
                lock (store.Lock)
                    return store.News.Where(n => n.Active).OrderByDescending(n => n.NewsDate).Skip(skip ?? 0).Take(take ?? 8).ToList();
            });

            app.MapGet("/api/ImageGallery/{competitionID:int}/{skip:int}/{take:int}", (int competitionID, int skip, int take) =>
            {
                lock (store.Lock)
                    return store.Images.Where(i => i.CompetitionID == competitionID && i.Active).OrderByDescending(i => i.DatePosted).Skip(skip).Take(take).ToList();
            });

            app.MapPost("/api/ImageGallery/Upload", (PicUpload upload, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    var comp = store.Competitions.FirstOrDefault(c => c.CompetitionID == upload.CompetitionID);
                    if (comp == null || upload.ImageBytes == null || upload.ImageBytes.Length == 0)
                        return Results.BadRequest();
                    // Photos are taken at the event, while it runs.
                    if (DateTime.Today < comp.StartDate.Date || DateTime.Today > comp.EndDate.Date)
                        return Results.BadRequest("The event is not running.");
                    var user = store.Users.First(u => u.MobileUserID == UserID(context));
                    return Results.Ok(store.AddImage(comp.CompetitionID, user, upload.ImageBytes, upload.Caption, (int)upload.orientation, DateTime.UtcNow).ImageID);
                }
            });

            app.MapPost("/api/AudienceRatings", (RatingBody rating, HttpContext context) => Rate(store, rating, UserID(context), false));
            app.MapPut("/api/AudienceRatings", (RatingBody rating, HttpContext context) => Rate(store, rating, UserID(context), true));

            app.MapPost("/api/AudienceLikes/{action}", (string action, Like like, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    if (!store.Routines.Any(r => r.PaidEntryForm.PaidFormID == like.PaidFormID))
                        return Results.NotFound();
                    Toggle(store.Likes, Tuple.Create(UserID(context), like.PaidFormID), string.Equals(action, "Like", StringComparison.OrdinalIgnoreCase));
                    return Results.Ok();
                }
            });

            app.MapPost("/api/InAppPurchases", (Purchase purchase, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    if (string.IsNullOrEmpty(purchase.Receipt) || !store.Competitions.Any(c => c.CompetitionID == purchase.CompetitionID))
                        return Results.BadRequest();
                    // A purchase sent again keeps the id it was given the first time.
                    var known = store.Purchases.FirstOrDefault(p => p.Receipt == purchase.Receipt);
                    if (known != null)
                        return Results.Ok(known.PurchaseID);
                    purchase.PurchaseID = store.Purchases.Count + 1;
                    purchase.MobileUserID = UserID(context);
                    store.Purchases.Add(purchase);
                    return Results.Ok(purchase.PurchaseID);
                }
            });

            app.MapPost("/api/Devices", (Device device, HttpContext context) =>
            {
                lock (store.Lock)
                {
                    if (string.IsNullOrEmpty(device.DeviceToken))
                        return Results.BadRequest();
                    store.Devices.RemoveAll(d => d.DeviceToken == device.DeviceToken);
                    device.DeviceID = store.Devices.Count + 1;
                    device.MobileUserID = UserID(context);
                    store.Devices.Add(device);
                    return Results.Ok();
                }
            });

            return app;
        }

        public class RatingBody
        {
            public int PaidFormID { get; set; }
            public int CompetitionID { get; set; }
            public byte Rating { get; set; }
        }

        public class Like
        {
            public int PaidFormID { get; set; }
        }

        static int UserID(HttpContext context)
        {
            return (int)context.Items["user"];
        }

        static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        }

        /// <summary>
        /// The rules that the sign-up page states.
        /// </summary>
        public static string UserNameError(string userName)
        {
            if (userName == null || userName.Length < 3 || !userName.Any(char.IsUpper))
                return "The username needs at least 3 characters and at least 1 uppercase letter.";
            return null;
        }

        public static string PasswordError(string password, string confirm)
        {
            if (password == null || password.Length < 8 || !password.Any(char.IsUpper) || password.All(char.IsLetter))
                return "The password needs at least 8 characters, at least 1 uppercase letter and at least 1 number or symbol.";
            if (password != confirm)
                return "The passwords do not match.";
            return null;
        }

        static bool Bought(Store store, int userID, int competitionID)
        {
            return store.Purchases.Any(p => p.MobileUserID == userID && p.CompetitionID == competitionID);
        }

        static void Toggle<T>(HashSet<T> set, T key, bool on)
        {
            if (on) set.Add(key);
            else set.Remove(key);
        }

        static string SearchText(Routine r)
        {
            return string.Join(" ", new[] { r.PaidEntryForm.RoutineName, r.PaidEntryForm.ContestantNumber, r.Division, r.Level, r.StyleCategory }
                .Concat(r.Students.Select(s => s.FirstName + " " + s.LastName)));
        }

        static double Average(Store store, int paidFormID)
        {
            var ratings = store.Ratings.Where(r => r.Key.Item2 == paidFormID).Select(r => (double)r.Value).ToList();
            return ratings.Count == 0 ? 0 : Math.Round(ratings.Average(), 2);
        }

        static Routine ForUser(Store store, Routine r, int userID)
        {
            var key = Tuple.Create(userID, r.PaidEntryForm.PaidFormID);
            byte rating;
            store.Ratings.TryGetValue(key, out rating);
            return new Routine
            {
                PaidEntryForm = r.PaidEntryForm, Students = r.Students, Division = r.Division, AgeFrom = r.AgeFrom, AgeTo = r.AgeTo,
                StyleCategory = r.StyleCategory, Level = r.Level, StartTime = r.StartTime,
                IsFavorite = store.FavoriteRoutines.Contains(key), IsLiked = store.Likes.Contains(key), Rating = rating,
                WeightedAverage = Average(store, r.PaidEntryForm.PaidFormID)
            };
        }

        /// <summary>
        /// POST rates a routine for the first time, PUT changes the rating; both answer the new
        /// average.
        /// </summary>
        static IResult Rate(Store store, RatingBody rating, int userID, bool update)
        {
            lock (store.Lock)
            {
                if (rating.Rating < 1 || rating.Rating > 5 || !store.Routines.Any(r => r.PaidEntryForm.PaidFormID == rating.PaidFormID))
                    return Results.BadRequest();
                var key = Tuple.Create(userID, rating.PaidFormID);
                if (store.Ratings.ContainsKey(key) != update)
                    return Results.Conflict();
                store.Ratings[key] = rating.Rating;
                return Results.Ok(Average(store, rating.PaidFormID));
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The API replacement on a free port and the app started on the phone stand-in, shared by
    /// every test; each test signs in as its own user.
    /// </summary>
    public static class Phone
    {
        public static readonly Store Api = new Store();
        public static readonly Host.Screen Screen;
        public static string Last;
        static int users;

        static Phone()
        {
            var server = Program.Build(new[] { "--urls", "http://127.0.0.1:0" }, Api);
            server.Start();
            Environment.SetEnvironmentVariable("SITE_URL", server.Urls.First() + "/");
            var folder = Path.Combine(Path.GetTempPath(), "eldedex-tests-" + Guid.NewGuid().ToString("N"));
            Screen = new Host.Screen(folder);
            Last = Screen.Start();
        }

        /// <summary>
        /// Does the typed touches in order and returns the last screen.
        /// </summary>
        public static string Do(params string[] lines)
        {
            foreach (var line in lines)
                Last = Screen.Do(line);
            return Last;
        }

        /// <summary>
        /// Waits as a user would until the screen shows what the last step leads to, for a few
        /// seconds at most, and returns it.
        /// </summary>
        public static string Until(Func<string, bool> shown)
        {
            for (int i = 0; i < 20 && !shown(Last); i++)
                Do("wait 0.3");
            return Last;
        }

        public static int Rows(string screen)
        {
            return screen.Split('\n').Count(l => l.StartsWith("- "));
        }

        public static string Restart()
        {
            return Last = Screen.Start();
        }

        public static User NewUser()
        {
            lock (Api.Lock)
            {
                var n = Interlocked.Increment(ref users);
                var user = new User { MobileUserID = Api.Users.Max(u => u.MobileUserID) + 1, UserName = "Tester" + n, Email = "tester" + n + "@example.com", Password = "Secret" + n + "!" };
                Api.Users.Add(user);
                return user;
            }
        }

        /// <summary>
        /// Signs out whoever is signed in, then signs in as a new user on the sign-in page.
        /// </summary>
        public static User SignIn(User user = null)
        {
            user = user ?? NewUser();
            SignOut();
            if (Last.StartsWith("== Welcome"))
                Do("tap skip >");
            Do("type Username=" + user.UserName, "type Password=" + user.Password, "tap Log In");
            Assert.True(Until(s => s.StartsWith("== Events") && Rows(s) == 10).StartsWith("== Events"), Last);
            return user;
        }

        public static void SignOut()
        {
            Do("network on");
            while (Last.Contains("-- alert") || Last.Contains("-- sheet"))
                Do("answer OK");
            if (Last.StartsWith("== Welcome") || Last.StartsWith("== Login"))
                return;
            if (!Last.StartsWith("== Menu"))
                Do("menu");
            Do("tap Logout", "answer Yes");
        }

        public static T Wait<T>(Func<T> read, Func<T, bool> done)
        {
            for (int i = 0; i < 50 && !done(read()); i++)
                Thread.Sleep(100);
            return read();
        }
    }

    /// <summary>
    /// A slow network: the first response whose address matches is held back until this is
    /// disposed, while the app goes on.
    /// </summary>
    public sealed class SlowResponse : IDisposable, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly Regex address;
        readonly ManualResetEventSlim released = new ManualResetEventSlim();
        readonly List<IDisposable> listening = new List<IDisposable>();
        int held;

        public bool Holding { get { return Volatile.Read(ref held) == 1; } }

        public SlowResponse(string addressPattern)
        {
            address = new Regex(addressPattern);
            listening.Add(DiagnosticListener.AllListeners.Subscribe(this));
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listening.Add(listener.Subscribe(this));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) as HttpRequestMessage;
            if (e.Key == "System.Net.Http.HttpRequestOut.Stop" && request != null && address.IsMatch(request.RequestUri.AbsolutePath) && Interlocked.Exchange(ref held, 1) == 0)
                released.Wait(TimeSpan.FromSeconds(30));
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }

        public void Dispose()
        {
            listening.ForEach(l => l.Dispose());
            released.Set();
        }
    }
}

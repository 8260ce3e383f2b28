using System;
using System.Linq;
using Mobile.Data;
using Mobile.Services;
using Server;
using Xunit;
using static Tests.Phone;

namespace Tests
{
    public class AccountTests
    {
        [Fact]
        public void StartShowsWelcomeSignedOutTheShellSignedInAndRefreshesAnExpiredToken()
        {
            // Restart reopens the app on its stored state, so signing out first makes the welcome
            // page the expected first screen.
            SignOut();
            Assert.StartsWith("== Welcome", Restart());

            var user = SignIn();
            Assert.StartsWith("== Events", Restart());

            // Time passes: the token expires on the phone and on the server.
            var expired = AccountService.Instance.AuthenticationToken;
            AccountService.Instance.TokenExpiration = DateTime.UtcNow.AddMinutes(-1);
            lock (Api.Lock) Api.Tokens[expired].Expires = DateTime.UtcNow.AddMinutes(-1);
            // Both copies of the token are expired, so reaching the events list again requires a
            // new token. The next two asserts confirm that the token changed and that its expiry
            // lies in the future.
            Assert.StartsWith("== Events", Restart());
            Assert.NotEqual(expired, AccountService.Instance.AuthenticationToken);
            Assert.True(AccountService.Instance.TokenExpiration > DateTime.UtcNow);
        }

        [Fact]
        public void LogInStoresTheDeviceAndRefusesAWrongPasswordOrNoNetwork()
        {
            var user = SignIn();
            // Wait polls the store up to 50 times, 100 ms apart, until a device for this user
            // exists. The count must then be exactly one.
            var devices = Wait(() => Api.Devices.Count(d => d.MobileUserID == user.MobileUserID), n => n > 0);
            Assert.Equal(1, devices);

            SignOut();
            Do("type Username=" + user.UserName, "type Password=wrong", "tap Log In");
            Assert.Contains("-- alert Authentication Error", Last);
            // The right password is typed before the network goes off, so this alert comes from
            // the missing network and not from the credentials.
            Do("answer OK", "type Password=" + user.Password, "network off", "tap Log In");
            Assert.Contains("-- alert No Connection", Last);
            Do("answer OK", "network on");
            Assert.StartsWith("== Login", Last);
        }

        [Fact]
        public void SignUpRegistersAndSignsInOrShowsTheServersRule()
        {
            SignOut();
            if (Last.StartsWith("== Welcome")) Do("tap skip >");
            // A random six-character suffix keeps the name unique, because the shared server store
            // keeps users from earlier tests.
            var name = "Dancer" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Do("tap Sign Up", "type Username=" + name, "type Email=" + name + "@example.com",
                "type Password=lowercase", "type Confirm Password=lowercase", "tap Sign Up");
            // The expected text comes from the server's own PasswordError, so the app must show
            // the server's rule unchanged.
            Assert.Contains("-- alert Error: " + Program.PasswordError("lowercase", "lowercase"), Last);

            Do("answer OK", "type Password=Upper123", "type Confirm Password=Upper123", "tap Sign Up");
            Assert.StartsWith("== Events", Last);
            Assert.Contains(Api.Users, u => u.UserName == name && u.Password == "Upper123");
        }

        [Fact]
        public void ForgotPasswordSendsATemporaryPasswordToAKnownEmailOnly()
        {
            var user = SignIn();
            SignOut();
            Do("tap Forgot Password", "type Email=nobody@example.com", "tap Send me a temporary Password");
            Assert.Contains("-- alert Error: Email not found.", Last);

            Do("answer OK", "type Email=" + user.Email, "tap Send me a temporary Password");
            Assert.Contains("-- alert Temporary Password Sent", Last);
            // NewUser added this same object to Api.Users, so the server's temporary password is
            // visible here directly.
            Assert.StartsWith("Temp", user.Password);
            Assert.StartsWith("== Login", Do("answer OK"));
        }

        [Fact]
        public void ChangePasswordChecksTheMatchAndTheNewOneSignsIn()
        {
            var user = SignIn();
            Do("menu", "tap Change Password", "type Current Password=" + user.Password,
                "type New Password=Changed123", "type Confirm New Password=Other123", "tap Update Password");
            // The confirmation differs from the new password, so this tap must stop at the
            // mismatch alert. The retry with matching values then succeeds.
            Assert.Contains("-- alert Invalid Passwords: Passwords do not match.", Last);

            Do("answer OK", "type Confirm New Password=Changed123", "tap Update Password");
            Assert.Contains("-- alert Success", Last);
            Assert.StartsWith("== Events", Do("answer OK"));

            SignOut();
            Do("type Username=" + user.UserName, "type Password=Changed123", "tap Log In");
            Assert.StartsWith("== Events", Last);
        }

        [Fact]
        public void LogoutAsksFirstThenForgetsTheSignIn()
        {
            SignIn();
            Do("menu", "tap Logout");
            Assert.Contains("-- alert Confirm Navigation", Last);
            Assert.StartsWith("== Login", Do("answer Yes"));
            // Logout clears the stored account info, which is why the next restart shows the
            // welcome page.
            Assert.Null(AccountDatabase.Instance.GetInfo());
            Assert.StartsWith("== Welcome", Restart());
        }

        [Fact]
        public void OnboardingLeadsFromWelcomeThroughTheGuideToSignIn()
        {
            SignOut();
            Restart();
            Do("tap Get Started!");
            Assert.Contains("- *Event A*", Last);
            // Tapping the hollow star on the guide's sample row fills it, and the row shows
            // today's date as MM/dd/yy.
            Assert.Contains("*Event A* | " + DateTime.Now.ToString("MM/dd/yy"), Do("tap strBorder.png @ Event A"));
            Assert.Contains("<strFilled.png>", Last.Split('\n').First(l => l.Contains("Event A")));
            Assert.StartsWith("== Login", Do("tap Continue"));

            // Each restart is still signed out, so both skip paths, from the guide and from the
            // welcome page, must reach the login page.
            Restart();
            Assert.StartsWith("== Login", Do("tap Get Started!", "tap skip >"));
            Restart();
            Assert.StartsWith("== Login", Do("tap skip >"));
        }

        [Fact]
        public void MainMenuOpensEachPage()
        {
            SignIn();
            Assert.StartsWith("== News", Do("menu", "tap News"));
            Assert.StartsWith("== Audience Choice Help", Do("menu", "tap Audience Choice"));
            Assert.StartsWith("== Change Password", Do("menu", "tap Change Password"));
            Assert.StartsWith("== Events", Do("menu", "tap Events"));
            // Answering No keeps the menu open. Only Yes leads on to the login page.
            Do("menu", "tap Logout", "answer No");
            Assert.StartsWith("== Menu", Last);
            Assert.StartsWith("== Login", Do("tap Logout", "answer Yes"));
        }

        [Fact]
        public void AudienceChoiceHelpExplainsTheVote()
        {
            SignIn();
            Do("menu", "tap Audience Choice");
            Assert.Contains("*How to vote in Audience Choice!*", Last);
            Assert.Contains("<acListImg.png>", Last);
        }
    }
}

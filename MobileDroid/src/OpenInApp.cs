/*
 * Opens a social page in the native app when it is installed and in the browser otherwise. Each
 * method first looks up the app's package, then starts a view intent bound to that package. Any
 * exception falls back to opening the web address through Device.OpenUri.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Mobile.DependencyServices;
using Mobile.Helpers;
using System;
using Android.Content.PM;
using Xamarin.Forms;

[assembly: Dependency(typeof(Mobile.Droid.OpenInApp))]

namespace Mobile.Droid
{
    public class OpenInApp : IOpenInApp
    {

        public void OpenInFacebook(string page = "")
        {
            Context ctx = Android.App.Application.Context;

            try
            {
                // GetPackageInfo throws when the package is not installed, which sends control
                // into the catch.
                ctx.PackageManager.GetPackageInfo("com.facebook.katana", 0);

                // The web address is passed as href so the app opens that page.
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("fb://facewebmodal/f?href=" + Paths.EldedexFacebook));
                intent.SetPackage("com.facebook.katana");
                Forms.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {

                     
                Device.OpenUri(new System.Uri(Paths.EldedexFacebook));        
            }
        }

        public void OpenInInstagram(string page = "")
        {
            Context ctx = Android.App.Application.Context;
            try
            {
                ctx.PackageManager.GetPackageInfo("com.instagram.android", 0);

                // A plain web link, but SetPackage makes the installed app handle it instead of a
                // browser.
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://instagram.com/_u/eldedexcomp/"));
                intent.SetPackage("com.instagram.android");
                Forms.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Device.OpenUri(new System.Uri(Paths.EldedexInstagram));
            }
        }
    }
}

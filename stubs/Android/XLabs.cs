// Plain stand-in for XLabs' Android classes: the Forms activity that loads the app, and the
// camera, which hands back the photo file named by CAMERA_PHOTO, or a blank placeholder photo.
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.App;
using Xamarin.Forms;

namespace XLabs.Forms
{
    public class XFormsApplicationDroid : Activity
    {
        /// <summary>
        /// Shows the application's pages on the phone's screen.
        /// </summary>
        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            application.SendStart();
            Xamarin.Forms.Forms.EnablePages(application);
            // A new main page comes with its pages; the application reports every other page
            // added below it one by one.
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                    Xamarin.Forms.Forms.EnablePages(application);
            };
            application.DescendantAdded += (s, e) => Xamarin.Forms.Forms.EnablePage(e.Element);
        }
    }
}

namespace XLabs.Platform.Services.Media
{
    public class MediaPicker : IMediaPicker
    {
        public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "IMG_" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss") + ".jpg");
            var photo = Environment.GetEnvironmentVariable("CAMERA_PHOTO");
            using (var source = string.IsNullOrEmpty(photo) ? typeof(MediaPicker).Assembly.GetManifestResourceStream("blank.jpg") : File.OpenRead(photo))
            using (var target = File.Create(path))
                source.CopyTo(target);
            return Task.FromResult(new MediaFile(path, () => File.OpenRead(path)));
        }
    }
}

namespace Refractored.XamForms.PullToRefresh.Droid
{
    public class PullToRefreshLayoutRenderer
    {
        public static void Init()
        {
        }
    }
}

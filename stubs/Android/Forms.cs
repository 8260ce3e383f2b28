// Plain stand-in for Xamarin.Forms' Android platform: Forms.Init makes Xamarin.Forms 5 run with
// no renderer, on the phone's main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>
        /// Alerts answer only on a page whose platform is enabled, as a renderer would mark it.
        /// </summary>
        internal static void EnablePages(Element element)
        {
            EnablePage(element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                EnablePages(child);
        }

        internal static void EnablePage(Element element)
        {
            var page = element as Page;
            if (page != null && !page.IsPlatformEnabled)
                typeof(VisualElement).GetProperty("IsPlatformEnabled").SetValue(page, true);
        }

        /// <summary>
        /// A phone held upright.
        /// </summary>
        class PhoneInfo : DeviceInfo
        {
            /// <summary>
            /// These numbers are fixed here: 1080 by 1920 pixels at a scale of 3 gives the 360 by
            /// 640 scaled size, while a device reports its own display.
            /// </summary>
            public override Size PixelScreenSize { get { return new Size(1080, 1920); } }
            public override Size ScaledScreenSize { get { return new Size(360, 640); } }
            public override double ScalingFactor { get { return 3; } }
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // This dictionary is empty here, so Device.Styles keys such as TitleStyle find
                // nothing, whereas on Android the provider fills them.
                return new ResourceDictionary();
            }
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired { get { return !Phone.IsMainThread; } }

            public string RuntimePlatform { get { return Device.Android; } }

            /// <summary>
            /// This is always Light here, whereas on a device Forms follows the system's night
            /// mode.
            /// </summary>
            public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

            public void BeginInvokeOnMainThread(Action action)
            {
                Phone.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new TimerTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public string GetMD5Hash(string input)
            {
                return GetHash(input);
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Large: return 22;
                    default: return 18;
                }
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures 0 by 0 here because no native view exists, whereas on a
                // device the renderer measures the native control.
                return new SizeRequest(new Size(0, 0));
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri));
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new AppStorage();
            }

            /// <summary>
            /// The phone shows the link as opened in its browser.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                Phone.OpenedUris.Add(uri);
            }

            public void QuitApplication()
            {
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Phone.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }
        }

        /// <summary>
        /// The app's own storage: a folder in its personal folder.
        /// </summary>
        class AppStorage : IIsolatedStorageFile
        {
            static string Full(string path)
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), ".storage", path);
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Full(path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Full(path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        class TimerTicker : Ticker
        {
            Timer timer;

            protected override void DisableTimer()
            {
                if (timer != null) timer.Dispose();
                timer = null;
            }

            protected override void EnableTimer()
            {
                timer = new Timer(_ => Phone.Post(() => SendSignals()), null, 16, 16);
            }
        }
    }
}

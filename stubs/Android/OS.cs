// Plain stand-in for Android: Android.OS, Android.Net, Android.Util, Android.Locations,
// Android.Graphics and Java, the members the app calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.Content;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class SystemClock
    {
        static readonly Stopwatch sinceBoot = Stopwatch.StartNew();

        public static long ElapsedRealtime()
        {
            return sinceBoot.ElapsedMilliseconds;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// Shared storage, which other apps such as a PDF viewer can read.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var root = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "sdcard", type);
            System.IO.Directory.CreateDirectory(root);
            return new Java.IO.File(root);
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri)
        {
            this.uri = uri;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath);
        }

        public override string ToString()
        {
            return uri;
        }
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    public class NetworkInfo
    {
        public bool IsConnected { get; internal set; }
        public ConnectivityType Type { get; internal set; }
    }

    public class ConnectivityManager
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        /// <summary>
        /// The phone's Wi-Fi while its network is on; null while it is off.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo
        {
            get { return Phone.NetworkOn ? new NetworkInfo { IsConnected = true, Type = ConnectivityType.Wifi } : null; }
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static void Info(string tag, string message)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + message);
        }

        public static void Debug(string tag, string message)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + message);
        }
    }
}

namespace Android.Locations
{
    public class Address
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// This phone has no geocoding service; it knows the places in the file that GEOCODER_PLACES
    /// names, one a line as "latitude,longitude,address", and an address matches a place whose
    /// address is the same, ignoring case and surrounding spaces. No file, no match.
    /// </summary>
    public class Geocoder
    {
        public Geocoder(Context context)
        {
        }

        public Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults)
        {
            var found = new List<Address>();
            var places = System.Environment.GetEnvironmentVariable("GEOCODER_PLACES");
            if (string.IsNullOrEmpty(places) || !File.Exists(places))
                return Task.FromResult<IList<Address>>(found);
            foreach (var line in File.ReadLines(places))
            {
                var parts = line.Split(new[] { ',' }, 3);
                if (found.Count < maxResults && parts.Length == 3
                    && string.Equals(parts[2].Trim(), locationName.Trim(), StringComparison.OrdinalIgnoreCase))
                    found.Add(new Address
                    {
                        Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                        Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
                    });
            }
            return Task.FromResult<IList<Address>>(found);
        }
    }
}

namespace Android.Graphics
{
    // AlarmReceiver imports this namespace and uses none of it.
    internal static class Placeholder
    {
    }
}

namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; private set; }
    }
}

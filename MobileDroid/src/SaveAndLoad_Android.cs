using System.IO;
using Mobile.DependencyServices;
using Mobile.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(SaveAndLoad_Android))]
namespace Mobile.Droid
{
    /// <summary>
    /// Saves downloaded documents in the shared Download folder, where a PDF viewer can read them.
    /// </summary>
    public class SaveAndLoad_Android : ISaveAndLoad
    {
        public string SavePDF(string fileName, byte[] content)
        {
            var folder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            var path = Path.Combine(folder, fileName);
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}

using Android.Content;
using Mobile.DependencyServices;
using Mobile.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(ViewPDF_Android))]
namespace Mobile.Droid
{
    /// <summary>
    /// Opens a saved PDF in the viewer app that handles application/pdf.
    /// </summary>
    public class ViewPDF_Android : IViewPDF
    {
        public void OpenPDF(string path)
        {
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(path)), "application/pdf");
            Forms.Context.StartActivity(intent);
        }
    }
}

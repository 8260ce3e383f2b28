// Plain stand-in for Google's InstanceID and GCM (a push service, not rebuilt): the token is one
// for this install, kept in the app's personal folder.
using System;
using System.IO;
using Android.Content;
using Android.OS;

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }
}

namespace Android.Gms.Gcm.Iid
{
    public class InstanceID
    {
        public static InstanceID GetInstance(Context context)
        {
            return new InstanceID();
        }

        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            var file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "gcm_token");
            if (!File.Exists(file))
                File.WriteAllText(file, scope + ":" + Guid.NewGuid().ToString("N"));
            return File.ReadAllText(file);
        }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Provider.Settings.Secure. The
// device's ANDROID_ID is made once per machine and user (64 bits, as hex), as a phone makes it once.
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android.Provider
{
    public sealed class Settings : Java.Lang.Object
    {
        public sealed class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.OS.Build, the version of the
// Android release the app runs on; this device reports Android 13 (Tiramisu).
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.Tiramisu; } }
        }
    }
}

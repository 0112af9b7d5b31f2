// Stand-in for the Android platform as Xamarin exposes it: Android.Content.ActivityNotFoundException.
namespace Android.Content
{
    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}

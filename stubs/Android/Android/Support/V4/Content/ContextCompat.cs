// Stand-in for the Android Support v4 library as Xamarin exposes it: the Android.Support.V4.Content
// namespace, which the app imports but does not use.
namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
    }
}

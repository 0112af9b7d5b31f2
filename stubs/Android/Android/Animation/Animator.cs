// Stand-in for the Android platform as Xamarin exposes it: the Android.Animation namespace, which
// the app imports but does not use (headless: nothing animates).
namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
    }
}

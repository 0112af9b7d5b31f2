// Stand-in for the Android platform as Xamarin exposes it: the Android.Views.Animations namespace,
// which the app imports but does not use (headless: nothing animates).
namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
    }
}

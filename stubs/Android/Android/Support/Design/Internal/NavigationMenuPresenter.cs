// Stand-in for the Android Support Design library as Xamarin exposes it: Android.Support.Design.
// Internal.NavigationMenuPresenter, which shows a NavigationView's menu (headless: nothing to redraw).
namespace Android.Support.Design.Internal
{
    public class NavigationMenuPresenter : Java.Lang.Object
    {
        public virtual void UpdateMenuView(bool cleared) { }
    }
}

// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.App.
// FragmentPagerAdapter: a page is the fragment GetItem returns, added to the pager's container.
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;

    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        readonly FragmentManager manager;

        public FragmentPagerAdapter(FragmentManager fm)
        {
            manager = fm;
        }

        public abstract Fragment GetItem(int position);

        // The page's fragment is kept under a tag made of the pager's id and the position, as on
        // Android, and created only the first time.
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = "android:switcher:" + container.Id + ":" + position;
            var fragment = manager.FindFragmentByTag(tag);
            if (fragment == null)
            {
                fragment = GetItem(position);
                manager.BeginTransaction().Add(container.Id, fragment, tag).Commit();
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object item)
        {
            manager.BeginTransaction().Remove((Fragment)item).Commit();
        }
    }
}

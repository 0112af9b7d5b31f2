// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.View.
// PagerAdapter and ViewPager. The pager shows its current page (the adapter's item), which
// CurrentItem changes, raising PageScrolled.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);

        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object item);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        Java.Lang.Object currentPage;
        int currentItem;

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        public virtual PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                ShowPage(-1);
                adapter = value;
                currentItem = 0;
                ShowPage(0);
            }
        }

        public virtual int CurrentItem
        {
            get { return currentItem; }
            set
            {
                // Values that are out of range are ignored here. Android's ViewPager instead
                // clamps them to the first or last page.
                if (adapter == null || value < 0 || value >= adapter.Count || value == currentItem)
                    return;
                ShowPage(value);
                currentItem = value;
                // Raised once with zero offsets. Android raises PageScrolled repeatedly while a
                // smooth scroll animates.
                PageScrolled?.Invoke(this, new PageScrolledEventArgs(value, 0, 0));
            }
        }

        void ShowPage(int position)
        {
            if (adapter == null)
                return;
            if (currentPage != null)
                adapter.DestroyItem(this, currentItem, currentPage);
            // Only the current page exists here. Android's ViewPager also keeps the neighbouring
            // pages instantiated, one on each side by default.
            currentPage = position >= 0 && position < adapter.Count ? adapter.InstantiateItem(this, position) : null;
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
            {
                Position = position;
                PositionOffset = positionOffset;
                PositionOffsetPixels = positionOffsetPixels;
            }

            public int Position { get; private set; }

            public float PositionOffset { get; private set; }

            public int PositionOffsetPixels { get; private set; }
        }
    }
}

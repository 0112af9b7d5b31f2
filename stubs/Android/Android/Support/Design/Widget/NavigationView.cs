// Stand-in for the Android Support Design library as Xamarin exposes it: Android.Support.Design.
// Widget.NavigationView. From its XML it inflates its header layout (app:headerLayout) as a child
// view and its menu (app:menu); SelectItem is the user's tap on a menu item (the host calls it),
// raising NavigationItemSelected.
using System;
using Android.Content;
using Android.Support.Design.Internal;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        const string AppNs = "http://schemas.android.com/apk/res-auto";

        readonly MenuBuilder menu;
        // The presenter field the app reaches by reflection (AppExtensions.UpdateMenuView).
        readonly NavigationMenuPresenter mPresenter = new NavigationMenuPresenter();

        public NavigationView(Context context) : this(context, null) { }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new MenuBuilder(context);
            if (attrs == null)
                return;
            int header = attrs.GetAttributeResourceValue(AppNs, "headerLayout", 0);
            if (header != 0)
                LayoutInflater.From(context).Inflate(header, this, true);
            int menuRes = attrs.GetAttributeResourceValue(AppNs, "menu", 0);
            if (menuRes != 0)
                new MenuInflater(context).Inflate(menuRes, menu);
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public virtual IMenu Menu { get { return menu; } }

        /// <summary>The user taps the menu item with this id; false when there is none or it is hidden or disabled.</summary>
        public bool SelectItem(int itemId)
        {
            var item = menu.FindItem(itemId);
            if (item == null || !item.IsVisible || !item.IsEnabled)
                return false;
            var h = NavigationItemSelected;
            if (h != null)
                h(this, new NavigationItemSelectedEventArgs(true, item));
            return true;
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
            {
                Handled = handled;
                MenuItem = menuItem;
            }

            public bool Handled { get; set; }

            public IMenuItem MenuItem { get; private set; }
        }
    }
}

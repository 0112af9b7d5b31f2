// Stand-in for the Android Support v7 library as Xamarin exposes it: Android.Support.V7.Widget.
// Toolbar, the view an AppCompat activity's action bar is shown in once SetSupportActionBar is
// called (the action bar's custom view becomes its child).
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }
}

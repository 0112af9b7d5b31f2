// Stand-in for the Android Support v7 library as Xamarin exposes it: Android.Support.V7.App.
// ActionBar. It keeps what it shows (title, which falls back to the activity's title, subtitle,
// icon, display options, custom view); with a Toolbar, the custom view is the toolbar's child,
// without one (the window's own bar) it sits at the top of the window.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public const int DisplayUseLogo = 1;
        public const int DisplayShowHome = 2;
        public const int DisplayHomeAsUp = 4;
        public const int DisplayShowTitle = 8;
        public const int DisplayShowCustom = 16;

        readonly Activity activity;
        string title;
        View customView;

        internal ActionBar(Activity activity, Android.Support.V7.Widget.Toolbar toolbar)
        {
            this.activity = activity;
            Toolbar = toolbar;
        }

        internal Android.Support.V7.Widget.Toolbar Toolbar { get; private set; }

        public string Title
        {
            get { return title ?? activity.Title; }
            set { title = value; }
        }

        public string Subtitle { get; set; }

        public virtual int DisplayOptions { get; set; } = DisplayShowHome | DisplayShowTitle;

        public virtual View CustomView
        {
            get { return customView; }
            set { SetCustomView(value, null); }
        }

        public virtual void SetTitle(int resId)
        {
            Title = activity.GetString(resId);
        }

        /// <summary>
        /// Both bodies are empty in this stub. On Android, SetIcon shows the drawable as the bar's
        /// icon and SetHomeAsUpIndicator replaces the up arrow.
        /// </summary>
        public virtual void SetIcon(Drawable icon) { }

        public virtual void SetHomeAsUpIndicator(int resId) { }

        public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            SetOption(DisplayHomeAsUp, showHomeAsUp);
        }

        public virtual void SetDisplayShowHomeEnabled(bool showHome)
        {
            SetOption(DisplayShowHome, showHome);
        }

        public virtual void SetDisplayShowCustomEnabled(bool showCustom)
        {
            SetOption(DisplayShowCustom, showCustom);
        }

        void SetOption(int option, bool on)
        {
            DisplayOptions = on ? DisplayOptions | option : DisplayOptions & ~option;
            if (option == DisplayShowCustom && customView != null)
                customView.Visibility = on ? ViewStates.Visible : ViewStates.Gone;
        }

        public virtual void SetCustomView(View view, LayoutParams layoutParams)
        {
            ViewGroup bar = (ViewGroup)Toolbar ?? activity.Decor;
            if (customView != null && customView.Parent == bar)
                bar.RemoveView(customView);
            customView = view;
            if (view == null)
                return;
            if (layoutParams != null)
                view.LayoutParameters = layoutParams;
            view.Visibility = (DisplayOptions & DisplayShowCustom) != 0 ? ViewStates.Visible : ViewStates.Gone;
            if (view.Parent == null)
                bar.AddView(view, Toolbar != null ? -1 : 0);
        }

        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int gravity) : this(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, gravity) { }

            public LayoutParams(int width, int height, int gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public int Gravity { get; set; }
        }
    }
}

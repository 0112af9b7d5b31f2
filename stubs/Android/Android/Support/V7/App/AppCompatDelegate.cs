// Stand-in for the Android Support v7 library as Xamarin exposes it: Android.Support.V7.App.
// AppCompatDelegate (the AppCompat behaviour an activity gets, here its content and its support
// action bar) and AppCompatActivity, which runs through one.
using System;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Java.Lang;

namespace Android.Support.V7.App
{
    public interface IAppCompatCallback : IJavaObject
    {
    }

    public class AppCompatDelegate : Java.Lang.Object
    {
        readonly Activity activity;
        ActionBar actionBar;
        MenuInflater menuInflater;

        AppCompatDelegate(Activity activity)
        {
            this.activity = activity;
        }

        public static AppCompatDelegate Create(Activity activity, IAppCompatCallback callback)
        {
            return new AppCompatDelegate(activity);
        }

        public virtual ActionBar SupportActionBar
        {
            // A bar is always created on first use here. On Android this is null when the theme
            // has no window action bar and no toolbar has been set.
            get { return actionBar ?? (actionBar = new ActionBar(activity, null)); }
        }

        public virtual void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            actionBar = new ActionBar(activity, toolbar);
        }

        public virtual MenuInflater MenuInflater
        {
            get { return menuInflater ?? (menuInflater = new MenuInflater(activity)); }
        }

        // The content goes into the activity's window directly (an override of the activity's
        // SetContentView may call these).
        public virtual void SetContentView(int resId)
        {
            activity.Decor.SetContent(resId);
        }

        public virtual void SetContentView(View v)
        {
            activity.Decor.SetContent(v);
        }

        public virtual void SetContentView(View v, ViewGroup.LayoutParams lp)
        {
            activity.Decor.SetContent(v, lp);
        }

        public virtual void AddContentView(View v, ViewGroup.LayoutParams lp)
        {
            activity.Decor.AddView(v, lp);
        }

        public virtual void SetTitle(ICharSequence title)
        {
            SupportActionBar.Title = title == null ? null : title.ToString();
        }

        /// <summary>
        /// Empty in this stub. Android's InstallViewFactory makes layout inflation use AppCompat
        /// widgets, and its InvalidateOptionsMenu rebuilds the options menu.
        /// </summary>
        public virtual void InstallViewFactory() { }

        public virtual void InvalidateOptionsMenu() { }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void OnPostCreate(Bundle savedInstanceState) { }

        public virtual void OnPostResume() { }

        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        public virtual void OnStop() { }

        public virtual void OnDestroy() { }
    }

    public class AppCompatActivity : FragmentActivity, IAppCompatCallback
    {
        AppCompatDelegate appCompatDelegate;

        public AppCompatActivity() { }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public AppCompatDelegate Delegate
        {
            get { return appCompatDelegate ?? (appCompatDelegate = AppCompatDelegate.Create(this, this)); }
        }

        public virtual ActionBar SupportActionBar { get { return Delegate.SupportActionBar; } }

        public virtual void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            Delegate.SetSupportActionBar(toolbar);
        }
    }
}

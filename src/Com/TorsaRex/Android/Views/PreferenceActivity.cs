/*
 * Runs the framework PreferenceActivity with an AppCompatDelegate, so it gains the support action
 * bar, toolbar support and AppCompat view inflation. Lifecycle callbacks and content-view calls
 * are forwarded to the lazily created delegate, which then owns the window's content layout.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Graphics;
using Java.Lang;

namespace Com.TorsaRex.Android.Views
{
    [Activity(Label = "PreferenceActivity")]
    public class PreferenceActivity : global::Android.Preferences.PreferenceActivity
    {
        AppCompatDelegate appDelegate;

        /// <summary>
        /// Created on first access with no callback, then reused for the life of the activity.
        /// </summary>
        AppCompatDelegate Delegate
        {
            get
            {
                if (appDelegate == null)
                {
                    appDelegate = AppCompatDelegate.Create(this, null);
                }
                return appDelegate;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The view factory is installed before base.OnCreate, so any inflation during creation
            // already goes through AppCompat's widget substitution.
            Delegate.InstallViewFactory();
            Delegate.OnCreate(bundle);
            base.OnCreate(bundle);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            Delegate.OnPostCreate(savedInstanceState);
        }

        public global::Android.Support.V7.App.ActionBar SupportActionBar
        {
            get
            {
                return Delegate.SupportActionBar;
            }
        }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            Delegate.SetSupportActionBar(toolbar);
        }

        public override MenuInflater MenuInflater
        {
            get
            {
                return Delegate.MenuInflater;
            }
        }

        /// <summary>
        /// Routing content through the delegate lets it wrap the layout in the decor that hosts the
        /// support action bar.
        /// </summary>
        public override void SetContentView(int layoutResID)
        {
            Delegate.SetContentView(layoutResID);
        }

        public override void SetContentView(View view)
        {
            Delegate.SetContentView(view);
        }

        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Delegate.SetContentView(view, @params);
        }

        public override void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            Delegate.AddContentView(view, @params);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            Delegate.OnPostResume();
        }

        /// <summary>
        /// Keeps the support action bar title in step with the activity title.
        /// </summary>
        protected override void OnTitleChanged(ICharSequence title, Color color)
        {
            base.OnTitleChanged(title, color);
            Delegate.SetTitle(title);
        }

        /// <summary>
        /// Like the other forwarded callbacks below, this runs the framework method first and then
        /// the delegate's.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            Delegate.OnConfigurationChanged(newConfig);
        }

        protected override void OnStop()
        {
            base.OnStop();
            Delegate.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Delegate.OnDestroy();
        }

        public override void InvalidateOptionsMenu()
        {
            base.InvalidateOptionsMenu();
            Delegate.InvalidateOptionsMenu();
        }

    }
}

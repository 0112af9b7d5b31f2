// Stand-in for the Android platform as Xamarin exposes it: Android.App.Activity. Its content sits in
// a decor view; lifecycle, results and the back stack are driven by ActivityManager.
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public class Activity : ContextThemeWrapper
    {
        string title;
        Intent intent;
        Window window;
        MenuInflater menuInflater;

        /// <summary>The root every content view goes into.</summary>
        internal readonly DecorView Decor;
        internal MenuBuilder OptionsMenu;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Created, Started, Resumed, Stopped, Destroyed;

        public Activity() : base(StandIn.Application, 0)
        {
            Decor = new DecorView(this);
        }

        /// <summary>
        /// The handle and ownership arguments are ignored and a fresh activity is built, unlike
        /// Xamarin, where this constructor wraps an existing Java instance.
        /// </summary>
        protected Activity(IntPtr handle, JniHandleOwnership transfer) : this() { }

        public virtual Intent Intent
        {
            get { return intent; }
            set { intent = value; }
        }

        public virtual bool IsFinishing { get; internal set; }

        public string Title
        {
            get
            {
                if (title == null)
                {
                    // The activity's label, else the application's (as the manifest gives them).
                    var label = GetType().GetCustomAttribute<ActivityAttribute>(false)?.Label
                        ?? StandIn.Application?.GetType().GetCustomAttribute<ApplicationAttribute>(false)?.Label;
                    title = label != null ? Resources.ResolveText(label) : GetType().Name;
                }
                return title;
            }
            set
            {
                title = value;
                OnTitleChanged(new Java.Lang.String(value ?? ""), new Color(0));
            }
        }

        public void SetTitle(int titleId) { Title = GetString(titleId); }

        public virtual ScreenOrientation RequestedOrientation { get; set; }

        public Android.Media.Stream VolumeControlStream { get; set; }

        public virtual Window Window { get { return window ?? (window = new PhoneWindow()); } }

        public virtual IWindowManager WindowManager { get { return Android.Views.WindowManager.Instance; } }

        public virtual LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }

        public virtual MenuInflater MenuInflater { get { return menuInflater ?? (menuInflater = new MenuInflater(this)); } }

        public virtual Application Application { get { return StandIn.Application; } }

        public override void StartActivity(Intent intent)
        {
            ActivityManager.Start(this, intent, -1);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityManager.Start(this, intent, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            ActivityManager.Finish(this);
        }

        public void RunOnUiThread(Action action)
        {
            if (UiQueue.IsUiThread)
                action();
            else
                UiQueue.Post(action);
        }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.SetContent(layoutResID);
        }

        public virtual void SetContentView(View view)
        {
            Decor.SetContent(view);
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Decor.SetContent(view, @params);
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            Decor.AddView(view, @params);
        }

        public virtual View FindViewById(int id)
        {
            return Decor.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>As on Android, the action bar rebuilds the menu once the current callback is done.</summary>
        public virtual void InvalidateOptionsMenu()
        {
            OptionsMenu = null;
            UiQueue.Post(() => { if (!Destroyed) GetOptionsMenu(); });
        }

        /// <summary>The options menu as the action bar shows it (built when first shown).</summary>
        internal MenuBuilder GetOptionsMenu()
        {
            if (OptionsMenu == null)
            {
                var m = new MenuBuilder(this);
                OptionsMenu = m;
                OnCreateOptionsMenu(m);
                OnPrepareOptionsMenu(m);
            }
            return OptionsMenu;
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }

        public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }

        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Both return false without passing the event on, unlike Android, where the activity hands
        /// it to its window and views and then to its own callbacks such as OnKeyDown or
        /// OnTouchEvent.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e) { return false; }

        public virtual bool DispatchTouchEvent(MotionEvent ev) { return false; }

        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        /// <summary>
        /// These bodies are empty and nothing checks that an override calls the base method, unlike
        /// Android, which throws SuperNotCalledException when an override of OnCreate, OnStart,
        /// OnResume, OnPause, OnStop or OnDestroy leaves out that call.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        protected virtual void OnTitleChanged(ICharSequence title, Color color) { }

        /// <summary>The activity a context is or wraps, or null.</summary>
        internal static Activity Of(Context context)
        {
            while (context is ContextWrapper && !(context is Activity))
                context = ((ContextWrapper)context).BaseContext;
            return context as Activity;
        }

        // The lifecycle entry points the ActivityManager calls, in Android's order.
        internal void PerformCreate(Bundle state)
        {
            OnCreate(state);
            Created = true;
            if (IsFinishing)
                return;
            OnStart();
            Started = true;
            if (state != null)
                OnRestoreInstanceState(state);
            OnPostCreate(state);
        }

        internal void PerformRestart() { OnRestart(); OnStart(); Stopped = false; }
        internal void PerformResume() { OnResume(); OnPostResume(); Resumed = true; }
        internal void PerformPause() { Resumed = false; OnPause(); }
        internal void PerformStop() { Stopped = true; OnStop(); }
        internal void PerformDestroy() { Destroyed = true; OnDestroy(); }
        internal void PerformSaveInstanceState(Bundle b) { OnSaveInstanceState(b); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
    }
}

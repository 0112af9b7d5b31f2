// Stand-in for the Android platform as Xamarin exposes it: Android.Content.ContextWrapper and
// Android.Views.ContextThemeWrapper (the theme is kept but not applied).
using System;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Unlike Android, members are not forwarded to BaseContext, so every wrapper reads the app's
    /// shared state.
    /// </summary>
    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base) { BaseContext = @base; }

        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context BaseContext { get; private set; }
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        int themeResId;

        public ContextThemeWrapper() : base((Android.Content.Context)null) { }

        public ContextThemeWrapper(Android.Content.Context @base, int themeResId) : base(@base) { this.themeResId = themeResId; }

        protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public override void SetTheme(int resid) { themeResId = resid; }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.App.Application.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application() : base((Context)null) { }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public static Context Context { get { return StandIn.Application; } }

        public virtual void OnCreate() { }
    }
}

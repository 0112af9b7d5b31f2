// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.App.
// FragmentActivity, which passes its lifecycle on to its support fragments and lets the back key
// pop their back stack first.
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;

    public class FragmentActivity : Activity
    {
        FragmentManager fragmentManager;

        internal int FragmentState;

        public FragmentActivity() { }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual FragmentManager SupportFragmentManager
        {
            get { return fragmentManager ?? (fragmentManager = new FragmentManager(this)); }
        }

        // Android.Resource.Id.Content is the activity's content root.
        internal ViewGroup FindContainer(int id)
        {
            if (id == global::Android.Resource.Id.Content)
                return Decor;
            var container = FindViewById(id) as ViewGroup;
            if (container == null)
                throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x") + " for fragment");
            return container;
        }

        void MoveFragments(int state)
        {
            FragmentState = state;
            SupportFragmentManager.DispatchState(state);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Unlike the support library, fragments are not rebuilt from savedInstanceState here;
            // they only move to the created state.
            MoveFragments(Fragment.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            MoveFragments(Fragment.Started);
            SupportFragmentManager.ExecutePendingTransactions();
        }

        protected override void OnResume()
        {
            base.OnResume();
            MoveFragments(Fragment.Resumed);
        }

        protected override void OnPause()
        {
            MoveFragments(Fragment.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            MoveFragments(Fragment.Created);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            MoveFragments(Fragment.Initial);
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }
    }
}

/*
 * Shows a four-page swipeable intro with a row of indicator images. IntroPagerAdapter supplies one
 * IntroFragment per layout. Each fragment inflates the layout id passed in its arguments. Page
 * scrolls update the indicators, Get Started closes the screen, and creating the activity marks
 * the intro as shown in Storage.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Com.TorsaRex.Android
{
    public class IntroFragment : Fragment
    {
        const string LayoutResource = "LayoutResource";

        /// <summary>
        /// The layout id goes into Arguments, which Android keeps when it recreates the fragment.
        /// </summary>
        public static IntroFragment GetFragment(int layoutResource)
        {
            var introFragment = new IntroFragment
            {
                Arguments = new Bundle()
            };
            introFragment.Arguments.PutInt(LayoutResource, layoutResource);
            return introFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return (ViewGroup) inflater.Inflate(Arguments.GetInt(LayoutResource), container, false);
        }
    }

    [Activity(Theme = "@style/TorsaRexDialogTheme")]
    public class IntroActivity : FragmentActivity
    {
        /// <summary>
        /// Starts at -1 so that the first SetSlider(0) is not skipped by the equality guard.
        /// </summary>
        int slidePos = -1;
    
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.intro);
            // Phones get the dialog theme and a portrait lock. Tablets keep TorsaRexDialogTheme
            // and any orientation.
            if (!Resources.GetBoolean(Resource.Bool.isTablet))
            {
                SetTheme (Resource.Style.ActivityDialogTheme);
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            SetSlider(0);

            FindViewById<ViewPager>(Resource.Id.view_pager).Adapter = new IntroPagerAdapter(SupportFragmentManager);
            FindViewById<ViewPager>(Resource.Id.view_pager).PageScrolled += OnPageScrolled;
            // This is set as soon as the screen is created, so the intro counts as shown even if
            // the user leaves early.
            global::TorsaRex.Commons.Storage.IntroShowed = true;
        }

        [Export]
        public void OnGetStarted(View v)
        {
            Finish();
        }

        public void OnPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            // PageScrolled fires many times during a swipe, carrying the index of the first
            // visible page. SetSlider skips repeats.
            SetSlider(e.Position);
        }

        private void SetSlider(int pos)
        {
            if (slidePos == pos)
                return;
            
            // Image level 1 marks the current page and 0 marks the rest. A position past 3 would
            // light none.
            FindViewById<ImageView>(Resource.Id.slide_1).SetImageLevel(pos == 0 ? 1 : 0);
            FindViewById<ImageView>(Resource.Id.slide_2).SetImageLevel(pos == 1 ? 1 : 0);
            FindViewById<ImageView>(Resource.Id.slide_3).SetImageLevel(pos == 2 ? 1 : 0);
            FindViewById<ImageView>(Resource.Id.slide_4).SetImageLevel(pos == 3 ? 1 : 0);
            slidePos = pos;
        }

        public class IntroPagerAdapter : FragmentPagerAdapter
        {
            List<int> fragments = new List<int>();

            public IntroPagerAdapter(FragmentManager fragmentManager) : base(fragmentManager)
            {
                fragments.Add(Resource.Layout.intro_fragment1);
                fragments.Add(Resource.Layout.intro_fragment2);
                fragments.Add(Resource.Layout.intro_fragment3);
                fragments.Add(Resource.Layout.intro_fragment4);
            }

            /// <summary>
            /// The position maps straight onto the list: 0 gives intro_fragment1 and 3 gives
            /// intro_fragment4.
            /// </summary>
            public override Fragment GetItem(int position)
            {
                return IntroFragment.GetFragment(fragments[position]);
            }

            public override int Count => fragments.Count;
        }
    }
}

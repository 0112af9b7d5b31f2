// Stand-in for the Android platform as Xamarin exposes it: Android.Preferences.PreferenceActivity
// (phone layout). Without a fragment to show it lists its headers (OnBuildHeaders, from
// Resources/xml via LoadHeadersFromResource) in a list with id Android.Resource.Id.List; a tap on a
// header calls OnHeaderClick, whose base starts the activity again to show the header's fragment.
// The fragment (an Android.App.Fragment found by its class name) must pass IsValidFragment.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    public abstract class PreferenceActivity : Activity
    {
        public const string ExtraShowFragment = ":android:show_fragment";
        public const string ExtraShowFragmentTitle = ":android:show_fragment_title";
        public const long HeaderIdUndefined = -1;

        readonly List<Header> headers = new List<Header>();
        Fragment shownFragment;

        protected PreferenceActivity() { }

        protected PreferenceActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var fragmentName = Intent == null ? null : Intent.GetStringExtra(ExtraShowFragment);
            if (fragmentName != null)
            {
                var title = Intent.GetStringExtra(ExtraShowFragmentTitle);
                if (title != null)
                    Title = title;
                ShowFragment(fragmentName);
                return;
            }
            OnBuildHeaders(headers);
            var list = new ListView(this) { Id = global::Android.Resource.Id.List };
            list.Adapter = new HeaderAdapter(headers);
            list.ItemClick += (s, e) => OnHeaderClick(headers[e.Position], e.Position);
            SetContentView(list);
        }

        void ShowFragment(string fragmentName)
        {
            if (!IsValidFragment(fragmentName))
                throw new Java.Lang.IllegalArgumentException("Invalid fragment for this activity: " + fragmentName);
            var type = Java.Lang.Class.TypeByName(fragmentName);
            if (type == null || !typeof(Fragment).IsAssignableFrom(type))
                throw new Java.Lang.RuntimeException("Unable to instantiate fragment " + fragmentName);
            var container = new FrameLayout(this);
            SetContentView(container);
            shownFragment = (Fragment)Activator.CreateInstance(type);
            shownFragment.PerformAttach(this, container);
        }

        protected override void OnDestroy()
        {
            if (shownFragment != null)
                shownFragment.PerformDetach();
            base.OnDestroy();
        }

        public virtual void OnBuildHeaders(IList<Header> target) { }

        // <preference-headers><header android:fragment android:title android:summary android:id/>...
        public virtual void LoadHeadersFromResource(int resid, IList<Header> target)
        {
            XNamespace android = XmlAttributeSet.AndroidNs;
            var res = Resources;
            // Only id, title, summary and fragment are read; Android also reads attributes such as
            // breadCrumbTitle and icon, and the <extra> and <intent> elements inside a header.
            foreach (var e in XDocument.Load(res.FilePath(resid, "xml")).Root.Elements("header"))
            {
                int id = res.ResolveReference((string)e.Attribute(android + "id"));
                target.Add(new Header
                {
                    Id = id == 0 ? HeaderIdUndefined : id,
                    Title = res.ResolveText((string)e.Attribute(android + "title")),
                    Summary = res.ResolveText((string)e.Attribute(android + "summary")),
                    Fragment = (string)e.Attribute(android + "fragment"),
                });
            }
        }

        public virtual void OnHeaderClick(Header header, int position)
        {
            // A header with no fragment does nothing here; Android starts the header's intent if
            // it has one.
            if (header.Fragment == null)
                return;
            var intent = new Intent(this, GetType());
            intent.PutExtra(ExtraShowFragment, header.Fragment);
            intent.PutExtra(ExtraShowFragmentTitle, header.Title);
            StartActivity(intent);
        }

        protected virtual bool IsValidFragment(string fragmentName)
        {
            // Returning false makes ShowFragment throw IllegalArgumentException unless a subclass
            // overrides this; Android's default instead throws a RuntimeException that tells
            // subclasses to override it, and allows any fragment for apps targeting a release
            // before KitKat.
            return false;
        }

        public sealed class Header : Java.Lang.Object
        {
            public long Id { get; set; } = HeaderIdUndefined;

            public string Title { get; set; }

            public string Summary { get; set; }

            public string Fragment { get; set; }
        }

        sealed class HeaderAdapter : BaseAdapter<Header>
        {
            readonly List<Header> headers;

            public HeaderAdapter(List<Header> headers)
            {
                this.headers = headers;
            }

            public override Header this[int position] { get { return headers[position]; } }

            public override int Count { get { return headers.Count; } }

            public override long GetItemId(int position)
            {
                return headers[position].Id;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var row = new LinearLayout(parent.Context) { Orientation = Orientation.Vertical };
                row.AddView(new TextView(parent.Context) { Id = global::Android.Resource.Id.Text1, Text = headers[position].Title });
                if (!string.IsNullOrEmpty(headers[position].Summary))
                    row.AddView(new TextView(parent.Context) { Id = global::Android.Resource.Id.Text2, Text = headers[position].Summary });
                return row;
            }
        }
    }
}

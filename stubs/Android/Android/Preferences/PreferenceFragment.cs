// Stand-in for the Android platform as Xamarin exposes it: Android.Preferences.PreferenceFragment.
// Its view is a list (id Android.Resource.Id.List) with a row per preference: title, summary and,
// for a two-state preference, a check box showing its state. Tapping a row taps the preference.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    public abstract class PreferenceFragment : Fragment
    {
        PreferenceScreen screen;
        ListView list;
        PreferenceAdapter adapter;

        public PreferenceScreen PreferenceScreen { get { return screen; } }

        public virtual void AddPreferencesFromResource(int preferencesResId)
        {
            var root = XDocument.Load(Activity.Resources.FilePath(preferencesResId, "xml")).Root;
            var added = (PreferenceGroup)Preference.Inflate(Activity, root);
            if (screen == null)
                screen = new PreferenceScreen(Activity);
            for (int i = 0; i < added.PreferenceCount; i++)
                screen.AddPreference(added.GetPreference(i));
            // Only preferences present now redraw the list when they change; one added to a group
            // later does not. Android rebuilds the list whenever the hierarchy changes.
            foreach (var p in screen.Flatten())
                p.Changed = Refresh;
            Refresh();
        }

        public virtual Preference FindPreference(string key)
        {
            return screen == null ? null : screen.FindPreference(key);
        }

        public virtual bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            return false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            list = new ListView(inflater.Context) { Id = global::Android.Resource.Id.List };
            list.ItemClick += (s, e) =>
            {
                var p = adapter[e.Position];
                if (!(p is PreferenceCategory))
                    p.PerformClick(screen, this);
            };
            Refresh();
            return list;
        }

        void Refresh()
        {
            if (list == null)
                return;
            if (adapter == null)
                list.Adapter = adapter = new PreferenceAdapter();
            adapter.Items = screen == null ? new List<Preference>() : screen.Flatten().ToList();
            adapter.NotifyDataSetChanged();
        }

        sealed class PreferenceAdapter : BaseAdapter<Preference>
        {
            public List<Preference> Items = new List<Preference>();

            public override Preference this[int position] { get { return Items[position]; } }

            public override int Count { get { return Items.Count; } }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override bool IsEnabled(int position)
            {
                return Items[position].Enabled && !(Items[position] is PreferenceCategory);
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var p = Items[position];
                var context = parent.Context;
                var row = new LinearLayout(context) { Orientation = Orientation.Vertical, Enabled = p.Enabled };
                row.AddView(new TextView(context) { Id = global::Android.Resource.Id.Text1, Text = p.Title });
                if (!string.IsNullOrEmpty(p.Summary))
                    row.AddView(new TextView(context) { Id = global::Android.Resource.Id.Text2, Text = p.Summary });
                var twoState = p as TwoStatePreference;
                if (twoState != null)
                    row.AddView(new CheckBox(context) { Id = global::Android.Resource.Id.Checkbox, Checked = twoState.Checked, Enabled = p.Enabled });
                return row;
            }
        }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Preferences.Preference and its
// kinds (TwoStatePreference, SwitchPreference, CheckBoxPreference, PreferenceGroup,
// PreferenceCategory, PreferenceScreen), read from the app's Resources/xml files. A tap on a
// preference (PerformClick) toggles a two-state one, then tells the fragment's
// OnPreferenceTreeClick.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Preferences
{
    public class Preference : Java.Lang.Object
    {
        public Preference(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public virtual string Key { get; set; }

        public string Title { get; set; }

        public string Summary { get; set; }

        public bool Enabled { get; set; } = true;

        // Told when what the preference shows changes (its fragment redraws its list).
        internal Action Changed;

        internal void NotifyChanged()
        {
            Changed?.Invoke();
        }

        protected virtual void OnClick() { }

        internal void PerformClick(PreferenceScreen screen, PreferenceFragment fragment)
        {
            if (!Enabled)
                return;
            OnClick();
            fragment.OnPreferenceTreeClick(screen, this);
        }

        // Builds the preference an XML element describes (PreferenceScreen/PreferenceCategory hold
        // the elements inside them).
        internal static Preference Inflate(Context context, XElement e)
        {
            XNamespace android = XmlAttributeSet.AndroidNs;
            var res = context.Resources;
            Preference p;
            switch (e.Name.LocalName)
            {
                case "PreferenceScreen": p = new PreferenceScreen(context); break;
                case "PreferenceCategory": p = new PreferenceCategory(context); break;
                case "SwitchPreference": p = new SwitchPreference(context); break;
                case "CheckBoxPreference": p = new CheckBoxPreference(context); break;
                // Any other tag, such as EditTextPreference or ListPreference, becomes a plain
                // Preference here, while Android inflates the class the tag names.
                default: p = new Preference(context); break;
            }
            p.Key = (string)e.Attribute(android + "key");
            p.Title = res.ResolveText((string)e.Attribute(android + "title"));
            p.Summary = res.ResolveText((string)e.Attribute(android + "summary"));
            p.Enabled = (string)e.Attribute(android + "enabled") != "false";
            var twoState = p as TwoStatePreference;
            // The state comes only from the XML default; Android first reads the value stored in
            // shared preferences under the key and falls back to the default.
            if (twoState != null)
                twoState.Checked = (string)e.Attribute(android + "defaultValue") == "true";
            var group = p as PreferenceGroup;
            if (group != null)
                foreach (var child in e.Elements())
                    group.AddPreference(Inflate(context, child));
            return p;
        }
    }

    public abstract class TwoStatePreference : Preference
    {
        bool isChecked;

        protected TwoStatePreference(Context context) : base(context) { }

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                NotifyChanged();
            }
        }

        protected override void OnClick()
        {
            // The new state is kept only in memory here; Android also writes it to shared
            // preferences under the preference's key.
            Checked = !Checked;
        }
    }

    public class SwitchPreference : TwoStatePreference
    {
        public SwitchPreference(Context context) : base(context) { }
    }

    public class CheckBoxPreference : TwoStatePreference
    {
        public CheckBoxPreference(Context context) : base(context) { }
    }

    public abstract class PreferenceGroup : Preference
    {
        readonly List<Preference> preferences = new List<Preference>();

        protected PreferenceGroup(Context context) : base(context) { }

        public int PreferenceCount { get { return preferences.Count; } }

        public Preference GetPreference(int index)
        {
            return preferences[index];
        }

        public virtual bool AddPreference(Preference preference)
        {
            preferences.Add(preference);
            return true;
        }

        // The preference with this key here or in a group inside.
        public Preference FindPreference(string key)
        {
            foreach (var p in preferences)
            {
                if (p.Key == key)
                    return p;
                var inGroup = p is PreferenceGroup ? ((PreferenceGroup)p).FindPreference(key) : null;
                if (inGroup != null)
                    return inGroup;
            }
            return null;
        }

        // The preferences as a list shows them: each category followed by its preferences.
        internal IEnumerable<Preference> Flatten()
        {
            foreach (var p in preferences)
            {
                yield return p;
                if (p is PreferenceCategory)
                    foreach (var inner in ((PreferenceGroup)p).Flatten())
                        yield return inner;
            }
        }
    }

    public class PreferenceCategory : PreferenceGroup
    {
        public PreferenceCategory(Context context) : base(context) { }
    }

    public sealed class PreferenceScreen : PreferenceGroup
    {
        public PreferenceScreen(Context context) : base(context) { }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Content.Intent with its extras,
// ComponentName and the flags.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// An intent keeps its action, component type, flags and a lazily made extras bundle. The copy
    /// constructor and Extras give independent bundles, so posted copies do not share later edits.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        ClearTask = 0x8000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000,
    }

    public class Intent : Java.Lang.Object
    {
        Android.OS.Bundle extras;

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(Context packageContext, Type type) { Component = type; }

        public Intent(Intent o)
        {
            Action = o.Action; Component = o.Component; Flags = o.Flags;
            if (o.extras != null)
                extras = new Android.OS.Bundle(o.extras);
        }

        public virtual string Action { get; set; }

        /// <summary>The class the intent names (the stand-in keeps the .NET type).</summary>
        public Type Component { get; set; }

        public ActivityFlags Flags { get; set; }

        public virtual Android.OS.Bundle Extras { get { return extras == null ? null : new Android.OS.Bundle(extras); } }

        Android.OS.Bundle Bundle { get { return extras ?? (extras = new Android.OS.Bundle()); } }

        public virtual Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public virtual Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public virtual Intent SetAction(string action) { Action = action; return this; }

        public virtual Intent SetClass(Context packageContext, Type type) { Component = type; return this; }

        public virtual bool HasExtra(string name) { return extras != null && extras.ContainsKey(name); }

        public virtual void RemoveExtra(string name) { if (extras != null) extras.Remove(name); }

        public virtual Intent PutExtras(Android.OS.Bundle b) { Bundle.PutAll(b); return this; }

        public virtual Intent PutExtras(Intent src) { if (src.extras != null) Bundle.PutAll(src.extras); return this; }

        public virtual Intent PutExtra(string name, bool value) { Bundle.Put(name, value); return this; }
        public virtual Intent PutExtra(string name, int value) { Bundle.Put(name, value); return this; }
        public virtual Intent PutExtra(string name, long value) { Bundle.Put(name, value); return this; }
        public virtual Intent PutExtra(string name, string value) { Bundle.Put(name, value); return this; }
        public virtual Intent PutExtra(string name, int[] value) { Bundle.Put(name, value); return this; }
        public virtual Intent PutExtra(string name, long[] value) { Bundle.Put(name, value); return this; }
        public virtual Intent PutExtra(string name, string[] value) { Bundle.Put(name, value); return this; }

        public virtual bool GetBooleanExtra(string name, bool defaultValue) { return extras == null ? defaultValue : extras.GetBoolean(name, defaultValue); }
        public virtual int GetIntExtra(string name, int defaultValue) { return extras == null ? defaultValue : extras.GetInt(name, defaultValue); }
        public virtual long GetLongExtra(string name, long defaultValue) { return extras == null ? defaultValue : extras.GetLong(name, defaultValue); }
        public virtual string GetStringExtra(string name) { return extras == null ? null : extras.GetString(name); }
        public virtual int[] GetIntArrayExtra(string name) { return extras == null ? null : extras.GetIntArray(name); }
        public virtual long[] GetLongArrayExtra(string name) { return extras == null ? null : extras.GetLongArray(name); }
        public virtual string[] GetStringArrayExtra(string name) { return extras == null ? null : extras.GetStringArray(name); }

        public override string ToString()
        {
            return "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Component != null ? "cmp=" + Component.Name + " " : "") + "}";
        }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// Both arguments are dropped here, whereas Android's ComponentName keeps the package and
        /// class name.
        /// </summary>
        public ComponentName(Context pkg, Type cls) { }
    }

    /// <summary>
    /// Only actions are matched here, whereas Android filters also match categories and data.
    /// </summary>
    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action) { AddAction(action); }

        public void AddAction(string action) { Actions.Add(action); }

        public bool HasAction(string action) { return Actions.Contains(action); }
    }
}

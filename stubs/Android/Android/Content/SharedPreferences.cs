// Stand-in for the Android platform as Xamarin exposes it: Android.Content.ISharedPreferences and
// its editor, kept as Android does in <data folder>/shared_prefs/<name>.xml, so a second start of
// the app sees what the first stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        bool Commit();
        ISharedPreferencesEditor Clear();
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
    }

    public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();

        readonly string path;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        /// <summary>The preferences file of that name in the app's data folder.</summary>
        public static SharedPreferences Get(string name)
        {
            var path = Path.Combine(Runtime.StandIn.DataDirectory, "shared_prefs", name + ".xml");
            lock (open)
            {
                SharedPreferences p;
                if (!open.TryGetValue(path, out p))
                    open[path] = p = new SharedPreferences(path);
                return p;
            }
        }

        internal static void Reset()
        {
            lock (open)
                open.Clear();
        }

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path))
                return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var v = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": map[key] = e.Value; break;
                    case "boolean": map[key] = v == "true"; break;
                    case "int": map[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "long": map[key] = long.Parse(v, CultureInfo.InvariantCulture); break;
                    case "float": map[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
                }
            }
        }

        public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object>(map); } }

        public bool Contains(string key) { lock (map) return map.ContainsKey(key); }

        T Get<T>(string key, T defValue)
        {
            lock (map)
            {
                object v;
                if (!map.TryGetValue(key, out v))
                    return defValue;
                if (!(v is T))
                    throw new InvalidCastException("java.lang.ClassCastException: " + v.GetType().Name + " cannot be cast to " + typeof(T).Name);
                return (T)v;
            }
        }

        public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
        public float GetFloat(string key, float defValue) { return Get(key, defValue); }
        public int GetInt(string key, int defValue) { return Get(key, defValue); }
        public long GetLong(string key, long defValue) { return Get(key, defValue); }
        public string GetString(string key, string defValue) { return Get(key, defValue); }

        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        void Write(Dictionary<string, object> changes, bool clear)
        {
            lock (map)
            {
                if (clear)
                    map.Clear();
                foreach (var kv in changes)
                {
                    if (kv.Value == null)
                        map.Remove(kv.Key);
                    else
                        map[kv.Key] = kv.Value;
                }
                var root = new XElement("map", map.Select(kv => kv.Value is string
                    ? new XElement("string", new XAttribute("name", kv.Key), (string)kv.Value)
                    : new XElement(kv.Value is bool ? "boolean" : kv.Value is int ? "int" : kv.Value is long ? "long" : "float",
                        new XAttribute("name", kv.Key), new XAttribute("value", kv.Value is bool ? ((bool)kv.Value ? "true" : "false") : Convert.ToString(kv.Value, CultureInfo.InvariantCulture)))));
                // Written aside and then moved over the old file, so an ended process leaves one or the other whole.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XDocument(root).Save(path + ".new");
                // The file is replaced synchronously inside the lock, so a slow disk blocks every
                // reader of this preferences object until the move ends.
                File.Move(path + ".new", path, true);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            /// <summary>
            /// Apply writes the file immediately on the calling thread, whereas Android writes it
            /// in the background. Commit returns true whenever Write returns; a failed write throws
            /// from Write instead of making Commit return false as Android does.
            /// </summary>
            public void Apply() { prefs.Write(changes, clear); }
            public bool Commit() { prefs.Write(changes, clear); return true; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public ISharedPreferencesEditor Remove(string key) { changes[key] = null; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutFloat(string key, float value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutLong(string key, long value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
        }
    }
}

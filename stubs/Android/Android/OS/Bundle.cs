// Stand-in for the Android platform as Xamarin exposes it: Android.OS.Bundle, a typed key/value map.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle b) { PutAll(b); }

        public bool ContainsKey(string key) { return map.ContainsKey(key); }

        public void Remove(string key) { map.Remove(key); }

        public void PutAll(Bundle b) { foreach (var kv in b.map) map[kv.Key] = kv.Value; }

        internal void Put(string key, object value) { map[key] = value; }

        /// <summary>The raw value under a key (the host prints and converts extras with it).</summary>
        public object Get(string key)
        {
            // Values come back as the .NET objects that were stored, such as a boxed int;
            // Xamarin's Bundle.Get returns them as Java.Lang.Object wrappers like
            // Java.Lang.Integer.
            object v;
            return map.TryGetValue(key, out v) ? v : null;
        }

        T Get<T>(string key, T defaultValue)
        {
            object v;
            if (map.TryGetValue(key, out v) && v is T)
                return (T)v;
            return defaultValue;
        }

        public void PutBoolean(string key, bool value) { map[key] = value; }
        public void PutInt(string key, int value) { map[key] = value; }
        public void PutLong(string key, long value) { map[key] = value; }
        public void PutDouble(string key, double value) { map[key] = value; }
        public void PutString(string key, string value) { map[key] = value; }
        public void PutLongArray(string key, long[] value) { map[key] = value; }
        public void PutParcelable(string key, IParcelable value) { map[key] = value; }

        public bool GetBoolean(string key) { return Get(key, false); }
        public bool GetBoolean(string key, bool defaultValue) { return Get(key, defaultValue); }
        public int GetInt(string key) { return Get(key, 0); }
        public int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public long GetLong(string key) { return Get(key, 0L); }
        public long GetLong(string key, long defaultValue) { return Get(key, defaultValue); }
        public double GetDouble(string key) { return Get(key, 0d); }
        public double GetDouble(string key, double defaultValue) { return Get(key, defaultValue); }
        public string GetString(string key) { return Get<string>(key, null); }
        public string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public int[] GetIntArray(string key) { return Get<int[]>(key, null); }
        public long[] GetLongArray(string key) { return Get<long[]>(key, null); }
        public string[] GetStringArray(string key) { return Get<string[]>(key, null); }
        public Java.Lang.Object GetParcelable(string key) { return Get<Java.Lang.Object>(key, null); }
    }

    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public interface IParcelableCreator : Android.Runtime.IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    public sealed class Parcel : Java.Lang.Object
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Content.Res.TypedArray, the values
// a view's layout attributes give for a declare-styleable's attrs (matched by attr name).
using System.Globalization;
using Android.Util;

namespace Android.Content.Res
{
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] raw;
        readonly Resources resources;

        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            this.resources = resources;
            raw = new string[attrs == null ? 0 : attrs.Length];
            for (int i = 0; i < raw.Length && set != null; i++)
            {
                var name = resources.NameOf(attrs[i]);
                if (name != null)
                    raw[i] = set.GetAttributeValue(name.StartsWith("android:") ? XmlAttributeSet.AndroidNs : null, name.StartsWith("android:") ? char.ToLowerInvariant(name[8]) + name.Substring(9) : name);
            }
        }

        public int Length() { return raw.Length; }

        public bool HasValue(int index) { return index < raw.Length && raw[index] != null; }

        public virtual bool GetBoolean(int index, bool defValue)
        {
            return HasValue(index) ? raw[index] == "true" : defValue;
        }

        public virtual int GetInt(int index, int defValue)
        {
            int r;
            return HasValue(index) && int.TryParse(raw[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defValue;
        }

        public virtual int GetInteger(int index, int defValue)
        {
            if (HasValue(index) && raw[index].StartsWith("@"))
                return resources.GetInteger(resources.ResolveReference(raw[index]));
            return GetInt(index, defValue);
        }

        public virtual float GetFloat(int index, float defValue)
        {
            float r;
            return HasValue(index) && float.TryParse(raw[index], NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defValue;
        }

        public virtual float GetDimension(int index, float defValue)
        {
            return HasValue(index) ? resources.ResolveDimension(raw[index]) : defValue;
        }

        public virtual string GetString(int index)
        {
            return HasValue(index) ? resources.ResolveText(raw[index]) : null;
        }

        public virtual int GetResourceId(int index, int defValue)
        {
            int id = HasValue(index) ? resources.ResolveReference(raw[index]) : 0;
            return id != 0 ? id : defValue;
        }

        public virtual void Recycle() { }
    }
}

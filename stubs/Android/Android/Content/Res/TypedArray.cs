// Stand-in for the Android platform as Xamarin exposes it: Android.Content.Res.TypedArray, the values
// a view's layout attributes give for a declare-styleable's attrs (matched by attr name).
using System.Globalization;
using Android.Util;

namespace Android.Content.Res
{
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] raw;

        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            raw = new string[attrs == null ? 0 : attrs.Length];
            for (int i = 0; i < raw.Length && set != null; i++)
            {
                var name = resources.NameOf(attrs[i]);
                if (name != null)
                    raw[i] = set.GetAttributeValue(null, name);
            }
        }

        bool HasValue(int index) { return index < raw.Length && raw[index] != null; }

        public virtual bool GetBoolean(int index, bool defValue)
        {
            return HasValue(index) ? raw[index] == "true" : defValue;
        }

        public virtual int GetInt(int index, int defValue)
        {
            int r;
            return HasValue(index) && int.TryParse(raw[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defValue;
        }

        public virtual void Recycle() { }
    }
}

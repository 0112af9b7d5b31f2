// Stand-in for the Android platform as Xamarin exposes it: Java.Lang.Object, the base of every
// Java-side object. Here it carries a boxed .NET value for the implicit conversions.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject
    {
        internal object Value;

        public Object() { }

        public Object(IntPtr handle, JniHandleOwnership transfer) { }

        /// <summary>
        /// Always zero here; in Xamarin it is the JNI reference to the Java peer.
        /// </summary>
        public IntPtr Handle { get { return IntPtr.Zero; } }

        public Class Class { get { return Class.FromType(GetType()); } }

        public virtual bool Equals(Object obj)
        {
            return Equals((object)obj);
        }

        public override bool Equals(object obj)
        {
            var o = obj as Object;
            if (Value != null && o != null)
                return Value.Equals(o.Value);
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return Value != null ? Value.GetHashCode() : base.GetHashCode();
        }

        public override string ToString()
        {
            return Value != null ? String.ToJavaString(Value) : base.ToString();
        }

        /// <summary>
        /// Frees nothing here; Xamarin's Dispose releases the Java peer.
        /// </summary>
        public void Dispose() { }

        /// <summary>The .NET value behind a boxed primitive (or the object itself).</summary>
        public static object Unwrap(object o)
        {
            var j = o as Object;
            return j != null && j.Value != null ? j.Value : o;
        }

        static Object Box(object v) { return new Object { Value = v }; }

        /// <summary>
        /// These wrap the value in a plain Object, where Xamarin makes the Java box type, such as
        /// Java.Lang.Integer for an int.
        /// </summary>
        public static implicit operator Object(bool value) { return Box(value); }
        public static implicit operator Object(sbyte value) { return Box(value); }
        public static implicit operator Object(char value) { return Box(value); }
        public static implicit operator Object(int value) { return Box(value); }
        public static implicit operator Object(long value) { return Box(value); }
        public static implicit operator Object(float value) { return Box(value); }
        public static implicit operator Object(double value) { return Box(value); }
        public static implicit operator Object(string value) { return value == null ? null : Box(value); }

        public static explicit operator bool(Object value) { return Convert.ToBoolean(value.Value); }
        public static explicit operator int(Object value) { return Convert.ToInt32(value.Value); }
        public static explicit operator long(Object value) { return Convert.ToInt64(value.Value); }
        public static explicit operator double(Object value) { return Convert.ToDouble(value.Value); }
        public static explicit operator string(Object value) { return value == null ? null : value.ToString(); }
    }
}

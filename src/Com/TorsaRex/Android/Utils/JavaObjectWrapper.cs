/*
 * Carries any .NET value inside a Java.Lang.Object, taking equality and hashing from the wrapped
 * value.
 */
using Java.Lang;

namespace Com.TorsaRex.Android.Utils
{
    /// <summary>
    /// Wrapper of T object so it can be used as a Java object.
    /// </summary>
    class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public T Value { get; private set; }
        public JavaObjectWrapper(T obj)
        {
            Value = obj;
        }

        public override int GetHashCode()
        {
            // A null value hashes to 0, consistent with two null-holding wrappers comparing equal.
            return (Value == null) ? 0 : Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (this == obj) return true;
            return obj is JavaObjectWrapper<T> && object.Equals(Value, ((JavaObjectWrapper<T>)obj).Value);
        }

        /// <summary>
        /// Routes the Java-typed overload to the same value comparison.
        /// </summary>
        public override bool Equals(Java.Lang.Object o)
        {
            return Equals((object)o);
        }
    }
}

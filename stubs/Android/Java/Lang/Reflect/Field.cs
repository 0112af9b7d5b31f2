// Stand-in for the Android platform as Xamarin exposes it: Java.Lang.Reflect.Field over a .NET field.
using System.Reflection;

namespace Java.Lang.Reflect
{
    public class AccessibleObject : Object
    {
        public bool Accessible { get; set; }
    }

    public sealed class Field : AccessibleObject
    {
        readonly FieldInfo field;

        internal Field(FieldInfo field) { this.field = field; }

        public Object Get(Object obj)
        {
            var v = field.GetValue(obj);
            return v as Object ?? new Object { Value = v };
        }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Java.Lang.Class, naming a type by its
// Java name ([Register] name, else the .NET full name) so names map back to types.
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    public sealed class Class : Object
    {
        internal Type Type;

        public string Name { get; private set; }

        public static Class FromType(Type type)
        {
            var reg = type.GetCustomAttribute<RegisterAttribute>(false);
            return new Class { Type = type, Name = reg != null ? reg.Name.Replace('/', '.') : type.FullName };
        }

        /// <summary>Finds a loaded type by its Java or .NET name (case-insensitive, '$' or '+' for nesting).</summary>
        internal static Type TypeByName(string name)
        {
            string n = name.Replace('$', '+').Replace('/', '.');
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    if (string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase))
                        return t;
                    var reg = t.GetCustomAttribute<RegisterAttribute>(false);
                    if (reg != null && string.Equals(reg.Name.Replace('/', '.').Replace('$', '+'), n, StringComparison.OrdinalIgnoreCase))
                        return t;
                }
            }
            return null;
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            var f = Type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null)
                throw new NoSuchFieldException(name);
            return new Reflect.Field(f);
        }

        public override string ToString()
        {
            return "class " + Name;
        }
    }
}

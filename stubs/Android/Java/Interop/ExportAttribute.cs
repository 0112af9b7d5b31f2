// Stand-in for the Android platform as Xamarin exposes it: Java.Interop.ExportAttribute, marking the
// methods a layout's android:onClick names.
using System;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: the Android.Runtime interop pieces
// (IJavaObject, JniHandleOwnership, [Register], [GeneratedEnum], JavaCast, ResourceIdManager).
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null)
                return null;
            // Only a .NET type test here; Xamarin's JavaCast checks the Java class and can make a
            // new TResult wrapper where this throws.
            var r = instance as TResult;
            if (r == null)
                throw new InvalidCastException("Unable to convert instance of type '" + instance.GetType().FullName + "' to type '" + typeof(TResult).FullName + "'.");
            return r;
        }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: the Java.Lang exceptions the code throws
// or meets.
namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    /// <summary>
    /// Only a message constructor here; Java's class also has a parameterless one and ones taking a
    /// cause.
    /// </summary>
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Net.Uri (a parsed string).
namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString)
        {
            return new StringUri(uriString);
        }

        sealed class StringUri : Uri
        {
            readonly string value;

            public StringUri(string value)
            {
                this.value = value;
            }

            public override string ToString()
            {
                return value;
            }
        }
    }
}

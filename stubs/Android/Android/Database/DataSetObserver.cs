// Stand-in for the Android platform as Xamarin exposes it: Android.Database.DataSetObserver, told
// by an adapter when its data changes (the list views use it to refresh their rows).
namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }

        public virtual void OnInvalidated() { }
    }
}

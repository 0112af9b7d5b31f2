/*
 * Lets a delegate act as an Android Parcelable creator: CreateFromParcel hands the parcel to the
 * supplied function, and NewArray allocates a typed array.
 */
using System;
using Android.OS;
using Java.Lang;

namespace Com.TorsaRex.Android.Utils
{
    public sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator
        where T : Java.Lang.Object
    {
        private readonly System.Func<Parcel, T> _createFunc;
        public GenericParcelableCreator(System.Func<Parcel, T> createFromParcelFunc)
        {
            _createFunc = createFromParcelFunc;
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return _createFunc(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // Every element of the new array starts null.
            return new T[size];
        }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.OS.PowerManager and its wake
// locks; taking or releasing one is printed as a line.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        ScreenDim = 6,
        ScreenBright = 10,
        Full = 26,
        AcquireCausesWakeup = 0x10000000,
        OnAfterRelease = 0x20000000,
    }

    public sealed class PowerManager : Java.Lang.Object
    {
        internal static readonly PowerManager Instance = new PowerManager();

        public static PowerManager FromContext(Context context) { return Instance; }

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) { return new WakeLock(levelAndFlags, tag); }

        public sealed class WakeLock : Java.Lang.Object
        {
            readonly WakeLockFlags flags;
            readonly string tag;
            bool counted = true;
            int count;

            internal WakeLock(WakeLockFlags flags, string tag) { this.flags = flags; this.tag = tag; }

            public void SetReferenceCounted(bool value) { counted = value; }

            public void Acquire()
            {
                if (count == 0)
                    StandIn.Print("wake lock acquired: " + tag + ((flags & WakeLockFlags.AcquireCausesWakeup) != 0 ? " (screen on)" : ""));
                count = counted ? count + 1 : 1;
            }

            public void Release()
            {
                // This also throws for a lock that is not reference-counted; Android releases such
                // a lock without error even when it is not held.
                if (count == 0)
                    throw new Java.Lang.RuntimeException("WakeLock under-locked " + tag);
                count = counted ? count - 1 : 0;
                if (count == 0)
                    StandIn.Print("wake lock released: " + tag);
            }
        }
    }
}

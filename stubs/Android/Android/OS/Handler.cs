// Stand-in for the Android platform as Xamarin exposes it: Android.OS.Looper, Handler,
// CountDownTimer and SystemClock, all on the one UI queue and its virtual clock.
using System;
using Android.Runtime;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }

        /// <summary>
        /// The looper is ignored: every handler posts to the one UI queue, as the parameterless
        /// constructor does.
        /// </summary>
        public Handler(Looper looper) { }

        public bool Post(Action action)
        {
            UiQueue.Post(action, 0, this);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            UiQueue.Post(action, delayMillis, this);
            return true;
        }
    }

    public abstract class CountDownTimer : Java.Lang.Object
    {
        readonly long millisInFuture;
        readonly long countDownInterval;
        long stopAt;
        bool cancelled;

        public CountDownTimer(long millisInFuture, long countDownInterval)
        {
            this.millisInFuture = millisInFuture;
            this.countDownInterval = countDownInterval;
        }

        public abstract void OnTick(long millisUntilFinished);

        public abstract void OnFinish();

        public CountDownTimer Start()
        {
            lock (this)
            {
                cancelled = false;
                stopAt = UiQueue.Now + millisInFuture;
            }
            // With millisInFuture at zero or below, OnFinish waits until the queue runs Step;
            // Android calls OnFinish at once, inside Start.
            UiQueue.Post(Step, 0, this);
            return this;
        }

        public void Cancel()
        {
            lock (this)
                cancelled = true;
            UiQueue.Remove(this);
        }

        void Step()
        {
            if (cancelled)
                return;
            long left = stopAt - UiQueue.Now;
            if (left <= 0)
            {
                OnFinish();
                return;
            }
            OnTick(left);
            if (!cancelled)
                UiQueue.Post(Step, Math.Min(countDownInterval, left), this);
        }
    }

    public sealed class SystemClock
    {
        static readonly long wallAtStart = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>Milliseconds since boot: the stand-in's virtual clock.</summary>
        public static long ElapsedRealtime() { return UiQueue.Now; }

        /// <summary>Wall-clock milliseconds: the time the stand-in started plus the virtual time since.</summary>
        public static long CurrentTimeMillis() { return wallAtStart + UiQueue.Now; }
    }
}

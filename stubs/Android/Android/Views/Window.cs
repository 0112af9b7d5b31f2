// Stand-in for the Android platform as Xamarin exposes it: Android.Views.Window, the window manager
// and display, MotionEvent and KeyEvent, GestureDetector, ViewConfiguration and the window enums.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Fullscreen = 0x400,
        ForceNotFullscreen = 0x800,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 0x10,
        AdjustPan = 0x20,
        AdjustNothing = 0x30,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        Start = 8388611,
        End = 8388613,
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    public abstract class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }

        public virtual void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }

        public virtual void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }

        /// <summary>
        /// Ignored in this stub; Android sets the pixel format of the window's surface.
        /// </summary>
        public virtual void SetFormat(Android.Graphics.Format format) { }

    }

    internal sealed class PhoneWindow : Window
    {
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public static readonly WindowManager Instance = new WindowManager();

        public Display DefaultDisplay { get; } = new Display();
    }

    public sealed class Display : Java.Lang.Object
    {
        /// <summary>
        /// Always Rotation0 here; Android reports the display's current rotation.
        /// </summary>
        public SurfaceOrientation Rotation { get { return SurfaceOrientation.Rotation0; } }

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.SetTo(Android.Content.Res.Resources.App.DisplayMetrics);
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float x, y;

        public MotionEventActions Action { get; private set; }
        /// <summary>
        /// Every event has one pointer with id 0 in this stub, and the pointer index arguments
        /// below are ignored; Android tracks each pointer.
        /// </summary>
        public int PointerCount { get { return 1; } }
        public long EventTime { get; private set; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            // downTime and metaState are dropped here; Android keeps them on the event.
            return new MotionEvent { EventTime = eventTime, Action = action, x = x, y = y };
        }

        public float GetX() { return x; }
        public float GetY() { return y; }
        public float GetX(int pointerIndex) { return x; }
        public float GetY(int pointerIndex) { return y; }
        public int GetPointerId(int pointerIndex) { return 0; }
        public int FindPointerIndex(int pointerId) { return pointerId == 0 ? 0 : -1; }
        public void Recycle() { }
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener listener;
        MotionEvent down;
        bool inLongPress;

        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }

        /// <summary>A down then up is a single tap; a down held past the long-press time is a long press.</summary>
        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            // Only down, up and cancel are handled here, so OnScroll, OnFling and OnShowPress are
            // never called, unlike Android.
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    down = ev;
                    inLongPress = false;
                    UiQueue.Remove(this);
                    UiQueue.Post(() => { inLongPress = true; listener.OnLongPress(ev); }, ViewConfiguration.LongPressTimeout, this);
                    return listener.OnDown(ev);
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    UiQueue.Remove(this);
                    bool tap = ev.Action == MotionEventActions.Up && down != null && !inLongPress && listener.OnSingleTapUp(ev);
                    down = null;
                    return tap;
            }
            return false;
        }

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        public static int LongPressTimeout { get { return 500; } }

        public static ViewConfiguration Get(Context context) { return new ViewConfiguration(); }

        /// <summary>
        /// A fixed 16 here; Android scales the touch slop by the display density.
        /// </summary>
        public virtual int ScaledTouchSlop { get { return 16; } }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction
    {
        Done = 6,
        ImeFlagNoExtractUi = 0x10000000,
    }

    [Flags]
    public enum ImeFlags
    {
        NoExtractUi = 0x10000000,
    }
}

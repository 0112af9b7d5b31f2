// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.Widget.
// DrawerLayout. Its drawers are the children with a layout_gravity (left/start or right/end); a
// closed drawer is invisible, as on Android. Opening and closing raise DrawerOpened/DrawerClosed;
// lock modes are kept per side (LockedClosed closes, LockedOpen opens). OpenDrawerByUser is the
// user's swipe, allowed only while that side is unlocked.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
    using View = global::Android.Views.View;

    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;

        const int Left = 3, Right = 5;

        readonly Dictionary<int, int> lockModes = new Dictionary<int, int> { { Left, LockModeUnlocked }, { Right, LockModeUnlocked } };

        public DrawerLayout(Context context) : base(context) { }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;

        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        // left/start -> 3, right/end -> 5 (absolute gravity), anything else -> 0.
        static int Side(int gravity)
        {
            // Only the low horizontal bits are kept, and start and end are not resolved against
            // the layout direction as Android does. The start and end flags therefore read as left
            // and right.
            int g = gravity & 0x7;
            return g == Left || g == Right ? g : 0;
        }

        View FindDrawer(int gravity)
        {
            int side = Side(gravity);
            for (int i = 0; i < ChildCount; i++)
            {
                var lp = GetChildAt(i).LayoutParameters as LayoutParams;
                if (side != 0 && lp != null && Side(lp.Gravity) == side)
                    return GetChildAt(i);
            }
            return null;
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            var lp = @params as LayoutParams;
            if (lp != null && Side(lp.Gravity) != 0)
                child.Visibility = ViewStates.Invisible;
            base.AddView(child, index, @params);
        }

        public virtual bool IsDrawerOpen(int drawerGravity)
        {
            var drawer = FindDrawer(drawerGravity);
            return drawer != null && drawer.Visibility == ViewStates.Visible;
        }

        public virtual bool IsDrawerVisible(int drawerGravity)
        {
            // Android also counts a drawer as visible while it is partly slid out. With no slide
            // animation in this stub, this equals IsDrawerOpen.
            return IsDrawerOpen(drawerGravity);
        }

        public virtual void OpenDrawer(int gravity)
        {
            var drawer = FindDrawer(gravity);
            if (drawer == null)
                throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + gravity);
            if (drawer.Visibility == ViewStates.Visible)
                return;
            drawer.Visibility = ViewStates.Visible;
            // The drawer opens at once here and DrawerOpened is raised immediately. Android raises
            // it only when the slide animation ends, and DrawerClosed likewise.
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer));
        }

        public virtual void CloseDrawer(int gravity)
        {
            var drawer = FindDrawer(gravity);
            if (drawer == null)
                throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + gravity);
            if (drawer.Visibility != ViewStates.Visible)
                return;
            drawer.Visibility = ViewStates.Invisible;
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawer));
        }

        public virtual void CloseDrawers()
        {
            foreach (var side in new[] { Left, Right })
                if (IsDrawerOpen(side))
                    CloseDrawer(side);
        }

        public virtual void SetDrawerLockMode(int lockMode)
        {
            SetDrawerLockMode(lockMode, Left);
            SetDrawerLockMode(lockMode, Right);
        }

        public virtual void SetDrawerLockMode(int lockMode, int edgeGravity)
        {
            int side = Side(edgeGravity);
            if (side == 0)
                return;
            lockModes[side] = lockMode;
            if (FindDrawer(side) == null)
                return;
            if (lockMode == LockModeLockedClosed)
                CloseDrawer(side);
            else if (lockMode == LockModeLockedOpen)
                OpenDrawer(side);
        }

        public int GetDrawerLockMode(int edgeGravity)
        {
            int side = Side(edgeGravity);
            return side == 0 ? LockModeUnlocked : lockModes[side];
        }

        /// <summary>The user swipes the drawer on this side open; false when it is locked or missing.</summary>
        public bool OpenDrawerByUser(int gravity)
        {
            if (FindDrawer(gravity) == null || GetDrawerLockMode(gravity) != LockModeUnlocked)
                return false;
            OpenDrawer(gravity);
            return true;
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var g = attrs == null ? null : attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "layout_gravity");
                if (g == null)
                    return;
                foreach (var part in g.Split('|'))
                {
                    // start and end are fixed to left and right here. Android resolves them by
                    // layout direction, so in a right-to-left layout start is the right edge.
                    if (part == "left" || part == "start")
                        Gravity = Left;
                    else if (part == "right" || part == "end")
                        Gravity = Right;
                }
            }

            public int Gravity { get; set; }
        }

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; private set; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; private set; }
        }
    }
}

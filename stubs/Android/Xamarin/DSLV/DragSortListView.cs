// Stand-in for the Xamarin.DSLV binding (DragSortListView, a ListView whose rows the user drags to
// reorder or flings away). An adapter that implements the listener interfaces becomes the list's
// listener, as in the library. MoveItem/RemoveItem do a drop or a removal from code; Drag is the
// user's gesture (only while DragEnabled).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Xamarin.DSLV
{
    public class DragSortListView : ListView
    {
        IDropListener dropListener;
        IRemoveListener removeListener;

        public DragSortListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected DragSortListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual bool DragEnabled { get; set; } = true;

        public override IListAdapter Adapter
        {
            get { return base.Adapter; }
            set
            {
                if (value is IDropListener)
                    SetDropListener((IDropListener)value);
                if (value is IRemoveListener)
                    SetRemoveListener((IRemoveListener)value);
                base.Adapter = value;
            }
        }

        public virtual void SetDropListener(IDropListener l)
        {
            dropListener = l;
        }

        public virtual void SetRemoveListener(IRemoveListener l)
        {
            removeListener = l;
        }

        // Positions are item positions in the adapter (headers not counted).
        public virtual void MoveItem(int from, int to)
        {
            int count = Adapter == null ? 0 : Adapter.Count;
            if (dropListener != null && from >= 0 && from < count && to >= 0 && to < count)
                dropListener.Drop(from, to);
        }

        public virtual void RemoveItem(int which)
        {
            if (removeListener != null && Adapter != null && which >= 0 && which < Adapter.Count)
                removeListener.Remove(which);
        }

        /// <summary>The user drags the item at <paramref name="from"/> and drops it at <paramref name="to"/>.</summary>
        public bool Drag(int from, int to)
        {
            if (!DragEnabled || dropListener == null)
                return false;
            MoveItem(from, to);
            return true;
        }

        public interface IDropListener : IJavaObject
        {
            void Drop(int from, int to);
        }

        public interface IRemoveListener : IJavaObject
        {
            void Remove(int which);
        }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.AdapterView, AbsListView,
// ListView (HeaderViewListAdapter) and GridView. A list asks its adapter for its rows (GetView, reusing old rows of the same
// view type as convertView) whenever the adapter or its data changes, and keeps them as its child
// views after any header views and before any footer views, so child index = item position.
// PerformItemClick(int)/PerformItemLongClick(int) are the taps the host makes on a row (the row
// gets the touch first, as on Android).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public abstract class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal abstract IAdapter RawAdapter { get; }

        public virtual int Count { get { return RawAdapter == null ? 0 : RawAdapter.Count; } }

        public virtual long GetItemIdAtPosition(int position)
        {
            var a = RawAdapter;
            return a == null || position < 0 || position >= a.Count ? long.MinValue : a.GetItemId(position);
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var h = ItemClick;
            if (h == null)
                return false;
            h(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public virtual bool PerformItemLongClick(View view, int position, long id)
        {
            var h = ItemLongClick;
            if (h == null)
                return false;
            var e = new ItemLongClickEventArgs(true, this, view, position, id);
            h(this, e);
            return e.Handled;
        }

        // Whether a tap on the row at this child position reaches the list (an enabled item).
        internal virtual bool IsItemEnabled(int position)
        {
            return true;
        }

        /// <summary>
        /// A tap on the row at child position <paramref name="position"/>, as a finger makes it: a
        /// row that takes the touch itself (a click handler, its own touch handling) handles it;
        /// otherwise an enabled row raises ItemClick. False when nothing took it.
        /// </summary>
        public bool PerformItemClick(int position)
        {
            var row = GetChildAt(position);
            if (row == null)
                return false;
            if (TouchRow(row, false))
                return true;
            return IsItemEnabled(position) && PerformItemClick(row, position, GetItemIdAtPosition(position));
        }

        /// <summary>A long press on the row at child position <paramref name="position"/> (ItemLongClick unless the row takes the touch).</summary>
        public bool PerformItemLongClick(int position)
        {
            var row = GetChildAt(position);
            if (row == null)
                return false;
            if (TouchRow(row, true))
                return true;
            return IsItemEnabled(position) && PerformItemLongClick(row, position, GetItemIdAtPosition(position));
        }

        // Presses and releases the row where a finger lands on its middle: on the topmost child
        // that covers it whole (match_parent both ways), else on the row, the press going up to
        // the first view that takes it. False when none does (the press then goes to the list).
        static bool TouchRow(View row, bool longPress)
        {
            var target = row;
            for (var g = row as ViewGroup; g != null; g = target as ViewGroup)
            {
                View cover = null;
                for (int i = g.ChildCount - 1; i >= 0 && cover == null; i--)
                {
                    var c = g.GetChildAt(i);
                    var lp = c.LayoutParameters;
                    if (c.Visibility == ViewStates.Visible && lp != null && lp.Width == ViewGroup.LayoutParams.MatchParent && lp.Height == ViewGroup.LayoutParams.MatchParent)
                        cover = c;
                }
                if (cover == null)
                    break;
                target = cover;
            }
            for (var v = target; ; v = (View)v.Parent)
            {
                float x = v.Width / 2f, y = v.Height / 2f;
                if (v.DispatchTouchEvent(MotionEvent.Obtain(UiQueue.Now, UiQueue.Now, MotionEventActions.Down, x, y, 0)))
                {
                    bool longClicked = longPress && v.Enabled && v.PerformLongClick();
                    v.DispatchTouchEvent(MotionEvent.Obtain(UiQueue.Now, UiQueue.Now, longClicked ? MotionEventActions.Cancel : MotionEventActions.Up, x, y, 0));
                    return true;
                }
                if (v == row)
                    return false;
            }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }

            public View View { get; private set; }

            public int Position { get; private set; }

            public long Id { get; private set; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public bool Handled { get; set; }

            public AdapterView Parent { get; private set; }

            public View View { get; private set; }

            public int Position { get; private set; }

            public long Id { get; private set; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        public AdapterView(Context context) : base(context) { }

        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract T Adapter { get; set; }

        internal override IAdapter RawAdapter { get { return Adapter; } }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        // A row and the view type it was made for (kept to hand it back as convertView).
        internal struct Row
        {
            public View View;
            public int Type;
        }

        // Rebuilds the list's rows when its adapter's data changes.
        internal sealed class Observer : DataSetObserver
        {
            readonly AbsListView list;

            public Observer(AbsListView list)
            {
                this.list = list;
            }

            public override void OnChanged()
            {
                list.RefreshRows();
            }

            public override void OnInvalidated()
            {
                list.RefreshRows();
            }
        }

        IListAdapter adapter;
        List<Row> rows = new List<Row>();
        internal readonly List<View> Headers = new List<View>();
        internal readonly List<View> Footers = new List<View>();
        internal readonly HashSet<View> UnselectableRows = new HashSet<View>();
        DataSetObserver observer;

        public AbsListView(Context context) : base(context) { }

        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override IListAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null && observer != null)
                    adapter.UnregisterDataSetObserver(observer);
                adapter = value;
                if (adapter != null)
                    adapter.RegisterDataSetObserver(observer ?? (observer = new Observer(this)));
                RefreshRows();
            }
        }

        internal override IAdapter RawAdapter { get { return adapter; } }

        // Child positions cover headers, then items, then footers, as Android counts them.
        public override int Count { get { return Headers.Count + ItemCount + Footers.Count; } }

        internal virtual int ItemCount { get { return adapter == null ? 0 : adapter.Count; } }

        public override long GetItemIdAtPosition(int position)
        {
            return base.GetItemIdAtPosition(position - Headers.Count);
        }

        internal override bool IsItemEnabled(int position)
        {
            var row = GetChildAt(position);
            if (row == null || UnselectableRows.Contains(row))
                return false;
            int item = position - Headers.Count;
            return item < 0 || item >= ItemCount || adapter.IsEnabled(item);
        }

        /// <summary>Builds the rows again from the adapter, as a layout pass after a change does.</summary>
        internal void RefreshRows()
        {
            var scrap = new Dictionary<int, Queue<View>>();
            foreach (var r in rows)
            {
                Queue<View> q;
                if (!scrap.TryGetValue(r.Type, out q))
                    scrap[r.Type] = q = new Queue<View>();
                q.Enqueue(r.View);
            }
            RemoveAllViews();
            foreach (var h in Headers)
                AddRow(h);
            rows = new List<Row>();
            MakeRows((type, make) =>
            {
                Queue<View> q;
                var convert = scrap.TryGetValue(type, out q) && q.Count > 0 ? q.Dequeue() : null;
                var view = make(convert);
                rows.Add(new Row { View = view, Type = type });
                AddRow(view);
            });
            foreach (var f in Footers)
                AddRow(f);
        }

        void AddRow(View view)
        {
            if (view.Parent is ViewGroup)
                ((ViewGroup)view.Parent).RemoveView(view);
            base.AddView(view, -1, view.LayoutParameters ?? GenerateDefaultLayoutParams());
        }

        // Calls add(viewType, make) for each item row in order; make(convertView) returns the row.
        internal virtual void MakeRows(Action<int, Func<View, View>> add)
        {
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++)
            {
                int position = i;
                add(adapter.GetItemViewType(i), convert => adapter.GetView(position, convert, this));
            }
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // With header or footer views Android hands out its HeaderViewListAdapter: positions count the headers first.
        public override IListAdapter Adapter
        {
            get { return base.Adapter == null || Headers.Count + Footers.Count == 0 ? base.Adapter : new HeaderViewListAdapter(Headers.Count, Footers.Count, base.Adapter); }
            set { base.Adapter = value; }
        }

        public virtual int HeaderViewsCount { get { return Headers.Count; } }

        public virtual int FooterViewsCount { get { return Footers.Count; } }

        public virtual void AddHeaderView(View v)
        {
            AddHeaderView(v, null, true);
        }

        public virtual void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable)
        {
            Headers.Add(v);
            if (!isSelectable)
                UnselectableRows.Add(v);
            RefreshRows();
        }

        public virtual void AddFooterView(View v)
        {
            AddFooterView(v, null, true);
        }

        public virtual void AddFooterView(View v, Java.Lang.Object data, bool isSelectable)
        {
            Footers.Add(v);
            if (!isSelectable)
                UnselectableRows.Add(v);
            RefreshRows();
        }

        public virtual void SetHeaderDividersEnabled(bool headerDividersEnabled) { }

        public virtual void SetFooterDividersEnabled(bool footerDividersEnabled) { }
    }

    public class HeaderViewListAdapter : BaseAdapter
    {
        readonly int headers, footers;
        readonly IListAdapter adapter;

        public HeaderViewListAdapter(int headers, int footers, IListAdapter adapter)
        {
            this.headers = headers;
            this.footers = footers;
            this.adapter = adapter;
        }

        public override int Count { get { return headers + adapter.Count + footers; } }

        bool IsItem(int position)
        {
            return position >= headers && position < headers + adapter.Count;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return IsItem(position) ? adapter.GetItem(position - headers) : null;
        }

        public override long GetItemId(int position)
        {
            return IsItem(position) ? adapter.GetItemId(position - headers) : -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return IsItem(position) ? adapter.GetView(position - headers, convertView, parent) : null;
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void SetNumColumns(int numColumns) { }

        public virtual void SetColumnWidth(int columnWidth) { }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.ExpandableListView. Its
// rows are the groups, each followed by its children while expanded (GetGroupView/GetChildView);
// a tap on a group row expands or collapses it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ExpandableListView : ListView
    {
        const int GroupType = -2, ChildType = -3;

        IExpandableListAdapter expandableAdapter;
        DataSetObserver observer;
        readonly HashSet<int> expanded = new HashSet<int>();
        // (group, child) of each item row in order; child -1 for a group row.
        readonly List<KeyValuePair<int, int>> flat = new List<KeyValuePair<int, int>>();

        public ExpandableListView(Context context) : base(context) { }

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public virtual void SetAdapter(IExpandableListAdapter adapter)
        {
            if (expandableAdapter != null && observer != null)
                expandableAdapter.UnregisterDataSetObserver(observer);
            expandableAdapter = adapter;
            expanded.Clear();
            if (adapter != null)
                adapter.RegisterDataSetObserver(observer ?? (observer = new Observer(this)));
            RefreshRows();
        }

        /// <summary>
        /// Neither this nor CollapseGroup raises GroupExpand or GroupCollapse, which Android raises
        /// after the state changes.
        /// </summary>
        public virtual bool ExpandGroup(int groupPos)
        {
            if (!expanded.Add(groupPos))
                return false;
            RefreshRows();
            return true;
        }

        public virtual bool CollapseGroup(int groupPos)
        {
            if (!expanded.Remove(groupPos))
                return false;
            RefreshRows();
            return true;
        }

        internal override int ItemCount { get { return expandableAdapter == null ? 0 : flat.Count; } }

        internal override void MakeRows(Action<int, Func<View, View>> add)
        {
            flat.Clear();
            if (expandableAdapter == null)
                return;
            var a = expandableAdapter;
            expanded.RemoveWhere(g => g >= a.GroupCount);
            for (int g = 0; g < a.GroupCount; g++)
            {
                int group = g;
                bool isExpanded = expanded.Contains(g);
                flat.Add(new KeyValuePair<int, int>(g, -1));
                add(GroupType, convert => a.GetGroupView(group, isExpanded, convert, this));
                if (!isExpanded)
                    continue;
                int count = a.GetChildrenCount(g);
                for (int c = 0; c < count; c++)
                {
                    int child = c;
                    flat.Add(new KeyValuePair<int, int>(g, c));
                    add(ChildType, convert => a.GetChildView(group, child, child == count - 1, convert, this));
                }
            }
        }

        // The (group, child) of the item row at this child position; false for a header or footer row.
        bool TryGetItem(int position, out KeyValuePair<int, int> p)
        {
            int item = position - HeaderViewsCount;
            bool found = expandableAdapter != null && item >= 0 && item < flat.Count;
            p = found ? flat[item] : default(KeyValuePair<int, int>);
            return found;
        }

        /// <summary>
        /// Android returns the adapter's combined ids here (GetCombinedGroupId,
        /// GetCombinedChildId), which keep group and child ids apart; this stub returns the raw
        /// GetGroupId or GetChildId, so a group and a child can share an id.
        /// </summary>
        public override long GetItemIdAtPosition(int position)
        {
            KeyValuePair<int, int> p;
            if (!TryGetItem(position, out p))
                return long.MinValue;
            return p.Value < 0 ? expandableAdapter.GetGroupId(p.Key) : expandableAdapter.GetChildId(p.Key, p.Value);
        }

        internal override bool IsItemEnabled(int position)
        {
            KeyValuePair<int, int> p;
            if (!TryGetItem(position, out p))
                return base.IsItemEnabled(position);
            return p.Value < 0 || expandableAdapter.IsChildSelectable(p.Key, p.Value);
        }

        // A group row expands or collapses; a child row takes no item click (the app listens for none).
        public override bool PerformItemClick(View view, int position, long id)
        {
            KeyValuePair<int, int> p;
            if (!TryGetItem(position, out p))
                return base.PerformItemClick(view, position, id);
            if (p.Value >= 0)
                return false;
            if (!CollapseGroup(p.Key))
                ExpandGroup(p.Key);
            return true;
        }
    }
}

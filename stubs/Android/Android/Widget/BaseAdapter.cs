// Stand-in for the Android platform as Xamarin exposes it: the adapter interfaces and bases of
// Android.Widget (IAdapter, IListAdapter, IExpandableListAdapter, BaseAdapter, BaseAdapter<T>,
// BaseExpandableListAdapter) and Filter. Adapters tell their registered observers (the list
// views) when their data changes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        bool HasStableIds { get; }
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        long GetChildId(int groupPosition, int childPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    /// <summary>What BaseAdapter and BaseExpandableListAdapter do alike: tell the observers registered with them (the list views) of changes.</summary>
    public abstract class DataSetAdapter : Java.Lang.Object
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        /// <summary>
        /// Here and in NotifyDataSetInvalidated observers are told in the order they registered,
        /// whereas Android's DataSetObservable walks its list from the last registered to the
        /// first.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in observers.ToArray())
                o.OnChanged();
        }

        public virtual void NotifyDataSetInvalidated()
        {
            foreach (var o in observers.ToArray())
                o.OnInvalidated();
        }

        /// <summary>
        /// A second registration of the same observer is ignored and null is accepted here, unlike
        /// Android's DataSetObservable, which throws IllegalStateException for an observer already
        /// registered and IllegalArgumentException for null.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (!observers.Contains(observer))
                observers.Add(observer);
        }

        /// <summary>
        /// An observer that is not registered is silently ignored here, while Android throws
        /// IllegalStateException for it.
        /// </summary>
        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observers.Remove(observer);
        }
    }

    public abstract class BaseAdapter : DataSetAdapter, IListAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual bool HasStableIds { get { return false; } }

        public virtual bool IsEmpty { get { return Count == 0; } }

        public virtual int ViewTypeCount { get { return 1; } }

        public virtual int GetItemViewType(int position)
        {
            return 0;
        }

        public virtual bool AreAllItemsEnabled()
        {
            return true;
        }

        public virtual bool IsEnabled(int position)
        {
            return true;
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            object item = this[position];
            return item as Java.Lang.Object ?? (item == null ? null : new Java.Lang.Object { Value = item });
        }
    }

    public abstract class BaseExpandableListAdapter : DataSetAdapter, IExpandableListAdapter
    {
        public abstract int GroupCount { get; }

        public abstract bool HasStableIds { get; }

        public abstract int GetChildrenCount(int groupPosition);

        public abstract Java.Lang.Object GetGroup(int groupPosition);

        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        public abstract long GetGroupId(int groupPosition);

        public abstract long GetChildId(int groupPosition, int childPosition);

        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    // Filtering runs synchronously here: PerformFiltering, then PublishResults, on the caller's
    // (UI) thread.
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);

        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Android's Filter.filter instead runs PerformFiltering on a worker thread and posts
        /// PublishResults to the UI thread, so there the results arrive after the call returns.
        /// </summary>
        public void InvokeFilter(string constraint)
        {
            var text = constraint == null ? null : new Java.Lang.String(constraint);
            PublishResults(text, PerformFiltering(text));
        }

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }

            public Java.Lang.Object Values { get; set; }
        }
    }
}

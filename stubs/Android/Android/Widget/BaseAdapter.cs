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

    // The observers an adapter tells of changes.
    internal sealed class DataSetObservable
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public void Register(DataSetObserver observer)
        {
            if (!observers.Contains(observer))
                observers.Add(observer);
        }

        public void Unregister(DataSetObserver observer)
        {
            observers.Remove(observer);
        }

        public void NotifyChanged()
        {
            foreach (var o in observers.ToArray())
                o.OnChanged();
        }

        public void NotifyInvalidated()
        {
            foreach (var o in observers.ToArray())
                o.OnInvalidated();
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        readonly DataSetObservable observable = new DataSetObservable();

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

        public virtual void NotifyDataSetChanged()
        {
            observable.NotifyChanged();
        }

        public virtual void NotifyDataSetInvalidated()
        {
            observable.NotifyInvalidated();
        }

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            observable.Register(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observable.Unregister(observer);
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

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        readonly DataSetObservable observable = new DataSetObservable();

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

        public virtual void NotifyDataSetChanged()
        {
            observable.NotifyChanged();
        }

        public virtual void NotifyDataSetInvalidated()
        {
            observable.NotifyInvalidated();
        }

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            observable.Register(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observable.Unregister(observer);
        }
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

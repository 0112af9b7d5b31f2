// Stand-in for the Android Support Design library as Xamarin exposes it: Android.Support.Design.
// Widget.TabLayout. The first tab added is selected; Tab.Select (a tap on the tab, which the host
// makes) selects another, raising TabSelected.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> tabs = new List<Tab>();
        Tab selected;

        public TabLayout(Context context) : base(context) { }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public virtual int TabCount { get { return tabs.Count; } }

        public virtual Tab NewTab()
        {
            return new Tab(this);
        }

        public virtual void AddTab(Tab tab)
        {
            tabs.Add(tab);
            if (tabs.Count == 1)
                SelectTab(tab);
        }

        public virtual Tab GetTabAt(int index)
        {
            return index >= 0 && index < tabs.Count ? tabs[index] : null;
        }

        void SelectTab(Tab tab)
        {
            // Selecting the selected tab again raises nothing here, where the support TabLayout
            // reports a reselection; nor is the previous tab ever reported as unselected.
            if (tab == selected)
                return;
            selected = tab;
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }

        public sealed class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;

            internal Tab(TabLayout parent)
            {
                this.parent = parent;
            }

            public Java.Lang.Object Tag { get; private set; }

            public string Text { get; private set; }

            public int Position { get { return parent.tabs.IndexOf(this); } }

            public bool IsSelected { get { return parent.selected == this; } }

            public Tab SetTag(Java.Lang.Object tag)
            {
                Tag = tag;
                return this;
            }

            public Tab SetText(int resId)
            {
                Text = parent.Context.GetString(resId);
                return this;
            }

            public void Select()
            {
                if (Position < 0)
                    throw new ArgumentException("Tab not attached to a TabLayout");
                parent.SelectTab(this);
            }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; private set; }
        }
    }
}

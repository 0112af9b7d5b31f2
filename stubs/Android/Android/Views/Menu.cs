// Stand-in for the Android platform as Xamarin exposes it: Android.Views.IMenu, IMenuItem, ISubMenu
// and MenuInflater (reading the app's Resources/menu/*.xml), with the menu the action bar holds.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        void RemoveGroup(int groupId);
        bool HasVisibleItems { get; }
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        string Title { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
    }

    /// <summary>A menu as the action bar, navigation view or a sub-menu holds it.</summary>
    public class MenuBuilder : Java.Lang.Object, ISubMenu
    {
        readonly Context context;
        readonly List<MenuItemImpl> items = new List<MenuItemImpl>();

        public MenuBuilder(Context context) { this.context = context; }

        internal MenuItemImpl Owner;

        public IMenuItem Item { get { return Owner; } }

        public IEnumerable<MenuItemImpl> Items { get { return items; } }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // The order argument is dropped and items stay in the order added, where Android sorts
            // a menu's items by category and order.
            var item = new MenuItemImpl(context, groupId, itemId, title);
            items.Add(item);
            return item;
        }

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (MenuItemImpl)Add(groupId, itemId, order, title);
            item.Sub = new MenuBuilder(context) { Owner = item };
            return item.Sub;
        }

        /// <summary>The item with that id, in this menu or its sub-menus.</summary>
        public IMenuItem FindItem(int id)
        {
            foreach (var i in items)
            {
                if (i.ItemId == id)
                    return i;
                var inSub = i.Sub == null ? null : i.Sub.FindItem(id);
                if (inSub != null)
                    return inSub;
            }
            return null;
        }

        public void RemoveGroup(int groupId) { items.RemoveAll(i => i.GroupId == groupId); }

        public bool HasVisibleItems { get { return items.Any(i => i.IsVisible); } }
    }

    public class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly Context context;

        internal MenuItemImpl(Context context, int groupId, int itemId, string title)
        {
            this.context = context;
            GroupId = groupId;
            ItemId = itemId;
            Title = title;
        }

        internal MenuBuilder Sub;

        public int ItemId { get; private set; }
        public int GroupId { get; private set; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public int IconRes { get; private set; }
        public bool HasSubMenu { get { return Sub != null; } }
        public ISubMenu SubMenu { get { return Sub; } }

        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(int title) { Title = context.GetString(title); return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetIcon(int iconRes) { IconRes = iconRes; return this; }

        public override string ToString() { return Title; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        public virtual void Inflate(int menuRes, IMenu menu)
        {
            var root = XDocument.Load(context.Resources.FilePath(menuRes, "menu")).Root;
            Inflate(root, menu, 0);
        }

        void Inflate(XElement element, IMenu menu, int groupId)
        {
            var res = context.Resources;
            XNamespace android = XmlAttributeSet.AndroidNs;
            foreach (var e in element.Elements())
            {
                int id = res.ResolveReference((string)e.Attribute(android + "id"));
                if (e.Name.LocalName == "group")
                {
                    Inflate(e, menu, id);
                    continue;
                }
                if (e.Name.LocalName != "item")
                    continue;
                var title = res.ResolveText((string)e.Attribute(android + "title")) ?? "";
                var subElement = e.Element("menu");
                IMenuItem item;
                if (subElement != null)
                {
                    var sub = menu.AddSubMenu(groupId, id, 0, title);
                    Inflate(subElement, sub, 0);
                    item = sub.Item;
                }
                else
                    item = menu.Add(groupId, id, 0, title);
                // Only visible, enabled, checkable and checked are read from an item; icon,
                // orderInCategory and showAsAction in the XML have no effect here.
                item.SetVisible((string)e.Attribute(android + "visible") != "false");
                item.SetEnabled((string)e.Attribute(android + "enabled") != "false");
                // Only a checkableBehavior of single on the enclosing group makes its items
                // checkable here; Android makes them checkable for all as well.
                item.SetCheckable((string)e.Attribute(android + "checkable") == "true" || (string)element.Attribute(android + "checkableBehavior") == "single");
                item.SetChecked((string)e.Attribute(android + "checked") == "true");
            }
        }
    }
}

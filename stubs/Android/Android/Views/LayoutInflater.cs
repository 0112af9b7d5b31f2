// Stand-in for the Android platform as Xamarin exposes it: Android.Views.LayoutInflater, building
// views from the app's Resources/layout/*.xml. A tag without a dot is a framework class (looked up
// in Android.Widget, Android.Views, Android.Webkit); a dotted tag is matched case-insensitively
// against the full names (and [Register] names) of the loaded types. Views are made through
// (Context, IAttributeSet) where they have it, else (Context); the common attributes (id, tag,
// background, visibility, text, checked, max, progress, onClick...) are then set on the view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Java.Interop;

namespace Android.Views
{
    public class InflateException : Android.Util.AndroidRuntimeException
    {
        public InflateException(string message, Exception inner) : base(message + ": " + inner.Message) { Inner = inner; }
        public Exception Inner { get; private set; }
    }

    public abstract class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly string[] FrameworkNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        readonly Context context;

        protected LayoutInflater(Context context) { this.context = context; }

        public virtual Context Context { get { return context; } }

        public static LayoutInflater From(Context context) { return new PhoneLayoutInflater(context); }

        public static LayoutInflater FromContext(Context context) { return From(context); }

        public virtual View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var path = context.Resources.FilePath(resource, "layout");
            var element = XDocument.Load(path, LoadOptions.SetLineInfo).Root;
            try
            {
                return Inflate(element, root, attachToRoot);
            }
            catch (InflateException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new InflateException("Binary XML file " + System.IO.Path.GetFileName(path) + " line #" + ((IXmlLineInfo)element).LineNumber, e);
            }
        }

        View Inflate(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true", new ArgumentException());
                InflateChildren(element, root);
                return root;
            }
            var attrs = new XmlAttributeSet(element);
            var view = CreateView(element, attrs);
            if (root != null)
                view.LayoutParameters = root.GenerateLayoutParams(attrs);
            InflateChildren(element, view as ViewGroup);
            if (root != null && attachToRoot)
            {
                root.AddView(view, view.LayoutParameters);
                return root;
            }
            return view;
        }

        void InflateChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                string tag = child.Name.LocalName;
                // A requestFocus element is skipped without giving any view focus, unlike Android,
                // which requests focus for the view that holds it.
                if (tag == "requestFocus")
                    continue;
                if (parent == null)
                    throw new InflateException("<" + tag + "> inside a view that is no ViewGroup", new ArgumentException(element.Name.LocalName));
                if (tag == "include")
                {
                    Include(child, parent);
                    continue;
                }
                var attrs = new XmlAttributeSet(child);
                var view = CreateView(child, attrs);
                var lp = parent.GenerateLayoutParams(attrs);
                InflateChildren(child, view as ViewGroup);
                parent.AddView(view, lp);
            }
        }

        void Include(XElement include, ViewGroup parent)
        {
            var layout = (string)include.Attribute("layout");
            int id = context.Resources.ResolveReference(layout);
            if (id == 0)
                throw new InflateException("You must specify a valid layout reference. The layout ID " + layout + " is not valid.", new ArgumentException(layout));
            var element = XDocument.Load(context.Resources.FilePath(id, "layout"), LoadOptions.SetLineInfo).Root;
            if (element.Name.LocalName == "merge")
            {
                InflateChildren(element, parent);
                return;
            }
            var attrs = new XmlAttributeSet(element);
            var view = CreateView(element, attrs);
            var includeAttrs = new XmlAttributeSet(include);
            var lp = includeAttrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "layout_width") != null ? parent.GenerateLayoutParams(includeAttrs) : parent.GenerateLayoutParams(attrs);
            // Text, tag, background and the other attributes ApplyAttributes reads also pass from
            // the include element to the included view here, while Android takes only the id,
            // visibility and layout_ attributes from an include.
            ApplyAttributes(view, includeAttrs, include);
            InflateChildren(element, view as ViewGroup);
            parent.AddView(view, lp);
        }

        View CreateView(XElement element, XmlAttributeSet attrs)
        {
            string tag = element.Name.LocalName;
            if (tag == "view")
                tag = (string)element.Attribute("class");
            var type = FindViewType(tag);
            if (type == null)
                throw new InflateException("Binary XML file line #" + ((IXmlLineInfo)element).LineNumber + ": Error inflating class " + tag, new TypeLoadException("no view class " + tag));
            View view;
            try
            {
                // Falls back to a (Context) constructor when there is no (Context, IAttributeSet)
                // one; Android's inflater needs the two-argument constructor and fails without it.
                var withAttrs = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                view = withAttrs != null
                    ? (View)withAttrs.Invoke(new object[] { context, attrs })
                    : (View)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { context }, null);
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Binary XML file line #" + ((IXmlLineInfo)element).LineNumber + ": Error inflating class " + tag, e.InnerException);
            }
            // Android's views read their attributes in their own constructors; here the inflater
            // sets a fixed few after construction, so others such as padding or textColor have no
            // effect.
            ApplyAttributes(view, attrs, element);
            return view;
        }

        /// <summary>The view class a layout tag names, or null.</summary>
        public static Type FindViewType(string tag)
        {
            lock (types)
            {
                Type t;
                if (types.TryGetValue(tag, out t))
                    return t;
                if (tag.IndexOf('.') < 0)
                    t = FrameworkNamespaces.Select(ns => typeof(View).Assembly.GetType(ns + tag)).FirstOrDefault(x => x != null);
                else
                    t = Java.Lang.Class.TypeByName(tag);
                if (t != null && !typeof(View).IsAssignableFrom(t))
                    t = null;
                types[tag] = t;
                return t;
            }
        }

        static readonly string[] Properties = { "Text", "Hint", "TextOn", "TextOff", "Enabled", "Clickable", "Checked", "Max", "Progress" };

        void ApplyAttributes(View view, XmlAttributeSet attrs, XElement element)
        {
            var res = context.Resources;
            var id = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "id");
            if (id != null)
            {
                int value = res.ResolveReference(id);
                if (value == 0)
                    throw new InflateException("Binary XML file line #" + ((IXmlLineInfo)element).LineNumber + ": unknown id " + id, new ArgumentException(id));
                view.Id = value;
            }
            var tag = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "tag");
            if (tag != null)
                view.Tag = res.ResolveText(tag);
            var background = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "background");
            // Only a resource reference sets the background; a color literal such as #FF0000 is
            // ignored here, while Android turns it into a color drawable.
            if (background != null && background.StartsWith("@"))
                view.SetBackgroundResource(res.ResolveReference(background));
            var visibility = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "visibility");
            if (visibility != null)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            foreach (var name in Properties)
            {
                var v = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, char.ToLowerInvariant(name[0]) + name.Substring(1));
                var p = v == null ? null : view.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (p == null || !p.CanWrite)
                    continue;
                if (p.PropertyType == typeof(string))
                    p.SetValue(view, res.ResolveText(v));
                else if (p.PropertyType == typeof(bool))
                    p.SetValue(view, v == "true");
                else if (p.PropertyType == typeof(int))
                    p.SetValue(view, v.StartsWith("@") ? res.GetInteger(res.ResolveReference(v)) : int.Parse(v, CultureInfo.InvariantCulture));
            }
            var compound = new[] { "drawableLeft", "drawableTop", "drawableRight", "drawableBottom" }.Select(a => res.ResolveReference(attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, a))).ToArray();
            if (view is Android.Widget.TextView && compound.Any(c => c != 0))
                ((Android.Widget.TextView)view).SetCompoundDrawablesWithIntrinsicBounds(compound[0], compound[1], compound[2], compound[3]);
            var onClick = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "onClick");
            if (onClick != null)
                view.SetClickAction(() => CallExport(view, onClick));
        }

        /// <summary>Calls the [Export] method that android:onClick names on the view's activity.</summary>
        static void CallExport(View view, string name)
        {
            object target = (object)Activity.Of(view.Context) ?? view.Context;
            var method = target == null ? null : target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => (m.GetCustomAttribute<ExportAttribute>()?.Name ?? (m.IsDefined(typeof(ExportAttribute)) ? m.Name : null)) == name
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(view));
            if (method == null)
                throw new Java.Lang.IllegalStateException("Could not find method " + name + "(View) in a parent or ancestor Context for android:onClick attribute defined on view class " + view.GetType().FullName);
            try
            {
                method.Invoke(target, new object[] { view });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    internal sealed class PhoneLayoutInflater : LayoutInflater
    {
        public PhoneLayoutInflater(Context context) : base(context) { }
    }
}

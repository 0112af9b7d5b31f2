// Stand-in for the Android platform as Xamarin exposes it: Android.Content.Res.Resources. Values come
// from the app's Resources/values*/ XML files (default qualifier only); an id is mapped to its kind
// and name through the app's Resource class (its nested Id, String, Layout... classes), so the
// numeric ids stay as the code has them. Framework ids come from Android.Resource.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        static Resources app;

        readonly Dictionary<int, KeyValuePair<string, string>> names = new Dictionary<int, KeyValuePair<string, string>>();
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        readonly Dictionary<string, XElement> values = new Dictionary<string, XElement>();
        /// <summary>
        /// The metrics are fixed at density 2, 720x1280 pixels and 320 dpi, whatever screen the
        /// host has. Android reports the real device's values instead.
        /// </summary>
        readonly DisplayMetrics metrics = new DisplayMetrics { Density = 2f, ScaledDensity = 2f, WidthPixels = 720, HeightPixels = 1280, DensityDpi = 320 };

        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            { "Attribute", "attr" }, { "Boolean", "bool" }, { "Bool", "bool" }, { "Dimension", "dimen" },
            { "Animation", "anim" }, { "Animator", "animator" },
        };

        /// <summary>
        /// Only these four framework names have text. Any other "android:" string id falls through
        /// to the app's values, so it throws NotFoundException, whereas Android holds text for all
        /// its framework strings.
        /// </summary>
        static readonly Dictionary<string, string> FrameworkStrings = new Dictionary<string, string>
        {
            { "ok", "OK" }, { "cancel", "Cancel" }, { "yes", "Yes" }, { "no", "No" },
        };

        /// <summary>The app's resources (what every context returns).</summary>
        public static Resources App { get { return app ?? (app = new Resources(StandIn.AppAssembly, StandIn.AppDirectory)); } }

        /// <summary>Forgets the loaded tables (the host calls it when it starts another app).</summary>
        public static void Reset() { app = null; }

        /// <summary>The folder holding layout/, values/, menu/, xml/.</summary>
        public string Directory { get; private set; }

        Resources(Assembly appAssembly, string appDirectory)
        {
            Directory = Path.Combine(appDirectory, "Resources");
            AddIds(typeof(Android.Resource), "android:");
            var resource = StandIn.AppTypes(appAssembly).Where(t => t.Name == "Resource" && t.IsClass && t.GetNestedTypes().Length > 0)
                .OrderByDescending(t => t.GetNestedTypes().Length).FirstOrDefault();
            if (resource != null)
                AddIds(resource, "");
            if (!global::System.IO.Directory.Exists(Directory))
                return;
            foreach (var dir in global::System.IO.Directory.GetDirectories(Directory, "values*"))
            {
                if (Path.GetFileName(dir) != "values")
                    continue;
                foreach (var file in global::System.IO.Directory.GetFiles(dir, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                        AddValue(e);
            }
        }

        void AddIds(Type resource, string package)
        {
            foreach (var nested in resource.GetNestedTypes())
            {
                string kind;
                if (!Kinds.TryGetValue(nested.Name, out kind))
                    kind = nested.Name.ToLowerInvariant();
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType == typeof(int) && kind != "styleable")
                    {
                        int id = (int)f.GetValue(null);
                        string key = package + kind + "/" + f.Name;
                        ids[key] = id;
                        if (!names.ContainsKey(id))
                            names[id] = new KeyValuePair<string, string>(kind, package + f.Name);
                    }
                }
            }
        }

        void AddValue(XElement e)
        {
            var name = (string)e.Attribute("name");
            if (name == null)
                return;
            string kind = e.Name.LocalName;
            switch (kind)
            {
                case "string-array": case "integer-array": kind = "array"; break;
                case "item": kind = (string)e.Attribute("type") ?? "item"; break;
            }
            values[kind + "/" + name.Replace('.', '_')] = e;
        }

        // ---- id and name mapping ----

        /// <summary>The id's name as the code knows it (app names bare, framework ones "android:..."), or null.</summary>
        public string NameOf(int resid)
        {
            KeyValuePair<string, string> n;
            return names.TryGetValue(resid, out n) ? n.Value : null;
        }

        public virtual int GetIdentifier(string name, string defType, string defPackage)
        {
            string package = "";
            int colon = name.IndexOf(':');
            if (colon >= 0)
            {
                package = name.Substring(0, colon) == "android" ? "android:" : "";
                name = name.Substring(colon + 1);
            }
            else if (defPackage == "android")
                package = "android:";
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                defType = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            int id;
            if (ids.TryGetValue(package + defType + "/" + name.Replace('.', '_'), out id))
                return id;
            if (package == "android:")
            {
                // Framework names are Xamarin-cased (text1 -> Text1).
                var key = ids.Keys.FirstOrDefault(k => string.Equals(k, package + defType + "/" + name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
                if (key != null)
                    return ids[key];
            }
            return 0;
        }

        /// <summary>Resolves "@kind/name", "@+id/name" or "@android:kind/name" to its id (0 when unknown).</summary>
        public int ResolveReference(string reference)
        {
            if (reference == null || !reference.StartsWith("@"))
                return 0;
            var r = reference.Substring(1).TrimStart('+');
            return GetIdentifier(r, null, null);
        }

        XElement Value(int id, string kind)
        {
            KeyValuePair<string, string> n;
            if (!names.TryGetValue(id, out n))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            XElement e;
            if (values.TryGetValue(kind + "/" + n.Value, out e) || (n.Key != kind && values.TryGetValue(n.Key + "/" + n.Value, out e)))
                return e;
            throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + n.Key + "/" + n.Value + ") has no value in Resources/values");
        }

        XElement Value(string kind, string name)
        {
            XElement e;
            values.TryGetValue(kind + "/" + name.Replace('.', '_'), out e);
            return e;
        }

        // ---- texts ----

        public virtual string GetString(int id)
        {
            var n = NameOf(id);
            string text;
            if (n != null && n.StartsWith("android:") && FrameworkStrings.TryGetValue(n.Substring(8).ToLowerInvariant(), out text))
                return text;
            return Text(Value(id, "string"));
        }

        public virtual string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            return Java.Lang.String.Format(GetString(id), formatArgs);
        }

        public virtual string GetText(int id)
        {
            return GetString(id);
        }

        public virtual string GetQuantityString(int id, int quantity)
        {
            var e = Value(id, "plurals");
            // Quantity 1 picks "one" and every other number picks "other", falling back to
            // "other". For example, quantity 0 gives the "other" item even if a "zero" item
            // exists. Android chooses zero, two, few or many by the locale's plural rules.
            string want = quantity == 1 ? "one" : "other";
            var item = e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == want)
                ?? e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == "other");
            if (item == null)
                throw new NotFoundException("Plural resource ID #0x" + id.ToString("x") + " quantity=" + quantity);
            return Text(item);
        }

        public virtual string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs)
        {
            return Java.Lang.String.Format(GetQuantityString(id, quantity), formatArgs);
        }

        public virtual string[] GetStringArray(int id)
        {
            return Value(id, "array").Elements("item").Select(Text).ToArray();
        }

        /// <summary>An XML attribute's text: a literal, or "@string/x" looked up.</summary>
        public string ResolveText(string value)
        {
            if (value == null || !value.StartsWith("@string/") && !value.StartsWith("@android:string/"))
                return value;
            int id = ResolveReference(value);
            return id != 0 ? GetString(id) : value;
        }

        /// <summary>A string resource's text as Android reads it: quotes, escapes and whitespace.</summary>
        string Text(XElement e)
        {
            var raw = e.Value;
            if (raw.StartsWith("@"))
            {
                int id = ResolveReference(raw.Trim());
                if (id != 0)
                    return GetString(id);
            }
            var sb = new StringBuilder();
            bool quoted = false, space = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char n = raw[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                    space = false;
                }
                else if (c == '"')
                    quoted = !quoted;
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (!space)
                        sb.Append(' ');
                    space = true;
                }
                else
                {
                    sb.Append(c);
                    space = false;
                }
            }
            var s = sb.ToString();
            return raw.Contains('"') ? s : s.Trim();
        }

        // ---- other values ----

        public virtual Color GetColor(int id)
        {
            var n = NameOf(id);
            // White is the only framework color handled here. Any other "android:" color has no
            // entry in the app's values, so Value throws NotFoundException.
            if (n == "android:White")
                return new Color(unchecked((int)0xffffffff));
            return ParseColor(Value(id, "color").Value.Trim());
        }

        Color ParseColor(string v)
        {
            if (v.StartsWith("@"))
                return GetColor(ResolveReference(v));
            var hex = v.TrimStart('#');
            if (hex.Length <= 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            uint argb = uint.Parse(hex, NumberStyles.HexNumber);
            if (hex.Length == 6)
                argb |= 0xff000000;
            return new Color(unchecked((int)argb));
        }

        public virtual float GetDimension(int id)
        {
            return ResolveDimension(Value(id, "dimen").Value.Trim());
        }

        public virtual int GetDimensionPixelSize(int id)
        {
            return (int)Math.Round(GetDimension(id));
        }

        /// <summary>"16dp", "12sp", "3px" or "@dimen/x" in pixels.</summary>
        public float ResolveDimension(string v)
        {
            if (v.StartsWith("@"))
                return GetDimension(ResolveReference(v));
            int i = 0;
            while (i < v.Length && (char.IsDigit(v[i]) || v[i] == '.' || v[i] == '-'))
                i++;
            float n = float.Parse(v.Substring(0, i), CultureInfo.InvariantCulture);
            switch (v.Substring(i))
            {
                case "dp": case "dip": return n * metrics.Density;
                case "sp": return n * metrics.ScaledDensity;
                case "pt": return n * metrics.Xdpi / 72f;
                case "in": return n * metrics.Xdpi;
                case "mm": return n * metrics.Xdpi / 25.4f;
                default: return n;
            }
        }

        /// <summary>A color resource as a ColorDrawable, a drawable/*.xml shape as a GradientDrawable, any other drawable id as a drawable that remembers it (nothing is drawn).</summary>
        public virtual Drawable GetDrawable(int id)
        {
            KeyValuePair<string, string> n;
            if (!names.TryGetValue(id, out n))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (n.Key == "color")
                return new ColorDrawable(GetColor(id)) { ResourceId = id };
            var shape = Path.Combine(Directory, "drawable", n.Value + ".xml");
            if (File.Exists(shape) && XDocument.Load(shape).Root.Name.LocalName == "shape")
                return new GradientDrawable { ResourceId = id };
            return new ResourceDrawable { ResourceId = id };
        }

        sealed class ResourceDrawable : Drawable
        {
        }

        public virtual bool GetBoolean(int id)
        {
            return bool.Parse(Value(id, "bool").Value.Trim());
        }

        public virtual int GetInteger(int id)
        {
            var v = Value(id, "integer").Value.Trim();
            return v.StartsWith("0x") ? Convert.ToInt32(v, 16) : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public virtual DisplayMetrics DisplayMetrics { get { return metrics; } }

        /// <summary>The path of an XML resource file (layout, menu, xml) for its id.</summary>
        public string FilePath(int id, string kind)
        {
            KeyValuePair<string, string> n;
            if (!names.TryGetValue(id, out n))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var dir = Path.Combine(Directory, kind);
            // Only the unqualified folder (for example layout, not layout-land) is searched, and
            // file names match regardless of case. Android picks among qualified folders by the
            // current configuration.
            var file = global::System.IO.Directory.Exists(dir)
                ? global::System.IO.Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n.Value, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
                throw new NotFoundException("Resources/" + kind + "/" + n.Value + ".xml not found");
            return file;
        }

        public class NotFoundException : Android.Util.AndroidRuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public sealed class Configuration : Java.Lang.Object
    {
    }
}

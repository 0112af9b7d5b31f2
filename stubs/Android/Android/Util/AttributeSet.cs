// Stand-in for the Android platform as Xamarin exposes it: Android.Util.IAttributeSet, here over the
// attributes of a layout XML element, so custom views can read their own attributes.
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceURI, string name);
        bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue);
        float GetAttributeFloatValue(string namespaceURI, string attribute, float defaultValue);
        int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue);
        string IdAttribute { get; }
    }

    /// <summary>The attributes of one element of a layout file.</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly XAttribute[] attributes;

        public XmlAttributeSet(XElement element)
        {
            Element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public XElement Element { get; private set; }

        public int AttributeCount { get { return attributes.Length; } }

        public string GetAttributeName(int index) { return attributes[index].Name.LocalName; }

        public string GetAttributeValue(int index) { return attributes[index].Value; }

        /// <summary>The value in that namespace (any namespace when null).</summary>
        public string GetAttributeValue(string namespaceURI, string name)
        {
            var a = attributes.FirstOrDefault(x => x.Name.LocalName == name && (namespaceURI == null || x.Name.NamespaceName == namespaceURI));
            return a == null ? null : a.Value;
        }

        public bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            // Only the exact text true gives true here; Android's conversion also accepts 1 and
            // TRUE.
            return v == null ? defaultValue : v == "true";
        }

        public int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            int r;
            // Only decimal text parses here, so hex such as 0x1F or a color written #FF0000 falls
            // back to defaultValue, unlike Android, which reads both.
            return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }

        public float GetAttributeFloatValue(string namespaceURI, string attribute, float defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            float r;
            return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }

        public int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue)
        {
            var v = GetAttributeValue(namespaceURI, attribute);
            int id = Android.Content.Res.Resources.App.ResolveReference(v);
            return id != 0 ? id : defaultValue;
        }

        public string IdAttribute { get { return GetAttributeValue(AndroidNs, "id"); } }
    }
}

// Stand-in for the Android platform as Xamarin exposes it: Java.Lang.ICharSequence, String and
// StringBuilder.
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();
        string ToString();
    }

    public static class ICharSequenceExtensions
    {
        public static string SubSequence(this ICharSequence self, int start, int end)
        {
            return self.ToString().Substring(start, end - start);
        }
    }

    public sealed partial class String : Object, ICharSequence
    {
        readonly string text;

        public String(string text) { this.text = text ?? ""; Value = this.text; }

        public int Length() { return text.Length; }
        public override string ToString() { return text; }
        public IEnumerator<char> GetEnumerator() { return text.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class StringBuilder : Object, ICharSequence
    {
        readonly System.Text.StringBuilder sb;

        /// <summary>
        /// A null str gives an empty builder here, as System.Text.StringBuilder does, while Java's
        /// constructor throws NullPointerException.
        /// </summary>
        public StringBuilder(string str) { sb = new System.Text.StringBuilder(str); }

        public StringBuilder Insert(int offset, string str) { sb.Insert(offset, str); return this; }
        public int Length() { return sb.Length; }
        public override string ToString() { return sb.ToString(); }
        public IEnumerator<char> GetEnumerator() { return sb.ToString().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

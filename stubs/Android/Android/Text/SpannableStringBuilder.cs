// Stand-in for the Android platform as Xamarin exposes it: Android.Text.SpannableStringBuilder,
// the Editable a TextView hands its text watchers. Spans move with the text as Android moves them.
using System.Collections.Generic;
using System.Linq;
using Java.Lang;

namespace Android.Text
{
    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        class Span
        {
            public Java.Lang.Object What;
            public int Start;
            public int End;
            public SpanTypes Flags;
        }

        readonly System.Text.StringBuilder text;
        readonly List<Span> spans = new List<Span>();

        public SpannableStringBuilder(string text)
        {
            this.text = new System.Text.StringBuilder(text ?? string.Empty);
        }

        public int Length()
        {
            return text.Length;
        }

        public char CharAt(int index)
        {
            return text[index];
        }

        public override string ToString()
        {
            return text.ToString();
        }

        public IEnumerator<char> GetEnumerator()
        {
            return text.ToString().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEditable Replace(int st, int en, string replacement)
        {
            replacement = replacement ?? string.Empty;
            text.Remove(st, en - st).Insert(st, replacement);
            int delta = replacement.Length - (en - st);
            foreach (var span in spans)
            {
                span.Start = Move(span.Start, st, en, delta, (((int)span.Flags >> 4) & 3) == 1);
                span.End = Move(span.End, st, en, delta, ((int)span.Flags & 3) == 1);
            }
            return this;
        }

        // Android's rule: a MARK point stays before text inserted at it, a POINT point goes after
        // it; points inside a replaced range go to its start.
        static int Move(int point, int st, int en, int delta, bool mark)
        {
            if (point < st)
                return point;
            if (point > en || (point == en && en > st))
                return point + delta;
            if (point == st && st == en)
                return mark ? point : point + delta;
            return st;
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            var span = spans.FirstOrDefault(s => s.What == what);
            if (span == null)
                spans.Add(span = new Span { What = what });
            span.Start = start;
            span.End = end;
            span.Flags = flags;
        }

        public void RemoveSpan(Java.Lang.Object what)
        {
            spans.RemoveAll(s => s.What == what);
        }

        public int GetSpanStart(Java.Lang.Object tag)
        {
            var span = spans.FirstOrDefault(s => s.What == tag);
            return span == null ? -1 : span.Start;
        }

        public int GetSpanEnd(Java.Lang.Object tag)
        {
            var span = spans.FirstOrDefault(s => s.What == tag);
            return span == null ? -1 : span.End;
        }

        // Spans of the given class that overlap [start, end], in the order they were set; as on
        // Android, a span that only touches the range is left out unless the span or the range is
        // empty.
        public Java.Lang.Object[] GetSpans(int start, int end, Class type)
        {
            return spans.Where(s => s.Start <= end && s.End >= start
                                    && !(s.Start != s.End && start != end && (s.Start == end || s.End == start))
                                    && (type == null || type.Type.IsInstanceOfType(s.What)))
                .Select(s => s.What).ToArray();
        }
    }
}

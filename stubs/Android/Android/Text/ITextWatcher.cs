// Stand-in for the Android platform as Xamarin exposes it: the Android.Text interfaces for text
// watchers, spans and input filters, and TextView's TextChanged arguments.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    public interface INoCopySpan : IJavaObject
    {
    }

    public interface ITextWatcher : INoCopySpan
    {
        void AfterTextChanged(IEditable s);

        void BeforeTextChanged(ICharSequence s, int start, int count, int after);

        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : ICharSequence
    {
        int GetSpanStart(Java.Lang.Object tag);

        int GetSpanEnd(Java.Lang.Object tag);

        Java.Lang.Object[] GetSpans(int start, int end, Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);

        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
        IEditable Replace(int st, int en, string text);
    }

    public interface IInputFilter : IJavaObject
    {
    }

    // TextView applies it: text longer than Max is cut to Max characters.
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; private set; }
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17
    }

    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        TextVariationShortMessage = 0x40,
        TextFlagCapSentences = 0x4000
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; private set; }

        public int Start { get; private set; }

        public int BeforeCount { get; private set; }

        public int AfterCount { get; private set; }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public abstract int LineCount { get; }

        /// <summary>
        /// Always 0 in this stub. Android's Layout returns the horizontal extent of the given
        /// line's text.
        /// </summary>
        public virtual float GetLineWidth(int line)
        {
            return 0;
        }
    }
}

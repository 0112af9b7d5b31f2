/*
 * Shows a divider after every group of GroupByCount characters without inserting any characters
 * into the text. Each group boundary gets an AccessTokenSpan over the character before it, and
 * that span draws the character followed by the divider. When an edit shrinks the text,
 * BeforeTextChanged first drops spans past the new end. OnTextChanged then walks from the edit
 * point, moving, creating or removing spans so that one sits at each boundary below both the text
 * length plus one and MaxLength.
 */
using System;
using Java.Lang;
using Android.Text;
using Android.Text.Style;
using Android.Runtime;
using Android.Util;

namespace Com.TorsaRex.Android.Utils
{
	/// <summary>
	/// INoCopySpan keeps Android from carrying this object along when a copy of the spanned text is
	/// made.
	/// </summary>
	public class AccessTokenWatcher : Java.Lang.Object, ITextWatcher, INoCopySpan
	{
	    /// <summary>
	    /// Passed to GetSpans so that only divider spans are returned, never other spans on the
	    /// text.
	    /// </summary>
	    private static readonly Java.Lang.Class AccessTokenSpanClass = Java.Lang.Class.FromType(typeof(AccessTokenSpan));
		public char Divider { get; private set; }
		public int GroupByCount { get; private set; }
		public int MaxLength { get; private set; }
		
	    /// <summary>
	    /// Both counts must be positive: GroupByCount divides boundary positions and MaxLength caps
	    /// the last boundary; the divider itself is not checked.
	    /// </summary>
	    public AccessTokenWatcher(char divider, int groupByCount, int maxLength)
		{
			if (groupByCount <= 0) {
				throw new IllegalArgumentException("groupByCount is less then or equal to zero");
			}
			if (maxLength <= 0) {
				throw new IllegalArgumentException("maxLength is less then or equal to zero");
			}
			
			Divider = divider;
			GroupByCount = groupByCount;
			MaxLength = maxLength;
		}
		
		public void AfterTextChanged(IEditable s)
		{
		}
		
		/// <summary>
		/// count &gt; after means the edit shrinks the text, e.g. deleting 3 of 10 characters gives
		/// 10 - 3 + 0 = 7 as the limit for dropping spans.
		/// </summary>
		public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
		{
			Log.Info("AccessTokenWatcher", "BeforeTextChanged: start = " + start + ", count = " + count + ", after = " + after);
			if (count > after && s is ISpannable) {
				RemoveExcessiveDividerSpans((ISpannable)s, start, s.Length() - count + after);
			}
		}
		
		/// <summary>
		/// Runs once the text has its new length, so both insertions and deletions are reconciled
		/// from the edit's start.
		/// </summary>
		public void OnTextChanged(ICharSequence s, int start, int before, int count)
		{
			Log.Info("AccessTokenWatcher", "OnTextChanged: start = " + start + ", before = " + before + ", count = " + count);
			if (s is ISpannable) {
				UpdateDividerSpans((ISpannable)s, start);
			}
		}
		
		/// <summary>
		/// Pairs the divider spans found from one character before start with boundary positions in
		/// order, one span per boundary.
		/// </summary>
		private void UpdateDividerSpans(ISpannable sn, int start)
		{
			// Boundaries may equal the text length, so a full last group still gets its divider:
			// with length 8 and groups of 4, boundaries 4 and 8 qualify.
			int maxSpanStart = ((ICharSequence)sn).Length() + 1;
			if (start >= maxSpanStart) {
				Log.Info("AccessTokenWatcher", "UpdateDividerSpans: No action start = " + start + ", maxSpanStart = " + maxSpanStart);
				return;
			}
			Java.Lang.Object[] spans = ((ISpanned)sn).GetSpans(System.Math.Max(0, start - 1), maxSpanStart, AccessTokenSpanClass);
			int spanIndex = 0;
			// Rounds up to the next multiple of GroupByCount that is at least GroupByCount: with
			// groups of 4, start 0, 1 and 4 give 4 and start 5 gives 8, since C# integer division
			// of -1 by 4 yields 0.
			int spanStart = ((start - 1)
					/ GroupByCount + 1)
					* GroupByCount
					;
			while (true) {
				bool foundSpan = spanIndex < spans.Length;
				// MaxLength stops a divider after the final group, e.g. groups of 4 with MaxLength
				// 16 allow 4, 8 and 12 but not 16.
				bool spanWithinRange = (spanStart < maxSpanStart && spanStart < MaxLength);
				if (foundSpan && spanWithinRange) {
					var currentSpan = spans[spanIndex];
					if (((ISpanned)sn).GetSpanStart(currentSpan) != spanStart - 1
							|| ((ISpanned)sn).GetSpanEnd(currentSpan) != spanStart
							) {
						Log.Info("AccessTokenWatcher", "UpdateDividerSpans: Updating span = " + currentSpan + ", spanStart = " + spanStart);
						// InclusiveExclusive lets text typed at the span's start join it, but not
						// text typed at its end.
						sn.SetSpan(currentSpan, spanStart - 1, spanStart, SpanTypes.InclusiveExclusive);
					} else {
						Log.Info("AccessTokenWatcher", "UpdateDividerSpans: Span ok = " + currentSpan + ", spanStart = " + spanStart);
					}
				} else if (spanWithinRange) {
					var span = new AccessTokenSpan(Divider);
					Log.Info("AccessTokenWatcher", "UpdateDividerSpans: Creating span = " + span + ", spanStart = " + spanStart);
					sn.SetSpan(span, spanStart - 1, spanStart, SpanTypes.InclusiveExclusive);
				} else if (foundSpan) {
					var currentSpan = spans[spanIndex];
					Log.Info("AccessTokenWatcher", "UpdateDividerSpans: Removing span = " + currentSpan);
					sn.RemoveSpan(currentSpan);
				} else {
					// Neither span found, nor is there a span to set.
					break;
				}
				spanIndex += 1;
				spanStart += GroupByCount;
			}
		}
		
		/// <summary>
		/// Assigns boundaries to the spans from start in order and removes each one whose boundary
		/// reaches the coming length; OnTextChanged re-creates any that are still needed.
		/// </summary>
		private void RemoveExcessiveDividerSpans(ISpannable sn, int start, int maxSpanStart)
		{
			Java.Lang.Object[] spans = ((ISpanned)sn).GetSpans(start, ((ICharSequence)sn).Length(), AccessTokenSpanClass);
			
			int spanStart = ((start - 1) / GroupByCount + 1) * GroupByCount;
			foreach (var span in spans)
			{
				if (spanStart >= maxSpanStart) {
					Log.Info("AccessTokenWatcher", "RemoveExcessiveDividerSpans: Removing span = " + span);
					sn.RemoveSpan(span);
				}
				spanStart += GroupByCount;
			}
		}
		
	    /// <summary>
	    /// ReplacementSpan takes over measuring and drawing of the covered character, so the
	    /// divider never enters the text.
	    /// </summary>
	    private class AccessTokenSpan : ReplacementSpan, INoCopySpan
		{
			private string divider;
			
			public AccessTokenSpan(char divider)
			{
				this.divider = divider.ToString();
			}
			
			public override void Draw(global::Android.Graphics.Canvas canvas, Java.Lang.ICharSequence text, int start, int end, float x, int top, int y, int bottom, global::Android.Graphics.Paint paint)
			{
			    var sb = new Java.Lang.StringBuilder(text.SubSequence(start, end));
				// Inserting at end - start appends the divider after the covered characters.
				sb.Insert(end - start, divider);
				
				canvas.DrawText(sb, 0, sb.Length(), x, y, paint);
			}
			
			public override int GetSize(global::Android.Graphics.Paint paint, Java.Lang.ICharSequence text, int start, int end, global::Android.Graphics.Paint.FontMetricsInt fm)
			{
				// Width of the covered text plus the divider, truncated to an int.
				return (int)(paint.MeasureText(text, start, end) + paint.MeasureText(divider));
			}
		}
	}
}

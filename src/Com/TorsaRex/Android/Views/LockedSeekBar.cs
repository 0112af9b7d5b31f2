/*
 * A SeekBar that keeps its parent from intercepting touches between finger down and finger up, so
 * a scrolling container cannot take over a horizontal drag.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.TorsaRex.Android.Views
{
    public class LockedSeekBar : SeekBar
	{
		public LockedSeekBar(Context context) : 
			base(context)
		{}

		public LockedSeekBar(Context context, IAttributeSet attrs) : 
			base(context, attrs)
		{}

		public LockedSeekBar(Context context, IAttributeSet attrs, int defStyle) : 
			base(context, attrs, defStyle)
		{}


		public LockedSeekBar (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) :
			base(javaReference, transfer)
		{
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch(e.Action)
			{
			case MotionEventActions.Down:
				this.Parent.RequestDisallowInterceptTouchEvent (true);
				break;
			case MotionEventActions.Up:
				this.Parent.RequestDisallowInterceptTouchEvent (false);
				break;
			}

			base.OnTouchEvent (e);

			// Reporting the event as consumed, whatever the base result, keeps the later Move and
			// Up events coming to this view.
			return  true;
		}
	}
}

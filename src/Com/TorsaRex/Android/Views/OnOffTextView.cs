/*
 * Text view that adds a custom state_off drawable state while IsOff is true, so state-list
 * drawables and colours can style the off case; changing IsOff refreshes the drawable state.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.TorsaRex.Android.Views
{
	public class OnOffTextView : TextView
	{
		private bool isOff;

		public OnOffTextView(Context context) : this(context, null)
		{
		}

		public OnOffTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
		{
		}

		public OnOffTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected OnOffTextView(IntPtr handle, global::Android.Runtime.JniHandleOwnership owner) : base(handle, owner)
		{
		}

		private static readonly int[] StateOff = new int[] {Resource.Attribute.state_off};

		public bool IsOff{
			get {
				return isOff;
			}
			set {
				if(isOff != value)
				{
					isOff = value;
					RefreshDrawableState ();
				}
			}
		}

		protected override int[] OnCreateDrawableState(int extraSpace)
		{
			if(isOff){
				// One extra slot is requested so that the off state fits when merged.
				return MergeDrawableStates (base.OnCreateDrawableState (extraSpace + 1), StateOff);
			} else {
				return base.OnCreateDrawableState (extraSpace);
			}
		}
	}
}

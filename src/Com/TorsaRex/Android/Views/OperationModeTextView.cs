/*
 * A TextView whose drawable state carries one extra state reflecting the device operation mode, so
 * state-list drawables and colors in its style can change with the mode. Setting OperationMode
 * refreshes the drawable state, which makes Android call OnCreateDrawableState, and that merges
 * the matching state attribute.
 */
using System;
using TorsaRex.Core.Lib.Model;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Com.TorsaRex.Android.Views
{
    public class OperationModeTextView : global::Android.Widget.TextView
    {
        private DeviceOperationMode operationMode;

        /// <summary>
        /// One-element state sets merged in OnCreateDrawableState; each is a custom state attribute
        /// that selectors can test.
        /// </summary>
        private static readonly int[] StateManualOnly = new[] { Resource.Attribute.state_manual_mode_only };
        private static readonly int[] StateManual = new[] { Resource.Attribute.state_manual_mode };
        private static readonly int[] StateAutomatic = new[] { Resource.Attribute.state_automatic_mode };

        public OperationModeTextView(Context context)
            : this(context, null)
        { }

        public OperationModeTextView(Context context, IAttributeSet attrs)
            : this(context, attrs, Resource.Attribute.operationModeTextViewStyle)
        { }

        public OperationModeTextView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            // Values resolve from the XML attributes, then from the theme style named by defStyle,
            // then from the Widget_OperationModeTextView style; includeFontPadding defaults to
            // true.
            var styledAttributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.OperationModeTextView, defStyle, Resource.Style.Widget_OperationModeTextView);
            try
            {
                SetIncludeFontPadding(styledAttributes.GetBoolean(Resource.Styleable.OperationModeTextView_includeFontPadding, true));
            }
            finally
            {
                styledAttributes.Recycle();
            }
        }

        protected OperationModeTextView(IntPtr handle, global::Android.Runtime.JniHandleOwnership owner)
            : base(handle, owner)
        { }

        public DeviceOperationMode OperationMode
        {
            get { return operationMode; }
            set
            {
                // Skipping equal values avoids needless drawable-state rebuilds and redraws.
                if (operationMode != value)
                {
                    operationMode = value;
                    RefreshDrawableState();
                }
            }
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one extra slot so MergeDrawableStates has room for the single mode state; a
            // mode outside the three cases leaves that slot unused.
            var drawableState = base.OnCreateDrawableState(extraSpace + 1);

            switch (operationMode)
            {
                case DeviceOperationMode.ManualOnly:
                    MergeDrawableStates(drawableState, StateManualOnly);
                    break;
                case DeviceOperationMode.Manual:
                    MergeDrawableStates(drawableState, StateManual);
                    break;
                case DeviceOperationMode.Automatic:
                    MergeDrawableStates(drawableState, StateAutomatic);
                    break;
            }


            return drawableState;
        }
    }
}

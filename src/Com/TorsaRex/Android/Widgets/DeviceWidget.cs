/*
 * Base class for dashboard device tiles: it inflates the subclass layout, adds a status dot and a
 * centered progress bar, and routes input to abstract click hooks. Touches on the action area go
 * through a GestureDetector: a tap calls OnActionClick, a long press calls OnActionLongClick and
 * OnActionHeld(true), and lifting or cancelling calls OnActionHeld(false). Assigning Device fills
 * name, zone, status and operation mode, and subclasses override Device to add their own values
 * after calling the base setter. HandleApiResponse shows a toast on request and broadcasts the
 * core status.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using System;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Widgets
{
    public abstract class DeviceWidget : RelativeLayout, GestureDetector.IOnGestureListener
    {
        private Device device;
        private ProgressBar progressBar;
        private ImageView statusIcon;
        private OperationModeTextView operationMode;
        private View vAction;
        private View vDetail;
        private TextView vName;
        private TextView vZone;
        private TextView vValue;
        private TextView vState;
        private Toast toast;
        private readonly GestureDetector gesture;
        /// <summary>
        /// Set on long press and cleared on release, so OnActionHeld(true) and OnActionHeld(false)
        /// come in pairs.
        /// </summary>
        private bool held;

        protected DeviceWidget(Context context) : this(context, null)
        {
        }

        protected DeviceWidget(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        protected DeviceWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            gesture = new GestureDetector(Context, this);
            InitDeviceWidget();
        }

        /// <summary>
        /// This constructor skips InitDeviceWidget, leaving the view fields and gesture detector
        /// unset.
        /// </summary>
        protected DeviceWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
        {
        }

        public abstract int LayoutResource { get; }

        private void InitDeviceWidget()
        {
            toast = Toast.MakeText(Context, string.Empty, ToastLength.Long);

            // LayoutResource is read from inside the base constructor, so overrides must return a
            // value that needs no subclass field; the lookups below depend on this inflation.
            LayoutInflater.From(Context).Inflate(LayoutResource, this, true);
            vAction = FindViewById(Resource.Id.divider_container);
            vDetail = FindViewById(Resource.Id.widget_detail);
            vName = FindViewById<TextView>(Resource.Id.textView_deviceName);
            vZone = FindViewById<TextView>(Resource.Id.textView_deviceZone);
            vValue = FindViewById<TextView>(Resource.Id.textView_deviceValue);
            vState = FindViewById<TextView>(Resource.Id.textView_deviceState);
            operationMode = FindViewById<OperationModeTextView>(Resource.Id.value_operationMode);

            statusIcon = new ImageView(Context);
            var layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            // Adding 0.5 before truncation rounds 8 dp to the nearest pixel: density 2.2 gives
            // 17.6 + 0.5 = 18.1, cast to 18.
            var offset = 8*Resources.DisplayMetrics.Density + 0.5f;
            layoutParams.SetMargins((int)offset, (int)offset, 0, 0);
            statusIcon.LayoutParameters = layoutParams;
            statusIcon.SetImageResource(Resource.Drawable.fm_dot);
            AddView(statusIcon);

            progressBar = new ProgressBar(Context);
            layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterInParent);
            progressBar.LayoutParameters = layoutParams;
            progressBar.Visibility = ViewStates.Gone;
            AddView(progressBar);

            vAction.Touch += vAction_Touch;
            vDetail.Click += vDetail_Click;
        }

        private bool isOff;

        public bool IsOff
        {
            get { return isOff; }
            set
            {
                // Skipping equal values avoids a needless drawable-state refresh;
                // RefreshDrawableState calls OnCreateDrawableState below.
                if (isOff == value) return;

                isOff = value;
                RefreshDrawableState();
            }
        }

        private static readonly int[] StateOff = { Resource.Attribute.state_off };

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            if (isOff)
                return MergeDrawableStates(base.OnCreateDrawableState(extraSpace + 1), StateOff);
            else
                return base.OnCreateDrawableState(extraSpace);
        }

        protected virtual void vDetail_Click(object sender, EventArgs e)
        {
            if (device != null)
                OnDetailClick();
        }

        private void vAction_Touch(object sender, View.TouchEventArgs e)
        {
            // The detector consumes the event and calls OnDown, OnSingleTapUp or OnLongPress on
            // this widget.
            e.Handled = gesture.OnTouchEvent(e.Event);

            // Up and Cancel end the press; a held press reports release only if a long press set
            // held and a device is assigned.
            if (e.Event.Action == MotionEventActions.Up || e.Event.Action == MotionEventActions.Cancel)
            {
                vAction.Pressed = false;
                if (device != null && held)
                {
                    held = false;
                    OnActionHeld(false);
                }
            }
        }

        public bool OnDown(MotionEvent e)
        {
            vAction.Pressed = true;
            // Returning true keeps the detector receiving the rest of the gesture, needed for tap
            // and long-press detection.
            return true;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        public void OnLongPress(MotionEvent e)
        {
            if (device == null)
                return;

            // OnActionLongClick runs on each long press; OnActionHeld(true) only when no hold is
            // already active.
            OnActionLongClick();
            if (held) return;
            held = true;
            OnActionHeld(true);
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            if (device != null)
                OnActionClick();

            return true;
        }

        protected abstract void OnActionClick();

        protected abstract void OnDetailClick();

        protected virtual void OnActionLongClick()
        {
        }

        protected virtual void OnActionHeld(bool held)
        {
        }

        public virtual Device Device
        {
            get { return device; }
            set
            {
                // The value must be non-null; every line below dereferences it.
                device = value;

                DeviceName = device.Name;
                // Smart rules get an empty zone, which DeviceZone turns into a hidden zone view.
                DeviceZone = device.Type == DeviceType.SmartRule ? string.Empty : device.ZoneName;

                vAction.Tag = device.Name;
                vDetail.Tag = device.Name;

                SetDeviceStatus(device.Status);
                SetOperationMode((DeviceOperationMode)device.GetValue(ValueLogType.OperationMode, 0));
            }
        }

        private void SetDeviceStatus(DeviceStatus status)
        {
            if (status == DeviceStatus.OK)
                statusIcon.Visibility = ViewStates.Gone;
            else
            {
                statusIcon.Visibility = ViewStates.Visible;
                // The image level picks the dot look from the numeric status.
                statusIcon.SetImageLevel((int)status);
            }

            // Communication, unknown and configuration errors disable the whole tile; any other
            // status enables it.
            DisableWidget = status == DeviceStatus.CommunicationError ||
                            status == DeviceStatus.UnknownError ||
                            status == DeviceStatus.ConfigurationError;
        }

        private void SetOperationMode(DeviceOperationMode mode)
        {
            // Layouts without a value_operationMode view skip this.
            if (operationMode == null)
                return;

            // Manual mode is only labelled when enabled non-timeout rules affect the device;
            // automatic mode is always labelled, as A.
            if (mode == DeviceOperationMode.Manual && !this.GetApp().IFTTT.HasEnabledNonTimeoutRulesAffectingDevice(Device.ID))
            {
                operationMode.Visibility = ViewStates.Gone;
                return;
            }

            operationMode.Visibility = ViewStates.Visible;
            operationMode.OperationMode = mode;
            operationMode.Text = mode == DeviceOperationMode.Manual ? "M" : "A";
        }

        public string DeviceName
        {
            set { vName.Text = value; }
        }

        public string DeviceZone
        {
            set
            {
                // Null, empty or whitespace hides the zone view.
                if (string.IsNullOrWhiteSpace(value))
                    vZone.Visibility = ViewStates.Gone;
                else
                {
                    vZone.Text = value;
                    vZone.Visibility = ViewStates.Visible;
                }
            }
        }

        public string DeviceValue
        {
            set
            {
                // vValue and vState are null in layouts that lack those views.
                if (vValue != null)
                    vValue.Text = value;
            }
        }

        public string DeviceState
        {
            set
            {
                if (vState != null)
                    vState.Text = value;
            }
        }

        public bool ShowProgress
        {
            set
            {
                progressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                if (vAction != null)
                    vAction.Enabled = !value;
                if (vDetail != null)
                    vDetail.Enabled = !value;
                // Clearing progress sets Enabled to true whatever DisableWidget set before.
                Enabled = !value;
            }
        }

        public bool DisableWidget
        {
            get { return !Enabled; }
            set { Enabled = !value; }
        }

        protected void HandleApiResponse(int statusCode, string content, bool showMessage)
        {
            if (showMessage)
            {
                // The toast is reused, so a new message replaces the text of the previous one. A
                // 409 shows the device-locked title instead of the reply content.
                toast.SetText(statusCode == 409 ? Application.Context.Resources.GetText(Resource.String.title_device_locked) : content);
                toast.Show();
            }

            // A 409 reports an API network error; every other code, failures included, reports
            // ApiOk.
            if (statusCode == 409)
                App.SendBroadcastCoreStatus(Context, Storage.InstallationID, string.Empty, (int)DeviceConnectionStatus.ApiNetworkError);
            else
                App.SendBroadcastCoreStatus(Context, Storage.InstallationID, string.Empty, (int)DeviceConnectionStatus.ApiOk);
        }
    }
}

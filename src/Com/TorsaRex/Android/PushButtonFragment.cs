/*
 * Drives a push-button device. A tap sends a normal press; a long press sends a long press plus a
 * "held" start; lifting the finger afterwards sends the "held" end. The held field links the
 * long-click and touch handlers, so the release is reported only after a long press. Requests show
 * progress and report errors through HandleApiResponse. Nothing is written to Storage.
 */
namespace Com.TorsaRex.Android
{
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Views.InputMethods;
    using global::Android.Widget;
    using global::TorsaRex.Core.Lib;
    using global::TorsaRex.Core.Lib.Model;
    using global::TorsaRex.Commons;

    //--------------------------------------------------------------------------
    public class PushButtonFragment : DetailsFragment
    {
        /// <summary>
        /// True from a long press until the finger is lifted or the gesture is cancelled.
        /// </summary>
        bool held = false;
        View startBtn;

        //----------------------------------------------------------------------
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        //----------------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.ControlPushButton, Content);
            TextViewOperationMode.Visibility = ViewStates.Gone;

            startBtn = ContentView.FindViewById(Resource.Id.startBtn);

            startBtn.Click += delegate
                              {
                                  SendButtonRequest(ClickKind.Normal);
                              };
                
            startBtn.LongClick += delegate(object s, View.LongClickEventArgs e)
                              {
                                  SendButtonRequest(ClickKind.Long);
                                  // The flag keeps "held" true from being sent again while a hold
                                  // is already active.
                                  if (!held)
                                  {
                                      held = true;
                                      SendButtonHeld(true);
                                  }
                              };

            startBtn.Touch += startBtn_Touch;

            return view;
        }

        //----------------------------------------------------------------------
        protected override bool ShowProgress
        {
            set
            {
                base.ShowProgress = value;
                ProgressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;

                var view = ContentView.FindViewById(Resource.Id.startBtn);
                // During a held request the button stays enabled, so the release touch still
                // reaches startBtn_Touch. Clickable false blocks new taps.
                view.Enabled = !value || held;
                view.Clickable = !value;
            }
        }

        //----------------------------------------------------------------------
        private void startBtn_Touch(object sender, View.TouchEventArgs e)
        {
            // Left unhandled by default so the framework's normal click and long-click detection
            // still run.
            e.Handled = false;

            if (held)
            {
                // While held, every touch is consumed, which keeps the release from also producing
                // a normal click.
                e.Handled = true;

                // Cancel is treated like Up, so an interrupted hold still sends "held" false and
                // clears the flag.
                if (e.Event.Action == MotionEventActions.Up || e.Event.Action == MotionEventActions.Cancel)
                {
                    held = false;
                    startBtn.PerformHapticFeedback(FeedbackConstants.LongPress);
                    SendButtonHeld(false);
                }
            }
        }

        //----------------------------------------------------------------------
        private void SendButtonHeld(bool isHeld)
        {
            long instId = Storage.InstallationID;
            ShowProgress = true;

            var restClient = new Api(Api.Command.Devices);
            restClient.PutAsync(Device.ID.ToString(), 
                (response) =>
                {
                    ShowProgress = false;

                    bool error = false;
                    // Only non-2xx codes count as errors. A success needs no local state update.
                    if (response.Code / 100 != 2)
                        error = true;

                    HandleApiResponse(instId, response.Code, response.Content, error);
                }, 
                    "action", "push-button-held",
                    "state", isHeld);
        }

        //----------------------------------------------------------------------
        private void SendButtonRequest(ClickKind kind)
        {
            long instId = Storage.InstallationID;
            ShowProgress = true;

            var restClient = new Api(Api.Command.Devices);
            // The click kind is sent as its integer value under "state".
            restClient.PutAsync(Device.ID.ToString(), 
                (response) =>
                {
                    ShowProgress = false;

                    bool error = false;
                    if (response.Code / 100 != 2)
                        error = true;

                    HandleApiResponse(instId, response.Code, response.Content, error);
                }, 
                    "action", "push-button",
                    "state", (int)kind);
        }
    }
}

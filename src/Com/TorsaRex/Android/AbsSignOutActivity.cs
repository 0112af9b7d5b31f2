/*
 * Base for account screens: phones are locked to portrait, and a sign-out click handler is
 * provided.
 */
using Java.Interop;

namespace Com.TorsaRex.Android
{
    public abstract class AbsSignOutActivity : AbsGoogleAnalyticsActivity
    {
        protected abstract bool ShowProgress { set; }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            if (!Resources.GetBoolean (Resource.Bool.isTablet))
            {
                RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
            }
        }

        /// <summary>
        /// Export lets a layout click call this. It unregisters push and deletes the session, then
        /// clears the stored login and session id and finishes, whatever the response code.
        /// </summary>
        [Export]
        public void OnSignOut(global::Android.Views.View v)
        {
            ShowProgress = true;
            Utils.PushService.UnRegister();
            new global::TorsaRex.Core.Lib.Api(global::TorsaRex.Core.Lib.Api.Command.Session).DeleteAsync (null, response =>
            {
                ShowProgress = false;  
                global::TorsaRex.Commons.Storage.LastUserTriedLoggingIn = "";
                global::TorsaRex.Commons.Storage.SessionID = "";
                Finish();
            });
        }
    }
}

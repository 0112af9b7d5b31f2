/*
 * Launcher activity that signs the user in and sends them on to the right next screen. On start it
 * shows the intro once and retries any stored session; a fresh sign-in posts the credentials
 * instead. Either success stores the session id, registers push and loads the installations, which
 * decide between creating an installation, searching for its core, or opening the dashboard. Child
 * activities report back through OnActivityResult, and the ShowProgress and ShowDisconnected
 * setters switch which of the form, spinner and disconnected panels is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Xamarin;
using Android.Support.V7.App;

namespace Com.TorsaRex.Android
{
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class LoginActivity : AbsSignOutActivity
    {
        /// <summary>
        /// Request codes tell OnActivityResult which child activity returned; codes 2 and 3 are
        /// handled the same way.
        /// </summary>
        private const int REQUEST_CREATE_ACCOUNT = 1;
        private const int REQUEST_CREATE_INSTALLATION = 2;
        private const int REQUEST_CORE_SEARCHING = 3;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_login);
            SupportActionBar.SetTitle(Resource.String.login);
             
            // Underline sign up text
            FindViewById<TextView>(Resource.Id.textViewSignUp).PaintFlags |= PaintFlags.UnderlineText;

            // The intro is shown over the login once, on the first start.
            if (!Storage.IntroShowed)
                StartActivity(typeof(IntroActivity));

            TrySessionLogin();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// True shows the spinner and hides the sign-in form and footer; false shows the form and
        /// footer on a red header. Either way the disconnected panel is hidden.
        /// </summary>
        protected override bool ShowProgress
        {
            set
            {
                FindViewById(Resource.Id.progressBar).Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                FindViewById(Resource.Id.linearLayoutSignIn).Visibility = value ? ViewStates.Gone : ViewStates.Visible;
                FindViewById(Resource.Id.scrollViewFooter).Visibility = value ? ViewStates.Gone : ViewStates.Visible;
                FindViewById(Resource.Id.linearLayoutDisconnected).Visibility = ViewStates.Gone;
                if (!value)
                {
                    FindViewById(Resource.Id.layoutTop).SetBackgroundColor(Resources.GetColor(Resource.Color.red));
                }
                else {              
					FindViewById(Resource.Id.layoutTop).SetBackgroundResource(0);
                }
            }
        }

        /// <summary>
        /// Setter only. Whatever the value, it hides the spinner, form and footer and clears the
        /// header background, so passing false leaves all four panels hidden.
        /// </summary>
        bool ShowDisconnected
        {
            set
            {
                FindViewById(Resource.Id.linearLayoutDisconnected).Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                FindViewById(Resource.Id.progressBar).Visibility = ViewStates.Gone;
                FindViewById(Resource.Id.linearLayoutSignIn).Visibility = ViewStates.Gone;
                FindViewById(Resource.Id.scrollViewFooter).Visibility = ViewStates.Gone;
				FindViewById(Resource.Id.layoutTop).SetBackgroundResource(0);
			}
        }

        /// <summary>
        /// Export makes the method callable from the Java side by name, which is how view click
        /// handlers reach it.
        /// </summary>
        [Java.Interop.Export]
        public void OnButtonLogin(View v)
        {
            Login(FindViewById<TextView>(Resource.Id.editTextEmail).Text, FindViewById<TextView>(Resource.Id.editTextPassword).Text);
        }

        [Java.Interop.Export]
        public void OnCreateAccount(View v)
        {
            StartActivityForResult(new Intent(this, typeof(CreateAccountActivity)), REQUEST_CREATE_ACCOUNT);
        }

        [Java.Interop.Export]
        public void OnTryAgain(View v)
        {
            TrySessionLogin();
        }

        /// <summary>
        /// Does nothing when no session id is stored, leaving the form as it is. Status 200 keeps
        /// the session and continues to installations. Code -1 shows the disconnected panel, and
        /// any other code shows the sign-in form.
        /// </summary>
        void TrySessionLogin()
        {
            if (Storage.SessionID != string.Empty)
            {
                ShowProgress = true;
                new Api(Api.Command.Session).GetAsync(null, response =>
                {
                    if (response.Code == 200)
                    {
                        Storage.SessionID = Api.SessionID;
                        Android.Utils.PushService.Register();
                        ReloadInstallations();
                    }
                    else if (response.Code == -1)
					{
						ShowDisconnected = true;
					}
                    else
                    {
                        ShowProgress = false;
                    }
                });
            }
        }

        /// <summary>
        /// A finished account creation returns "login" and "password" extras, which sign in
        /// directly; a missing or empty extra skips the sign-in. After installation creation or
        /// core search, a cleared session means the user signed out, so the form is shown with the
        /// password blanked. Ok reloads the installations, and any other result closes this
        /// activity.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == REQUEST_CREATE_ACCOUNT)
            {
                if (resultCode == Result.Ok && data != null)
                {
                    string email = data.GetStringExtra("login");
                    string password = data.GetStringExtra("password");
                    if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
                    {
                        Login(email, password);
                    }
                }
            }
            else if (requestCode == REQUEST_CREATE_INSTALLATION || requestCode == REQUEST_CORE_SEARCHING)
            {
                if (string.IsNullOrEmpty(Storage.SessionID))
                {
                    ShowProgress = false;
                    FindViewById<TextView>(Resource.Id.editTextPassword).Text = string.Empty;
                }
                else if (resultCode == Result.Ok)
                {
                    ReloadInstallations();
                }
                else
                {
                    Finish();
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// Clears cached data before the request so nothing from a previous account survives.
        /// Success is status 201; the credentials go as trailing key/value pairs. The login is
        /// stored only on success, and on failure the server's response text is shown as a toast.
        /// </summary>
        void Login(string login, string password)
        {
            Storage.ClearCache();
            ShowProgress = true;
            new Api(Api.Command.Session).PostAsync(null, response =>
            {
                if (response.Code == 201)
                {
                    Storage.LastUserTriedLoggingIn = login;
                    Storage.SessionID = Api.SessionID;
                    Android.Utils.PushService.Register();
                    ReloadInstallations();
                }
                else
                {
                    ShowProgress = false;
                    Toast.MakeText(this, response.Content, ToastLength.Long).Show();
                }
            }, "login", login, "password", password);
        }

        /// <summary>
        /// Picks the next screen from the fetched installations. An empty list resets the stored id
        /// and name and opens installation creation, and any installation whose core was never
        /// initialized is selected and sent to core searching.
        /// </summary>
        void ReloadInstallations()
        {
            ShowProgress = true;
            new Api(Api.Command.Installations).GetAsync(null, (response => {
                if (response.Code == 200)
                {
                    Storage.PutInstallations(response.Content);
                    if (Storage.Installations.Length == 0)
                    {
                        Storage.InstallationID = 0;
                        Storage.InstallationName = string.Empty;
                        StartActivityForResult(new Intent(this, typeof(CreateInstallationActivity)), REQUEST_CREATE_INSTALLATION);
                    }
                    else
                    {
                        Installation installation = Storage.Installations.FirstOrDefault(i => i.CoreStatus == CoreStatus.NeverInitialized);
                        if (installation != null)
                        {
                            Storage.InstallationID = installation.ID;
                            Storage.InstallationName = installation.Name;
                            StartActivityForResult(new Intent(this, typeof(CoreSearchingActivity)), REQUEST_CORE_SEARCHING);
                        }
                        else
                        {
                            // Keeps the previously chosen installation if it is still listed,
                            // otherwise falls back to the first. Example: with ids 5 and 9, stored
                            // 9 stays 9, while stored 3 becomes 5.
                            installation = Storage.Installations.FirstOrDefault(i => i.ID == Storage.InstallationID) ?? Storage.Installations[0];
                            Storage.InstallationID = installation.ID;
                            Storage.InstallationName = installation.Name;
                            Insights.Identify(global::TorsaRex.Core.Lib.Utils.ToInvariantString(Storage.InstallationID),
                                new Dictionary<string, string> {{"email", Storage.LastUserTriedLoggingIn}, {"description", Storage.InstallationName}});

                            // Finishing before starting the dashboard removes the login screen
                            // from the back stack.
                            Finish();
                            StartActivity(new Intent(this, typeof(DashboardActivity)));
                        }
                    }
                }
                else
                {
                    ShowProgress = false;
                    Toast.MakeText(this, response.Content, ToastLength.Long).Show();
                }
            }));
        }

        /// <summary>
        /// Re-authenticates as the last user who logged in, using the password typed into the
        /// dialog. Status 201 sets the admin flag and unhides the admin message, then calls handler
        /// with a null sender and null arguments. Any other status shows the response text.
        /// </summary>
        public static void ShowAdminDialog(Context context, EventHandler<EventArgs> handler)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.dialog_admin, null);
            EditText input = view.FindViewById<EditText>(Resource.Id.editTextPassword);
            global::Android.Support.V7.App.AlertDialog dialog = new global::Android.Support.V7.App.AlertDialog.Builder(context)
                .SetTitle(Resource.String.title_admin)
                .SetView(view)
                .SetPositiveButton(global::Android.Resource.String.Ok, (sender, e) =>
                {
                    new Api(Api.Command.Session).PostAsync(null, (response) =>
                    {
                        if (response.Code == 201)
                        {
                            Storage.IsAdmin = true;
                            Storage.IsAdminMsgHidden = false;
                            handler?.Invoke(null, null);
                            Toast.MakeText(context, Resource.String.welcome_admin, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(context, response.Content, ToastLength.Short).Show();
                        }
                    }, "login", Storage.LastUserTriedLoggingIn, "password", input.Text);
                })
                .SetNegativeButton(global::Android.Resource.String.Cancel, (EventHandler<DialogClickEventArgs>) null)
                .Create();
            // Opens the soft keyboard together with the dialog so the password can be typed at
            // once.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();
        }
    }
}

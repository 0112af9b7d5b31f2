/*
 * Collects a name, an email and two password entries and checks them locally. It then posts a new
 * user to the server. On success it returns the login and password to the caller in the result
 * intent. On failure it stays open and shows a toast.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace Com.TorsaRex.Android
{
	[Activity(Label = "@string/create_account_header")]
	public class CreateAccountActivity : AbsSignOutActivity
    {
		/// <summary>
		/// These keys serve twice: as result-intent extras read by the caller, and as the field
		/// names sent in the post.
		/// </summary>
		public const string KeyLogin = "login";

		public const string KeyPassword = "password";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.create_account);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override bool ShowProgress
        {
            set {
                // Progress turns invisible and so keeps its space, while the buttons are removed
                // from the layout entirely.
                FindViewById(Resource.Id.panel_progress).Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
                FindViewById(Resource.Id.panel_buttons).Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        [Export]
        public void OnButtonCreateAccount(View v)
        {
            string name = FindViewById<TextView>(Resource.Id.create_account_name).Text;
            string login = FindViewById<TextView>(Resource.Id.create_account_email).Text;
            string password = FindViewById<TextView>(Resource.Id.create_account_password).Text;
            string password2 = FindViewById<TextView>(Resource.Id.create_account_password2).Text;

            // All four fields must be non-empty. Text that is only whitespace still passes.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(password2))
            {
                Toast.MakeText(this, Resources.GetString(Resource.String.create_account_error_fillall), ToastLength.Long).Show();
                return;
            }
            // Ordinal comparison: passwords that differ only in letter case are rejected.
            if (password != password2)
            {
                Toast.MakeText(this, Resources.GetString (Resource.String.create_account_error_passwordnomatch), ToastLength.Long).Show ();
                return;
            }

            ShowProgress = true;
            new global::TorsaRex.Core.Lib.Api (global::TorsaRex.Core.Lib.Api.Command.User).PostAsync (null, response => 
                {
                   // Progress is hidden before any outcome is handled, so the buttons come back
                   // for a retry after an error.
                   ShowProgress = false;
                    if (response.Code / 100 == 2)
                    {
                        Intent intent = new Intent ();
                        intent.PutExtra (KeyLogin, login);
                        intent.PutExtra (KeyPassword, password);
                        SetResult (Result.Ok, intent);
                        Finish ();
                    }
                    else
                    {
                        // A 409 gets the localized user-exists message. Every other failure shows
                        // the server's response text.
                        if (response.Code == 409)
                        {
                            Toast.MakeText (this, Resources.GetText (Resource.String.create_account_error_userexists), ToastLength.Long).Show ();
                        }
                        else
                        {
                            Toast.MakeText (this, response.Content, ToastLength.Long).Show ();
                        }
                    }
                }, "name", name, KeyLogin, login, KeyPassword, password);
        }

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case global::Android.Resource.Id.Home:
					OnBackPressed();
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}
    }
}

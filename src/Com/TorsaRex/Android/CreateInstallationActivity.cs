/*
 * Registers a new installation from a name and an access token typed by the user. The token field
 * carries an AccessTokenWatcher built from the first character of a separator string. The watcher
 * is attached in OnCreate and detached in OnDestroy. On Next, the name and token are checked, the
 * token is uppercased, and both are posted. Only a 201 closes the screen with Ok.
 */
using System;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;
using Java.Interop;

namespace Com.TorsaRex.Android
{
	[Activity(Label = "@string/create_installation_header")]
    public class CreateInstallationActivity : AbsSignOutActivity
	{
		EditText tokenEdit;
		Utils.AccessTokenWatcher tokenWatcher;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.create_installation);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			string sep = GetString (Resource.String.create_installation_separator);
			tokenWatcher = new Utils.AccessTokenWatcher (sep[0], 4, 16);
			tokenEdit = FindViewById<EditText> (Resource.Id.create_inst_token_edit);
			tokenEdit.AddTextChangedListener (tokenWatcher);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy ();
			// The listener is detached before the references are dropped, so the field no longer
			// holds the watcher.
			tokenEdit.RemoveTextChangedListener (tokenWatcher);
			tokenEdit = null;
			tokenWatcher = null;
		}

        protected override bool ShowProgress
        {
            set {
                FindViewById(Resource.Id.create_inst_progress_panel).Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
                FindViewById(Resource.Id.panel_buttons).Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        [Export]
        public void OnButtonNext(View v)
        {
            string name = FindViewById<EditText>(Resource.Id.create_account_name).Text;
            if (string.IsNullOrEmpty (name))
            {
                Toast.MakeText (this, Resource.String.set_installation_name, ToastLength.Long).Show ();
                return;
            }

            string token = FindViewById<EditText> (Resource.Id.create_inst_token_edit).Text;
			// Invariant culture keeps the result independent of device locale. The length is
			// checked on the whole text: 15 characters are rejected, 16 accepted.
			token = token.ToUpperInvariant ();
            if (token.Length < 16)
            {
                // The number 16 fills a format placeholder in the message.
                Toast.MakeText (this, Resources.GetString (Resource.String.set_installation_token, 16), ToastLength.Long).Show ();
                return;
            }

            ShowProgress = true;
            new global::TorsaRex.Core.Lib.Api (global::TorsaRex.Core.Lib.Api.Command.Installations).PostAsync (null, response =>
                {
                    ShowProgress = false;

                    // Only 201 counts as success here. A 200 would fall through to the toast with
                    // the response content.
                    if (response.Code == 201)
                    {
                        SetResult (Result.Ok);
                        Finish ();
                    }
                    else
                    {
                        if (response.Code == 409)
                        {
                            Toast.MakeText (this, Resource.String.set_installation_already_exists, ToastLength.Long).Show ();
                        }
                        else
                        {
                            Toast.MakeText (this, response.Content, ToastLength.Long).Show ();
                        }
                    }
                }, "name", name, "token", token);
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

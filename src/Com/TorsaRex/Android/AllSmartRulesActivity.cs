using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Displays all Smart Rules of the current installation.
    /// </summary>
    [Activity(Label = "@string/dashboard_allSmartRules")]
    public class AllSmartRulesActivity : AbsGoogleAnalyticsActivity
    {
        /// <summary>
        /// The request code used when starting <see cref="SmartRuleActivity"/>.
        /// </summary>
        private const int RequestSmartRuleActivity = 1;

        /// <summary>
        /// The <see cref="IListAdapter"/>.
        /// </summary>
        private SmartRulesAdapter adapter;

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // On tablets the status bar is hidden by using full-screen window flags.
            if (App.IsTablet(this)) {
                // Hide statusbar
                var window = this.Window;
                window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            }

            SetContentView(Resource.Layout.list);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Subtitle = global::TorsaRex.Commons.Storage.InstallationName;

            // The adapter holds the rule list it was given; OnActivityResult hands it a fresh list
            // once a rule has been saved.
            adapter = new SmartRulesAdapter(this, AppExtensions.GetApp(this).IFTTT.GetRules());
            FindViewById<ListView>(global::Android.Resource.Id.List).Adapter = adapter;
        }

        /// <summary>
        /// Is called when a previously created child activity has exited.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only a result of Ok from the rule screen refreshes the list, because a cancelled
            // edit leaves the rules as they were.
            if (requestCode == RequestSmartRuleActivity) {
                if (resultCode == Result.Ok) {
                    adapter.UpdateList(AppExtensions.GetApp(this).IFTTT.GetRules());
                }
            } else {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// Is called when a menu item has been selected.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId) {
            case global::Android.Resource.Id.Home:
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// A protoype of the <see cref="IListAdapter"/>, that displays a list of all Smart Rules.
        /// </summary>
        private class SmartRulesAdapter: BaseAdapter<Trigger>
        {
            /// <summary>
            /// Resource ID of the first icon drawable; the icons follow in the order of the icon enumeration.
            /// </summary>
            private const int FirstIconDrawable = Resource.Drawable.icon_small_smartrule00;

            /// <summary>
            /// The <see cref="Activity"/>.
            /// </summary>
            private Activity activity;

            /// <summary>
            /// The list of <see cref="Trigger"/>s to be displayed.
            /// </summary>
            private List<Trigger> list;

            /// <summary>
            /// Initializes a new instance of the <see cref="Com.TorsaRex.Android.AllSmartRulesActivity.SmartRulesAdapter"/> class.
            /// </summary>
            public SmartRulesAdapter(Activity activity, List<Trigger> rules)
            {
                this.activity = activity;
                this.list = rules;
            }

            /// <summary>
            /// Notify that the underlying list is updated.
            /// </summary>
            public void UpdateList(List<Trigger> rules)
            {
                // Invalidating before the list is swapped makes the ListView drop its old views
                // and rows before it reads the new list.
                NotifyDataSetInvalidated();
                list = rules;
                NotifyDataSetChanged();
            }

            /// <summary>
            /// Gets a <see cref="View"/> that displays the item at the given position in the list.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                if (convertView == null) {
                    convertView = LayoutInflater.From(activity).Inflate(Resource.Layout.listitem_onoff, parent, false);
                }

                Trigger model = this[position];

                var onOffTextView = convertView.FindViewById<Views.OnOffTextView>(Resource.Id.name);
                Drawable[] d = onOffTextView.GetCompoundDrawables();

                // Icon drawables are picked by offset: the Icon value is added to the first icon
                // resource ID, so the icon resources must keep the same order as the enumeration.
                // With the first ID at 2130837835, icon value 3 gives 2130837838.
                d[0] = activity.Resources.GetDrawable(FirstIconDrawable + (int)model.Icon);
                // Only the left drawable is replaced; the top, right and bottom drawables of the
                // recycled view are passed back as they were.
                onOffTextView.SetCompoundDrawablesWithIntrinsicBounds(d[0], d[1], d[2], d[3]);

                onOffTextView.Text = model.Name;
                onOffTextView.IsOff = !model.Enabled;

                // The rule travels with the view in the wrapped Tag, so the shared click handler
                // can find it again without a position.
                convertView.Tag = new Utils.JavaObjectWrapper<Trigger>(model);

                // Remove old event handler
                convertView.Click -= OpenSmartRule;
                // Recycled rows already carry the handler from their earlier use, so it is removed
                // first; otherwise one click would open the rule more than once.
                convertView.Click += OpenSmartRule;

                return convertView;
            }

            /// <summary>
            /// Gets the item at the given position in the list.
            /// </summary>
            public override Trigger this[int position]
            {
                get { return list[position]; }
            }

            /// <summary>
            /// Gets the number of items in the list.
            /// </summary>
            public override int Count {
                get { return list.Count; }
            }

            /// <summary>
            /// Gets the stable ID of the item at the given position in the list.
            /// </summary>
            public override long GetItemId(int position)
            {
                // The rule ID serves as the row ID.
                return this[position].ID;
            }

            /// <summary>
            /// Opens the <see cref="SmartRuleActivity"/>.
            /// </summary>
            private void OpenSmartRule(object sender, System.EventArgs e)
            {
                // Only admins may edit a rule; everyone else gets the admin login dialog, and no
                // follow-up action is passed to it.
                if (!global::TorsaRex.Commons.Storage.IsAdmin) {
                    LoginActivity.ShowAdminDialog(activity, null);
                    return;
                }

                // The Tag set in GetView holds the rule; the variable name does not reflect its
                // type.
                var light = ((sender as View).Tag as Utils.JavaObjectWrapper<Trigger>).Value;
                activity.StartActivityForResult(
                    new Intent(activity, typeof(SmartRuleActivity))
                        .PutExtra(SmartRuleActivity.ExtraID, light.ID),
                    RequestSmartRuleActivity);
            }

        }
    }
}

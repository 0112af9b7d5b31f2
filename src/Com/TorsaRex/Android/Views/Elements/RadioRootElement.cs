/*
 * Shows a row with a caption and the current choice. When enabled, tapping it opens a
 * single-choice dialog over the values, and OK stores the new index, refreshes the row and raises
 * SelectedChanged. Every property setter rewrites the row through ValuesToControls. When disabled,
 * the row is dimmed and shows DisabledDetailText, if set, instead of the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Com.TorsaRex.Android.Views.Elements
{
	public class RadioRootElement : LinearLayout
	{
		TextView captionTextView;
		TextView valueTextView;
		LinearLayout mainLayout;
		LinearLayout transparencyLayout;

		string caption;
		List<string> values;
		/// <summary>
		/// Index into values, or -1 for no selection; any other out-of-range value throws when the
		/// row is refreshed.
		/// </summary>
		int selectedValueIndex;
		bool enabled;
		string disabledDetailText;

		public string Caption {
			get { 
				return caption;
			}
			set {
				caption = value;
				ValuesToControls ();
			}
		}

		public int SelectedValueIndex {
			get { 
				return selectedValueIndex;
			}
			set {
				selectedValueIndex = value;
				ValuesToControls ();
			}
		}

		public bool Enabled {
			get { 
				return enabled;
			}
			set {
				enabled = value;
				ValuesToControls ();
			}
		}

		public string DisabledDetailText {
			get { 
				return disabledDetailText;
			}
			set {
				disabledDetailText = value;
				ValuesToControls ();
			} 
		}

		public event EventHandler<RadioDialogHelperEventArgs> SelectedChanged;


        /// <summary>
        /// Skips Init, leaving the child views unset until Init is called.
        /// </summary>
        protected RadioRootElement(Context context) : base(context)
        {
        }

        /// <summary>
        /// Init runs first so the views exist; the single ValuesToControls at the end then renders
        /// every field.
        /// </summary>
        public RadioRootElement (Context context, string caption, List<string> values, int selectedValueIndex = 0, bool enabled = false) : base (context, null, global::Com.TorsaRex.Android.Resource.Style.TorsaRex)
		{
			Init (context, caption, enabled);
			this.values = values;
			this.selectedValueIndex = selectedValueIndex;
			ValuesToControls ();
		}

		protected void Init(Context context, string caption, bool enabled)
		{
			LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);        
			inflater.Inflate(Resource.Layout.root_radio_element, this);

			mainLayout = FindViewById<LinearLayout>(Resource.Id.rootRadioElementLayout);
			transparencyLayout = FindViewById<LinearLayout>(Resource.Id.radioTransparencyLayout);
			captionTextView = FindViewById<TextView>(Resource.Id.rootElementCaption);
			valueTextView = FindViewById<TextView>(Resource.Id.currentValue);

			this.enabled = enabled;
			this.caption = caption;

			// Clicks are taken from the inner layout, not from this view.
			mainLayout.Click += mainLayout_Click;
		}
			
		void mainLayout_Click (object sender, EventArgs e)
		{
			if (!enabled)
				return;
			
			// Holds the tentative choice; only the OK handler copies it back, so Cancel or
			// dismissal leaves the selection unchanged, and an index of -1 opens with nothing
			// checked.
			int checkedItem = selectedValueIndex;

			new AlertDialog.Builder (Context)
				.SetTitle (caption)
				.SetSingleChoiceItems (values.ToArray (), selectedValueIndex, delegate(object sender3, DialogClickEventArgs args3) {
					checkedItem = args3.Which;
				})
				.SetPositiveButton ("Ok", delegate (object sender2, DialogClickEventArgs args2) {
					selectedValueIndex = checkedItem;
					ValuesToControls();
					FireSelectedChanged();
				})
				.SetNegativeButton ("Cancel", (IDialogInterfaceOnClickListener)null)
				.Create ()
				.Show ();
		}

		void ShowRenameDialog ()
		{	
			View textEntryView = LayoutInflater.From (Context).Inflate (Resource.Layout.alert_text_entry, null);
			var textBox = textEntryView.FindViewById<EditText>(global::Android.Resource.Id.Text1);
			textBox.Text = caption;

			new AlertDialog.Builder (Context)
				.SetTitle(Resource.String.title_rename_section) 
				.SetView (textEntryView)
				.SetPositiveButton (global::Android.Resource.String.Ok, 
					delegate (object sender2, DialogClickEventArgs args2) {
						// The new name is reported through SelectedChanged, whose Name carries the
						// caption.
						caption = textBox.Text;
						ValuesToControls();
						FireSelectedChanged();
					})
				.SetNegativeButton (global::Android.Resource.String.Cancel, (IDialogInterfaceOnClickListener)null)
				.Show();
		}

		/// <summary>
		/// Keeps the same text selected: with values A, B, C at index 2, new items C, D give index
		/// 0; text missing from the new list gives -1, and a null old list gives 0. SelectedChanged
		/// is not raised.
		/// </summary>
		public void ReplaceValues(List<string> newItems)
		{
			var index = selectedValueIndex < 0 ? -1 : 0;
			if (selectedValueIndex >= 0 && values != null)
				index = newItems.IndexOf (values [selectedValueIndex]);
			
			values = newItems;
			SelectedValueIndex = index;
		}

		void ValuesToControls()
		{
			if (captionTextView != null)
				captionTextView.Text = caption;

			if (valueTextView != null)
			{
				// Equivalent to enabled or no disabled text being set.
				if (enabled || (!enabled && disabledDetailText == null)) {
					if (selectedValueIndex != -1)
						valueTextView.Text = values [selectedValueIndex];
					else
						valueTextView.Text = string.Empty;
				} else {
					valueTextView.Text = disabledDetailText;
				}
			}

			// Alpha 0.3 dims the inner layout to mark the row as disabled.
			if (enabled)
				transparencyLayout.Alpha = 1f;
			else
				transparencyLayout.Alpha = 0.3f;
		}
			
		void FireSelectedChanged ()
		{
			// The local copy guards against a handler being removed between the check and the
			// call.
			var handler = SelectedChanged;

			if (handler != null)
				handler (this, new RadioDialogHelperEventArgs () {Selected = SelectedValueIndex, Name = caption});
		}

		public class RadioDialogHelperEventArgs : EventArgs
		{
			public int Selected { get; set; }
			public string Name { get; set;  }
		}
	}
}

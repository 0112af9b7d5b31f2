/*
 * Groups child views under a tappable header. Tapping the header opens a rename dialog, and OK
 * updates the header and Caption, then raises NameChanged with the new name. Add records each view
 * in a list exposed by Views and places it in the inner layout.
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
	public class Section : LinearLayout
	{
		TextView sectionHeaderTextView;
		LinearLayout elementsLayout;

		/// <summary>
		/// Starts null: the constructor's text goes only to the header view, so Caption stays null
		/// until a rename or a set.
		/// </summary>
		string caption;

		private List<View> views = new List<View>();

		public event EventHandler<TextViewHelperEventArgs> NameChanged;

		public IEnumerable<View> Views {
			// A live view over the list, so later additions show up.
			get { return this.views.AsEnumerable (); }
		}

		public string Caption
		{ 
			get { return caption; }
			set { caption = value; }
		}

		public Section(Context context, string headerText) : base(context)
		{
			LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);    
			inflater.Inflate (Resource.Layout.section, this);

			sectionHeaderTextView = FindViewById<TextView> (Resource.Id.sectionHeader);
			elementsLayout = FindViewById<LinearLayout> (Resource.Id.elementLayout);

			sectionHeaderTextView.Text = headerText;
			sectionHeaderTextView.Click += sectionHeaderTextView_Click;
		}

		void sectionHeaderTextView_Click (object sender, EventArgs e)
		{
			ShowRenameDialog ();
		}

		void ShowRenameDialog ()
		{	
			View textEntryView = LayoutInflater.From (Context).Inflate (Resource.Layout.alert_text_entry, null);
			var textBox = textEntryView.FindViewById<EditText>(global::Android.Resource.Id.Text1);
			// Prefilled from the header text, which holds a value even while caption is null.
			textBox.Text = sectionHeaderTextView.Text;

			new AlertDialog.Builder (Context)
				.SetTitle(Resource.String.title_rename_section) 
				.SetView (textEntryView)
				.SetPositiveButton (global::Android.Resource.String.Ok, 
					delegate (object sender2, DialogClickEventArgs args2) {
						caption = textBox.Text;
						sectionHeaderTextView.Text = textBox.Text;
						FireNameChanged();
					})
				.SetNegativeButton (global::Android.Resource.String.Cancel, (IDialogInterfaceOnClickListener)null)
				.Show();
		}

		public void Add(View view)
		{
			views.Add (view);
			elementsLayout.AddView (view);
			
			// AddView gives the view LinearLayout parameters, which carry margins, so the cast
			// finds them; the bottom margin of 1 pixel separates rows.
			var layout = view.LayoutParameters as ViewGroup.MarginLayoutParams;
			layout.BottomMargin = 1;
		}

		public void AddAll(IEnumerable<View> views)
		{
			foreach (var view in views)
				this.Add (view);
		}

		void FireNameChanged ()
		{
			var handler = NameChanged;
			
			if (handler != null)
				handler (this, new TextViewHelperEventArgs () {Name = caption});
		}

		public class TextViewHelperEventArgs : EventArgs
		{
			public string Name { get; set;  }
		}
	}
}

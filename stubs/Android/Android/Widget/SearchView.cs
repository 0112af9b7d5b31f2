// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.SearchView (as the
// AppCompat one is built): a search button (id search_button) that expands it, and the query text
// field (id search_src_text), shown while it is not iconified. Typing in the field or SetQuery
// changes the query and raises QueryTextChange.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class SearchView : LinearLayout
    {
        readonly ImageView searchButton;
        readonly EditText queryText;
        string query = string.Empty;
        bool iconified = true;

        public SearchView(Context context) : this(context, null) { }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            searchButton = new ImageView(context) { Id = Resources.GetIdentifier("search_button", "id", null) };
            searchButton.Click += (s, e) => Iconified = false;
            queryText = new EditText(context) { Id = Resources.GetIdentifier("search_src_text", "id", null), Visibility = ViewStates.Gone };
            queryText.TextChanged += (s, e) => OnQueryTextChanged(queryText.Text);
            AddView(searchButton);
            AddView(queryText);
        }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public virtual bool Iconified
        {
            get { return iconified; }
            set
            {
                iconified = value;
                searchButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                queryText.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public virtual string Query { get { return query; } }

        public virtual void SetImeOptions(ImeAction imeOptions) { }

        public virtual void SetQuery(string query, bool submit)
        {
            queryText.Text = query;
        }

        void OnQueryTextChanged(string text)
        {
            if (text == query)
                return;
            query = text;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, text));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; private set; }
        }
    }
}

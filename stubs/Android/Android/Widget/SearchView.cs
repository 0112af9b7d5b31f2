// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.SearchView. It keeps its
// query; SetQuery raises QueryTextChange when the query changes.
using System;
using Android.Content;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class SearchView : LinearLayout
    {
        string query = string.Empty;

        public SearchView(Context context) : base(context) { }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public virtual bool Iconified { get; set; } = true;

        public virtual string Query { get { return query; } }

        public virtual void SetImeOptions(ImeAction imeOptions) { }

        public virtual void SetQuery(string query, bool submit)
        {
            query = query ?? string.Empty;
            if (query != this.query)
            {
                this.query = query;
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, query));
            }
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

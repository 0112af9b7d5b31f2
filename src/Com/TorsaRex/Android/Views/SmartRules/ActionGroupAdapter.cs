/*
 * Shows the child actions of one ActionGroup in an Android list. Count, the indexer and the row
 * views all read the group's ChildActions list directly, so the adapter keeps no copy of its own.
 * An edit made through RemoveActionFromGroup shows on the next redraw.
 */
using Android.Views;
using Android.Widget;
using Java.Lang;
using TorsaRex.Core.Lib.IFTTT.Actions;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class ActionGroupAdapter : BaseAdapter<BaseAction>
    {
        ActionGroup actionGroup;

        public ActionGroupAdapter(ActionGroup actionGroup)
        {
            this.actionGroup = actionGroup;
        }

        /// <summary>
        /// Removes the action from the group's own list, then NotifyDataSetChanged makes the list
        /// redraw; position must be a valid index into ChildActions.
        /// </summary>
        public void RemoveActionFromGroup(int position)
        {
            actionGroup.ChildActions.RemoveAt(position);
            NotifyDataSetChanged();
        }

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            get
            {
                return actionGroup.ChildActions.Count;
            }
        }

        /// <summary>
        /// Ids are list positions, so after a removal every row below it moves to a new id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(this[position], convertView, parent);
        }

        /// <summary>
        /// Draws one action row; ActionListView draws its rows with it too.
        /// </summary>
        public static View GetView(BaseAction item, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                // A new row is inflated only when no recycled view is passed in; a recycled row is
                // reused, and the icon and both texts below are overwritten.
                convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LayoutSmartRuleGroupEditorItem, parent, false);
            }

            var tvImg = convertView.FindViewById<ImageView>(global::Android.Resource.Id.Icon);
            // Resource 0 clears any icon left over from a recycled row.
            tvImg.SetImageResource(0);

            var app = parent.GetApp();
            var tvMain = convertView.FindViewById<TextView>(global::Android.Resource.Id.Text1);
            // The same item is asked for two strings, picked by the format keys main and info.
            tvMain.Text = item.ToString(app, app, "main");
            var tvInfo = convertView.FindViewById<TextView>(global::Android.Resource.Id.Text2);
            tvInfo.Text = item.ToString(app, app, "info");

            return convertView;
        }

        #endregion

        #region implemented abstract members of BaseAdapter

        public override BaseAction this[int position]
        {
            get
            {
                return actionGroup.ChildActions[position];
            }
        }

        #endregion
    }
}

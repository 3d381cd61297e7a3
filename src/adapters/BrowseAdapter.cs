/*
 * Shows a list of strings in list_browse rows, caching each row's TextView lookup in the row's Tag
 * so reused rows skip FindViewById.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace docxresumecreator.Adapters
{
    public class BrowseAdapter : ArrayAdapter<string>
    {
        private Context mContext;
        private List<string> mList;

        public BrowseAdapter(Context context, List<string> models) : base(context, Resource.Layout.list_browse,
            models)
        {
            mContext = context;
            mList = models;
        }

        public override View GetView
            (int position, View convertView, ViewGroup parent)
        {
            View v;

            // A fresh row is inflated without a parent and its holder stored in Tag. A recycled
            // convertView already carries that holder, so only its text is reset below.
            if (null == convertView)
            {
                var inflater = LayoutInflater.From(mContext);
                v = inflater.Inflate(Resource.Layout.list_browse, null);
                ViewHolder view = new ViewHolder();
                view.mTextView = v.FindViewById<TextView>(Resource.Id.item_text);
                v.Tag = view;
            }
            else
            {
                v = convertView;
            }

            ViewHolder item = (ViewHolder)v.Tag;
            item.mTextView.Text = mList[position];
            return v;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag can only hold a Java object.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextView { get; set; }
        }
    }
}

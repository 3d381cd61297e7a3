// Stand-in for Mono.Android's list widgets (Android.Widget AdapterView, ListView, BaseAdapter, ArrayAdapter) and
// Toast: a list binds every row through its adapter when the adapter is set and on NotifyDataSetChanged.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IListAdapter
    {
        int Count { get; }

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : IListAdapter
    {
        internal event Action DataSetChanged;

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke();
        }
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        private readonly int mResource;
        private readonly IList<T> mObjects;

        public ArrayAdapter(Context context, int resource, IList<T> objects)
        {
            Context = context;
            mResource = resource;
            mObjects = objects;
        }

        public Context Context { get; }

        public override int Count => mObjects.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// The row layout, a TextView, showing the item's ToString().
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = (TextView)(convertView ?? LayoutInflater.From(Context).Inflate(mResource, parent, false));
            view.Text = mObjects[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>
        /// A tap on row position: raises ItemClick; false when nothing listens.
        /// </summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            sb.Append(" rows=").Append(ChildCount);
            base.DescribeState(sb);
        }

        protected override void DescribeChildren(StringBuilder sb, int indent)
        {
            DescribeRows(sb, indent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        private IListAdapter mAdapter;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Setting it binds every row through the adapter; so does the adapter's NotifyDataSetChanged.
        /// </summary>
        public IListAdapter Adapter
        {
            get => mAdapter;
            set
            {
                if (mAdapter is BaseAdapter old)
                {
                    old.DataSetChanged -= BindRows;
                }
                mAdapter = value;
                if (value is BaseAdapter adapter)
                {
                    adapter.DataSetChanged += BindRows;
                }
                BindRows();
            }
        }

        private void BindRows()
        {
            RemoveAllViews();
            for (int i = 0; mAdapter != null && i < mAdapter.Count; i++)
            {
                // Each row is built here with a null convertView and kept as a child, unlike
                // Android's ListView, which creates only the rows on screen during layout and
                // passes recycled rows back as convertView.
                AddView(mAdapter.GetView(i, null, this));
            }
        }

        /// <summary>
        /// A tap on row position, as the device's "item N" does.
        /// </summary>
        public bool PerformItemClick(int position)
        {
            return PerformItemClick(GetChildAt(position), position, mAdapter.GetItemId(position));
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        /// <summary>
        /// Texts of the toasts shown, in order; the device prints and clears them.
        /// </summary>
        public static readonly List<string> Shown = new List<string>();

        private Toast(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            // The duration is ignored here, while on Android it sets how long the toast stays on
            // screen.
            return new Toast(context.Resources.GetString(resId));
        }

        public void Show()
        {
            lock (Shown)
            {
                // Show only records the text, under a lock, where Android puts the toast on
                // screen.
                Shown.Add(Text);
            }
        }
    }
}

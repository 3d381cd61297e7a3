// Stand-in for AndroidX.RecyclerView.Widget: RecyclerView binds every row through the app's adapter (a new holder
// for each position) when the adapter is set and on NotifyDataSetChanged, and keeps the rows as its children.
using System.Text;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private Adapter mAdapter;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            // Rows are laid out as the device screen lists them, whatever the layout manager.
        }

        public void AddItemDecoration(ItemDecoration decor)
        {
            // Drawing only: dividers are not shown on the device screen.
        }

        public void SetAdapter(Adapter adapter)
        {
            if (mAdapter != null)
            {
                mAdapter.mRecyclerView = null;
            }
            mAdapter = adapter;
            if (adapter != null)
            {
                adapter.mRecyclerView = this;
            }
            BindRows();
        }

        private void BindRows()
        {
            RemoveAllViews();
            for (int i = 0; mAdapter != null && i < mAdapter.ItemCount; i++)
            {
                var holder = mAdapter.OnCreateViewHolder(this, 0);
                mAdapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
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

        public abstract class Adapter
        {
            internal RecyclerView mRecyclerView;

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged()
            {
                mRecyclerView?.BindRows();
            }
        }

        public abstract class ViewHolder
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }

            public bool IsRecyclable { get; set; } = true;
        }

        public abstract class LayoutManager
        {
        }

        public abstract class ItemDecoration
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context)
        {
        }

        public int Orientation { get; set; } = Vertical;

        public void ScrollToPosition(int position)
        {
            // Every row is on the device screen; there is nothing to scroll.
        }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public DividerItemDecoration(Context context, int orientation)
        {
        }
    }
}

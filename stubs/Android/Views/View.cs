// Stand-in for Mono.Android's Android.Views.View and ViewGroup: views keep their state, raise their events and
// describe themselves for the device screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View
    {
        public const int NoId = -1;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public event EventHandler Click;

        public Context Context { get; }

        public Resources Resources => Context.Resources;

        public int Id { get; set; } = NoId;

        /// <summary>
        /// The resource name of the id (e.g. "profile_btn"), set when the view is inflated; the device names views by it.
        /// </summary>
        public string IdName { get; set; }

        public ViewStates Visibility { get; set; } = ViewStates.Visible;

        public bool Enabled { get; set; } = true;

        public object Tag { get; set; }

        public ColorStateList BackgroundTintList { get; set; }

        public virtual bool PerformClick()
        {
            if (Click == null)
            {
                return false;
            }
            Click(this, EventArgs.Empty);
            return true;
        }

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
            // Drawing only: the device screen shows no colours.
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            // Drawing only: the device screen has no layout.
        }

        public View FindViewById(int id)
        {
            return id == NoId ? null : SelfAndDescendants().FirstOrDefault(v => v.Id == id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>
        /// Every view in the tree with that id name, in tree order (rows of lists included).
        /// </summary>
        public List<View> FindViewsByIdName(string idName)
        {
            return SelfAndDescendants().Where(v => v.IdName == idName).ToList();
        }

        public IEnumerable<View> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in Children)
            {
                foreach (var view in child.SelfAndDescendants())
                {
                    yield return view;
                }
            }
        }

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        /// <summary>
        /// One line per view (type, id name, state), children indented; views with neither id nor state are left out
        /// and their children shown in their place.
        /// </summary>
        public virtual void Describe(StringBuilder sb, int indent)
        {
            var state = new StringBuilder();
            DescribeState(state);
            if (IdName == null && state.Length == 0)
            {
                DescribeChildren(sb, indent);
                return;
            }
            sb.Append(' ', indent * 2).Append(GetType().Name);
            if (IdName != null)
            {
                sb.Append(" #").Append(IdName);
            }
            sb.Append(state).AppendLine();
            if (Visibility == ViewStates.Visible)
            {
                DescribeChildren(sb, indent + 1);
            }
        }

        protected virtual void DescribeState(StringBuilder sb)
        {
            if (Visibility != ViewStates.Visible)
            {
                sb.Append(' ').Append(Visibility.ToString().ToLowerInvariant());
            }
            if (!Enabled)
            {
                sb.Append(" disabled");
            }
        }

        protected virtual void DescribeChildren(StringBuilder sb, int indent)
        {
        }
    }

    public abstract class ViewGroup : View
    {
        private readonly List<View> mChildren = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => mChildren.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < mChildren.Count ? mChildren[index] : null;
        }

        public void AddView(View child)
        {
            mChildren.Add(child);
        }

        public void RemoveAllViews()
        {
            mChildren.Clear();
        }

        internal override IEnumerable<View> Children => mChildren;

        protected override void DescribeChildren(StringBuilder sb, int indent)
        {
            foreach (var child in mChildren)
            {
                child.Describe(sb, indent);
            }
        }

        /// <summary>
        /// Rows of a list: each child under a "[N]" line.
        /// </summary>
        protected void DescribeRows(StringBuilder sb, int indent)
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                sb.Append(' ', indent * 2).Append('[').Append(i).Append(']').AppendLine();
                mChildren[i].Describe(sb, indent + 1);
            }
        }
    }
}

// Stand-in for AndroidX views: AppCompat's Toolbar, DrawerLayout (open and close state, its listeners) and
// Core's GravityCompat.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        private int mNavigationIcon;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }

        public void SetNavigationIcon(int resId)
        {
            mNavigationIcon = resId;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            if (Title != null)
            {
                sb.Append(" \"").Append(Title).Append('"');
            }
            if (mNavigationIcon != 0)
            {
                sb.Append(" navigation=@").Append(Resources.GetResourceTypeName(mNavigationIcon)).Append('/')
                    .Append(Resources.GetResourceEntryName(mNavigationIcon));
            }
            base.DescribeState(sb);
        }
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>
    /// The first child is the content, the last one the drawer (hidden from the screen while closed).
    /// </summary>
    public class DrawerLayout : ViewGroup
    {
        private readonly List<IDrawerListener> mListeners = new List<IDrawerListener>();
        private readonly HashSet<int> mOpen = new HashSet<int>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void AddDrawerListener(IDrawerListener listener)
        {
            mListeners.Add(listener);
        }

        public bool IsDrawerOpen(int gravity)
        {
            return mOpen.Contains(gravity);
        }

        public void OpenDrawer(int gravity)
        {
            // Opens at once and calls only OnDrawerOpened, whereas AndroidX slides the drawer and
            // also reports OnDrawerSlide and OnDrawerStateChanged. The gravity is kept as given,
            // so Start and Left count as two drawers here, whereas AndroidX matches them by layout
            // direction.
            if (mOpen.Add(gravity))
            {
                mListeners.ToList().ForEach(l => l.OnDrawerOpened(Drawer));
            }
        }

        public void CloseDrawer(int gravity)
        {
            if (mOpen.Remove(gravity))
            {
                mListeners.ToList().ForEach(l => l.OnDrawerClosed(Drawer));
            }
        }

        private Android.Views.View Drawer => GetChildAt(ChildCount - 1);

        protected override void DescribeState(StringBuilder sb)
        {
            sb.Append(mOpen.Count > 0 ? " drawer=open" : " drawer=closed");
            base.DescribeState(sb);
        }

        protected override void DescribeChildren(StringBuilder sb, int indent)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (mOpen.Count > 0 || i < ChildCount - 1 || ChildCount == 1)
                {
                    GetChildAt(i).Describe(sb, indent);
                }
            }
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(Android.Views.View drawerView);

            void OnDrawerOpened(Android.Views.View drawerView);

            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);

            void OnDrawerStateChanged(int newState);
        }
    }
}

// Stand-in for Material Components: NavigationView (its menu from the layout's app:menu, item selection by id name).
using System.Text;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        private const string AppNs = "http://schemas.android.com/apk/res-auto";
        private readonly MenuBuilder mMenu = new MenuBuilder();
        private IOnNavigationItemSelectedListener mListener;

        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var menu = attrs.GetAttributeValue(AppNs, "menu");
            if (menu != null)
            {
                new MenuInflater(context).Inflate(LayoutInflater.Resolve(context, menu), mMenu);
            }
        }

        public IMenu Menu => mMenu;

        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener)
        {
            mListener = listener;
        }

        /// <summary>
        /// A tap on the menu item with that id name: the listener's OnNavigationItemSelected, or false when there is
        /// no such item or no listener.
        /// </summary>
        public bool SelectItem(string idName)
        {
            var item = mMenu.FindItem(idName);
            return item != null && mListener != null && mListener.OnNavigationItemSelected(item);
        }

        protected override void DescribeChildren(StringBuilder sb, int indent)
        {
            mMenu.Describe(sb, indent);
            base.DescribeChildren(sb, indent);
        }

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem menuItem);
        }
    }
}

namespace Google.Android.Material.TextField
{
    /// <summary>
    /// The app imports this namespace but calls nothing of it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Google.Android.Material.BottomSheet
{
    /// <summary>
    /// The app imports this namespace but calls nothing of it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

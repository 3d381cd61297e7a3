// Stand-in for Mono.Android's menus (Android.Views IMenu, IMenuItem, MenuInflater): menus are read from
// Resources/menu/<name>.xml next to the app assembly.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);

        int Size();
    }

    public class MenuItemImpl : IMenuItem
    {
        public MenuItemImpl(int itemId, string idName, string title)
        {
            ItemId = itemId;
            IdName = idName;
            Title = title;
        }

        public int ItemId { get; }

        public string IdName { get; }

        public string Title { get; }
    }

    /// <summary>
    /// The menu the host hands to OnCreateOptionsMenu and that a NavigationView holds.
    /// </summary>
    public class MenuBuilder : IMenu
    {
        private readonly List<MenuItemImpl> mItems = new List<MenuItemImpl>();

        public void Add(MenuItemImpl item)
        {
            mItems.Add(item);
        }

        public IMenuItem FindItem(int id)
        {
            return mItems.FirstOrDefault(i => i.ItemId == id);
        }

        /// <summary>
        /// The item with that id name (as in the menu XML), or null.
        /// </summary>
        public MenuItemImpl FindItem(string idName)
        {
            return mItems.FirstOrDefault(i => i.IdName == idName);
        }

        public int Size()
        {
            return mItems.Count;
        }

        public void Describe(StringBuilder sb, int indent)
        {
            foreach (var item in mItems)
            {
                sb.Append(' ', indent * 2).Append("item #").Append(item.IdName);
                if (item.Title != null)
                {
                    sb.Append(" \"").Append(item.Title).Append('"');
                }
                sb.AppendLine();
            }
        }
    }

    public class MenuInflater
    {
        private readonly Context mContext;

        public MenuInflater(Context context)
        {
            mContext = context;
        }

        /// <summary>
        /// Adds every item of the menu file (items of groups and sub-menus included) to the menu.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var android = XNamespace.Get(LayoutInflater.AndroidNs);
            foreach (var item in LayoutInflater.Load(mContext, menuRes).Descendants("item"))
            {
                var id = (string)item.Attribute(android + "id");
                var title = (string)item.Attribute(android + "title");
                ((MenuBuilder)menu).Add(new MenuItemImpl(id == null ? 0 : LayoutInflater.Resolve(mContext, id),
                    id?.Split('/')[1], title == null ? null : LayoutInflater.Text(mContext, title)));
            }
        }
    }
}

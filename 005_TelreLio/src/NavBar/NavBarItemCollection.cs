using System.Collections.Generic;

namespace NavBar
{
    /// <summary>
    /// The items of one group, in the order they were added.
    /// </summary>
    public class NavBarItemCollection
    {
        private NavGroup _ownerGroup;
        private List<NavBarItem> _list = new List<NavBarItem>();

        public NavBarItemCollection(NavGroup ownerGroup)
        {
            _ownerGroup = ownerGroup;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public NavBarItem this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// Adds a new item at the end. The group lays it out before it joins the list, because the
        /// group places it under the item that is last at that moment.
        /// </summary>
        public void Add()
        {
            NavBarItem item = new NavBarItem(_ownerGroup);
            item.ItemIndex = _list.Count;
            item.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _ownerGroup.SetLayOut(item);
            _list.Add(item);
        }
    }
}

namespace TelreLio.BaseControl
{
    /// <summary>
    /// UserListBox's items as ListBoxItem; it reads and writes the base ListBox's own list, so both
    /// stay in step (selection, SelectedItem and item heights work on the same entries).
    /// </summary>
    public class ListBoxItemCollection
    {
        private UserListBox _owner;

        public ListBoxItemCollection(UserListBox owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _owner.OldItemSource.Count; }
        }

        public ListBoxItem this[int index]
        {
            get { return (ListBoxItem)_owner.OldItemSource[index]; }
        }

        public void Add(ListBoxItem item)
        {
            _owner.OldItemSource.Add(item);
        }

        public void Clear()
        {
            _owner.OldItemSource.Clear();
        }
    }
}

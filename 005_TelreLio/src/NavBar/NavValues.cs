namespace NavBar
{
    /// <summary>
    /// A place in the nav bar: the group index and the item index within it (-1 for the group itself).
    /// </summary>
    public class NavValues
    {
        private int _groupIndex;
        private int _itemIndex;

        public NavValues(int groupIndex, int itemIndex)
        {
            _groupIndex = groupIndex;
            _itemIndex = itemIndex;
        }

        public int GroupIndex
        {
            get { return _groupIndex; }
        }

        public int ItemIndex
        {
            get { return _itemIndex; }
        }
    }
}

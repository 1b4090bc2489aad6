/*
 * Holds one menu entry as plain get/set properties with no logic, so values pass through unchanged
 * and unvalidated. Entries nest through childList, which holds further MenuModel instances, so a
 * whole menu can be carried as a tree from one root.
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace SelvoFen.Model
{
    public class MenuModel
    {
        private string _id;
        private string _text;
        private string _name;
        /// <summary>
        /// Defaults to false, so an entry never explicitly enabled reads as disabled.
        /// </summary>
        private bool _isenable;
        /// <summary>
        /// Null until a list is assigned, so code walking the tree must check for null before
        /// iterating children.
        /// </summary>
        private List<MenuModel> _childList;
        /// <summary>
        /// Defaults to Keys.None when never set.
        /// </summary>
        private Keys _key;
        private string _listtype;
        private string _itemtype;
        private string _tablename;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool IsEnable
        {
            get { return _isenable; }
            set { _isenable = value; }
        }

        public List<MenuModel> childList
        {
            get { return _childList; }
            set { _childList = value; }
        }

        public Keys key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string ListType
        {
            get { return _listtype; }
            set { _listtype = value; }
        }

        public string ItemType
        {
            get { return _itemtype; }
            set { _itemtype = value; }
        }

        public string TableName
        {
            get { return _tablename; }
            set { _tablename = value; }
        }
    }
}

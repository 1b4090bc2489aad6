using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace NavBar
{
    /// <summary>
    /// The menu bar on the left of the main window: groups stacked from the top, each with a title
    /// bar and its items below it; one group is expanded at a time.
    /// </summary>
    public class NavBar : Control
    {
        private List<NavGroup> _groups = new List<NavGroup>();
        private int _expandIndex = 0;
        private int _groupMargin = 0;
        private int _groupSpace = 0;
        private ImageList _smallImageList = null;
        private int _selectedIndex = -1;
        private int _selectedItemIndex = -1;

        /// <summary>
        /// Raised when a group or item becomes the selected one, by a click or by SelectItemValue.
        /// </summary>
        public event EventHandler ItemClick;

        public NavBar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        [Browsable(false)]
        public List<NavGroup> Groups
        {
            get { return _groups; }
        }

        /// <summary>
        /// The expanded group; setting it collapses every other expanded group.
        /// </summary>
        public int ExpandIndex
        {
            get { return _expandIndex; }
            set
            {
                _expandIndex = value;
                for (int i = 0; i < _groups.Count; i++)
                {
                    if (i != value && _groups[i].GroupState == NavGroupState.expand)
                        _groups[i].GroupState = NavGroupState.collapse;
                }
            }
        }

        /// <summary>
        /// Space left and right of the groups.
        /// </summary>
        public int GroupMargin
        {
            get { return _groupMargin; }
            set { _groupMargin = value; SetLayOut(); }
        }

        /// <summary>
        /// Space between two groups.
        /// </summary>
        public int GroupSpace
        {
            get { return _groupSpace; }
            set { _groupSpace = value; SetLayOut(); }
        }

        public ImageList SmallImageList
        {
            get { return _smallImageList; }
            set { _smallImageList = value; }
        }

        /// <summary>
        /// The selected group's index, -1 when none is.
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>
        /// The selected item's index in the selected group, -1 when the group itself is selected.
        /// </summary>
        [Browsable(false)]
        public int SelectedItemIndex
        {
            get { return _selectedItemIndex; }
        }

        /// <summary>
        /// Selects a group (ItemIndex -1) or an item of it, marks it and no other, expands the group
        /// when an item of it is chosen, and raises ItemClick.
        /// </summary>
        [Browsable(false)]
        public NavValues SelectItemValue
        {
            get { return new NavValues(_selectedIndex, _selectedItemIndex); }
            set
            {
                _selectedIndex = value.GroupIndex;
                _selectedItemIndex = value.ItemIndex;
                for (int i = 0; i < _groups.Count; i++)
                {
                    NavGroup group = _groups[i];
                    group.IsSelected = i == value.GroupIndex && value.ItemIndex < 0;
                    for (int j = 0; j < group.Items.Count; j++)
                    {
                        bool selected = i == value.GroupIndex && j == value.ItemIndex;
                        group.Items[j].IsSelected = selected;
                        if (!selected)
                            group.Items[j].SetUnSelect();
                    }
                    if (i == value.GroupIndex && value.ItemIndex > -1 && group.GroupState == NavGroupState.collapse)
                        group.GroupState = NavGroupState.expand;
                }
                if (ItemClick != null)
                    ItemClick(this, EventArgs.Empty);
            }
        }

        public NavGroup AddGroup()
        {
            NavGroup group = new NavGroup(this);
            group.GroupIndex = _groups.Count;
            group.Width = ClientSize.Width - 2 * _groupMargin;
            group.Height = group.TitleHeight;
            _groups.Add(group);
            Controls.Add(group);
            SetLayOut();
            return group;
        }

        /// <summary>
        /// Removes every group.
        /// </summary>
        public void RemoveGroup()
        {
            SuspendLayout();
            foreach (NavGroup group in _groups)
            {
                Controls.Remove(group);
                group.Dispose();
            }
            _groups.Clear();
            _selectedIndex = -1;
            _selectedItemIndex = -1;
            ResumeLayout();
        }

        /// <summary>
        /// Stacks the groups from the top, each as wide as the bar less the margins.
        /// </summary>
        public void SetLayOut()
        {
            int top = 0;
            foreach (NavGroup group in _groups)
            {
                group.Left = _groupMargin;
                group.Width = ClientSize.Width - 2 * _groupMargin;
                group.Top = top;
                top = group.Bottom + _groupSpace;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetLayOut();
        }
    }
}

/*
 * A collapsible group control for a navigation bar: a title strip `_titleHeight` tall with a
 * toggle button, and `NavBarItem` child controls stacked below it. Clicking the button flips
 * `GroupState`, which sets the height to the title alone or down to the last item's bottom plus
 * spacing, then asks the owning `NavBar` to lay out again. Clicking elsewhere on the control
 * selects the group only when `Enable` is true. Hover, selection and the new-content dot live in
 * fields and are drawn in `OnPaint`. Members that reach `_ownerBar` need the `NavBar` constructor,
 * because the parameterless one leaves it null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace NavBar
{
    public class NavGroup : Control
    {
        /// <summary>
        /// Starts collapsed, but this initializer does not run `SetGroupState`, so `Height` is not
        /// set from it.
        /// </summary>
        private NavGroupState _groupState = NavGroupState.collapse;
        private NavBar _ownerBar;
        private Rectangle _titleRectangle;
        private int _titleHeight = 50;
        private NavBarButton _button;
        private NavBarItemCollection _items;
        private int _itemSpace = 0;
        private int _itemMargin = 0;

        private int _itemIndex;
        private int _groupIndex;
        private string _title = "";
        private string _id = "";
        private bool _isSelected = false;
        /// <summary>
        /// Title fills for the normal, hover and selected looks, picked in `OnPaint` and in the
        /// mouse handlers.
        /// </summary>
        private Color _backcolor = ColorTranslator.FromHtml("#3d4c5e");
        private Color _hovercolor = ColorTranslator.FromHtml("#ff8400");
        private Color _selectcolor = ColorTranslator.FromHtml("#2282bf");

        /// <summary>
        /// `_hadnew` draws a red dot in the title, and `isHover` picks the hover fill while the
        /// group is enabled and not selected.
        /// </summary>
        private bool _hadnew = false; private bool isHover = false;

        private IContainer components = null;


        public NavBarItemCollection Items
        {
            get { return _items; }
            set { _items = value; }
        }


        /// <summary>
        /// A negative index gives null, and any other value goes straight to the collection.
        /// </summary>
        public NavBarItem this[int index]
        {
            get 
            {
                if (index > -1)
                    return _items[index];
                else
                    return null;
            }
        }


        /// <summary>
        /// While `_isEnable` is false, the title is drawn in gray and clicks and hover on the title
        /// area do nothing.
        /// </summary>
        private bool _isEnable = false; private Keys k;

        public Keys key { get { return k; } set { k = value; } }
        /// <summary>
        /// The setter stores the state first, then `SetGroupState` resizes the group and lays out
        /// the owner bar, then the control repaints.
        /// </summary>
        public NavGroupState GroupState
        {
            set
            {
                _groupState = value;
                SetGroupState(value);
                Invalidate();
            }
            get { return _groupState; }
        }

        public int ItemIndex
        {
            set
            {
                _itemIndex = value;
                // Passes the pair (`_groupIndex`, index) to the owner bar's `SelectItemValue`.
                SetSelectItem(value);
            }
            get { return _itemIndex; }
        }

        public int GroupIndex
        {
            set { _groupIndex = value; }
            get { return _groupIndex; }

        }

        //按钮的高度。
        public int TitleHeight
        {
            // Rebuilds the title rectangle from the current `Width`, but the button's rectangle
            // follows only on the next resize.
            set {
                _titleHeight = value;
                SetTitleRectangle();
            }
            get { return _titleHeight; }
        }

        //按钮的标题
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }

        //节点的ID
        public string Id
        {
            set { _id = value; }
            get { return _id; }
        }

        //节点项之间的间距
        public int ItempSpace
        {
            set { _itemSpace = value; }
            get { return _itemSpace; }
        }

        public int ItemMargin
        {
            set { _itemMargin = value; }
            get { return _itemMargin; }

        }
        //设置或得到，选中的状态
        public bool IsSelected
        {
            set 
            {
                _isSelected = value;
                Invalidate(); 
            }
            get { return _isSelected; }
        }

        public bool hadNew
        {
            set 
            {
                _hadnew = value;
                Invalidate();
            }
            get { return _hadnew; }
        }

        public bool Enable
        {
            set { _isEnable = value; }
            get { return _isEnable; }
        }
        public NavGroup()
        {
            InitializeComponent();
            // The title rectangle is built from the default `Width` before the button exists, and
            // `OnResize` later rebuilds both.
            _title = "新建组";
            BackColor = _backcolor;
            SetTitleRectangle();
            _button = new NavBarButton(this);
            // The button toggles between collapse and expand through the `GroupState` setter.
            _button.Click += (sender, e) => 
            {
                if (_groupState == NavGroupState.collapse)
                    GroupState = NavGroupState.expand;
                else
                    GroupState = NavGroupState.collapse;
            };

            _button.MouseMove += new MouseEventHandler(_button_MouseMove);
            _button.MouseLeave += new MouseEventHandler(_button_MouseLeave);
            _items = new NavBarItemCollection(this);
        }

        void _button_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor.Current = Cursors.Hand;
        }

        void _button_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor.Current = Cursors.Arrow;
        }

        public  NavGroup(NavBar ownerbar)
            : this()
        {
            _ownerBar = ownerbar;
        }
      
        private void SetTitleRectangle()
        {
            _titleRectangle = new Rectangle(0, 0, Width, _titleHeight);
        }

        public NavBarItem AddItem()
        {
            // Adds through the collection, then returns its last entry as the new item.
            _items.Add();
            return _items[_items.Count - 1];
        }


        //当组改变状态的时候发生
        private void SetGroupState(NavGroupState value)
        {
            if (value == NavGroupState.collapse)
                Height = _titleHeight;
            else
            {
                // Expanding records this group as the owner bar's `ExpandIndex`, and with no items
                // the height is left as it is.
                _ownerBar.ExpandIndex = _groupIndex;

                if (_items.Count > 0)
                {
                    // For example, if the last item's bottom is 130 and the spacing is 5, the
                    // height becomes 135.
                    Height = _items[_items.Count - 1].Bottom + _itemSpace;

                }
            }
            _ownerBar.SetLayOut();
           
        }

        /// <summary>
        /// Layout is suspended while the item is added as a child control and placed.
        /// </summary>
        public void SetLayOut(NavBarItem item)
        {
            this.SuspendLayout();
            Controls.Add(item);
            // With an empty collection the item sits right under the title, otherwise below the
            // bottom of the last collection entry plus `ItempSpace`.
            if (_items.Count == 0)
                item.Top = _titleHeight;
            else
                item.Top = (this[_items.Count - 1] as NavBarItem).Bottom + ItempSpace;

            // Centers the item across the width: with `Width` 200 and `ItemMargin` 10, the width
            // is 180 and `Left` is 10.
            item.Width = Width - 2 * ItemMargin;
            item.Left = (Width - item.Width) / 2;
            // The group grows to end `ItempSpace` below this item, and then the owner bar lays out
            // again.
            Height = item.Bottom + ItempSpace;
            _ownerBar.SetLayOut();
            this.ResumeLayout();
        }

        public void SetLayOut(int index)
        {
            // Restacks only the items after `index`, each at the previous item's bottom plus
            // `_itemSpace` (bottom 120 with space 4 gives top 124). The group's height is not
            // changed here.
            for (int i = index + 1; i < _items.Count; i++)
            {
                _items[i].Top = _items[i - 1].Bottom + _itemSpace;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Rectangle temprect = _button.ClientRectangle;
            // A click inside the button's rectangle toggles the group. Anywhere else, an enabled
            // group becomes selected, reports (`_groupIndex`, -1) to the owner bar and clears the
            // new-content flag.
            if (temprect.Contains(e.Location))
            {
                _button.DoClick();
                this.Invalidate();
            }
            else
            {
                if (_isEnable)
                {
                    IsSelected = true;
                    _ownerBar.SelectItemValue = new NavValues(_groupIndex, -1);
                    BackColor = _selectcolor;
                    isHover = false;

                    _hadnew = false;
                }
            }
        }


        private void SetSelectItem(int index)
        {
            _ownerBar.SelectItemValue = new NavValues(_groupIndex, index);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            //绘制标题
            Font titleFont = new Font("微软雅黑", 13f, FontStyle.Regular);
            // The title text is centered vertically: a 50-pixel title with 24-pixel text is drawn
            // at y 13.
            SizeF titleSize = e.Graphics.MeasureString(_title, titleFont);

            #region 背景绘制
            if (_isEnable)
            {
                // The fill priority is selected, then hover, then normal.
                if (_isSelected)
                    using (SolidBrush brush = new SolidBrush(_selectcolor))
                        e.Graphics.FillRectangle(brush, _titleRectangle);
                else
                {
                    if (isHover)
                        using (SolidBrush brush = new SolidBrush(_hovercolor))
                            e.Graphics.FillRectangle(brush, _titleRectangle);
                    else
                        using (SolidBrush brush = new SolidBrush(_backcolor))
                            e.Graphics.FillRectangle(brush, _titleRectangle);
                }
                #region 绘制是否新内容
                if (_hadnew)
                {
                    // A 10×10 dot at x 10 is centered vertically, so a title 50 tall puts it at y
                    // 20.
                    e.Graphics.FillEllipse(Brushes.Red, new Rectangle(10, (_titleHeight- 10)/2, 10, 10) );
                }
                #endregion
                e.Graphics.DrawString(_title, titleFont, Brushes.White, 30f,
                    _titleRectangle.Top + (_titleRectangle.Height - titleSize.Height) / 2f);
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(_backcolor))
                    e.Graphics.FillRectangle(brush, _titleRectangle);
                e.Graphics.DrawString(_title, titleFont, Brushes.Gray, 30f,
                _titleRectangle.Top + (_titleRectangle.Height - titleSize.Height) / 2f);
            }
            #endregion

            Pen p = new Pen(ColorTranslator.FromHtml("#506478"), 1.6f);
            // The border frames only the title strip, not the item area.
            e.Graphics.DrawRectangle(p, new Rectangle(0, 0, Width - 1, _titleHeight - 1));
            p.Dispose();
            titleFont.Dispose();
            #region 按钮的绘制
            // The button is drawn and shown only once the group has items, and nothing here hides
            // it again.
            if (Items.Count > 0)
            {
                _button.Draw(e.Graphics);
                _button.Visible = true;
            }
            #endregion
            
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetTitleRectangle();

            // Keeps the button's rectangle equal to the title rectangle after every size change.
            _button.SetClientRectangle(_titleRectangle);
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Over the visible button, only the button's hover runs. Elsewhere the button is left,
            // and the hover color and base `MouseMove` apply only to an enabled, unselected group.
            if (_button.ClientRectangle.Contains(e.Location) && _button.Visible)
                _button.DoMouseMove();
            else
            {
                _button.DoMouseLeave();//因为MouseMove后面的事件一直没有指定到 _button.DoMouseLeave()方法，所以重新加载一下
                if (!IsSelected && _isEnable)//当下方按钮的选中状态为假，也就是非选中时触发
                {
                    base.OnMouseMove(e);
                    isHover = true;
                    BackColor = _hovercolor;
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _button.DoMouseLeave();
            // Leaving always resets the button, and it restores the normal color only when the
            // group is enabled and unselected, so a selected group keeps its color.
            if (!IsSelected && _isEnable) 
            {
                base.OnMouseLeave(e);
                isHover = false;
                BackColor = _backcolor;
            }

        }

        /// <summary>
        /// Disposes the component container when it exists, before the base control's disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}

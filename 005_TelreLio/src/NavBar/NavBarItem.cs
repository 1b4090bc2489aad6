/*
 * Defines one clickable row of a navigation bar as a WinForms control that draws itself in one of
 * four looks: disabled, selected, hovered or normal. Mouse-move and mouse-leave handlers toggle a
 * hover flag and BackColor. A click on an enabled item marks it selected, raises ItemClick, and
 * then writes the item's ItemIndex into its owner group's ItemIndex. OnPaint reads the enable,
 * selection and hover state each time the control repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NavBar
{
    public class NavBarItem : Control
    {
        private NavGroup _ownerGroup = null;
        private int _itemIndex = 0;
        /// <summary>
        /// Selection flag read by OnPaint; set it through IsSelected so that each change triggers a
        /// repaint.
        /// </summary>
        private bool _isSlelected = false;
        private string _text = null;
        /// <summary>
        /// Starts false, so a new item draws gray text and ignores clicks and hover until Enable is
        /// set true; the setter does not invalidate, so the look changes only on the next repaint.
        /// </summary>
        private bool _isEnable = false;
        private Keys _key;
        private Color _backcolor = ColorTranslator.FromHtml("#3d4c5e");
        private Color _hovercolor = ColorTranslator.FromHtml("#ff8400");
        private Color _selectcolor = ColorTranslator.FromHtml("#2282bf");
        /// <summary>
        /// Set by OnMouseMove and cleared by OnMouseLeave and OnClick; OnPaint consults it only
        /// after the disabled and selected cases.
        /// </summary>
        private bool isHover = false;
        private System.ComponentModel.IContainer components = null;
        private String _id;
        [Browsable(false)]
        public event EventHandler ItemClick;

        public Keys key
        {
            get
            {
                return this._key;
            }
            set
            {
                this._key = value;
            }
        }

        public NavGroup OwnerGroup
        {
            get
            {
                return _ownerGroup;
            }
            set
            {
                _ownerGroup = value;
            }
        }

        public int ItemIndex
        {
            get
            {
                return _itemIndex;
            }
            set
            {
                _itemIndex = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSlelected;
            }
            set
            {
                _isSlelected = value;
                Invalidate();
            }
        }
        public string Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }


        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                Invalidate();
            }
        }

        public bool Enable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
            }
        }

        public NavBarItem()
        {
            this.InitializeComponent();
            this.AutoSize = false;
            this.Height = 50;
            this.BackColor = ColorTranslator.FromHtml("#3d4c5e");
            this.Text = "新建项目";
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            Rectangle display = this.DisplayRectangle;
            // A font is created and disposed on every paint. Text starts 45 pixels (0x2d) from the
            // left and is centered vertically: with Height 50 and a measured text height of 24, y
            // = (50 - 24) / 2 = 13.
            Font font = new Font("微软雅黑", 13f, FontStyle.Regular);
            SizeF size = e.Graphics.MeasureString(this.Text, font);
            // Precedence is disabled, then selected, then hover, then normal. Each branch fills
            // the whole display rectangle, so this fill, not BackColor, decides the color that
            // ends up visible.
            if (!this._isEnable)
            {
                using (SolidBrush brush = new SolidBrush(this._backcolor))
                    graphics.FillRectangle(brush, display);
                graphics.DrawString(this._text, font, Brushes.Gray, new Point(0x2d, (display.Height - ((int)size.Height)) / 2));
            }
            else if (this.IsSelected)
            {
                using (SolidBrush brush = new SolidBrush(this._selectcolor))
                    graphics.FillRectangle(brush, display);
                graphics.DrawString(this._text, font, Brushes.White, new Point(0x2d, (display.Height - ((int)size.Height)) / 2));
            }
            else if (this.isHover)
            {
                using (SolidBrush brush = new SolidBrush(this._hovercolor))
                    graphics.FillRectangle(brush, display);
                graphics.DrawString(this._text, font, Brushes.White, new Point(0x2d, (display.Height - ((int)size.Height)) / 2));
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(this._backcolor))
                    graphics.FillRectangle(brush, display);
                graphics.DrawString(this._text, font, Brushes.White, new Point(0x2d, (display.Height - ((int)size.Height)) / 2));
            }
            font.Dispose();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the size, colors and default caption
        /// are set before the owner is stored.
        /// </summary>
        public NavBarItem(NavGroup ownergroup)
            : this()
        {
            _ownerGroup = ownergroup;
        }

        protected override void OnClick(EventArgs e)
        {
            // Disabled items swallow the click completely; base.OnClick, and with it any Click
            // handlers, runs only when the item is enabled.
            if (_isEnable)
            {
                base.OnClick(e);
                // Selection is set before ItemClick is raised, so handlers already see IsSelected
                // as true.
                IsSelected = true;
                isHover = false;
                item_Click(this, e);
                // Needs an owner group to have been assigned. It runs last, after the ItemClick
                // handlers have returned.
                _ownerGroup.ItemIndex = _itemIndex;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Selected or disabled items keep their look. Setting BackColor invalidates the
            // control, and isHover is set in the same handler, so the queued repaint draws the
            // hover state.
            if (!IsSelected && _isEnable)
            {
                base.OnMouseMove(e);
                BackColor = _hovercolor;
                isHover = true;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!IsSelected && _isEnable)
            {
                base.OnMouseLeave(e);
                isHover = false;
                BackColor = _backcolor;
            }
        }


        /// <summary>
        /// Raises ItemClick with the item itself as sender, and only when at least one handler is
        /// attached.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            this.BackColor = ColorTranslator.FromHtml("#2282bf");
            if (this.ItemClick != null)
            {
                this.ItemClick(this, new EventArgs());
            }
        }

        /// <summary>
        /// Resets only BackColor. IsSelected is left unchanged, so OnPaint keeps filling with the
        /// selected color while it is true.
        /// </summary>
        public void SetUnSelect()
        {
            this.BackColor = ColorTranslator.FromHtml("#3d4c5e");
        }

        protected override void Dispose(bool disposing)
        {
            // The container comes from InitializeComponent; it is disposed only on explicit
            // disposal, not during finalization.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

    
    }
}

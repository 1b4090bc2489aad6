/*
 * Owner-drawn list box whose rows each show a bold title, a grey second line from Mac, an optional
 * 16×16 icon, a hover tint and a selection fill. It keeps its own ListBoxItemCollection, which
 * hides ListBox.Items; the base collection stays reachable through OldItemSource. With UserPaint
 * set, every row is drawn in OnPaint, while OnMeasureItem sizes each row to fit its two text
 * lines. Mouse moves record the row under the pointer in mouseItem and repaint. A selection change
 * swaps the selected item's icon for an image chosen by ListType.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.BaseControl
{
    public class UserListBox : ListBox
    {
        public UserListBox()
        {
            InitializeComponent();
            m_Items = new ListBoxItemCollection(this);
            // OwnerDrawVariable makes the control ask OnMeasureItem for each row's height.
            // UserPaint sends all drawing to OnPaint instead of OnDrawItem.
            DrawMode = DrawMode.OwnerDrawVariable;
            this.SetStyle(ControlStyles.UserPaint, true); //通知系统控件将通过绘制元素来完成控件自身的绘制
            this.SetStyle(ControlStyles.DoubleBuffer, true); //双缓冲
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);//优化双缓冲
            this.SetStyle(ControlStyles.ResizeRedraw, true); //调整,重绘
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true); //重绘包含子控件的背景
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);//当前控件支持透明背景色

        }
        /// <summary>
        /// Row under the pointer, matched by reference in OnPaint to draw the hover tint. It is set
        /// to null when the pointer leaves the control.
        /// </summary>
        public ListBoxItem mouseItem;
        private ListBoxItemCollection m_Items;
        /// <summary>
        /// Hides ListBox.Items, so code that holds this control through a plain ListBox reference
        /// sees the base collection instead.
        /// </summary>
        public ListBoxItemCollection Items
        {
            get
            {
                return m_Items;
            }
        }

        internal ListBox.ObjectCollection OldItemSource
        {
            get
            {
                return base.Items;
            }
        }

        string _listType;

        /// <summary>
        /// 列表类型，与EnumType.ListType类型对应
        /// </summary>
        public string ListType
        {
            get { return _listType; }
            set { _listType = value; }
        }
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The selection fill is painted before the hover tint and text so they draw over it.
            // Only SelectedIndex gets the fill.
            if (SelectedItem != null)
            {//选中的第一个
                Rectangle r = GetItemRectangle(SelectedIndex);
                Color myColor = ColorTranslator.FromHtml("#ffd7ad");
                using (SolidBrush b = new SolidBrush(myColor))
                {
                    g.FillRectangle(b, new Rectangle(r.X, r.Y, r.Width, r.Height));
                }
            }

            // Every row is repainted on each paint, whatever the clip rectangle.
            for (int i = 0; i < Items.Count; i++)
            {
                Rectangle r = GetItemRectangle(i);
                if (mouseItem == Items[i])
                {
                    //鼠标悬浮
                    Color myColor = Color.FromArgb(200, 192, 224, 248);
                    using (SolidBrush b = new SolidBrush(myColor))
                    {
                        g.FillRectangle(b, new Rectangle(r.X, r.Y, r.Width, r.Height));
                    }
                }

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near; //靠近开头处
                format.LineAlignment = StringAlignment.Near;
                // Text starts 30 px in from the row's left edge, leaving room for the icon drawn
                // at X + 5.
                int leftTitle = r.Left + 30;
                Font title = new Font("微软雅黑", 11, FontStyle.Bold);
                Font sub = new Font("微软雅黑", 9);
                g.DrawString(Items[i].Title, title, Brushes.Black,
                    new Rectangle(leftTitle, r.Top + 5, r.Width - r.X - 40, 0), format);
                // Measured with the same width used for drawing, so a wrapped title's real height
                // places the Mac line directly beneath it.
                SizeF titleSize = g.MeasureString(Items[i].Title, title, r.Width - r.X - 40, format);

                float titleHeight = titleSize.Height;
                g.DrawString(Items[i].Mac, sub, Brushes.Gray,
                    leftTitle, r.Top + (float)titleHeight + 5);
                format.Dispose();
                title.Dispose();
                sub.Dispose();

                if (Items[i].Image != null)
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    // The icon's top is (r.Height − 40) / 2 below the row top; a 50 px row puts it
                    // 5 px down.
                    g.DrawImage(Items[i].Image, new Rectangle(r.X + 5, (r.Height - 40) / 2 + r.Top, 16, 16));
                }

                //画边框
                ControlPaint.DrawBorder(g, r
                                        , ColorTranslator.FromHtml("#dbdbdb"), 1, ButtonBorderStyle.Solid//左
                                        , ColorTranslator.FromHtml("#dbdbdb"), 1, ButtonBorderStyle.Solid//上
                                        , ColorTranslator.FromHtml("#dbdbdb"), 1, ButtonBorderStyle.Solid//右
                                        , ColorTranslator.FromHtml("#dbdbdb"), 1, ButtonBorderStyle.Solid);//下
            }

            // The Paint event is raised only after the custom drawing is done.
            base.OnPaint(e);
        }
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            // Guards Items[e.Index] while the collection is empty.
            if (Items.Count > 0)
            {
                Rectangle r = ClientRectangle;
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near; //靠近开头处
                format.LineAlignment = StringAlignment.Near;
                ListBoxItem item = Items[e.Index];
                Font title = new Font("微软雅黑", 11, FontStyle.Bold);
                Font sub = new Font("微软雅黑", 9);
                // Measured 60 px narrower than the row, 20 px narrower than the drawing width, so
                // wrapping here can differ slightly from what is drawn.
                SizeF titleSize = e.Graphics.MeasureString(Items[e.Index].Title, title, r.Width - r.X - 60, format);
                SizeF subSize = e.Graphics.MeasureString(Items[e.Index].Mac, sub, r.Width - r.X - 60, format);
                // Adds both text heights plus 10 px padding, then rounds. For example, 20.4 + 16.8
                // + 10 = 47.2 becomes 47.
                e.ItemHeight = Convert.ToInt32(titleSize.Height + subSize.Height + 10);
                format.Dispose();
                title.Dispose();
                sub.Dispose();
            }
        }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Does nothing extra, because rows are drawn in OnPaint.
            base.OnDrawItem(e);
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ListBoxItem item = (ListBoxItem)SelectedItem;
            if (item != null)
            {
                // Keeps the old icon so it can be disposed once a new one replaces it.
                Image image = item.Image;
                if (ListType == EnumType.ListType.PZ.ToString())
                {
                    // Each selection loads a new Image from the Images folder under the startup
                    // path; Image.FromFile throws if the file is missing.
                    item.Image = Image.FromFile(Application.StartupPath + "/Images/" + "pzread.png");
                }
                else if (ListType == EnumType.ListType.EarlyBird.ToString())//授权管理
                {
                    item.Image = Image.FromFile(Application.StartupPath + "/Images/" + "zzdread.png");
                }
                else if (ListType == EnumType.ListType.Strategy.ToString())//查看下载
                {
                    item.Image = Image.FromFile(Application.StartupPath + "/Images/" + "jcread.png");
                }
                else if (ListType == EnumType.ListType.TopNews.ToString())//上边
                {
                    item.Image = Image.FromFile(Application.StartupPath + "/Images/" + "topread.png");
                }
                else if (ListType == EnumType.ListType.Markets.ToString())//中间
                {
                    item.Image = Image.FromFile(Application.StartupPath + "/Images/" + "marread.png");
                }
                // Releases the previous icon only when it was actually replaced. If ListType
                // matches none of the branches, the item keeps its image.
                if (image != null && image != item.Image)
                {
                    image.Dispose();
                }
            }
            this.Invalidate();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (Items != null)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    Rectangle r = GetItemRectangle(i);
                    // A 16×16 box starting at r.Width − 28 and vertically centred in the row. For
                    // a row 200 wide at top 50 with height 48, it is (172, 66, 16, 16).
                    Rectangle rr = new Rectangle(r.Width - 28, (r.Height - 16) / 2 + r.Top, 16, 16);
                    if (r.Contains(e.X, e.Y))
                    {
                        if (Items[i] != mouseItem)
                        {
                            mouseItem = Items[i];
                        }
                        //判断是鼠标是否在图片上
                        if (rr.Contains(e.X, e.Y))
                        {
                            mouseItem.IsFocus = true;
                            this.Cursor = Cursors.Hand;
                        }
                        else
                        {
                            mouseItem.IsFocus = false;
                            this.Cursor = Cursors.Arrow;
                        }
                        // Repaints on every move inside a row and stops at the first row hit. Over
                        // empty space, mouseItem keeps its last value.
                        this.Invalidate();
                        break;
                    }
                }
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the hover row removes the tint on the next paint.
            mouseItem = null;
            this.Invalidate();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}

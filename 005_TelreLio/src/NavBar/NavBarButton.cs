using System;
using System.Drawing;
using System.Windows.Forms;

namespace NavBar
{
    /// <summary>
    /// The expand toggle at the right end of a group's title bar. It is no control of its own: the
    /// group draws it and hands it the clicks and mouse moves that fall on it.
    /// </summary>
    public class NavBarButton
    {
        private NavGroup _ownerGroup;
        private Rectangle _clientRectangle;
        private bool _visible = false;
        private bool _isHover = false;

        public event EventHandler Click;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseLeave;

        public NavBarButton(NavGroup ownerGroup)
        {
            _ownerGroup = ownerGroup;
        }

        public Rectangle ClientRectangle
        {
            get { return _clientRectangle; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Takes the title bar's rectangle and keeps the square at its right end.
        /// </summary>
        public void SetClientRectangle(Rectangle titleRectangle)
        {
            int size = titleRectangle.Height;
            _clientRectangle = new Rectangle(titleRectangle.Right - size, titleRectangle.Top, size, size);
        }

        /// <summary>
        /// Draws an arrow: pointing down while the group is collapsed, up while it is expanded.
        /// </summary>
        public void Draw(Graphics g)
        {
            Rectangle r = _clientRectangle;
            int cx = r.Left + r.Width / 2;
            int cy = r.Top + r.Height / 2;
            Point[] arrow = _ownerGroup.GroupState == NavGroupState.collapse
                ? new Point[] { new Point(cx - 5, cy - 3), new Point(cx + 5, cy - 3), new Point(cx, cy + 3) }
                : new Point[] { new Point(cx - 5, cy + 3), new Point(cx + 5, cy + 3), new Point(cx, cy - 3) };
            using (SolidBrush brush = new SolidBrush(_isHover ? ColorTranslator.FromHtml("#ff8400") : Color.White))
                g.FillPolygon(brush, arrow);
        }

        public void DoClick()
        {
            if (_visible && Click != null)
                Click(this, EventArgs.Empty);
        }

        public void DoMouseMove()
        {
            _isHover = true;
            if (MouseMove != null)
                MouseMove(this, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
        }

        public void DoMouseLeave()
        {
            _isHover = false;
            if (MouseLeave != null)
                MouseLeave(this, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
        }
    }
}

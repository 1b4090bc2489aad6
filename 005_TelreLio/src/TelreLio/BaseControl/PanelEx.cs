using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.BaseControl
{
    /// <summary>
    /// A panel with rounded corners (the menu button's frame in the main window's top bar).
    /// </summary>
    public class PanelEx : Panel
    {
        private int _radius = 8;
        private RoundStyle _roundStyle = RoundStyle.All;

        public PanelEx()
        {
        }

        public PanelEx(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public int Radius
        {
            get { return _radius; }
            set { _radius = value; SetRegion(); }
        }

        public RoundStyle RoundStyle
        {
            get { return _roundStyle; }
            set { _roundStyle = value; SetRegion(); }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetRegion();
        }

        private void SetRegion()
        {
            if (Width > 0 && Height > 0)
                Region = new System.Drawing.Region(GraphicsPathHelper.CreatePath(ClientRectangle, _radius, _roundStyle, false));
        }
    }
}

using System.Windows.Forms;
using System.Drawing.Text;

namespace NavBar
{
    /// <summary>
    /// The expand state of a group in the nav bar.
    /// </summary>
    public enum NavGroupState
    {
        /// <summary>
        /// The group is expanded.
        /// </summary>
        expand,
        /// <summary>
        /// The group is collapsed.
        /// </summary>
        collapse,
    }
}

using System.Drawing;

namespace TelreLio.BaseControl
{
    /// <summary>
    /// One news entry in UserListBox: its id, title, the line under the title (the time) and the
    /// read mark image.
    /// </summary>
    public class ListBoxItem
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Mac { get; set; }

        public Image Image { get; set; }

        /// <summary>
        /// True while the mouse is over the item's image.
        /// </summary>
        public bool IsFocus { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}

namespace TelreLio.Common
{
    /// <summary>
    /// The choices of the program's own message box (TelreLio.Forms.DialogForm).
    /// </summary>
    public class MessageBoxEx
    {
        /// <summary>
        /// Which buttons it shows.
        /// </summary>
        public enum buttons
        {
            OK,
            OKCancel
        }

        /// <summary>
        /// Which icon it shows.
        /// </summary>
        public enum msgType
        {
            Information,
            Question
        }

        /// <summary>
        /// Which button has the focus at first.
        /// </summary>
        public enum msgDefaultBtn
        {
            Btn1,
            Btn2
        }
    }
}

using System;

namespace TelreLio.Common
{
    /// <summary>
    /// An error the program raises itself for the user; Msg.ShowException shows it by its type.
    /// </summary>
    public class CustomException : Exception
    {
        public CustomException()
        {
        }

        public CustomException(string message)
            : base(message)
        {
        }
    }
}

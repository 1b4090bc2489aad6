namespace TelreLio.Common
{
    /// <summary>
    /// 当前登录者的设置：语言、当前菜单的授权码和 user.ini 中的选项
    /// </summary>
    public class CommonAuth
    {
        public static string Language { get; set; }

        public static string AuthCode { get; set; }

        public static string FontSize { get; set; }

        public static bool AutoUpdate { get; set; }

        public static bool TopMost { get; set; }

        public static string SearchDays { get; set; }

        public static bool NoticeVoice { get; set; }
    }
}

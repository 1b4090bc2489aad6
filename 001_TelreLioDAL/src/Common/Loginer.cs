using System;

namespace TelreLio.Common.LoginAuthType
{
    /// <summary>
    /// 登录者信息，登录成功后存于 CurrentUser
    /// </summary>
    public class Loginer
    {
        public string UserID { get; set; }

        public string Account { get; set; }

        public string AccountName { get; set; }

        public string UserToken { get; set; }

        public DateTime LoginTime { get; set; }

        public static Loginer CurrentUser { get; set; }
    }
}

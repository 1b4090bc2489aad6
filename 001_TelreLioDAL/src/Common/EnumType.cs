using System.Collections.Generic;

namespace TelreLio.Common
{
    public class EnumType
    {
        /// <summary>
        /// 列表类型：每日十大、盘中信息、早电收评、盘后快评、市场声音
        /// </summary>
        public enum ListType
        {
            TopNews,
            PZ,
            EarlyBird,
            Strategy,
            Markets
        }

        /// <summary>
        /// 盘中信息的分类
        /// </summary>
        public enum PZType
        {
            BuyLowSellHigh,
            Market,
            Company,
            HotTalk,
            Alert,
            MacroPolicy,
            SectorFocus
        }

        /// <summary>
        /// 市场声音的分类
        /// </summary>
        public enum MarketType
        {
            Close_China,
            Close_Stock,
            Close_Bonds,
            Close_Currencies,
            Close_Futures,
            Close_Commodities,
            Close_ShHkStockConnect
        }

        /// <summary>
        /// 语言：英文、简体、繁体
        /// </summary>
        public enum Language
        {
            EN,
            SC,
            TC
        }

        /// <summary>
        /// 拖动窗体边框改变大小的方向
        /// </summary>
        public enum MouseDirection
        {
            None,
            Right,
            Down,
            RightDown
        }

        /// <summary>
        /// 提示窗体的显示方式
        /// </summary>
        public enum LoadMode
        {
            Auto
        }

        /// <summary>
        /// 接口返回的状态码及其提示，按当前语言
        /// </summary>
        public static Dictionary<string, string> GetInterfaceStatus()
        {
            string language = CommonAuth.Language;
            Dictionary<string, string> status = new Dictionary<string, string>();
            if (language == Language.EN.ToString())
            {
                status.Add("0", "Success");
                status.Add("12", "Your session has expired, please log in again");
                status.Add("13", "You have no permission to view this column");
            }
            else if (language == Language.SC.ToString())
            {
                status.Add("0", "成功");
                status.Add("12", "登录已过期，请重新登录");
                status.Add("13", "您没有查看此栏目的权限");
            }
            else
            {
                status.Add("0", "成功");
                status.Add("12", "登錄已過期，請重新登錄");
                status.Add("13", "您沒有查看此欄目的權限");
            }
            return status;
        }
    }
}

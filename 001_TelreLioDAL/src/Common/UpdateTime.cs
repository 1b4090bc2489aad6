using System;

namespace TelreLio.Common
{
    /// <summary>
    /// 盘中信息：列表最新一条的时间（LoadTime）与上次提示的时间（LastUpdateTime）
    /// </summary>
    public class PZUpdateTime
    {
        public static DateTime? LoadTime { get; set; }

        public static DateTime? LastUpdateTime { get; set; }
    }

    /// <summary>
    /// 早电收评
    /// </summary>
    public class ZZDUpdateTime
    {
        public static DateTime? LoadTime { get; set; }

        public static DateTime? LastUpdateTime { get; set; }
    }

    /// <summary>
    /// 盘后快评
    /// </summary>
    public class JCUpdateTime
    {
        public static DateTime? LoadTime { get; set; }

        public static DateTime? LastUpdateTime { get; set; }
    }

    /// <summary>
    /// 市场声音
    /// </summary>
    public class MarketUpdateTime
    {
        public static DateTime? LoadTime { get; set; }

        public static DateTime? LastUpdateTime { get; set; }
    }

    /// <summary>
    /// 每日十大
    /// </summary>
    public class TopUpdateTime
    {
        public static DateTime? LoadTime { get; set; }

        public static DateTime? LastUpdateTime { get; set; }
    }
}

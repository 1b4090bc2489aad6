using System.Net;
using System.Text;

namespace TelreLio.Common
{
    /// <summary>
    /// 下载网页文本
    /// </summary>
    public class WebDown
    {
        /// <summary>
        /// 以给定编码下载地址的内容；失败时返回空串
        /// </summary>
        public static string DownHtml(string url, Encoding encoding)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = encoding;
                    return client.DownloadString(url).Trim();
                }
            }
            catch (WebException)
            {
                return string.Empty;
            }
        }
    }
}

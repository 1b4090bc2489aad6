/*
 * Logs a user in through a remote HTTP handler. The user name, password and language are
 * URL-encoded into a query string appended to the inherited url, and the response text is returned
 * unchanged, or an error message if the request throws.
 */
using TelreLio.Common;
using System;
using System.Data.SQLite;
using System.Web;


namespace TelreLio.DAL
{
    public class UserDAL : BaseDAL
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="type">语言类型</param>
        /// <param name="userName">用户名</param>
        /// <param name="pwd">密码</param>
        /// <returns>得到有授权码的登录者的信息</returns>
        public string Login(string type, string userName, string pwd)
        {
            string rValue = "";
            try
            {
                //获取userData
                string loginStr = string.Format("loginid={0}&password={1}&language={2}&tokenExpires={3}", HttpUtility.UrlEncode(userName), HttpUtility.UrlEncode(pwd), HttpUtility.UrlEncode(type), 24 * 60 * 60);
                string link = url + "Interface/UserHandler.ashx?opType=UserLogin&" + loginStr;
                rValue = CommonFunction.GetHttpRequest(link);
                
            }
            catch (Exception ex)
            {
                rValue = "错误：" + ex.Message;
            }

            return rValue;
        }
    }
}

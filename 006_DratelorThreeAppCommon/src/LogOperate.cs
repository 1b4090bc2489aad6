/*
 * Writes operation-audit entries as one multi-line Info message through log4net. Each Append
 * overload turns its enum arguments into their names and passes empty strings for the parts it
 * lacks. Write adds the current local time.
 */
using log4net;
using System;
using System.Reflection;

namespace Dratelor.ThreeApp.Common
{
    public class LogOperate
    {
        private readonly static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void Append(LogOperateType type, LogOperateResult result, string user, string msg)
        {
            // Enum.GetName returns null for a value with no defined name, and string.Format prints
            // a null argument as empty text.
            Write(Enum.GetName(typeof(LogOperateType), type), Enum.GetName(typeof(LogOperateResult), result), user, msg);
        }

        public static void Append(LogOperateType type, string user, string msg)
        {
            Write(Enum.GetName(typeof(LogOperateType), type), "", user, msg);
        }       

        public static void Append(  string user, string msg)
        {
            Write("", "", user, msg);
        }

        private  static void Write(string type, string result,string user, string msg)
        {
            // The message text comes first in the output even though it is the last parameter;
            // DateTime.Now.ToString() follows the current culture's format.
            string msgFormat =  string.Format("操作消息:{0}\r\n操作类型:{1}\r\n操作结果:{2}\r\n操作员:{3}\r\n操作时间：{4}\r\n",msg,type,result,user,DateTime.Now.ToString());
            Log.Info(msgFormat);
        }
       
    }
}

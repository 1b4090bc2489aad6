/*
 * Logs a user in through UserDAL and turns the JSON text it returns into shared client state. The
 * outer object's MessVO entry is parsed again as an object, and the login proceeds only if that
 * object has an account entry. If it also has an authList, its entries become rows of
 * CommonFunction.dtRightMenu. The account and token then fill a new Loginer, which becomes
 * Loginer.CurrentUser.
 */
using System;
using System.Linq;
using TelreLio.DAL;
using SelvoFen.Model;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelreLio.Common;
using TelreLio.Common.LoginAuthType;
namespace TelreLio.BLL
{
    public class UserBLL
    {
        /// <summary>
        /// Returns true only when the account parses to a non-null object. A missing key in an auth
        /// entry or account makes ToString run on null and throw, rather than return false.
        /// </summary>
        public bool Login(string type, string userName, string pwd)
        {
            string result = new UserDAL().Login(type, userName, pwd);
            // Any DAL response that contains this marker text counts as a failed login and is
            // never parsed.
            if (!result.Contains("Exception错误"))
            {
                JObject objs = (JObject)JsonConvert.DeserializeObject(result);
                if (objs != null)
                {
                    if (objs["MessVO"] != null)
                    {
                        // MessVO is turned back into text and parsed again, so the cast throws if
                        // it is not a JSON object.
                        JObject data = (JObject)JsonConvert.DeserializeObject(objs["MessVO"].ToString());
                        if (data != null)
                        {
                            if (data["account"] != null)
                            {
                                // authList is optional; without it the shared menu table keeps its
                                // previous contents and the login can still succeed.
                                if (data["authList"] != null)
                                {
                                    JArray deser = (JArray)JsonConvert.DeserializeObject(data["authList"].ToString());
                                    if (deser != null)
                                    {
                                        DataTable dt = CommonFunction.GetMenuTable();
                                        for (int i = 0; i < deser.Count; i++)
                                        {
                                            JObject obj = (JObject)deser[i];
                                            DataRow dr = dt.NewRow();
                                            // Double quotes become spaces and are then trimmed, so
                                            // a value like "A1" is stored as A1.
                                            dr["authCode"] = obj["authCode"].ToString().Replace('"', ' ').Trim();
                                            dr["authName"] = obj["authName"].ToString().Replace('"', ' ').Trim();
                                            dr["ifAccess"] = obj["ifAccess"].ToString().Replace('"', ' ').Trim();
                                            dr["parentCode"] = obj["parentCode"].ToString().Replace('"', ' ').Trim();
                                            dr["sort"] = obj["sort"].ToString().Replace('"', ' ').Trim();
                                            dt.Rows.Add(dr);
                                        }
                                        // The shared menu is replaced only after every row is
                                        // added.
                                        CommonFunction.dtRightMenu = dt;
                                    }
                                }
                                JObject deserObj = (JObject)JsonConvert.DeserializeObject(data["account"].ToString());
                                if (deserObj != null)
                                {
                                    Loginer login = new Loginer();
                                    login.UserID = deserObj["id"].ToString().Replace("\"", "");     //用户ID
                                    login.Account = deserObj["loginAccount"].ToString().Replace("\"", ""); //登陆账号
                                    login.AccountName = deserObj["name"].ToString().Replace("\"", ""); //姓名
                                    // The token is read beside account, not inside it.
                                    login.UserToken = data["token"].ToString().Replace("\"", "");  //服务端Token
                                    login.LoginTime = DateTime.Now;
                                    Loginer.CurrentUser = login;
                                    return true;
                                }
                                
                            }
                            else
                            {
                                return false;
                            }
                            
                        }
                    }
                }
                // This is reached when a JSON level or the account object is null; in the account
                // case the menu may already have been replaced.
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}

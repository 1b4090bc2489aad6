using System;
using System.Data;
using TelreLio.DAL;
using SelvoFen.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace TelreLio.BLL
{
    /// <summary>
    /// 新闻列表与内容：把 NewsListDAL 返回的 JSON 转成 DataSet / NewsModel。
    /// 列表为两个表（Id, Title, CreateTime, HadRead 的行；一行 PageCount）；
    /// 接口拒绝时为一个表，第一格是状态码；空列表为一个没有行的表；调用失败时为 null。
    /// </summary>
    public class NewsListBLL
    {
        /// <summary>
        /// 市场信息的顶层分类
        /// </summary>
        private const string MarketTopId = "7";

        public DataSet GetPZNewsList(string authCode, int pageIndex, int pageSize, bool unRead)
        {
            return ToListSet(new NewsListDAL().GetPZNewsList(authCode, pageIndex, pageSize), unRead);
        }

        public DataSet GetEarlyNewsList(string authCode, int pageIndex, int pageSize, bool unRead)
        {
            return ToListSet(new NewsListDAL().GetEarlyNewsList(authCode, pageIndex, pageSize), unRead);
        }

        public DataSet GetJcNewsList(string authCode, int pageIndex, int pageSize, bool unRead)
        {
            return ToListSet(new NewsListDAL().GetJcNewsList(authCode, pageIndex, pageSize), unRead);
        }

        public DataSet GetTopNewsList(int pageSize, int pageIndex)
        {
            return ToListSet(new NewsListDAL().GetTopNewsList(pageIndex, pageSize), false);
        }

        public DataSet GetMarketsList(string typeid, int pageIndex, int pageSize)
        {
            return ToListSet(new NewsListDAL().GetMarketsList(typeid, pageIndex, pageSize), false);
        }

        public DataSet GetPZNewsListQuery(string authCode, int pageIndex, int pageSize, string days, string keyWords)
        {
            return ToListSet(new NewsListDAL().GetPZNewsListQuery(authCode, pageIndex, pageSize, days, keyWords), false);
        }

        public DataSet GetEarlyNewsListQuery(string authCode, int pageIndex, int pageSize, string days, string keyWords)
        {
            return ToListSet(new NewsListDAL().GetEarlyNewsListQuery(authCode, pageIndex, pageSize, days, keyWords), false);
        }

        public DataSet GetJcNewsListQuery(string authCode, int pageIndex, int pageSize, string days, string keyWords)
        {
            return ToListSet(new NewsListDAL().GetJcNewsListQuery(authCode, pageIndex, pageSize, days, keyWords), false);
        }

        public DataSet GetTopNewsQuery(int pageIndex, int pageSize, string keywords, int days)
        {
            return ToListSet(new NewsListDAL().GetTopNewsQuery(pageIndex, pageSize, keywords, days), false);
        }

        public DataSet GetMarkestQuery(string typeid, int pageIndex, int pageSize, string keywords, int days)
        {
            return ToListSet(new NewsListDAL().GetMarketsQuery(typeid, pageIndex, pageSize, keywords, days), false);
        }

        public NewsModel GetPZNewsContent(string authCode, string id)
        {
            return ToModel(new NewsListDAL().GetPZNewsContent(authCode, id));
        }

        public NewsModel GetJcZzdModel(string authCode, string id)
        {
            return ToModel(new NewsListDAL().GetJcZzdModel(authCode, id));
        }

        public NewsModel getNewsMdl(string id)
        {
            return ToModel(new NewsListDAL().GetNewsModel(id));
        }

        /// <summary>
        /// 最新一条（第一页、每页一条）
        /// </summary>
        public DataSet GetPZMaxId(string authCode)
        {
            return ToListSet(new NewsListDAL().UpdatePZnewsList(authCode), false);
        }

        public DataSet GetZzdMaxId(string authCode)
        {
            return ToListSet(new NewsListDAL().UpdateEarlyNewsList(authCode), false);
        }

        public DataSet GetJcMaxId(string authCode)
        {
            return ToListSet(new NewsListDAL().updateJcNewsList(authCode), false);
        }

        public DataSet GetMarketMaxId()
        {
            return ToListSet(new NewsListDAL().GetMarketsList(MarketTopId, 1, 1), false);
        }

        private static JObject Parse(string result)
        {
            if (string.IsNullOrEmpty(result) || result.Contains("Exception错误"))
                return null;
            try
            {
                // 时间保留接口给的文本
                return JsonConvert.DeserializeObject<JObject>(result, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static string Text(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? "" : token.ToString();
        }

        private static DataSet ToListSet(string result, bool unRead)
        {
            JObject objs = Parse(result);
            if (objs == null)
                return null;
            DataSet ds = new DataSet();
            string status = Text(objs["Status"]);
            if (status != "0")
            {
                DataTable err = new DataTable();
                err.Columns.Add("Status");
                err.Rows.Add(status);
                ds.Tables.Add(err);
                return ds;
            }
            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("Title");
            dt.Columns.Add("CreateTime");
            dt.Columns.Add("HadRead");
            JArray list = objs["List"] as JArray;
            if (list != null)
            {
                foreach (JToken item in list)
                {
                    string hadRead = Text(item["HadRead"]);
                    // unRead: 只保留未读的行
                    if (unRead && hadRead == "1")
                        continue;
                    dt.Rows.Add(Text(item["Id"]), Text(item["Title"]), Text(item["CreateTime"]), hadRead);
                }
            }
            ds.Tables.Add(dt);
            if (dt.Rows.Count > 0)
            {
                DataTable page = new DataTable();
                page.Columns.Add("PageCount");
                page.Rows.Add(Text(objs["PageCount"]));
                ds.Tables.Add(page);
            }
            return ds;
        }

        private static NewsModel ToModel(string result)
        {
            NewsModel model = new NewsModel();
            JObject objs = Parse(result);
            if (objs == null)
                return model;
            string status = Text(objs["Status"]);
            JObject data = objs["Model"] as JObject;
            if (status != "0")
            {
                model.Remarks = status;
                return model;
            }
            if (data == null)
                return model;
            model.Id = Text(data["Id"]);
            model.Title = Text(data["Title"]);
            model.Type = Text(data["Type"]);
            model.Content = Text(data["Content"]);
            model.CreateTime = Text(data["CreateTime"]);
            model.CreateBy = Text(data["CreateBy"]);
            return model;
        }
    }
}

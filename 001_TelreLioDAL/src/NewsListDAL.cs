/*
 * Sends HTTP GET requests for news lists, searches, menus and article contents, and returns the
 * response text without parsing it. There are two groups. The commentary handlers under url carry
 * an auth code plus the login id and token captured when the object is created. The archive
 * handlers under newsurl take an en/, sc/ or tc/ path from the current language and send no
 * credentials. Every method formats a query fragment that starts with "&" and appends it after the
 * handler's opType or type value. ParameterData, also here, describes one SQL parameter that
 * DBEngine turns into SQLite parameters.
 */
using TelreLio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace TelreLio.DAL
{
    public class NewsListDAL:BaseDAL
    {
        /// <summary>
        /// Read once, when the object is created. If the user logs in again or the token changes,
        /// this instance keeps sending the old values.
        /// </summary>
        string userId = Common.LoginAuthType.Loginer.CurrentUser.Account;
        /// <summary>
        /// Sent as the token value with every request to the url handlers, next to loginId.
        /// </summary>
        string token = Common.LoginAuthType.Loginer.CurrentUser.UserToken;
        /// <summary>
        /// 获取盘中列表数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetPZNewsList(string authCode,int pageIndex,int pageSize)
        {
            string html = "";
            // This local url hides the static field of the same name, which is why the base
            // address is written as BaseDAL.url below.
            string url = "";
            // The fragment starts with "&" because it follows "?opType=...". authCode "ab",
            // pageSize 20 and pageIndex 2 give
            // "&Authcode=ab&loginId=<account>&token=<token>&pageSize=20&pageIndex=2". Only keyword
            // values are URL-encoded in this class; the others are inserted as they are.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}", authCode, userId, token, pageSize, pageIndex);
            // The result of GetHttpRequest goes straight back to the caller; no checking or
            // parsing happens here.
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/PanZhongHandlerV2.ashx?opType=PanZhongPageList" + url);
            return html;
        }

        /// <summary>
        /// 更新盘中新闻列表
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string UpdatePZnewsList(string code)
        {
            string html = "";
            string url = "";
            // Same request as GetPZNewsList with pageSize and pageIndex both fixed at 1, so it
            // asks for only the first entry of the first page.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}", code, userId, token, 1, 1);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/PanZhongHandlerV2.ashx?opType=PanZhongPageList" + url);
            return html;
        }

        /// <summary>
        /// 获取盘中列表查询结果数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetPZNewsListQuery(string authCode, int pageIndex, int pageSize,string days,string keyWords)
        {
            string html = "";
            string url = "";
            // keyWords is URL-encoded, so "a b" is sent as "a+b", and a null keyword becomes an
            // empty keywords value. days is inserted as given, and the operation changes from
            // PanZhongPageList to PanZhongQueryList.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}&keywords={5}&days={6}", authCode, userId, token, pageSize, pageIndex,System.Web.HttpUtility.UrlEncode(keyWords),days);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/PanZhongHandlerV2.ashx?opType=PanZhongQueryList" + url);
            return html;
        }
        /// <summary>
        /// 获取盘中新闻数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="id">新闻ID</param>
        /// <returns></returns>
        public string GetPZNewsContent(string authCode,string id)
        {
            string html = "";
            string url = "";
            // Content requests send the item id instead of paging values, along with the same auth
            // code, login id and token.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&id={3}", authCode, userId, token, id);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/PanZhongHandlerV2.ashx?opType=PanZhongContent" + url);
            return html;
        }

        /// <summary>
        /// 获取早电收评列表数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetEarlyNewsList(string authCode, int pageIndex, int pageSize)
        {
            string html = "";
            string url = "";
            // Same parameters as the PanZhong list, sent to the ZZDJC handler with opType
            // ZzdPageList.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}", authCode, userId, token, pageSize, pageIndex);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=ZzdPageList" + url);
            return html;
        }

        /// <summary>
        /// 更新早电收评
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string UpdateEarlyNewsList(string code)
        {
            string html = "";
            string url = "";
            // First entry of the first page of ZzdPageList, built the same way as
            // UpdatePZnewsList.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}", code, userId, token, 1, 1);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=ZzdPageList" + url);
            return html;
        }

        /// <summary>
        /// 获取早电收评列表查询结果数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetEarlyNewsListQuery(string authCode, int pageIndex, int pageSize,string days,string keyWords)
        {
            string html = "";
            string url = "";
            // Operation names are sent exactly as written, and their casing differs between
            // operations (ZZDQueryList here, JcQueryList further down), so they must be copied as
            // they are.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}&keywords={5}&days={6}", authCode, userId, token, pageSize, pageIndex,System.Web.HttpUtility.UrlEncode(keyWords),days);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=ZZDQueryList" + url);
            return html;
        }

        /// <summary>
        /// 获取早责盘后快评列表数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetJcNewsList(string authCode, int pageIndex, int pageSize)
        {
            string html = "";
            string url = "";
            // Same handler and parameters as the early list; only opType JCPageList tells the two
            // apart.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}", authCode, userId, token, pageSize, pageIndex);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=JCPageList" + url);
            return html;
        }

        /// <summary>
        /// Asks JCPageList for a single entry on page 1, as the other update methods do for their
        /// own lists.
        /// </summary>
        public string updateJcNewsList(string code)
        {
            string html = "";
            string url = "";
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}",code, userId, token, 1, 1);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=JCPageList" + url);
            return html;
        }

        /// <summary>
        /// 获取早责盘后列表查询结果数据
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetJcNewsListQuery(string authCode, int pageIndex, int pageSize, string days, string keyWords)
        {
            string html = "";
            string url = "";
            // Search over the JC list: the same parameters as the other searches, with opType
            // JcQueryList.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&pageSize={3}&pageIndex={4}&keywords={5}&days={6}", authCode, userId, token, pageSize, pageIndex,System.Web.HttpUtility.UrlEncode(keyWords),days);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=JcQueryList" + url);
            return html;
        }

        /// <summary>
        /// 获取早责盘后详细数据内容
        /// </summary>
        /// <param name="authCode">加密串</param>
        /// <param name="Id">新闻ID</param>
        /// <returns></returns>
        public string GetJcZzdModel(string authCode,string Id)
        {
            string html = "";
            string url = "";
            // Fetches one item's details from the ZZDJC handler with opType ZzdJcContent and the
            // given Id.
            url = string.Format("&Authcode={0}&loginId={1}&token={2}&id={3}", authCode, userId, token, Id);
            html = Common.CommonFunction.GetHttpRequest(BaseDAL.url + "Interface/ZZDJCHandlerV2.ashx?opType=ZzdJcContent" + url);
            return html;
        }
        #region 核心精华
        /// <summary>
        ///  获取核心精华列表数据
        /// </summary>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetTopNewsList(int pageIndex, int pageSize)
        {
            string html = "";
            string url = "";
            // These archive requests use PageSize and PageIndex with capital letters and send no
            // auth code, login id or token. PageSize is always 10, so pageIndex 3 gives
            // "&PageSize=10&PageIndex=3".
            url = string.Format("&PageSize={0}&PageIndex={1}", 10, pageIndex);
            // Site path by language: EN gives "en/", SC gives "sc/", and any other value,
            // including unset, falls back to "tc/".
            if (Common.CommonAuth.Language == Common.EnumType.Language.EN.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "en/Interface/TelreLio/ArchivesHandler.ashx?type=toparchiveslist" + url);
            else if (Common.CommonAuth.Language == Common.EnumType.Language.SC.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "sc/Interface/TelreLio/ArchivesHandler.ashx?type=toparchiveslist" + url);
            else
                html = Common.CommonFunction.GetHttpRequest(newsurl + "tc/Interface/TelreLio/ArchivesHandler.ashx?type=toparchiveslist" + url);
            return html;
        }

        /// <summary>
        /// 获取核心精华列表查询数据
        /// </summary>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetTopNewsQuery(int pageIndex, int pageSize, string keywords, int days)
        {
            string html = "";
            string url = "";
            // Uses the same language prefix as GetTopNewsList. Here days is an int, so page 2
            // searching "gold" over 7 days sends "&PageSize=10&PageIndex=2&keywords=gold&days=7".
            url = string.Format("&PageSize={0}&PageIndex={1}&keywords={2}&days={3}", 10, pageIndex, System.Web.HttpUtility.UrlEncode(keywords), days);
            if (Common.CommonAuth.Language == Common.EnumType.Language.EN.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "en/Interface/TelreLio/ArchivesHandler.ashx?type=toparchivesquerylist" + url);
            else if (Common.CommonAuth.Language == Common.EnumType.Language.SC.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "sc/Interface/TelreLio/ArchivesHandler.ashx?type=toparchivesquerylist" + url);
            else
                html = Common.CommonFunction.GetHttpRequest(newsurl + "tc/Interface/TelreLio/ArchivesHandler.ashx?type=toparchivesquerylist" + url);
            return html;
        }
        #endregion
        #region 市场声音
        /// <summary>
        /// 获取苹果速递、收评快讯,市场声音某文章列表数据
        /// </summary>
        /// <param name="typeid">文章类型id</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetMarketsList(string typeid, int pageIndex, int pageSize)
        {
            string html = "";
            string url = "";
            // typeid selects the article category on the server. Unlike the top list, pageSize is
            // sent as the caller gives it, so typeid "5", pageSize 20 and pageIndex 1 give
            // "&typeid=5&PageSize=20&PageIndex=1".
            url = string.Format("&typeid={0}&PageSize={1}&PageIndex={2}", typeid, pageSize, pageIndex);
            if (Common.CommonAuth.Language == Common.EnumType.Language.EN.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "en/Interface/TelreLio/ArchivesHandler.ashx?type=archivespagelist" + url);
            else if (Common.CommonAuth.Language == Common.EnumType.Language.SC.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "sc/Interface/TelreLio/ArchivesHandler.ashx?type=archivespagelist" + url);
            else
                html = Common.CommonFunction.GetHttpRequest(newsurl + "tc/Interface/TelreLio/ArchivesHandler.ashx?type=archivespagelist" + url);
            return html;
        }

        /// <summary>
        /// 获取苹果速递、收评快讯,市场声音某文章查询列表
        /// </summary>
        /// <param name="typeid">文章类型id</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <returns></returns>
        public string GetMarketsQuery(string typeid, int pageIndex, int pageSize, string keywords, int days)
        {
            string html = "";
            string url = "";
            // Same fragment as GetMarketsList plus the encoded keywords and the day count, sent
            // with type archivesquerylist.
            url = string.Format("&typeid={0}&PageSize={1}&PageIndex={2}&keywords={3}&days={4}", typeid, pageSize, pageIndex, System.Web.HttpUtility.UrlEncode(keywords), days);
            if (Common.CommonAuth.Language == Common.EnumType.Language.EN.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "en/Interface/TelreLio/ArchivesHandler.ashx?type=archivesquerylist" + url);
            else if (Common.CommonAuth.Language == Common.EnumType.Language.SC.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "sc/Interface/TelreLio/ArchivesHandler.ashx?type=archivesquerylist" + url);
            else
                html = Common.CommonFunction.GetHttpRequest(newsurl + "tc/Interface/TelreLio/ArchivesHandler.ashx?type=archivesquerylist" + url);
            return html;
        }
        /// <summary>
        /// Asks ArctypeHandler rather than ArchivesHandler for the nested types under a parent,
        /// using the same language prefix choice as the article requests.
        /// </summary>
        public string GetChildMenuList(string id)
        {
            string html = "";
            string url = "";
            // The parent id travels as reid, so id "12" gives "&reid=12".
            url = string.Format("&reid={0}", id);
            if (Common.CommonAuth.Language == Common.EnumType.Language.EN.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "en/Interface/TelreLio/ArctypeHandler.ashx?type=nestedarctypelist" + url);
            else if (Common.CommonAuth.Language == Common.EnumType.Language.SC.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "sc/Interface/TelreLio/ArctypeHandler.ashx?type=nestedarctypelist" + url);
            else
                html = Common.CommonFunction.GetHttpRequest(newsurl + "tc/Interface/TelreLio/ArctypeHandler.ashx?type=nestedarctypelist" + url);
            return html;
        }


        /// <summary>
        /// 获取某市场新闻内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetNewsModel(string id)
        {
            string html = "";
            string url = "";
            // Article content is fetched by id alone, so the id must come from one of the archive
            // lists for the same language.
            url = string.Format("&id={0}", id);
            if (Common.CommonAuth.Language == Common.EnumType.Language.EN.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "en/Interface/TelreLio/ArchivesHandler.ashx?type=archivescontent" + url);
            else if (Common.CommonAuth.Language == Common.EnumType.Language.SC.ToString())
                html = Common.CommonFunction.GetHttpRequest(newsurl + "sc/Interface/TelreLio/ArchivesHandler.ashx?type=archivescontent" + url);
            else
                html = Common.CommonFunction.GetHttpRequest(newsurl + "tc/Interface/TelreLio/ArchivesHandler.ashx?type=archivescontent" + url);
            return html;
        }
        #endregion
    }
    /// <summary>
    /// Sql辅助操作实例
    /// </summary>
    public class ParameterData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ParameterData()
        {

        }

        private string _ParameterName;
        private object _Value;
        private DbType _DbType;
        /// <summary>
        /// Holds a PD value that BuilldParameter casts to ParameterDirection by number.
        /// </summary>
        private PD _InOut;
        private int _Size;
        private byte _Precision;
        private string _GroupName;
        private string _FieldName;
        /// <summary>
        /// Decides whether BuilldParameter also splits Value into numbered In parameters through
        /// GetInParameters.
        /// </summary>
        private SqlOperator mSqlOperator;
        /// <summary>
        /// Among these fields, only the name, value, DbType, size and direction are copied onto
        /// SQLite parameters when a command is built; an In condition's operator also splits its
        /// value into one parameter per item.
        /// </summary>
        private bool _ExcludeIfEmpty = false;
        private ParaType _ParaType;
        private bool _IsUseWhere = false;

        /// <summary>
        /// 参数名
        /// </summary>
        public string ParameterName
        {
            get { return this._ParameterName; }
            set { this._ParameterName = value; }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value
        {
            get { return this._Value; }
            set { this._Value = value; }
        }

        /// <summary>
        /// 参数类型
        /// </summary>
        public DbType DbType
        {
            get { return this._DbType; }
            set { this._DbType = value; }
        }

        /// <summary>
        /// 输入输出型
        /// </summary>
        public PD InOut
        {
            get { return this._InOut; }
            set { this._InOut = value; }
        }

        /// <summary>
        /// 允许最大长度
        /// </summary>
        public int Size
        {
            get { return this._Size; }
            set { this._Size = value; }
        }

        /// <summary>
        /// 数值的取值长度
        /// </summary>
        public byte Precision
        {
            get { return this._Precision; }
            set { this._Precision = value; }
        }

        /// <summary>
        /// 组名(如果GroupName为空并UseLike参数为true则不会加入WHERE查询将被会略并警告)
        /// </summary>
        public string GroupName
        {
            get { return this._GroupName; }
            set { this._GroupName = value; }
        }


        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName
        {
            get { return this._FieldName; }
            set { this._FieldName = value; }
        }

        /// <summary>
        /// UseLike为True时对此项设置无效
        /// 表示条件类型
        /// </summary>
        public SqlOperator SqlOperator
        {
            get { return this.mSqlOperator; }
            set { this.mSqlOperator = value; }
        }

        /// <summary>
        /// 为True时参数为NULL或空的条件不加到WHERE类
        /// </summary>
        public bool ExcludeIfEmpty
        {
            get { return this._ExcludeIfEmpty; }
            set { this._ExcludeIfEmpty = value; }
        }

        /// <summary>
        /// 参数类型
        /// </summary>
        public ParaType ParaType
        {
            get { return this._ParaType; }
            set { this._ParaType = value; }
        }

        /// <summary>
        /// 是否是where条件
        /// </summary>
        public bool IsUseWhere
        {
            get { return this._IsUseWhere; }
            set { this._IsUseWhere = value; }
        }

        /// <summary>
        /// In条件:逗号分隔的值每项一个参数(@参数名_序号),Parameter写入其名称,DBEngine绑定其值
        /// </summary>
        public List<KeyValuePair<string, string>> GetInParameters()
        {
            // Convert.ToString turns a null Value into an empty string, so null yields one item
            // with an empty value. "1,,2" yields three items, the middle one empty, and duplicate
            // entries are kept.
            string[] values = Convert.ToString(this._Value).Split(',');
            // Each name is ParameterName, an underscore and the zero-based position, and each
            // value is trimmed: "@id" with "7, 9" gives ("@id_0", "7") and ("@id_1", "9").
            return values.Select((v, i) => new KeyValuePair<string, string>(this._ParameterName + "_" + i, v.Trim())).ToList();
        }
    }
}

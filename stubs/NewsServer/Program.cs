// Stand-in for the news service that UserDAL and NewsListDAL call (the real service can't be had here).
// A plain HttpListener on 127.0.0.1 answering the calls as the DAL spells them, with the JSON that
// UserBLL and NewsListBLL read. Its data sit in news.json (users with
// passwords and granted authCodes, list names, categories, items); the file is re-read when it changes.
//   mono NewsServer.exe PORT [DATA_FILE [UPDATE_DIR]]
// DATA_FILE defaults to news.json beside the exe; UPDATE_DIR (the files served under /update/, i.e.
// {updateUrl}/UpdaterVerson.txt and {updateUrl}/AutoUpdate.exe) defaults to stubs/AutoUpdate/bin/Release.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NewsServer
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(dir, "news.json");
            string updateDir = args.Length > 2 ? args[2] : Path.Combine(dir, "..", "..", "..", "AutoUpdate", "bin", "Release");
            NewsService service = new NewsService(Path.GetFullPath(dataFile), Path.GetFullPath(updateDir));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("NewsServer listening on http://127.0.0.1:{0}/ data {1}", port, Path.GetFullPath(dataFile));
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    service.Handle(ctx);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
                }
            }
        }
    }

    class Item
    {
        public string Id, Lang, List, Category, Title, Content, CreateBy;
        public DateTime Time;
    }

    class Session
    {
        public JObject User;
        public DateTime Expires;
    }

    class NewsService
    {
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        readonly string dataFile, updateDir;
        DateTime stamp;
        long length = -1;
        JObject data;
        List<Item> items;
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        // login account ("" for the archive calls, which carry no user) -> ids read
        readonly Dictionary<string, HashSet<string>> reads = new Dictionary<string, HashSet<string>>();

        public NewsService(string dataFile, string updateDir)
        {
            this.dataFile = dataFile;
            this.updateDir = updateDir;
        }

        /// <summary>Re-reads the data file when its time or size changed. An item's time is its
        /// CreateTime, or MinutesAgo before the moment the file was read.</summary>
        void Reload()
        {
            FileInfo fi = new FileInfo(dataFile);
            if (fi.LastWriteTimeUtc == stamp && fi.Length == length)
                return;
            JObject d = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(dataFile, Encoding.UTF8),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            DateTime now = DateTime.Now;
            List<Item> list = new List<Item>();
            foreach (JObject o in d["Items"])
            {
                string time = (string)o["CreateTime"];
                list.Add(new Item
                {
                    Id = (string)o["Id"], Lang = (string)o["Lang"], List = (string)o["List"],
                    Category = (string)o["Category"] ?? "", Title = (string)o["Title"],
                    Content = (string)o["Content"], CreateBy = (string)o["CreateBy"],
                    Time = time != null ? DateTime.ParseExact(time, TimeFormat, CultureInfo.InvariantCulture)
                                        : now.AddMinutes(-((double?)o["MinutesAgo"] ?? 0)),
                });
            }
            data = d;
            items = list.OrderByDescending(i => i.Time).ThenByDescending(i => i.Id.Length).ThenByDescending(i => i.Id, StringComparer.Ordinal).ToList();
            stamp = fi.LastWriteTimeUtc;
            length = fi.Length;
        }

        public void Handle(HttpListenerContext ctx)
        {
            string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (parts[0] == "update" && parts.Length == 2)
            {
                ServeFile(ctx.Response, parts[1]);
                return;
            }
            Reload();
            NameValueCollection q = HttpUtility.ParseQueryString(ctx.Request.Url.Query, Encoding.UTF8);
            string lang = parts[0].ToUpperInvariant();
            JObject answer = null;
            switch (parts[parts.Length - 1])
            {
                case "UserHandler.ashx":
                    if (q["opType"] == "UserLogin") answer = Login(q);
                    break;
                case "PanZhongHandlerV2.ashx":
                    if (q["opType"] == "PanZhongPageList") answer = UserList(q, "PZ", false);
                    else if (q["opType"] == "PanZhongQueryList") answer = UserList(q, "PZ", true);
                    else if (q["opType"] == "PanZhongContent") answer = UserContent(q, "PZ");
                    break;
                case "ZZDJCHandlerV2.ashx":
                    if (q["opType"] == "ZzdPageList") answer = UserList(q, "EarlyBird", false);
                    else if (q["opType"] == "ZZDQueryList") answer = UserList(q, "EarlyBird", true);
                    else if (q["opType"] == "JCPageList") answer = UserList(q, "Strategy", false);
                    else if (q["opType"] == "JcQueryList") answer = UserList(q, "Strategy", true);
                    else if (q["opType"] == "ZzdJcContent") answer = UserContent(q, null);
                    break;
                case "ArchivesHandler.ashx":
                    if (q["type"] == "toparchiveslist") answer = ListAnswer(Select(lang, "TopNews", null), q, false, "");
                    else if (q["type"] == "toparchivesquerylist") answer = ListAnswer(Select(lang, "TopNews", null), q, true, "");
                    else if (q["type"] == "archivespagelist") answer = ListAnswer(Select(lang, "Markets", q["typeid"]), q, false, "");
                    else if (q["type"] == "archivesquerylist") answer = ListAnswer(Select(lang, "Markets", q["typeid"]), q, true, "");
                    else if (q["type"] == "archivescontent") answer = ContentAnswer(items.Where(i => i.Lang == lang && (i.List == "TopNews" || i.List == "Markets")), q["id"], "");
                    break;
                case "ArctypeHandler.ashx":
                    if (q["type"] == "nestedarctypelist") answer = new JObject(new JProperty("Status", "0"), new JProperty("List", Children(lang, q["reid"])));
                    break;
            }
            if (answer == null)
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.Close(body, false);
        }

        /// <summary>Checks name and password; the token lasts tokenExpires seconds. The authList holds all the
        /// user's codes, in every language, since the program switches language without logging in again.</summary>
        JObject Login(NameValueCollection q)
        {
            string loginId = q["loginid"], password = q["password"];
            JObject user = string.IsNullOrEmpty(loginId) ? null
                : data["Users"].OfType<JObject>().FirstOrDefault(u => (string)u["loginAccount"] == loginId && (string)u["password"] == password);
            if (user == null)
                return new JObject(new JProperty("MessVO", new JObject()));
            int seconds;
            if (!int.TryParse(q["tokenExpires"], out seconds))
                seconds = 24 * 60 * 60;
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = new Session { User = user, Expires = DateTime.UtcNow.AddSeconds(seconds) };
            JArray authList = new JArray();
            foreach (string code in user["authCodes"].Select(c => (string)c))
            {
                string parent = "";
                string[] c = code.Split('-');
                if (c.Length == 3 && c[1] == "BLSH" && c[2] != "0")
                    parent = c[0] + "-BLSH-0";
                else if (c.Length == 3 && c[1] == "MARKETS" && Category(c[2]) != null && (string)Category(c[2])["Parent"] != "")
                    parent = c[0] + "-MARKETS-" + (string)Category(c[2])["Parent"];
                authList.Add(new JObject(new JProperty("authCode", code), new JProperty("authName", AuthName(c)),
                    new JProperty("ifAccess", "1"), new JProperty("parentCode", parent), new JProperty("sort", (authList.Count + 1).ToString())));
            }
            return new JObject(new JProperty("MessVO", new JObject(
                new JProperty("token", token),
                new JProperty("account", new JObject(new JProperty("id", user["id"]), new JProperty("loginAccount", user["loginAccount"]), new JProperty("name", user["name"]))),
                new JProperty("authList", authList))));
        }

        string AuthName(string[] code)
        {
            string lang = code[0];
            if (code.Length == 3 && code[2] != "0" && Category(code[2]) != null)
                return (string)Category(code[2])["Names"][lang];
            return (string)data["Lists"][ListOf(code[1])]?[lang] ?? string.Join("-", code);
        }

        /// <summary>The list an authCode's middle part names (BLSH is PZ; anything else not named is TopNews).</summary>
        static string ListOf(string segment)
        {
            return segment == "BLSH" ? "PZ" : segment == "EARLYBIRD" ? "EarlyBird" : segment == "STRATEGY" ? "Strategy"
                 : segment == "MARKETS" ? "Markets" : "TopNews";
        }

        JObject Category(string id)
        {
            return data["Categories"].OfType<JObject>().FirstOrDefault(c => (string)c["Id"] == id);
        }

        /// <summary>The token must be known, unexpired and belong to loginId (else 12); the Authcode must be
        /// granted to its user (else 13). Gives the account and the items the code opens.</summary>
        JObject Authorize(NameValueCollection q, string list, out string account, out IEnumerable<Item> allowed)
        {
            account = null;
            allowed = null;
            Session s;
            if (q["token"] == null || !sessions.TryGetValue(q["token"], out s) || DateTime.UtcNow >= s.Expires
                || (string)s.User["loginAccount"] != q["loginId"])
                return Status("12");
            string code = q["Authcode"] ?? "";
            string[] c = code.Split('-');
            if (!s.User["authCodes"].Any(g => (string)g == code) || c.Length < 2)
                return Status("13");
            string codeList = ListOf(c[1]);
            // a granted code of another list (e.g. SC-TOPNEWS sent for PanZhong) opens nothing here;
            // list null: the early-bird/strategy content call, which takes either of those codes
            if (list != null ? codeList != list : codeList != "EarlyBird" && codeList != "Strategy")
                return Status("13");
            account = (string)s.User["loginAccount"];
            allowed = Select(c[0], codeList, codeList == "PZ" && c.Length == 3 && c[2] != "0" ? c[2] : null);
            return null;
        }

        JObject UserList(NameValueCollection q, string list, bool query)
        {
            string account;
            IEnumerable<Item> allowed;
            return Authorize(q, list, out account, out allowed) ?? ListAnswer(allowed, q, query, account);
        }

        JObject UserContent(NameValueCollection q, string list)
        {
            string account;
            IEnumerable<Item> allowed;
            return Authorize(q, list, out account, out allowed) ?? ContentAnswer(allowed, q["id"], account);
        }

        /// <summary>Items of a list and language, newest first; a category takes in its child categories.</summary>
        IEnumerable<Item> Select(string lang, string list, string category)
        {
            HashSet<string> cats = null;
            if (!string.IsNullOrEmpty(category))
            {
                cats = new HashSet<string> { category };
                for (bool grew = true; grew;)
                {
                    grew = false;
                    foreach (JObject c in data["Categories"])
                        if (cats.Contains((string)c["Parent"]) && cats.Add((string)c["Id"]))
                            grew = true;
                }
            }
            return items.Where(i => i.Lang == lang && i.List == list && (cats == null || cats.Contains(i.Category)));
        }

        /// <summary>Pages by pageSize/pageIndex (PageCount rounded up); a query keeps items whose title or
        /// content holds every keyword, within the given days back from now.</summary>
        JObject ListAnswer(IEnumerable<Item> selected, NameValueCollection q, bool query, string account)
        {
            if (query)
            {
                string[] words = (q["keywords"] ?? "").Split(new[] { ' ', '\t', '\u3000' }, StringSplitOptions.RemoveEmptyEntries);
                selected = selected.Where(i => words.All(w => i.Title.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0
                                                           || i.Content.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0));
                int days;
                if (int.TryParse(q["days"], out days) && days > 0)
                {
                    DateTime from = DateTime.Now.AddDays(-days);
                    selected = selected.Where(i => i.Time >= from);
                }
            }
            List<Item> all = selected.ToList();
            int pageSize, pageIndex;
            if (!int.TryParse(q["pageSize"], out pageSize) || pageSize < 1) pageSize = 10;
            if (!int.TryParse(q["pageIndex"], out pageIndex) || pageIndex < 1) pageIndex = 1;
            HashSet<string> read = Reads(account);
            JArray list = new JArray();
            foreach (Item i in all.Skip((pageIndex - 1) * pageSize).Take(pageSize))
                list.Add(new JObject(new JProperty("Id", i.Id), new JProperty("Title", i.Title), new JProperty("Type", TypeName(i)),
                    new JProperty("CreateTime", i.Time.ToString(TimeFormat, CultureInfo.InvariantCulture)),
                    new JProperty("HadRead", read.Contains(i.Id) ? "1" : "0")));
            return new JObject(new JProperty("Status", "0"), new JProperty("PageCount", (all.Count + pageSize - 1) / pageSize), new JProperty("List", list));
        }

        /// <summary>An item's content; fetching it marks it read for that account.</summary>
        JObject ContentAnswer(IEnumerable<Item> allowed, string id, string account)
        {
            Item i = allowed.FirstOrDefault(x => x.Id == id);
            if (i == null)
                return Status("0");
            Reads(account).Add(i.Id);
            return new JObject(new JProperty("Status", "0"), new JProperty("Model", new JObject(
                new JProperty("Id", i.Id), new JProperty("Title", i.Title), new JProperty("Type", TypeName(i)),
                new JProperty("Content", i.Content), new JProperty("CreateTime", i.Time.ToString(TimeFormat, CultureInfo.InvariantCulture)),
                new JProperty("CreateBy", i.CreateBy))));
        }

        JArray Children(string lang, string reid)
        {
            return new JArray(data["Categories"].OfType<JObject>().Where(c => (string)c["Parent"] == reid && !string.IsNullOrEmpty(reid))
                .Select(c => new JObject(new JProperty("Id", c["Id"]), new JProperty("Name", c["Names"][lang]),
                    new JProperty("Children", Children(lang, (string)c["Id"])))));
        }

        string TypeName(Item i)
        {
            JObject c = i.Category.Length > 0 ? Category(i.Category) : null;
            return (string)(c != null ? c["Names"][i.Lang] : data["Lists"][i.List]?[i.Lang]) ?? i.List;
        }

        HashSet<string> Reads(string account)
        {
            HashSet<string> set;
            if (!reads.TryGetValue(account, out set))
                reads[account] = set = new HashSet<string>();
            return set;
        }

        static JObject Status(string code)
        {
            return new JObject(new JProperty("Status", code));
        }

        /// <summary>A file of the update folder by name; UpdaterVerson.txt, when not there, is the file
        /// version of the AutoUpdate.exe that is. 404 when missing.</summary>
        void ServeFile(HttpListenerResponse response, string name)
        {
            string path = Path.Combine(updateDir, Path.GetFileName(name));
            byte[] body = null;
            if (File.Exists(path))
                body = File.ReadAllBytes(path);
            else if (name == "UpdaterVerson.txt" && File.Exists(Path.Combine(updateDir, "AutoUpdate.exe")))
            {
                FileVersionInfo v = FileVersionInfo.GetVersionInfo(Path.Combine(updateDir, "AutoUpdate.exe"));
                body = Encoding.UTF8.GetBytes(string.Format("{0}.{1}.{2}.{3}", v.FileMajorPart, v.FileMinorPart, v.FileBuildPart, v.FilePrivatePart));
            }
            if (body == null)
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            response.ContentType = name.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream";
            response.Close(body, false);
        }
    }
}

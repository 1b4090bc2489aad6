using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using SelvoFen.Model;
using TelreLio.BLL;
using TelreLio.Common;
using TelreLio.Common.LoginAuthType;
using TelreLio.DAL;
using Xunit;

/// <summary>
/// Login, lists, search, articles and newest items through UserBLL, NewsListBLL and the DAL against the
/// running news service stand-in (news.json: 12 items per list and language).
/// </summary>
[Collection("news")]
public class NewsServiceTests
{
    private readonly NewsServerFixture news;
    private readonly NewsListBLL bll = new NewsListBLL();

    public NewsServiceTests(NewsServerFixture news)
    {
        this.news = news;
        // CommonAuth.Language is static and TopNewsList_TenPerPageInTheLanguage switches it to EN,
        // so it is reset here to keep every test in SC whatever order xUnit runs them in.
        CommonAuth.Language = "SC";
    }

    private static void LoginAs(string user, string password)
    {
        // The assertion sits in the helper so that a refused login stops the test here rather than
        // showing up later as a refusal code in a list.
        Assert.True(new UserBLL().Login("SC", user, password));
    }

    private static string[] Ids(DataSet ds)
    {
        return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["Id"].ToString()).ToArray();
    }

    private static string[] Titles(DataSet ds)
    {
        return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["Title"].ToString()).ToArray();
    }

    /// <summary>
    /// With 12 items and page size 5, pages hold 5, 5 and 2 rows, and every page reports PageCount
    /// 3.
    /// </summary>
    private static void AssertPage(DataSet ds, int rows, int pageCount)
    {
        Assert.Equal(2, ds.Tables.Count);
        Assert.Equal(rows, ds.Tables[0].Rows.Count);
        Assert.Equal(pageCount.ToString(), ds.Tables[1].Rows[0]["PageCount"].ToString());
    }

    /// <summary>
    /// A search with no match gives a single empty table, with no page-count table.
    /// </summary>
    private static void AssertEmpty(DataSet ds)
    {
        Assert.Single(ds.Tables);
        Assert.Empty(ds.Tables[0].Rows);
    }

    private static string HadRead(DataSet ds, string id)
    {
        // Single throws if the id is missing or repeated, so the item must be on the page that was
        // fetched.
        return ds.Tables[0].Rows.Cast<DataRow>().Single(r => r["Id"].ToString() == id)["HadRead"].ToString();
    }

    // ---- login ----

    [Fact]
    public void Login_FillsCurrentUserAndGrantedMenu()
    {
        Assert.True(new UserBLL().Login("SC", "guest", "guest123"));

        Assert.Equal("guest", Loginer.CurrentUser.Account);
        Assert.Equal("2", Loginer.CurrentUser.UserID);
        Assert.False(string.IsNullOrEmpty(Loginer.CurrentUser.UserToken));
        Assert.Equal(new[] { "SC-TOPNEWS", "SC-BLSH-3", "SC-EARLYBIRD", "SC-MARKETS-24", "EN-TOPNEWS" },
            CommonFunction.dtRightMenu.Rows.Cast<DataRow>().Select(r => r["authCode"].ToString()).Take(5).ToArray());
        // the menu enables just the granted entries; a granted Markets entry takes its category id
        List<MenuModel> menu = MenuTools.GetRigthMenu("SC");
        // These positions follow MenuTools' menu order for guest's four grants; the parent Markets
        // entry stays disabled while its first child is enabled.
        Assert.Equal(new[] { true, false, true, false, false }, menu.Select(m => m.IsEnable).ToArray());
        Assert.Equal(new[] { true, false, false, false, false, false }, menu[1].childList.Select(m => m.IsEnable).ToArray());
        Assert.Equal("24", menu[4].childList[0].Id);
        Assert.False(menu[4].childList[1].IsEnable);
    }

    [Theory]
    [InlineData("guest", "wrong")]
    [InlineData("", "guest123")]
    public void Login_Refused_LeavesCurrentUser(string name, string password)
    {
        LoginAs("demo", "demo123");
        Loginer before = Loginer.CurrentUser;

        Assert.False(new UserBLL().Login("SC", name, password));
        // Assert.Same checks that a refused login does not replace the static user object, not
        // even with an equal copy.
        Assert.Same(before, Loginer.CurrentUser);
    }

    // ---- lists and paging ----

    [Fact]
    public void PZList_PagesAllOrOneCategory()
    {
        LoginAs("demo", "demo123");
        // "SC-BLSH-0" pages across all 12 items (5, 5 and 2 rows, with no overlap between pages),
        // while "SC-BLSH-3" holds only 2.
        DataSet first = bll.GetPZNewsList("SC-BLSH-0", 1, 5, false);
        AssertPage(first, 5, 3);
        DataSet last = bll.GetPZNewsList("SC-BLSH-0", 3, 5, false);
        AssertPage(last, 2, 3);
        Assert.Empty(Ids(first).Intersect(Ids(last)));
        AssertPage(bll.GetPZNewsList("SC-BLSH-3", 1, 15, false), 2, 1);
    }

    [Fact]
    public void EarlyBirdAndStrategyLists_Page()
    {
        LoginAs("demo", "demo123");
        // Both lists hold 12 items: the third page of size 5 has 2 rows, and the second page of
        // size 10 has 2.
        AssertPage(bll.GetEarlyNewsList("SC-EARLYBIRD", 3, 5, false), 2, 3);
        AssertPage(bll.GetJcNewsList("SC-STRATEGY", 2, 10, false), 2, 2);
    }

    [Fact]
    public void TopNewsList_TenPerPageInTheLanguage()
    {
        LoginAs("demo", "demo123");
        CommonAuth.Language = "EN";
        // The list gives 10 rows per page whatever the first argument is, so 12 EN items make 2
        // pages. The ASCII check on titles shows the rows come from the EN list.
        DataSet ds = bll.GetTopNewsList(15, 1);

        AssertPage(ds, 10, 2);
        Assert.All(Titles(ds), t => Assert.True(t.All(c => c < 128), t));
    }

    [Fact]
    public void MarketsList_TopCategoryTakesInItsChildren()
    {
        LoginAs("demo", "demo123");
        // Category 7 gathers the items of its child categories (12, paged as 10 and 2), while
        // child 24 alone has 2.
        AssertPage(bll.GetMarketsList("7", 1, 10), 10, 2);
        AssertPage(bll.GetMarketsList("7", 2, 10), 2, 2);
        AssertPage(bll.GetMarketsList("24", 1, 10), 2, 1);
    }

    [Fact]
    public void ChildMenuList_HoldsTheMarketsCategories()
    {
        LoginAs("demo", "demo123");
        // The DAL returns the raw JSON text, in which Status "0" marks success.
        JObject answer = JObject.Parse(new NewsListDAL().GetChildMenuList("7"));

        Assert.Equal("0", (string)answer["Status"]);
        Assert.Equal(new[] { "24", "23", "21", "20", "22", "43" }, answer["List"].Select(c => (string)c["Id"]).ToArray());
        Assert.Equal("股票", (string)answer["List"][0]["Name"]);
    }

    // ---- search ----

    [Fact]
    public void UserListQueries_KeepKeywordsWithinDays()
    {
        LoginAs("demo", "demo123");
        // All space-separated keywords must match: the second query shares one word with the hit
        // but not the other, so it finds nothing.
        Assert.Equal(new[] { "央行开展逆回购操作" }, Titles(bll.GetPZNewsListQuery("SC-BLSH-0", 1, 15, "30", "央行 逆回购")));
        AssertEmpty(bll.GetPZNewsListQuery("SC-BLSH-0", 1, 15, "30", "央行 黄金"));
        // the early-bird item is about 33 hours old, the strategy one about 13
        AssertEmpty(bll.GetEarlyNewsListQuery("SC-EARLYBIRD", 1, 15, "1", "央行"));
        // 33 hours falls outside a 1-day window (24 h) but inside a 2-day one (48 h). The strategy
        // item, at 13 hours, fits in 1 day.
        AssertPage(bll.GetEarlyNewsListQuery("SC-EARLYBIRD", 1, 15, "2", "央行"), 1, 1);
        AssertPage(bll.GetJcNewsListQuery("SC-STRATEGY", 1, 15, "1", "央行"), 1, 1);
    }

    [Fact]
    public void ArchiveQueries_KeepKeywordsWithinDays()
    {
        LoginAs("demo", "demo123");
        // the top-news item is about 41 hours old; the markets one sits in category 22, under 7
        AssertEmpty(bll.GetTopNewsQuery(1, 15, "央行", 1));
        // The days argument comes last here: 41 hours misses 1 day but fits in 2.
        AssertPage(bll.GetTopNewsQuery(1, 15, "央行", 2), 1, 1);
        AssertPage(bll.GetMarkestQuery("7", 1, 15, "央行", 30), 1, 1);
        // Category 24 is a sibling of 22, so the item under 22 is not found there.
        AssertEmpty(bll.GetMarkestQuery("24", 1, 15, "央行", 30));
    }

    // ---- articles and read marks ----

    [Fact]
    public void PZContent_MarksTheItemRead()
    {
        LoginAs("demo", "demo123");
        // With false, read items stay in the list. The final assertion shows that true leaves them
        // out.
        DataRow row = bll.GetPZNewsList("SC-BLSH-0", 1, 15, false).Tables[0].Rows[3];
        string id = row["Id"].ToString();

        NewsModel model = bll.GetPZNewsContent("SC-BLSH-0", id);

        Assert.Equal(row["Title"].ToString(), model.Title);
        Assert.StartsWith("<p>", model.Content);
        Assert.Equal("1", HadRead(bll.GetPZNewsList("SC-BLSH-0", 1, 15, false), id));
        Assert.DoesNotContain(id, Ids(bll.GetPZNewsList("SC-BLSH-0", 1, 15, true)));
    }

    [Fact]
    public void EarlyBirdAndStrategyContent_MarkTheItemRead()
    {
        LoginAs("demo", "demo123");
        string early = Ids(bll.GetEarlyNewsList("SC-EARLYBIRD", 1, 15, false))[2];
        string strategy = Ids(bll.GetJcNewsList("SC-STRATEGY", 1, 15, false))[2];

        // The same call serves early-bird and strategy articles, chosen by the authCode.
        Assert.Equal(early, bll.GetJcZzdModel("SC-EARLYBIRD", early).Id);
        Assert.Equal(strategy, bll.GetJcZzdModel("SC-STRATEGY", strategy).Id);

        Assert.Equal("1", HadRead(bll.GetEarlyNewsList("SC-EARLYBIRD", 1, 15, false), early));
        Assert.DoesNotContain(strategy, Ids(bll.GetJcNewsList("SC-STRATEGY", 1, 15, true)));
    }

    [Fact]
    public void ArchiveContent_MarksTheItemRead()
    {
        LoginAs("demo", "demo123");
        string top = Ids(bll.GetTopNewsList(15, 1))[4];
        string market = Ids(bll.GetMarketsList("7", 1, 15))[4];

        NewsModel model = bll.getNewsMdl(top);
        Assert.Equal(top, model.Id);
        Assert.Equal("每日十大", model.Type);
        Assert.Equal(market, bll.getNewsMdl(market).Id);

        Assert.Equal("1", HadRead(bll.GetTopNewsList(15, 1), top));
        Assert.Equal("1", HadRead(bll.GetMarketsList("7", 1, 15), market));
    }

    // ---- newest items ----

    [Fact]
    public void MaxIdCalls_GiveTheNewestItem_AndAnAddedOne()
    {
        LoginAs("demo", "demo123");
        // Each max-id call returns one row equal to the head of page 1, so the lists run newest
        // first. GetMarketMaxId takes no category and matches the head of category 7.
        Assert.Equal(Ids(bll.GetPZNewsList("SC-BLSH-0", 1, 15, false))[0], Ids(bll.GetPZMaxId("SC-BLSH-0")).Single());
        Assert.Equal(Ids(bll.GetEarlyNewsList("SC-EARLYBIRD", 1, 15, false))[0], Ids(bll.GetZzdMaxId("SC-EARLYBIRD")).Single());
        Assert.Equal(Ids(bll.GetJcNewsList("SC-STRATEGY", 1, 15, false))[0], Ids(bll.GetJcMaxId("SC-STRATEGY")).Single());
        DataSet market = bll.GetMarketMaxId();
        Assert.Equal(Ids(bll.GetMarketsList("7", 1, 15))[0], Ids(market).Single());
        DateTime before = Convert.ToDateTime(bll.GetPZMaxId("SC-BLSH-0").Tables[0].Rows[0]["CreateTime"]);

        // The server re-reads its data file, so editing it shows the new item without a restart.
        // The finally block puts the original text back so that later tests see the original
        // items.
        string original = File.ReadAllText(news.DataFile, Encoding.UTF8);
        try
        {
            // The item is dated a minute ahead so that it sorts as the newest. The trailing comma
            // fits it in before the first existing item.
            string added = "{\"Id\": \"900\", \"Lang\": \"SC\", \"List\": \"PZ\", \"Category\": \"5\", \"Title\": \"新增提示\", \"Content\": \"<p>新增</p>\", \"CreateTime\": \""
                + DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss") + "\", \"CreateBy\": \"编辑部\"},\n";
            // The insert depends on the file containing exactly "\"Items\": [" followed by a
            // newline. Without that, nothing is added and the check for id 900 fails.
            File.WriteAllText(news.DataFile, original.Replace("\"Items\": [\n", "\"Items\": [\n" + added), Encoding.UTF8);

            DataSet newest = bll.GetPZMaxId("SC-BLSH-0");
            Assert.Equal("900", Ids(newest).Single());
            Assert.True(Convert.ToDateTime(newest.Tables[0].Rows[0]["CreateTime"]) > before);
        }
        finally
        {
            File.WriteAllText(news.DataFile, original, Encoding.UTF8);
        }
    }

    // ---- refused calls ----

    [Fact]
    public void ExpiredToken_Answers12()
    {
        // tokenExpires=0 asks the login handler for a token that is already expired. Because the
        // reply does not go through UserBLL, the current user is built by hand.
        string reply = CommonFunction.GetHttpRequest(news.Url + "Interface/UserHandler.ashx?opType=UserLogin&loginid=guest&password=guest123&language=SC&tokenExpires=0");
        Loginer.CurrentUser = new Loginer { Account = "guest", UserToken = (string)JObject.Parse(reply)["MessVO"]["token"] };

        DataSet ds = bll.GetPZNewsList("SC-BLSH-3", 1, 15, false);
        Assert.Single(ds.Tables);
        Assert.Equal("12", ds.Tables[0].Rows[0][0].ToString());
        // An article call reports the code in Remarks rather than as a table row.
        Assert.Equal("12", bll.GetJcZzdModel("SC-EARLYBIRD", "137").Remarks);
    }

    [Fact]
    public void MissingGrant_Answers13()
    {
        LoginAs("guest", "guest123");

        // guest holds only BLSH-3 among these lists, so the all-category list, the strategy list
        // and category 4 are refused with 13.
        Assert.Equal("13", bll.GetPZNewsList("SC-BLSH-0", 1, 15, false).Tables[0].Rows[0][0].ToString());
        Assert.Equal("13", bll.GetJcMaxId("SC-STRATEGY").Tables[0].Rows[0][0].ToString());
        NewsModel model = bll.GetPZNewsContent("SC-BLSH-4", "102");
        Assert.Null(model.Content);
        Assert.Equal("13", model.Remarks);
    }
}

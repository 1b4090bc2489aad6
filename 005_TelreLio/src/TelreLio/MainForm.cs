/*
 * Runs the main window of a desktop news reader: a NavBar menu of categories on the left, a paged
 * headline list in the middle, and a WebBrowser on the right that shows one article inside the
 * page Forms/ShowNews.html. A menu click or a menu hotkey sets ListType, PZListType,
 * _CurrentMarketId and the static CommonAuth.AuthCode. BindData or SearchData then asks
 * NewsListBLL for one page, BindList fills NewsList from it, and selecting a row calls BindModel,
 * which writes the article into the page and runs NavigationContent and then HilightText on its
 * DOM. MainForm_Load must create listBll and build the menu before the 30-second Timer_Refresh
 * starts. On each tick RefreshTick compares the newest CreateTime of each category with the static
 * *UpdateTime.LastUpdateTime values that InitData seeds, and shows a prompt when a category has
 * something newer. Paging state (PageIndex, AllPage, IsSearch) is shared between list loading, the
 * Prev/Next buttons and the arrow keys.
 */
namespace TelreLio
{
    using mshtml;
    using NavBar;
    using SelvoFen.Model;
    using TelreLio.BaseControl;
    using TelreLio.BLL;
    using TelreLio.Common;
    using TelreLio.Forms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Deployment.Application;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// The form draws its own window controls: panel1 serves as a draggable title bar with the min,
    /// max and close picture boxes, panel4's right and bottom edges resize the window, and
    /// notifyIcon1 lets the window hide to the tray. ComVisible(true) exposes the class to COM, and
    /// the PermissionSet attribute demands full trust from callers.
    /// </summary>
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public class MainForm : BaseForm
    {
        /// <summary>
        /// Holds the items of the page currently shown, in the same order as NewsList. BindList
        /// rebuilds it and splitContainer2_SplitterMoved refills the list from it. It stays null
        /// until the first BindList call.
        /// </summary>
        private List<ListBoxItem> items;
        /// <summary>
        /// Stays null until MainForm_Load assigns it. BindData, SearchData, BindModel, RefreshTick
        /// and InitData all dereference it, so none of them can run before Load.
        /// </summary>
        private NewsListBLL listBll = null;
        private Panel panel1;
        private Panel panel2;
        private Panel panel9;
        private Button btnSearch;
        private Panel panel8;
        private TextBox txtKeyWords;
        private PictureBox pictureBox3;
        private Panel pExit;
        private PictureBox pictureBox2;
        private Label label1;
        private Panel pUser;
        private PictureBox pictureBox1;
        private Label lbUser;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private Panel panel6;
        private Panel panelPage;
        private Button btn_Next;
        private Button btn_Pre;
        private Panel panel7;
        private Panel panel4;
        private Label label3;
        private PictureBox pictureBox5;
        private PictureBox pictureBox4;
        private PictureBox imgClose;
        private PictureBox imgMax;
        private PictureBox imgMin;
        private Label lbFormName;
        private PictureBox pictureBox6;
        /// <summary>
        /// A WinForms timer, so its Tick runs on the UI thread and RefreshTick can touch controls
        /// directly. Load sets its interval and handler. It is stopped whenever a result arrives in
        /// the one-table error shape, and nothing in this class starts it again.
        /// </summary>
        private System.Windows.Forms.Timer Timer_Refresh = new System.Windows.Forms.Timer();
        /// <summary>
        /// Stays true while MainForm_Load sets cbLanguage.SelectedIndex, so that selection does not
        /// trigger a language switch, menu rebuild and INI write. Load clears it right after the
        /// combo is set.
        /// </summary>
        private bool isOnload = true;
        /// <summary>
        /// PageIndex is 1-based and is reset to 1 by every menu click, search and Enter in the
        /// keyword box. AllPage holds the last nonzero PageCount the server returned, and PageSize
        /// fixes 15 rows per request.
        /// </summary>
        private int PageIndex = 1;
        private int PageSize = 15;
        private int AllPage = 0;
        /// <summary>
        /// Holds the name of an EnumType.ListType value as a string, compared through ToString()
        /// everywhere. An empty string means nothing is selected, and BindMenu uses that to decide
        /// how to pick the initial selection.
        /// </summary>
        private string ListType = "";
        /// <summary>
        /// Consulted only when ListType is PZ. Only BuyLowSellHigh passes AllUnRead and records
        /// PZUpdateTime.LoadTime; every other PZ item type passes false.
        /// </summary>
        private string PZListType = EnumType.PZType.BuyLowSellHigh.ToString();
        /// <summary>
        /// Passed to GetMarketsList and GetMarkestQuery. Only the id "7" updates
        /// MarketUpdateTime.LoadTime in BindData.
        /// </summary>
        private string _CurrentMarketId;
        /// <summary>
        /// These three flags are passed as the unread argument of the PZ, EarlyBird and Strategy
        /// list calls. They keep their initial false throughout this class.
        /// </summary>
        private bool AllUnRead = false;
        private bool ZZDUnRead = false;
        private bool JcUnRead = false;
        /// <summary>
        /// Remembers the window state last chosen through imgMax_Click. When the window is
        /// minimized, a left click on the tray icon restores this state.
        /// </summary>
        private FormWindowState CurrentState = FormWindowState.Normal;
        /// <summary>
        /// Decides whether the Prev/Next buttons and the arrow keys reload the page through
        /// SearchData (true) or BindData (false).
        /// </summary>
        private bool IsSearch = false;
        /// <summary>
        /// Set true when the form is hidden by HideForm or minimized by imgMin_Click, and cleared
        /// by ShowForm. notifyIcon1_MouseClick reads it to choose between showing the form and
        /// toggling the minimized state.
        /// </summary>
        private bool isHide = false;
        /// <summary>
        /// Keeps the raw HTML of the last article that BindModel loaded.
        /// </summary>
        private string _content = "";
        /// <summary>
        /// {0} receives the HTML-encoded article title, and BindModel places the result in the page
        /// element with id "title".
        /// </summary>
        private string titleContent = "<h2 style='font-weight: bold; font-family: 微软雅黑'>{0}</h2>";
        /// <summary>
        /// {0} receives the encoded article type and {1} the encoded creation time. The three
        /// anchors call the page functions max, mid and mini, the same names BindModel invokes
        /// through InvokeScript to apply CommonAuth.FontSize.
        /// </summary>
        private string subhead = " <div class='doZoom'>\r\n                 <a href='javascript:max();' class='welvazo_ztdx_3'></a>\r\n                 <a href='javascript:mid();' class='welvazo_ztdx_2'></a>\r\n                 <a href='javascript:mini();' class='welvazo_ztdx_1'></a>\r\n             </div><span>{0}</span>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<span>{1}\r\n      </span>";
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip cmsMenu;
        private ToolStripMenuItem cmsExit;
        private WebBrowser webBrowser1;
        private UserListBox NewsList;
        private Label lbNoList;
        private Panel pAbout;
        private PictureBox pictureBox7;
        private Label label2;
        /// <summary>
        /// Holds the cursor position inside panel1 at mouse-down. panel1_MouseMove subtracts it
        /// from the screen position so the grabbed point stays under the cursor while the window
        /// moves.
        /// </summary>
        private Point mPoint = new Point();
        /// <summary>
        /// One MenuModel per NavBar group, in the order BindMenu added the groups. Because of that,
        /// index i here and bar_Menu group i describe the same category; bar_Menu_ItemClick,
        /// ProcessCmdKey and RefreshTick all depend on this.
        /// </summary>
        private List<MenuModel> groupList;
        private NavBar bar_Menu;
        private ToolStripMenuItem itemAbount;
        private ContextMenuStrip configMenu;
        private ToolStripMenuItem itemConfig;
        private ToolStripMenuItem itemAbout;
        private PanelEx panelEx1;
        private PictureBox btnMenu;
        private IContainer components = null;
        /// <summary>
        /// isMouseDown and direction are set by the panel4 mouse handlers. ResizeWindow resizes the
        /// form only while the button is held, and direction picks which edge moves.
        /// </summary>
        private bool isMouseDown = false;
        private EnumType.MouseDirection direction = EnumType.MouseDirection.None;
        private ToolStripMenuItem 检测更新ToolStripMenuItem;
        /// <summary>
        /// This item and the seven items after it get only resources and a name in
        /// InitializeComponent. No click handler is attached to any of them.
        /// </summary>
        private ToolStripMenuItem adfsfasToolStripMenuItem;
        private ToolStripMenuItem sffdasdfToolStripMenuItem;
        private ToolStripMenuItem sfdeererToolStripMenuItem;
        private ToolStripMenuItem erewtertToolStripMenuItem;
        private ToolStripMenuItem wetewrterToolStripMenuItem;
        private ToolStripMenuItem wrtwerwerToolStripMenuItem;
        private ToolStripMenuItem werwrw323ToolStripMenuItem;
        private ToolStripMenuItem thtrghytryToolStripMenuItem;
        private ComboBox cbLanguage;

        /// <summary>
        /// Only builds the controls. Creating the data layer, loading the menu and starting the
        /// timer wait until MainForm_Load.
        /// </summary>
        public MainForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Adds one window style bit to the parameters the window handle is created with.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Uses OR so the style bits the base form already set are kept alongside 0x20000.
                cp.Style |= 0x20000;
                return cp;
            }
        }

        /// <summary>
        /// SelectedIndex is the group and SelectedItemIndex is the child inside it, negative when
        /// the group header itself was clicked. Example: clicking child 0 of group 2 takes
        /// ListType, ItemType, Id and Name from groupList[2].childList[0], then reloads page 1.
        /// </summary>
        private void bar_Menu_ItemClick(object sender, EventArgs e)
        {
            int index = this.bar_Menu.SelectedIndex;
            int num2 = this.bar_Menu.SelectedItemIndex;
            // Any menu click starts again at page 1 in browse mode, even if a search was showing.
            this.PageIndex = 1;
            this.IsSearch = false;
            if ((index > -1) && (this.groupList != null))
            {
                MenuModel model = this.groupList[index];
                this.ListType = model.ListType;
                this.PZListType = model.ItemType;
                // A negative child index means the group header: the group's own Id and Name
                // become the market id and AuthCode.
                if (num2 < 0)
                {
                    this._CurrentMarketId = model.Id;
                    // CommonAuth.AuthCode is static shared state. The list, content and search
                    // calls all read it, so it must be set before BindData runs.
                    CommonAuth.AuthCode = model.Name;
                    this.BindData();
                }
                else
                {
                    // Assumes the group has a childList whenever a child index is reported. The
                    // child's ListType and ItemType override the values copied from the group two
                    // lines earlier.
                    List<MenuModel> childList = model.childList;
                    MenuModel model2 = childList[num2];
                    this.ListType = model2.ListType;
                    this.PZListType = model2.ItemType;
                    this._CurrentMarketId = model2.Id;
                    CommonAuth.AuthCode = model2.Name;
                    this.BindData();
                }
            }
        }

        /// <summary>
        /// Picks the NewsListBLL call for the current ListType and passes its DataSet to BindList.
        /// A successful result has two tables: rows in table 0 and PageCount in table 1. On page 1
        /// the first row's CreateTime is stored as that category's LoadTime.
        /// </summary>
        private void BindData()
        {
            // Clearing the keyword box means BindModel skips highlighting, since it highlights
            // only when this text is non-empty.
            this.txtKeyWords.Text = string.Empty;
            // If ListType matches no branch, this empty set reaches BindList with zero tables and
            // produces the no-list view.
            DataSet set = new DataSet();
            if (this.ListType == EnumType.ListType.PZ.ToString())
            {
                if (this.PZListType == EnumType.PZType.BuyLowSellHigh.ToString())
                {
                    set = this.listBll.GetPZNewsList(CommonAuth.AuthCode, this.PageIndex, this.PageSize, this.AllUnRead);
                    // Checking for two tables and page 1 keeps error results and later pages from
                    // overwriting LoadTime. Convert.ToDateTime throws if the cell is not a date.
                    if (((set != null) && (set.Tables.Count == 2)) && ((set.Tables[0].Rows.Count > 0) && (this.PageIndex == 1)))
                    {
                        PZUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(set.Tables[0].Rows[0]["CreateTime"].ToString()));
                    }
                }
                else
                {
                    // PZ item types other than BuyLowSellHigh always request all rows (false) and
                    // leave PZUpdateTime untouched.
                    set = this.listBll.GetPZNewsList(CommonAuth.AuthCode, this.PageIndex, this.PageSize, false);
                }
            }
            else if (this.ListType == EnumType.ListType.EarlyBird.ToString())
            {
                set = this.listBll.GetEarlyNewsList(CommonAuth.AuthCode, this.PageIndex, this.PageSize, this.ZZDUnRead);
                if (((set != null) && (set.Tables.Count == 2)) && ((set.Tables[0].Rows.Count > 0) && (this.PageIndex == 1)))
                {
                    ZZDUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(set.Tables[0].Rows[0]["CreateTime"].ToString()));
                }
            }
            else if (this.ListType == EnumType.ListType.Strategy.ToString())
            {
                set = this.listBll.GetJcNewsList(CommonAuth.AuthCode, this.PageIndex, this.PageSize, this.JcUnRead);
                if (((set != null) && (set.Tables.Count == 2)) && ((set.Tables[0].Rows.Count > 0) && (this.PageIndex == 1)))
                {
                    JCUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(set.Tables[0].Rows[0]["CreateTime"].ToString()));
                }
            }
            else if (this.ListType == EnumType.ListType.TopNews.ToString())
            {
                // This call takes PageSize before PageIndex, the reverse of the other list calls,
                // and needs no AuthCode.
                set = this.listBll.GetTopNewsList(this.PageSize, this.PageIndex);
            }
            else if (this.ListType == EnumType.ListType.Markets.ToString())
            {
                set = this.listBll.GetMarketsList(this._CurrentMarketId, this.PageIndex, this.PageSize);
                // The load time is recorded for the market list only when _CurrentMarketId is "7".
                if ((((set != null) && (set.Tables.Count == 2)) && ((set.Tables[0].Rows.Count > 0) && (this.PageIndex == 1))) && (this._CurrentMarketId == "7"))
                {
                    MarketUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(set.Tables[0].Rows[0]["CreateTime"].ToString()));
                }
            }
            this.BindList(set);
        }

        /// <summary>
        /// Renders one of three result shapes. Two tables with rows in both fill the list and set
        /// the paging buttons. One table with rows is an error whose code sits in its first cell.
        /// Anything else, including null, gives the empty view.
        /// </summary>
        private void BindList(DataSet ds)
        {
            this.NewsList.Items.Clear();
            // A fresh list replaces the previous page so that splitContainer2_SplitterMoved
            // re-adds exactly what is now shown.
            this.items = new List<ListBoxItem>();


            // Both tables need at least one row. A page whose PageCount table is empty falls to
            // the final else and shows the no-list label.
            if (((ds != null) && (ds.Tables.Count == 2)) && ((ds.Tables[0].Rows.Count > 0) && (ds.Tables[1].Rows.Count > 0)))
            {
                this.lbNoList.Visible = false;
                this.NewsList.ListType = this.ListType;
                // BeginUpdate and EndUpdate suppress repainting while the rows are added one by
                // one.
                this.NewsList.BeginUpdate();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    ListBoxItem item = new ListBoxItem {
                        Id = row["Id"].ToString(),
                        Title = row["Title"].ToString()
                    };
                    // A HadRead value of "1" selects the read icon; any other value, including an
                    // empty one, selects the unread icon.
                    bool flag = row["HadRead"].ToString() == "1";
                    // Each ListType has its own pair of icons under Images in the startup folder.
                    // An unmatched ListType leaves item.Image unset. Image.FromFile throws when a
                    // file is missing.
                    if (this.ListType == EnumType.ListType.PZ.ToString())
                    {
                        if (flag)
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/pzread.png");
                        }
                        else
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/pzunread.png");
                        }
                    }
                    else if (this.ListType == EnumType.ListType.EarlyBird.ToString())
                    {
                        if (flag)
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/zzdread.png");
                        }
                        else
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/zzdunread.png");
                        }
                    }
                    else if (this.ListType == EnumType.ListType.Strategy.ToString())
                    {
                        if (flag)
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/jcread.png");
                        }
                        else
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/jcunread.png");
                        }
                    }
                    else if (this.ListType == EnumType.ListType.TopNews.ToString())
                    {
                        if (flag)
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/topread.png");
                        }
                        else
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/topunread.png");
                        }
                    }
                    else if (this.ListType == EnumType.ListType.Markets.ToString())
                    {
                        if (flag)
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/marread.png");
                        }
                        else
                        {
                            item.Image = Image.FromFile(Application.StartupPath + @"/Images/marunread.png");
                        }
                    }
                    // Mac carries the row's CreateTime text to the owner-drawn list item.
                    item.Mac = row["CreateTime"].ToString();
                    this.NewsList.Items.Add(item);
                    this.items.Add(item);
                }
                this.NewsList.EndUpdate();
                // Clearing the selection keeps the previous article from looking selected after
                // the rows change.
                this.NewsList.SelectedIndex = -1;
                // Table 1 carries the page count. A value of 0 leaves AllPage at its previous
                // value.
                int num = Convert.ToInt32(ds.Tables[1].Rows[0]["PageCount"].ToString());
                if (num != 0)
                {
                    this.AllPage = num;
                }
                // Sets the Prev and Next buttons from PageIndex against AllPage. With AllPage 3:
                // page 1 enables only Next, page 2 enables both, page 3 enables only Prev. With
                // AllPage 1, page 1 disables both.
                if (this.PageIndex == 1)
                {
                    this.btn_Pre.Enabled = false;
                    this.btn_Pre.ForeColor = Color.Gray;
                    if (this.PageIndex < this.AllPage)
                    {
                        this.btn_Next.Enabled = true;
                        this.btn_Next.ForeColor = ColorTranslator.FromHtml("#4582be");
                    }
                    else
                    {
                        this.btn_Next.Enabled = false;
                        this.btn_Next.ForeColor = Color.Gray;
                    }
                }
                else if (this.PageIndex < this.AllPage)
                {
                    this.btn_Pre.Enabled = true;
                    this.btn_Pre.ForeColor = ColorTranslator.FromHtml("#4582be");
                    this.btn_Next.Enabled = true;
                    this.btn_Next.ForeColor = ColorTranslator.FromHtml("#4582be");
                }
                else if (this.PageIndex == this.AllPage)
                {
                    this.btn_Pre.Enabled = true;
                    this.btn_Pre.ForeColor = ColorTranslator.FromHtml("#4582be");
                    this.btn_Next.Enabled = false;
                    this.btn_Next.ForeColor = Color.Gray;
                }
                else if (this.PageIndex > num)
                {
                    this.btn_Next.Enabled = false;
                    this.btn_Next.ForeColor = Color.Gray;
                }
                // The TopNews list is shown without the paging panel; every other type shows it.
                if (this.ListType == EnumType.ListType.TopNews.ToString())
                {
                    this.panelPage.Visible = false;
                }
                else
                {
                    this.panelPage.Visible = true;
                }
            }
            else if (((ds != null) && (ds.Tables.Count == 1)) && (ds.Tables[0].Rows.Count > 0))
            {
                this.btn_Next.Enabled = false;
                this.btn_Pre.Enabled = false;
                this.btn_Next.ForeColor = Color.Gray;
                this.btn_Pre.ForeColor = Color.Gray;
                // Checks that the page's title element exists because the browser may not have
                // finished loading ShowNews.html. The other two elements are assumed present
                // whenever title is.
                if (this.webBrowser1.Document.GetElementById("title") != null)
                {
                    this.webBrowser1.Document.GetElementById("title").InnerHtml = "";
                    this.webBrowser1.Document.GetElementById("subhead").InnerHtml = "";
                    this.webBrowser1.Document.GetElementById("newsContent").InnerHtml = "";
                }
                // Stopping the timer keeps the periodic poll from running again after an error.
                this.Timer_Refresh.Stop();
                // GetErrorMsg turns the code in the first cell into the warning text. Code "12"
                // also calls ReLogin with the startup path after the warning closes.
                string errCode = ds.Tables[0].Rows[0][0].ToString();
                Dictionary<string, string> interfaceStatus = EnumType.GetInterfaceStatus();
                string msg = CommonFunction.GetErrorMsg(errCode);
                Msg.Warning(msg);
                if (errCode == "12")
                {
                    CommonFunction.ReLogin(Application.StartupPath);
                }
            }
            else
            {
                this.btn_Next.Enabled = false;
                this.btn_Pre.Enabled = false;
                this.btn_Next.ForeColor = Color.Gray;
                this.btn_Pre.ForeColor = Color.Gray;
                this.lbNoList.Visible = true;
                this.panelPage.Visible = false;
                if (this.webBrowser1.Document.GetElementById("title") != null)
                {
                    this.webBrowser1.Document.GetElementById("title").InnerHtml = "";
                    this.webBrowser1.Document.GetElementById("subhead").InnerHtml = "";
                    this.webBrowser1.Document.GetElementById("newsContent").InnerHtml = "";
                }
            }
        }

        /// <summary>
        /// Fetches one article by Id with the call that matches ListType: PZ uses GetPZNewsContent,
        /// EarlyBird and Strategy share GetJcZzdModel, and every other type uses getNewsMdl without
        /// AuthCode. It writes title, subhead and content into the page, reapplies the font size,
        /// scrolls to the top, adds anchors, and highlights the keyword if there is one.
        /// </summary>
        private void BindModel(string Id)
        {
            Console.WriteLine("BindModel");
            NewsModel newsMdl = new NewsModel();
            if (this.ListType == EnumType.ListType.PZ.ToString())
            {
                newsMdl = this.listBll.GetPZNewsContent(CommonAuth.AuthCode, Id);
            }
            else if ((this.ListType == EnumType.ListType.EarlyBird.ToString()) || (this.ListType == EnumType.ListType.Strategy.ToString()))
            {
                newsMdl = this.listBll.GetJcZzdModel(CommonAuth.AuthCode, Id);
            }
            else
            {
                newsMdl = this.listBll.getNewsMdl(Id);
            }
            // A null model or null Content counts as a failure, and Remarks is then read as an
            // error code.
            if ((newsMdl != null) && (newsMdl.Content != null))
            {
                string content = newsMdl.Content;
                this._content = content;
                // The title, type and time are HTML-encoded before insertion. Content is written
                // into newsContent as HTML unchanged.
                string str2 = string.Format(this.titleContent, System.Net.WebUtility.HtmlEncode(Convert.ToString(newsMdl.Title)));
                string str3 = string.Format(this.subhead, System.Net.WebUtility.HtmlEncode(Convert.ToString(newsMdl.Type)), System.Net.WebUtility.HtmlEncode(Convert.ToString(newsMdl.CreateTime)));
                this.webBrowser1.Document.GetElementById("title").InnerHtml = str2;
                this.webBrowser1.Document.GetElementById("subhead").InnerHtml = str3;
                this.webBrowser1.Document.GetElementById("newsContent").InnerHtml = content;
                // Only "min", "mid" and "max" invoke a page script. Any other FontSize leaves the
                // size the page already has.
                if (CommonAuth.FontSize == "min")
                {
                    this.webBrowser1.Document.InvokeScript("mini");
                }
                else if (CommonAuth.FontSize == "mid")
                {
                    this.webBrowser1.Document.InvokeScript("mid");
                }
                else if (CommonAuth.FontSize == "max")
                {
                    this.webBrowser1.Document.InvokeScript("max");
                }
                HtmlDocument document = this.webBrowser1.Document;
                document.Window.ScrollTo(0, 0);
                // The mshtml interfaces give node-level DOM access (nodeType, insertBefore,
                // removeChild) that the two tree walkers need.
                HTMLDocument domDocument = (HTMLDocument) this.webBrowser1.Document.DomDocument;
                IHTMLDOMNode node = (IHTMLDOMNode) this.webBrowser1.Document.Body.DomElement;
                // NavigationContent runs before HilightText because highlighting splits text
                // nodes. A node starting with the marker could otherwise be cut so that it no
                // longer matches.
                this.NavigationContent(domDocument, node);
                if (!string.IsNullOrEmpty(this.txtKeyWords.Text.Trim()))
                {
                    // The trimmed keyword is highlighted, matching the trimmed text used by the
                    // search calls.
                    this.HilightText(domDocument, node, this.txtKeyWords.Text.Trim());
                }
            }
            else
            {
                // An empty or missing Remarks shows nothing, and the article pane keeps its
                // previous content.
                string remarks = (newsMdl != null) ? newsMdl.Remarks : null;
                if (!string.IsNullOrEmpty(remarks))
                {
                    Dictionary<string, string> dictionary2 = EnumType.GetInterfaceStatus();
                    string msg = CommonFunction.GetErrorMsg(remarks);
                    Msg.Warning(msg);
                    if (remarks == "12")
                    {
                        CommonFunction.ReLogin(Application.StartupPath);
                    }
                }
            }
        }

        /// <summary>
        /// Moves one page forward only while PageIndex is below AllPage. Example: with AllPage 3,
        /// page 2 becomes 3 and reloads, while page 3 does nothing. ProcessCmdKey also calls this
        /// with null arguments for the Right arrow.
        /// </summary>
        private void btn_Next_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.PageIndex < this.AllPage)
                {
                    if (!this.IsSearch)
                    {
                        // PageIndex is advanced before the reload because BindData and SearchData
                        // both read it.
                        this.PageIndex++;
                        this.BindData();
                    }
                    else
                    {
                        this.PageIndex++;
                        this.SearchData();
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Moves one page back only while PageIndex is above 1, reloading through SearchData or
        /// BindData according to IsSearch.
        /// </summary>
        private void btn_Pre_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.PageIndex > 1)
                {
                    if (!this.IsSearch)
                    {
                        this.PageIndex--;
                        this.BindData();
                    }
                    else
                    {
                        this.PageIndex--;
                        this.SearchData();
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Enters search mode, sets the list pane's splitter to 0x14b (331) pixels, and runs the
        /// query for page 1.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                this.IsSearch = true;
                this.splitContainer2.SplitterDistance = 0x14b;
                this.PageIndex = 1;
                this.SearchData();
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Matches the clicked item by its Name "cmsExit". The tray icon is hidden before Close so
        /// it does not stay in the notification area after exit.
        /// </summary>
        private void cmsMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem.Name == "cmsExit")
                {
                    this.notifyIcon1.Visible = false;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void configMenu_Opening(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Paints configMenu's background by drawing the main_light_bkg_top123 resource over the
        /// strip's bounds with high-quality smoothing and pixel offset. The rectangle built from
        /// 20,20,20,20 is passed as the fourth argument of ImageDrawRect.DrawRect.
        /// </summary>
        private void configMenu_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            ContextMenuStrip strip = sender as ContextMenuStrip;
            Bitmap bitmap = new Bitmap(strip.Width + 10, strip.Height + 10);
            Rectangle rectangle = new Rectangle(20, 20, 20, 20);
            Rectangle bounds = strip.Bounds;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            ImageDrawRect.DrawRect(graphics, Properties.Resources.main_light_bkg_top123, bounds, Rectangle.FromLTRB(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), 1, 1);
            bitmap.Dispose();
        }

        /// <summary>
        /// Walks the DOM recursively and replaces every text node that contains the keyword,
        /// compared case-insensitively, with alternating plain text nodes and yellow-background
        /// SPANs. Positions are found in a lowercased copy, and the pieces are cut from the
        /// original text so their casing is kept. Example: "Gold and gold" with keyword "gold"
        /// becomes SPAN "Gold", text " and ", SPAN "gold".
        /// </summary>
        private void HilightText(HTMLDocument document, IHTMLDOMNode node, string keyword)
        {
            // nodeType 3 is a DOM text node; every other node type is searched through its
            // children.
            if (node.nodeType == 3)
            {
                string text = node.nodeValue.ToString();
                string str2 = text.ToLower();
                string str3 = keyword.ToLower();
                if (str2.Contains(str3))
                {
                    IHTMLDOMNode parentNode = node.parentNode;
                    // Splitting the lowercased text on the keyword yields one more piece than
                    // there are matches. Example: "gold and gold" splits into "", " and ", "".
                    string[] strArray = str2.Split(new string[] { str3 }, StringSplitOptions.None);
                    int startIndex = 0;
                    string str4 = "";
                    // Runs once per match. startIndex walks the lowercased text and is also used
                    // to index the original, which relies on lowercasing keeping the text's
                    // length.
                    for (int i = 0; i < (strArray.Length - 1); i++)
                    {
                        startIndex = str2.IndexOf(str3, startIndex);
                        str4 = text.Substring(startIndex, keyword.Length);
                        if (strArray[i] != "")
                        {
                            // Recovers the plain text before this match from the original string:
                            // it ends at startIndex and is as long as the lowercased piece.
                            // Example: the second match at index 9 with piece " and " gives
                            // Substring(4, 5).
                            IHTMLDOMNode newChild = document.createTextNode(text.Substring(startIndex - strArray[i].Length, strArray[i].Length));
                            parentNode.insertBefore(newChild, node);
                        }
                        IHTMLDOMNode node3 = document.createTextNode(str4);
                        IHTMLDOMNode node4 = (IHTMLDOMNode) document.createElement("SPAN");
                        IHTMLStyle style = ((IHTMLElement) node4).style;
                        style.color = "black";
                        style.backgroundColor = "yellow";
                        node4.appendChild(node3);
                        parentNode.insertBefore(node4, node);
                        // Moving past the match makes the next IndexOf find the following
                        // occurrence, not the same one.
                        startIndex += str3.Length;
                    }
                    // Text after the last match is kept only when it is non-empty.
                    if (strArray[strArray.Length - 1] != "")
                    {
                        IHTMLDOMNode node5 = document.createTextNode(text.Substring(startIndex));
                        parentNode.insertBefore(node5, node);
                    }
                    // The original node is removed last because each replacement piece was
                    // inserted before it.
                    parentNode.removeChild(node);
                }
            }
            else
            {
                IHTMLDOMChildrenCollection childNodes = node.childNodes as IHTMLDOMChildrenCollection;
                foreach (IHTMLDOMNode node6 in childNodes)
                {
                    // Elements are cast to IHTMLElement to read their id. The element with id
                    // "subhead" and everything under it are skipped, so the type and time line is
                    // not highlighted.
                    if (node6.nodeName != "#text")
                    {
                        string id = ((IHTMLElement) node6).id;
                        if (id == "subhead")
                        {
                            continue;
                        }
                    }
                    this.HilightText(document, node6, keyword);
                }
            }
        }

        /// <summary>
        /// Reads LoginWindow/CloseNow from the INI file. "Y" asks for confirmation and either exits
        /// or hides to the tray. "N" hides to the tray without asking. Any other value, such as an
        /// empty one, asks the user to choose between exit and tray and stores that choice. Nothing
        /// happens when the INI file is missing.
        /// </summary>
        private void imgClose_Click(object sender, EventArgs e)
        {
            try
            {
                string iNI_CONFIG_PATH = Constants.INI_CONFIG_PATH;
                if (File.Exists(iNI_CONFIG_PATH))
                {
                    IniFile file = new IniFile(iNI_CONFIG_PATH);
                    string str2 = file.IniReadValue("LoginWindow", "CloseNow");
                    if (str2.Equals("Y"))
                    {
                        string message = "";
                        // The prompt text follows _Language. A language other than EN, SC or TC
                        // leaves the message empty.
                        if (this._Language == EnumType.Language.EN.ToString())
                        {
                            message = "Are you sure to exit?";
                        }
                        else if (this._Language == EnumType.Language.SC.ToString())
                        {
                            message = "确定退出系统？";
                        }
                        else if (this._Language == EnumType.Language.TC.ToString())
                        {
                            message = "確定退出系統？";
                        }
                        if (Msg.AskQuestion(message))
                        {
                            // The browser control is disposed before Close. Close raises
                            // FormClosed, which calls Application.Exit.
                            this.webBrowser1.Dispose();
                            this.Close();
                        }
                        else
                        {
                            this.HideForm();
                        }
                    }
                    else if (str2.Equals("N"))
                    {
                        this.HideForm();
                    }
                    else
                    {
                        string str4 = "";
                        if (this._Language == EnumType.Language.EN.ToString())
                        {
                            str4 = "Select Yes to exit the system, No to minimize to the tray";
                        }
                        else if (this._Language == EnumType.Language.SC.ToString())
                        {
                            str4 = "选择【是】退出系统，【否】最小化到托盘";
                        }
                        else if (this._Language == EnumType.Language.TC.ToString())
                        {
                            str4 = "選擇【是】退出系統，【否】最小化到托盤";
                        }
                        if (Msg.AskQuestion(str4))
                        {
                            this.webBrowser1.Dispose();
                            this.Close();
                            // Storing "Y" or "N" means later close clicks take one of the branches
                            // above and skip this question.
                            file.IniWriteValue("LoginWindow", "CloseNow", "Y");
                        }
                        else
                        {
                            file.IniWriteValue("LoginWindow", "CloseNow", "N");
                            this.HideForm();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Restores the normal close image and disposes the image it replaces so its resources are
        /// released. Image.FromFile reads the file again each time the handler runs.
        /// </summary>
        private void imgClose_MouseLeave(object sender, EventArgs e)
        {
            Image image = this.imgClose.BackgroundImage;
            this.imgClose.BackgroundImage = Image.FromFile(Application.StartupPath + @"/Images/close1.png");
            image.Dispose();
        }

        /// <summary>
        /// MouseMove fires repeatedly while the cursor moves, so the hover image is reloaded from
        /// disk on every move and the previous instance is disposed each time.
        /// </summary>
        private void imgClose_MouseMove(object sender, MouseEventArgs e)
        {
            Image image = this.imgClose.BackgroundImage;
            this.imgClose.BackgroundImage = Image.FromFile(Application.StartupPath + @"/Images/close2.png");
            image.Dispose();
        }

        /// <summary>
        /// Toggles between normal and maximized. MaximizedBounds is set to the primary screen's
        /// working area first, so the maximized window excludes the taskbar. The resulting state is
        /// kept in CurrentState for the tray restore. panel1_DoubleClick calls this with null
        /// arguments.
        /// </summary>
        private void imgMax_Click(object sender, EventArgs e)
        {
            try
            {
                if (base.WindowState == FormWindowState.Normal)
                {
                    this.MaximizedBounds = Screen.PrimaryScreen.WorkingArea;
                    base.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    base.WindowState = FormWindowState.Normal;
                }
                this.CurrentState = base.WindowState;
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void imgMax_MouseLeave(object sender, EventArgs e)
        {
            Image image = this.imgMax.BackgroundImage;
            this.imgMax.BackgroundImage = Image.FromFile(Application.StartupPath + @"/Images/max1.png");
            image.Dispose();
        }

        private void imgMax_MouseMove(object sender, MouseEventArgs e)
        {
            Image image = this.imgMax.BackgroundImage;
            this.imgMax.BackgroundImage = Image.FromFile(Application.StartupPath + @"/Images/max2.png");
            image.Dispose();
        }

        /// <summary>
        /// Marks the form as hidden, so the next tray click goes through ShowForm and not through
        /// the minimize and restore toggle.
        /// </summary>
        private void imgMin_Click(object sender, EventArgs e)
        {
            try
            {
                base.WindowState = FormWindowState.Minimized;
                this.isHide = true;
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void imgMin_MouseLeave(object sender, EventArgs e)
        {
            Image image = this.imgMin.BackgroundImage;
            this.imgMin.BackgroundImage = Image.FromFile(Application.StartupPath + @"/Images/min1.png");
            image.Dispose();
        }

        private void imgMin_MouseMove(object sender, MouseEventArgs e)
        {
            Image image = this.imgMin.BackgroundImage;
            this.imgMin.BackgroundImage = Image.FromFile(Application.StartupPath + @"/Images/min2.png");
            image.Dispose();
        }

        /// <summary>
        /// The point is in panel1's client coordinates.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            this.mPoint.X = e.X;
            this.mPoint.Y = e.Y;
        }

        /// <summary>
        /// Moves the form while the left button is held by placing it at the screen cursor minus
        /// the grab offset. Example: grabbed at (100, 10) with the cursor now at screen (600, 300),
        /// the form moves to (500, 290).
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    Point position = Control.MousePosition;
                    position.Offset(-this.mPoint.X, -this.mPoint.Y);
                    base.Location = position;
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void panel1_DoubleClick(object sender, EventArgs e)
        {
            this.imgMax_Click(null, null);
        }

        /// <summary>
        /// Disposes the designer container, and with it the components registered there such as the
        /// menus, the notify icon and panelEx1, before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, applies its localized text, images and layout from MainForm's
        /// resources by control name, and wires the event handlers. ResetControlResource later
        /// reapplies resources using these same names. webBrowser1 gets an empty relative Url here,
        /// and MainForm_Load replaces it with ShowNews.html.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.bar_Menu = new NavBar();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lbNoList = new System.Windows.Forms.Label();
            this.NewsList = new TelreLio.BaseControl.UserListBox();
            this.panelPage = new System.Windows.Forms.Panel();
            this.btn_Next = new System.Windows.Forms.Button();
            this.btn_Pre = new System.Windows.Forms.Button();
            this.panel7 = new System.Windows.Forms.Panel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.imgClose = new System.Windows.Forms.PictureBox();
            this.imgMax = new System.Windows.Forms.PictureBox();
            this.imgMin = new System.Windows.Forms.PictureBox();
            this.lbFormName = new System.Windows.Forms.Label();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panelEx1 = new TelreLio.BaseControl.PanelEx(this.components);
            this.btnMenu = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.txtKeyWords = new System.Windows.Forms.TextBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pAbout = new System.Windows.Forms.Panel();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pExit = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pUser = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lbUser = new System.Windows.Forms.Label();
            this.configMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.itemConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.itemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.检测更新ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.adfsfasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sffdasdfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sfdeererToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.erewtertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wetewrterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wrtwerwerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.werwrw323ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thtrghytryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsExit = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panelPage.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.pAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.pExit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.pUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.configMenu.SuspendLayout();
            this.cmsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(77)))), ((int)(((byte)(94)))));
            this.splitContainer1.Panel1.Controls.Add(this.bar_Menu);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            // 
            // bar_Menu
            // 
            resources.ApplyResources(this.bar_Menu, "bar_Menu");
            this.bar_Menu.ExpandIndex = 0;
            this.bar_Menu.GroupMargin = 0;
            this.bar_Menu.GroupSpace = 0;
            this.bar_Menu.Name = "bar_Menu";
            this.bar_Menu.SmallImageList = null;
            this.bar_Menu.ItemClick += new System.EventHandler(this.bar_Menu_ItemClick);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            resources.ApplyResources(this.splitContainer2.Panel1, "splitContainer2.Panel1");
            this.splitContainer2.Panel1.Controls.Add(this.panel6);
            this.splitContainer2.Panel1.Controls.Add(this.panelPage);
            // 
            // splitContainer2.Panel2
            // 
            resources.ApplyResources(this.splitContainer2.Panel2, "splitContainer2.Panel2");
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer2.Panel2.Controls.Add(this.panel7);
            this.splitContainer2.Panel2.Controls.Add(this.panel4);
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Controls.Add(this.lbNoList);
            this.panel6.Controls.Add(this.NewsList);
            this.panel6.Name = "panel6";
            // 
            // lbNoList
            // 
            resources.ApplyResources(this.lbNoList, "lbNoList");
            this.lbNoList.BackColor = System.Drawing.Color.White;
            this.lbNoList.ForeColor = System.Drawing.Color.DarkGray;
            this.lbNoList.Name = "lbNoList";
            // 
            // NewsList
            // 
            resources.ApplyResources(this.NewsList, "NewsList");
            this.NewsList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.NewsList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.NewsList.FormattingEnabled = true;
            this.NewsList.ListType = null;
            this.NewsList.Name = "NewsList";
            this.NewsList.SelectedIndexChanged += new System.EventHandler(this.NewsList_SelectedIndexChanged);
            // 
            // panelPage
            // 
            resources.ApplyResources(this.panelPage, "panelPage");
            this.panelPage.BackColor = System.Drawing.Color.White;
            this.panelPage.Controls.Add(this.btn_Next);
            this.panelPage.Controls.Add(this.btn_Pre);
            this.panelPage.Name = "panelPage";
            // 
            // btn_Next
            // 
            resources.ApplyResources(this.btn_Next, "btn_Next");
            this.btn_Next.FlatAppearance.BorderSize = 0;
            this.btn_Next.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(130)))), ((int)(((byte)(190)))));
            this.btn_Next.Name = "btn_Next";
            this.btn_Next.UseVisualStyleBackColor = true;
            this.btn_Next.Click += new System.EventHandler(this.btn_Next_Click);
            // 
            // btn_Pre
            // 
            resources.ApplyResources(this.btn_Pre, "btn_Pre");
            this.btn_Pre.FlatAppearance.BorderSize = 0;
            this.btn_Pre.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(130)))), ((int)(((byte)(190)))));
            this.btn_Pre.Name = "btn_Pre";
            this.btn_Pre.UseVisualStyleBackColor = true;
            this.btn_Pre.Click += new System.EventHandler(this.btn_Pre_Click);
            // 
            // panel7
            // 
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Controls.Add(this.webBrowser1);
            this.panel7.Name = "panel7";
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Url = new System.Uri("", System.UriKind.Relative);
            this.webBrowser1.WebBrowserShortcutsEnabled = false;

            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this.label3);
            this.panel4.Name = "panel4";
            this.panel4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
            this.panel4.MouseLeave += new System.EventHandler(this.panel4_MouseLeave);
            this.panel4.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.panel4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(143)))), ((int)(((byte)(180)))));
            this.label3.Name = "label3";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.cbLanguage);
            this.panel1.Controls.Add(this.imgClose);
            this.panel1.Controls.Add(this.imgMax);
            this.panel1.Controls.Add(this.imgMin);
            this.panel1.Controls.Add(this.lbFormName);
            this.panel1.Controls.Add(this.pictureBox6);
            this.panel1.Name = "panel1";
            this.panel1.DoubleClick += new System.EventHandler(this.panel1_DoubleClick);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // cbLanguage
            // 
            resources.ApplyResources(this.cbLanguage, "cbLanguage");
            this.cbLanguage.BackColor = System.Drawing.Color.White;
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Items.AddRange(new object[] {
            resources.GetString("cbLanguage.Items"),
            resources.GetString("cbLanguage.Items1"),
            resources.GetString("cbLanguage.Items2")});
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.SelectedIndexChanged += new System.EventHandler(this.cbLanguage_SelectedIndexChanged);
            // 
            // imgClose
            // 
            resources.ApplyResources(this.imgClose, "imgClose");
            this.imgClose.Name = "imgClose";
            this.imgClose.TabStop = false;
            this.imgClose.Click += new System.EventHandler(this.imgClose_Click);
            this.imgClose.MouseLeave += new System.EventHandler(this.imgClose_MouseLeave);
            this.imgClose.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imgClose_MouseMove);
            // 
            // imgMax
            // 
            resources.ApplyResources(this.imgMax, "imgMax");
            this.imgMax.Name = "imgMax";
            this.imgMax.TabStop = false;
            this.imgMax.Click += new System.EventHandler(this.imgMax_Click);
            this.imgMax.MouseLeave += new System.EventHandler(this.imgMax_MouseLeave);
            this.imgMax.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imgMax_MouseMove);
            // 
            // imgMin
            // 
            resources.ApplyResources(this.imgMin, "imgMin");
            this.imgMin.Name = "imgMin";
            this.imgMin.TabStop = false;
            this.imgMin.Click += new System.EventHandler(this.imgMin_Click);
            this.imgMin.MouseLeave += new System.EventHandler(this.imgMin_MouseLeave);
            this.imgMin.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imgMin_MouseMove);
            // 
            // lbFormName
            // 
            resources.ApplyResources(this.lbFormName, "lbFormName");
            this.lbFormName.Name = "lbFormName";
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.splitContainer1);
            this.panel2.Controls.Add(this.panel9);
            this.panel2.Name = "panel2";
            // 
            // panel9
            // 
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(46)))), ((int)(((byte)(130)))), ((int)(((byte)(183)))));
            this.panel9.Controls.Add(this.panelEx1);
            this.panel9.Controls.Add(this.pictureBox5);
            this.panel9.Controls.Add(this.pictureBox4);
            this.panel9.Controls.Add(this.btnSearch);
            this.panel9.Controls.Add(this.panel8);
            this.panel9.Controls.Add(this.pAbout);
            this.panel9.Controls.Add(this.pExit);
            this.panel9.Controls.Add(this.pUser);
            this.panel9.Name = "panel9";
            // 
            // panelEx1
            // 
            resources.ApplyResources(this.panelEx1, "panelEx1");
            this.panelEx1.Controls.Add(this.btnMenu);
            this.panelEx1.Name = "panelEx1";
            // 
            // btnMenu
            // 
            resources.ApplyResources(this.btnMenu, "btnMenu");
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.TabStop = false;
            this.btnMenu.Click += new System.EventHandler(this.pictureBox8_Click);
            this.btnMenu.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.btnMenu.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnMenu_MouseMove);
            // 
            // pictureBox5
            // 
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(132)))), ((int)(((byte)(0)))));
            this.btnSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSearch.FlatAppearance.BorderSize = 0;
            this.btnSearch.ForeColor = System.Drawing.Color.White;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // panel8
            // 
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.BackColor = System.Drawing.Color.White;
            this.panel8.Controls.Add(this.txtKeyWords);
            this.panel8.Controls.Add(this.pictureBox3);
            this.panel8.Name = "panel8";
            // 
            // txtKeyWords
            // 
            resources.ApplyResources(this.txtKeyWords, "txtKeyWords");
            this.txtKeyWords.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtKeyWords.Name = "txtKeyWords";
            this.txtKeyWords.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtKeyWords_KeyDown);
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pAbout
            // 
            resources.ApplyResources(this.pAbout, "pAbout");
            this.pAbout.BackColor = System.Drawing.Color.Transparent;
            this.pAbout.Controls.Add(this.pictureBox7);
            this.pAbout.Controls.Add(this.label2);
            this.pAbout.Name = "pAbout";
            this.pAbout.Click += new System.EventHandler(this.pAbout_Click);
            this.pAbout.MouseLeave += new System.EventHandler(this.pAbout_MouseLeave);
            this.pAbout.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pAbout_MouseMove);
            // 
            // pictureBox7
            // 
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            this.pictureBox7.Click += new System.EventHandler(this.pAbout_Click);
            this.pictureBox7.MouseLeave += new System.EventHandler(this.pAbout_MouseLeave);
            this.pictureBox7.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pAbout_MouseMove);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            this.label2.Click += new System.EventHandler(this.pAbout_Click);
            this.label2.MouseLeave += new System.EventHandler(this.pAbout_MouseLeave);
            this.label2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pAbout_MouseMove);
            // 
            // pExit
            // 
            resources.ApplyResources(this.pExit, "pExit");
            this.pExit.BackColor = System.Drawing.Color.Transparent;
            this.pExit.Controls.Add(this.pictureBox2);
            this.pExit.Controls.Add(this.label1);
            this.pExit.Name = "pExit";
            this.pExit.Click += new System.EventHandler(this.pExit_Click);
            this.pExit.MouseLeave += new System.EventHandler(this.pExit_MouseLeave);
            this.pExit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pExit_MouseMove);
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pExit_Click);
            this.pictureBox2.MouseLeave += new System.EventHandler(this.pExit_MouseLeave);
            this.pictureBox2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pExit_MouseMove);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            this.label1.Click += new System.EventHandler(this.pExit_Click);
            this.label1.MouseLeave += new System.EventHandler(this.pExit_MouseLeave);
            this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pExit_MouseMove);
            // 
            // pUser
            // 
            resources.ApplyResources(this.pUser, "pUser");
            this.pUser.BackColor = System.Drawing.Color.Transparent;
            this.pUser.Controls.Add(this.pictureBox1);
            this.pUser.Controls.Add(this.lbUser);
            this.pUser.Name = "pUser";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // lbUser
            // 
            resources.ApplyResources(this.lbUser, "lbUser");
            this.lbUser.BackColor = System.Drawing.Color.Transparent;
            this.lbUser.ForeColor = System.Drawing.Color.White;
            this.lbUser.Name = "lbUser";
            // 
            // configMenu
            // 
            resources.ApplyResources(this.configMenu, "configMenu");
            this.configMenu.DropShadowEnabled = false;
            this.configMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.itemConfig,
            this.itemAbout,
            this.检测更新ToolStripMenuItem,
            this.adfsfasToolStripMenuItem,
            this.sffdasdfToolStripMenuItem,
            this.sfdeererToolStripMenuItem,
            this.erewtertToolStripMenuItem,
            this.wetewrterToolStripMenuItem,
            this.wrtwerwerToolStripMenuItem,
            this.werwrw323ToolStripMenuItem,
            this.thtrghytryToolStripMenuItem});
            this.configMenu.Name = "contextMenuStrip1";
            this.configMenu.ShowImageMargin = false;
            this.configMenu.Opening += new System.ComponentModel.CancelEventHandler(this.configMenu_Opening);
            this.configMenu.Paint += new System.Windows.Forms.PaintEventHandler(this.configMenu_Paint);
            // 
            // itemConfig
            // 
            resources.ApplyResources(this.itemConfig, "itemConfig");
            this.itemConfig.Name = "itemConfig";
            this.itemConfig.Click += new System.EventHandler(this.itemConfig_Click);
            // 
            // itemAbout
            // 
            resources.ApplyResources(this.itemAbout, "itemAbout");
            this.itemAbout.Name = "itemAbout";
            this.itemAbout.Click += new System.EventHandler(this.itemAbout_Click);
            // 
            // 检测更新ToolStripMenuItem
            // 
            resources.ApplyResources(this.检测更新ToolStripMenuItem, "检测更新ToolStripMenuItem");
            this.检测更新ToolStripMenuItem.Name = "检测更新ToolStripMenuItem";
            this.检测更新ToolStripMenuItem.Click += new System.EventHandler(this.检测更新ToolStripMenuItem_Click);
            // 
            // adfsfasToolStripMenuItem
            // 
            resources.ApplyResources(this.adfsfasToolStripMenuItem, "adfsfasToolStripMenuItem");
            this.adfsfasToolStripMenuItem.Name = "adfsfasToolStripMenuItem";
            // 
            // sffdasdfToolStripMenuItem
            // 
            resources.ApplyResources(this.sffdasdfToolStripMenuItem, "sffdasdfToolStripMenuItem");
            this.sffdasdfToolStripMenuItem.Name = "sffdasdfToolStripMenuItem";
            // 
            // sfdeererToolStripMenuItem
            // 
            resources.ApplyResources(this.sfdeererToolStripMenuItem, "sfdeererToolStripMenuItem");
            this.sfdeererToolStripMenuItem.Name = "sfdeererToolStripMenuItem";
            // 
            // erewtertToolStripMenuItem
            // 
            resources.ApplyResources(this.erewtertToolStripMenuItem, "erewtertToolStripMenuItem");
            this.erewtertToolStripMenuItem.Name = "erewtertToolStripMenuItem";
            // 
            // wetewrterToolStripMenuItem
            // 
            resources.ApplyResources(this.wetewrterToolStripMenuItem, "wetewrterToolStripMenuItem");
            this.wetewrterToolStripMenuItem.Name = "wetewrterToolStripMenuItem";
            // 
            // wrtwerwerToolStripMenuItem
            // 
            resources.ApplyResources(this.wrtwerwerToolStripMenuItem, "wrtwerwerToolStripMenuItem");
            this.wrtwerwerToolStripMenuItem.Name = "wrtwerwerToolStripMenuItem";
            // 
            // werwrw323ToolStripMenuItem
            // 
            resources.ApplyResources(this.werwrw323ToolStripMenuItem, "werwrw323ToolStripMenuItem");
            this.werwrw323ToolStripMenuItem.Name = "werwrw323ToolStripMenuItem";
            // 
            // thtrghytryToolStripMenuItem
            // 
            resources.ApplyResources(this.thtrghytryToolStripMenuItem, "thtrghytryToolStripMenuItem");
            this.thtrghytryToolStripMenuItem.Name = "thtrghytryToolStripMenuItem";
            // 
            // notifyIcon1
            // 
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.ContextMenuStrip = this.cmsMenu;
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            // 
            // cmsMenu
            // 
            resources.ApplyResources(this.cmsMenu, "cmsMenu");
            this.cmsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsExit});
            this.cmsMenu.Name = "contextMenuStrip1";
            this.cmsMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmsMenu_ItemClicked);
            // 
            // cmsExit
            // 
            resources.ApplyResources(this.cmsExit, "cmsExit");
            this.cmsExit.Name = "cmsExit";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "MainForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panelPage.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.pAbout.ResumeLayout(false);
            this.pAbout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.pExit.ResumeLayout(false);
            this.pExit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.pUser.ResumeLayout(false);
            this.pUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.configMenu.ResumeLayout(false);
            this.cmsMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void itemAbout_Click(object sender, EventArgs e)
        {
            frmAbout about = new frmAbout();
            about.ShowDialog();
        }

        /// <summary>
        /// Shows the settings dialog modally and then rereads CommonAuth.TopMost, so a change made
        /// in the dialog applies to this window at once.
        /// </summary>
        private void itemConfig_Click(object sender, EventArgs e)
        {
            ConfigForm form = new ConfigForm();
            form.ShowDialog();
            this.TopMost = CommonAuth.TopMost;
        }

        /// <summary>
        /// Starts AutoUpdate.exe with the quoted argument "1". The bare file name is resolved the
        /// way Process.Start resolves relative names, not against Application.StartupPath.
        /// </summary>
        private void 检测更新ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("AutoUpdate.exe", "\"1\"");
        }

        /// <summary>
        /// Stops and disposes the refresh timer and hides the tray icon, then ends the
        /// application's message loop with Application.Exit.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                this.Timer_Refresh.Stop();
                this.Timer_Refresh.Dispose();
                this.notifyIcon1.Visible = false;
                Application.Exit();
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// The order of setup matters. listBll must exist before BindMenu schedules InitData.
        /// cbLanguage is set while isOnload is still true, so its change handler does nothing. The
        /// timer is started last, after groupList has been built.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The DesignMode guard keeps the designer from running data calls when it hosts the
            // form.
            if (!base.DesignMode)
            {
                try
                {
                    this.listBll = new NewsListBLL();
                    // 0x47e is a width of 1150 pixels, and the left menu pane gets 260 pixels.
                    this.Width = 0x47e;
                    this.splitContainer1.SplitterDistance = 260;
                    base.StartPosition = FormStartPosition.CenterScreen;
                    // Maps the stored language to the combo index: EN is 0, SC is 1, TC is 2. This
                    // must match the order of cbLanguage's items and the mapping in
                    // cbLanguage_SelectedIndexChanged.
                    if (CommonAuth.Language == EnumType.Language.EN.ToString())
                    {
                        this.cbLanguage.SelectedIndex = 0;
                    }
                    else if (CommonAuth.Language == EnumType.Language.SC.ToString())
                    {
                        this.cbLanguage.SelectedIndex = 1;
                    }
                    else if (CommonAuth.Language == EnumType.Language.TC.ToString())
                    {
                        this.cbLanguage.SelectedIndex = 2;
                    }
                    this.isOnload = false;
                    base.TopMost = CommonAuth.TopMost;
                    this.btn_Next.Enabled = false;
                    this.btn_Pre.Enabled = false;
                    this.btn_Next.ForeColor = Color.Gray;
                    this.btn_Pre.ForeColor = Color.Gray;
                    this.webBrowser1.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right) | AnchorStyles.Top;
                    string strResult = string.Format("{0}/Forms/ShowNews.html", Application.StartupPath);
                    // BindList and BindModel look up the title, subhead and newsContent elements
                    // of this page, and BindModel calls its mini, mid and max scripts.
                    this.webBrowser1.Url = new Uri(strResult);
                    this.lbNoList.Visible = false;
                    this.lbNoList.BackColor = Color.White;
                    this.configMenu.Renderer = new CustomProfessionalRenderer();
                    this.configMenu.Padding = new Padding(0);
                    this.notifyIcon1.Text = this.lbFormName.Text;
                    this.BindMenu(CommonAuth.Language);
                    // 0x7530 milliseconds is 30 seconds between polls.
                    this.Timer_Refresh.Interval = 0x7530;
                    this.Timer_Refresh.Tick += new EventHandler(this.Timer_Refresh_Tick);
                    this.Timer_Refresh.Start();
                    this.lbUser.Text = Common.LoginAuthType.Loginer.CurrentUser.Account;
                }
                catch (Exception exception)
                {
                    Logs.WriteLog(exception);
                    Msg.ShowException(exception);
                }
            }
        }

        private void MainForm_MouseDown(object sender, MouseEventArgs e)
        {
            this.isMouseDown = true;
        }

        /// <summary>
        /// Chooses the resize edge from the cursor position within panel4 using a 5-pixel band.
        /// Example: with panel4 at 800x600, the point (797, 598) is RightDown, (797, 300) is Right
        /// and (400, 598) is Down. Outside the band only the cursor changes; direction keeps its
        /// last value until MouseUp clears it.
        /// </summary>
        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if ((e.Location.X >= (this.panel4.Width - 5)) && (e.Location.Y >= (this.panel4.Height - 5)))
                {
                    base.Cursor = Cursors.SizeNWSE;
                    this.direction = EnumType.MouseDirection.RightDown;
                }
                else if (e.Location.X >= (this.panel4.Width - 5))
                {
                    base.Cursor = Cursors.SizeWE;
                    this.direction = EnumType.MouseDirection.Right;
                }
                else if (e.Location.Y >= (this.panel4.Height - 5))
                {
                    base.Cursor = Cursors.SizeNS;
                    this.direction = EnumType.MouseDirection.Down;
                }
                else
                {
                    base.Cursor = Cursors.Arrow;
                }
                // Runs on every move, but ResizeWindow resizes only while isMouseDown is set.
                this.ResizeWindow();
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void MainForm_MouseUp(object sender, MouseEventArgs e)
        {
            this.isMouseDown = false;
            this.direction = EnumType.MouseDirection.None;
        }

        private void panel4_MouseLeave(object sender, EventArgs e)
        {
            base.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads the article whose Id is stored on the selected ListBoxItem. Exceptions are logged
        /// and shown instead of propagating.
        /// </summary>
        private void NewsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListBoxItem item = (ListBoxItem) this.NewsList.SelectedItem;
                string id = item.Id;
                this.BindModel(id);
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Acts only for EarlyBird, whose marker is "&gt;", and Strategy, whose marker is "○". A
        /// text node that starts with the marker is wrapped in an anchor pointing to a new GUID,
        /// and sibling text nodes that contain the rest of that text get a SPAN with that GUID as
        /// id. Example: "&gt;Gold outlook" becomes a link that jumps to the later sibling text
        /// "Gold outlook: ...".
        /// </summary>
        private void NavigationContent(HTMLDocument document, IHTMLDOMNode node)
        {
            string str = ">";
            if (this.ListType == EnumType.ListType.EarlyBird.ToString())
            {
                str = ">";
            }
            else if (this.ListType == EnumType.ListType.Strategy.ToString())
            {
                str = "○";
            }
            else
            {
                // Every other list type leaves the article DOM unchanged.
                return;
            }
            if (node.nodeType == 3)
            {
                string str2 = node.nodeValue.ToString();
                if (str2.StartsWith(str))
                {
                    // A fresh GUID per marked line gives each link its own target id.
                    string uniqueName = Guid.NewGuid().ToString();
                    IHTMLDOMNode parentNode = node.parentNode;
                    IHTMLDOMNode newChild = document.createTextNode(str2);
                    IHTMLDOMNode node4 = (IHTMLDOMNode) document.createElement("a");
                    ((IHTMLElement) node4).setAttribute("href", string.Format("#{0}", uniqueName), 1);
                    node4.appendChild(newChild);
                    // A detached text node has no parent, so it is left as it is.
                    if (parentNode != null)
                    {
                        parentNode.insertBefore(node4, node);
                        parentNode.removeChild(node);
                        // Drops the first character, the marker. Example: ">Gold outlook" gives
                        // "Gold outlook".
                        string strName = str2.Substring(1, str2.Length - 1);
                        IHTMLDOMChildrenCollection childNodes = parentNode.childNodes as IHTMLDOMChildrenCollection;
                        foreach (IHTMLDOMNode node6 in childNodes)
                        {
                            string str4 = Convert.ToString(node6.nodeValue);
                            // Skips non-text siblings, siblings that do not contain the name, and
                            // any sibling identical to the marked text itself.
                            if ((node6.nodeType != 3) || !str4.Contains(strName) || str4.Equals(str2))
                            {
                                continue;
                            }
                            IHTMLDOMNode node7 = document.createTextNode(str4);
                            IHTMLDOMNode node8 = (IHTMLDOMNode) document.createElement("span");
                            ((IHTMLElement) node8).setAttribute("id", uniqueName, 1);
                            node8.appendChild(node7);
                            parentNode.insertBefore(node8, node6);
                            parentNode.removeChild(node6);
                        }
                    }
                }
            }
            else
            {
                IHTMLDOMChildrenCollection childNodes = node.childNodes as IHTMLDOMChildrenCollection;
                foreach (IHTMLDOMNode node9 in childNodes)
                {
                    this.NavigationContent(document, node9);
                }
            }
        }

        /// <summary>
        /// Left clicks only. A hidden form is shown again. A visible normal or maximized form is
        /// minimized. A minimized one is restored to CurrentState.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (this.isHide)
                    {
                        this.ShowForm();
                    }
                    else if ((base.WindowState == FormWindowState.Maximized) || (base.WindowState == FormWindowState.Normal))
                    {
                        base.WindowState = FormWindowState.Minimized;
                    }
                    else
                    {
                        // Setting TopMost on and then off brings the restored window to the front
                        // without leaving it always on top.
                        base.TopMost = true;
                        base.WindowState = this.CurrentState;
                        base.TopMost = false;
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void pAbout_Click(object sender, EventArgs e)
        {
            frmAbout about = new frmAbout();
            about.ShowDialog();
        }

        private void pAbout_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.pAbout.BackColor = Color.Transparent;
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Hovering the About area turns it orange. label2 and pictureBox7 share these handlers, so
        /// hovering them highlights the whole panel.
        /// </summary>
        private void pAbout_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                this.pAbout.BackColor = ColorTranslator.FromHtml("#ff8400");
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// The Right and Left arrows page forward or back when the matching button is enabled. Up
        /// and Down move the list selection only while NewsList itself lacks focus. After that, any
        /// key equal to an enabled menu model's key selects that group or child in bar_Menu. The
        /// original key is then passed to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                if (keyData == Keys.Right)
                {
                    if (this.btn_Next.Enabled)
                    {
                        this.btn_Next_Click(null, null);
                    }
                    else
                    {
                        // When Next is disabled, the base class handles Keys.Space in place of the
                        // arrow, and that result is returned, so the menu hotkey scan is skipped.
                        return base.ProcessCmdKey(ref msg, Keys.Space);
                    }
                }
                else if (keyData == Keys.Left)
                {
                    if (this.btn_Pre.Enabled)
                    {
                        this.btn_Pre_Click(null, null);
                    }
                    else
                    {
                        return base.ProcessCmdKey(ref msg, Keys.Space);
                    }
                }
                else if (keyData == Keys.Up)
                {
                    // When NewsList has focus, its own arrow handling moves the selection, so it
                    // is not moved here as well.
                    if ((this.NewsList.SelectedIndex > 0) && !this.NewsList.Focused)
                    {
                        this.NewsList.SelectedIndex--;
                    }
                }
                else if (keyData == Keys.Down)
                {
                    if ((this.NewsList.SelectedIndex < (this.NewsList.Items.Count - 1)) && !this.NewsList.Focused)
                    {
                        this.NewsList.SelectedIndex++;
                    }
                }
                // Scans the groups in order. A group match selects NavValues(i, -1) and stops the
                // scan. A child match does not stop it, so a later matching child overrides an
                // earlier one.
                if ((this.groupList != null) && (this.groupList.Count > 0))
                {
                    for (int i = 0; i < this.groupList.Count; i++)
                    {
                        MenuModel model = this.groupList[i];
                        if ((model.key == keyData) && model.IsEnable)
                        {
                            this.bar_Menu.SelectItemValue = new NavValues(i, -1);
                            // AuthCode is set here directly so the next data call uses the
                            // hotkey's category.
                            CommonAuth.AuthCode = model.Name;
                            break;
                        }
                        if ((model.childList != null) && (model.childList.Count > 0))
                        {
                            for (int j = 0; j < model.childList.Count; j++)
                            {
                                MenuModel model2 = model.childList[j];
                                if ((model2.key == keyData) && model2.IsEnable)
                                {
                                    CommonAuth.AuthCode = model2.Name;
                                    this.bar_Menu.SelectItemValue = new NavValues(i, j);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// For each enabled group, fetches the newest record of its type. When that record's
        /// CreateTime is later than the type's LastUpdateTime, it shows a localized prompt with the
        /// record's title, stores the new time, and flags every group of that type with hadNew. A
        /// first table without a CreateTime column is read as an error: the timer stops, a warning
        /// is shown, and the method returns without checking the remaining groups.
        /// </summary>
        private void RefreshTick()
        {
            try
            {
                if (this.groupList != null)
                {
                    DataSet set = new DataSet();
                    foreach (MenuModel model in this.groupList)
                    {
                        if (!model.IsEnable)
                        {
                            continue;
                        }
                        if (model.ListType == EnumType.ListType.PZ.ToString())
                        {
                            set = this.listBll.GetPZMaxId(model.Name);
                            if (((set != null) && (set.Tables.Count > 0)) && (set.Tables[0].Rows.Count > 0))
                            {
                                if (set.Tables[0].Columns.Contains("CreateTime"))
                                {
                                    string str = set.Tables[0].Rows[0]["CreateTime"].ToString();
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        DateTime time = Convert.ToDateTime(str);
                                        // LastUpdateTime is a nullable DateTime, and a lifted
                                        // comparison against null is false. No prompt appears
                                        // until InitData or a previous tick has stored a time.
                                        if (time > PZUpdateTime.LastUpdateTime)
                                        {
                                            string message = "";
                                            if (this._Language == EnumType.Language.EN.ToString())
                                            {
                                                message = "You've got new message for Buy-Low-Sell-High";
                                            }
                                            else if (this._Language == EnumType.Language.SC.ToString())
                                            {
                                                message = "【盘中信息】有新消息";
                                            }
                                            else if (this._Language == EnumType.Language.TC.ToString())
                                            {
                                                message = "【盤中信息】有新消息";
                                            }
                                            PromptForm.Show(EnumType.LoadMode.Auto, message, set.Tables[0].Rows[0]["Title"].ToString());
                                            // Storing the shown time keeps the next tick from
                                            // prompting again for the same record.
                                            PZUpdateTime.LastUpdateTime = new DateTime?(time);
                                            if (this.groupList != null)
                                            {
                                                // Every group of this list type is flagged, not only
                                                // the one being polled.
                                                for (int k = 0; k < this.groupList.Count; k++)
                                                {
                                                    if (this.groupList[k].ListType == EnumType.ListType.PZ.ToString())
                                                    {
                                                        this.bar_Menu.Groups[k].hadNew = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The error code sits in the first cell. Code "12" leads to
                                    // ReLogin. The return ends this tick before any later groups
                                    // are checked.
                                    this.Timer_Refresh.Stop();
                                    string errCode = set.Tables[0].Rows[0][0].ToString();
                                    Dictionary<string, string> interfaceStatus = EnumType.GetInterfaceStatus();
                                    string msg = CommonFunction.GetErrorMsg(errCode);
                                    Msg.Warning(msg);
                                    if (errCode == "12")
                                    {
                                        CommonFunction.ReLogin(Application.StartupPath);
                                    }
                                    return;
                                }
                            }
                        }
                        else if (model.ListType == EnumType.ListType.EarlyBird.ToString())
                        {
                            set = this.listBll.GetZzdMaxId(model.Name);
                            if (((set != null) && (set.Tables.Count > 0)) && (set.Tables[0].Rows.Count > 0))
                            {
                                if (set.Tables[0].Columns.Contains("CreateTime"))
                                {
                                    string str4 = set.Tables[0].Rows[0]["CreateTime"].ToString();
                                    if (!string.IsNullOrEmpty(str4))
                                    {
                                        DateTime time7 = Convert.ToDateTime(str4);
                                        if (time7 > ZZDUpdateTime.LastUpdateTime)
                                        {
                                            string str5;
                                            // The EarlyBird prompt has only two texts: EN gets
                                            // English, and every other language, SC and TC
                                            // included, gets the second text.
                                            if (this._Language == EnumType.Language.EN.ToString())
                                            {
                                                str5 = "You've got new message for Early Bird";
                                            }
                                            else
                                            {
                                                str5 = "【早知道】有新消息";
                                            }
                                            PromptForm.Show(EnumType.LoadMode.Auto, str5, set.Tables[0].Rows[0]["Title"].ToString());
                                            ZZDUpdateTime.LastUpdateTime = new DateTime?(time7);
                                            if (this.groupList != null)
                                            {
                                                for (int i = 0; i < this.groupList.Count; i++)
                                                {
                                                    if (this.groupList[i].ListType == EnumType.ListType.EarlyBird.ToString())
                                                    {
                                                        this.bar_Menu.Groups[i].hadNew = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    this.Timer_Refresh.Stop();
                                    string errCode = set.Tables[0].Rows[0][0].ToString();
                                    Dictionary<string, string> interfaceStatus = EnumType.GetInterfaceStatus();
                                    string msg = CommonFunction.GetErrorMsg(errCode);
                                    Msg.Warning(msg);
                                    if (errCode == "12")
                                    {
                                        CommonFunction.ReLogin(Application.StartupPath);
                                    }
                                    return;
                                }
                            }
                        }
                        else if (model.ListType == EnumType.ListType.Strategy.ToString())
                        {
                            set = this.listBll.GetJcMaxId(model.Name);
                            if (((set != null) && (set.Tables.Count > 0)) && (set.Tables[0].Rows.Count > 0))
                            {
                                if (set.Tables[0].Columns.Contains("CreateTime"))
                                {
                                    string str4 = set.Tables[0].Rows[0]["CreateTime"].ToString();
                                    if (!string.IsNullOrEmpty(str4))
                                    {
                                        DateTime time9 = Convert.ToDateTime(str4);
                                        if (time9 > JCUpdateTime.LastUpdateTime)
                                        {
                                            string message = "";
                                            if (this._Language == EnumType.Language.EN.ToString())
                                            {
                                                message = "You've got  new message for Strategy";
                                            }
                                            else if (this._Language == EnumType.Language.SC.ToString())
                                            {
                                                message = "【决策参考】有新消息";
                                            }
                                            else if (this._Language == EnumType.Language.TC.ToString())
                                            {
                                                message = "【決策參考】有新消息";
                                            }
                                            PromptForm.Show(EnumType.LoadMode.Auto, message, set.Tables[0].Rows[0]["Title"].ToString());
                                            JCUpdateTime.LastUpdateTime = new DateTime?(time9);
                                            if (this.groupList != null)
                                            {
                                                for (int m = 0; m < this.groupList.Count; m++)
                                                {
                                                    if (this.groupList[m].ListType == EnumType.ListType.Strategy.ToString())
                                                    {
                                                        this.bar_Menu.Groups[m].hadNew = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    this.Timer_Refresh.Stop();
                                    string errCode = set.Tables[0].Rows[0][0].ToString();
                                    Dictionary<string, string> interfaceStatus = EnumType.GetInterfaceStatus();
                                    string msg = CommonFunction.GetErrorMsg(errCode);
                                    Msg.Warning(msg);
                                    if (errCode == "12")
                                    {
                                        CommonFunction.ReLogin(Application.StartupPath);
                                    }
                                    return;
                                }
                            }
                        }
                        else if (model.ListType == EnumType.ListType.Markets.ToString())
                        {
                            // Unlike the other max-id queries, the markets query takes no group
                            // name.
                            set = this.listBll.GetMarketMaxId();
                            if (((set != null) && (set.Tables.Count > 0)) && (set.Tables[0].Rows.Count > 0))
                            {
                                if (set.Tables[0].Columns.Contains("CreateTime"))
                                {
                                    string str4 = set.Tables[0].Rows[0]["CreateTime"].ToString();
                                    if (!string.IsNullOrEmpty(str4))
                                    {
                                        DateTime time4 = Convert.ToDateTime(str4);
                                        if (time4 > MarketUpdateTime.LastUpdateTime)
                                        {
                                            string message = "";
                                            if (this._Language == EnumType.Language.EN.ToString())
                                            {
                                                message = "You've got new message for Markets";
                                            }
                                            else if (this._Language == EnumType.Language.SC.ToString())
                                            {
                                                message = "【市场信息】有新消息";
                                            }
                                            else if (this._Language == EnumType.Language.TC.ToString())
                                            {
                                                message = "【市場信息】有新消息";
                                            }
                                            PromptForm.Show(EnumType.LoadMode.Auto, message, set.Tables[0].Rows[0]["Title"].ToString());
                                            MarketUpdateTime.LastUpdateTime = new DateTime?(time4);
                                            if (this.groupList != null)
                                            {
                                                for (int j = 0; j < this.groupList.Count; j++)
                                                {
                                                    if (this.groupList[j].ListType == EnumType.ListType.Markets.ToString())
                                                    {
                                                        this.bar_Menu.Groups[j].hadNew = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    this.Timer_Refresh.Stop();
                                    string errCode = set.Tables[0].Rows[0][0].ToString();
                                    Dictionary<string, string> interfaceStatus = EnumType.GetInterfaceStatus();
                                    string msg = CommonFunction.GetErrorMsg(errCode);
                                    Msg.Warning(msg);
                                    if (errCode == "12")
                                    {
                                        CommonFunction.ReLogin(Application.StartupPath);
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// The new size is the screen cursor minus the form's top-left corner. Example: Left 100
        /// and cursor X 900 give a width of 800. RightDown sets width and height together.
        /// </summary>
        private void ResizeWindow()
        {
            if (this.isMouseDown)
            {
                if (this.direction == EnumType.MouseDirection.RightDown)
                {
                    base.Cursor = Cursors.SizeNWSE;
                    base.Width = Control.MousePosition.X - base.Left;
                    base.Height = Control.MousePosition.Y - base.Top;
                }
                else if (this.direction == EnumType.MouseDirection.Right)
                {
                    base.Cursor = Cursors.SizeWE;
                    base.Width = Control.MousePosition.X - base.Left;
                }
                else if (this.direction == EnumType.MouseDirection.Down)
                {
                    base.Cursor = Cursors.SizeNS;
                    base.Height = Control.MousePosition.Y - base.Top;
                }
                else
                {
                    base.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Hides the form and its browser control and marks the form hidden, so the next tray
        /// left-click calls ShowForm.
        /// </summary>
        private void HideForm()
        {
            base.Hide();
            this.webBrowser1.Hide();
            this.isHide = true;
        }

        /// <summary>
        /// Shows the form and its browser again. Setting TopMost on and then off brings the window
        /// to the front without keeping it on top.
        /// </summary>
        private void ShowForm()
        {
            base.Show();
            base.TopMost = true;
            this.webBrowser1.Show();
            this.isHide = false;
            base.TopMost = false;
        }

        /// <summary>
        /// Clears NewsList and re-adds the saved items after the splitter moves. With DrawMode
        /// OwnerDrawVariable the list measures items as they are added, so re-adding measures each
        /// item again at the new width.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            try
            {
                if (this.items != null)
                {
                    this.NewsList.Items.Clear();
                    foreach (ListBoxItem item in this.items)
                    {
                        this.NewsList.Items.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Forwards each tick to RefreshTick. RefreshTick also catches its own exceptions, so this
        /// outer catch covers only what escapes it.
        /// </summary>
        private void Timer_Refresh_Tick(object sender, EventArgs e)
        {
            try
            {
                this.RefreshTick();
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Asks in the current language and, on Yes, disposes the browser and closes the form,
        /// which exits through MainForm_FormClosed. Unlike imgClose_Click there is no tray option
        /// and no INI setting.
        /// </summary>
        private void pExit_Click(object sender, EventArgs e)
        {
            try
            {
                string message = "";
                if (this._Language == EnumType.Language.EN.ToString())
                {
                    message = "Are you sure to exit?";
                }
                else if (this._Language == EnumType.Language.SC.ToString())
                {
                    message = "确定退出系统？";
                }
                else if (this._Language == EnumType.Language.TC.ToString())
                {
                    message = "確定退出系統？";
                }
                if (Msg.AskQuestion(message))
                {
                    this.webBrowser1.Dispose();
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void pExit_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.pExit.BackColor = Color.Transparent;
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        private void pExit_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                this.pExit.BackColor = ColorTranslator.FromHtml("#ff8400");
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Runs the same per-type dispatch as BindData, but with the search variant of each call,
        /// CommonAuth.SearchDays and the keyword. The result goes to BindList, so paging and error
        /// handling work as in browse mode. No LoadTime is recorded here.
        /// </summary>
        public void SearchData()
        {
            DataSet set = new DataSet();
            if (this.ListType == EnumType.ListType.PZ.ToString())
            {
                // PZ, EarlyBird and Strategy pass the keyword trimmed. TopNews and Markets pass it
                // untrimmed and convert SearchDays to int, which throws if it is not numeric.
                set = this.listBll.GetPZNewsListQuery(CommonAuth.AuthCode, this.PageIndex, this.PageSize, CommonAuth.SearchDays, this.txtKeyWords.Text.Trim());
            }
            else if (this.ListType == EnumType.ListType.EarlyBird.ToString())
            {
                set = this.listBll.GetEarlyNewsListQuery(CommonAuth.AuthCode, this.PageIndex, this.PageSize, CommonAuth.SearchDays, this.txtKeyWords.Text.Trim());
            }
            else if (this.ListType == EnumType.ListType.Strategy.ToString())
            {
                set = this.listBll.GetJcNewsListQuery(CommonAuth.AuthCode, this.PageIndex, this.PageSize, CommonAuth.SearchDays, this.txtKeyWords.Text.Trim());
            }
            else if (this.ListType == EnumType.ListType.TopNews.ToString())
            {
                // This query takes PageIndex before PageSize, the reverse of GetTopNewsList.
                set = this.listBll.GetTopNewsQuery(this.PageIndex, this.PageSize, this.txtKeyWords.Text.ToString(), Convert.ToInt32(CommonAuth.SearchDays));
            }
            else if (this.ListType == EnumType.ListType.Markets.ToString())
            {
                set = this.listBll.GetMarkestQuery(this._CurrentMarketId, this.PageIndex, this.PageSize, this.txtKeyWords.Text.ToString(), Convert.ToInt32(CommonAuth.SearchDays));
            }
            this.BindList(set);
        }

        /// <summary>
        /// Any key sets IsSearch, even before Enter. On Enter, a non-empty keyword searches from
        /// page 1. An empty one reloads through BindData, but IsSearch stays true, so Prev and Next
        /// then go through SearchData.
        /// </summary>
        private void txtKeyWords_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                this.IsSearch = true;
                if (e.KeyCode == Keys.Return)
                {
                    this.PageIndex = 1;
                    if (!string.IsNullOrEmpty(this.txtKeyWords.Text.Trim()))
                    {
                        this.SearchData();
                    }
                    else
                    {
                        this.BindData();
                    }
                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
                Msg.ShowException(exception);
            }
        }

        /// <summary>
        /// Shows configMenu aligned to panel7's right edge. Example: with panel7 700 pixels wide
        /// and the menu 150 wide, the menu opens at x 550, y 0.
        /// </summary>
        private void pictureBox8_Click(object sender, EventArgs e)
        {
            this.configMenu.Show(this.panel7, this.panel7.Width - this.configMenu.Width, 0);
        }

        /// <summary>
        /// Ignored during Load. Maps index 0, 1, 2 to EN, SC, TC, rebuilds the menu for that
        /// language, saves it to LoginWindow/Language in the INI file, and reapplies localized
        /// resources. An index outside 0 to 2 leaves CommonAuth.Language as it was, but the rebuild
        /// and INI write still run.
        /// </summary>
        private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.isOnload)
            {
                string iNI_CONFIG_PATH = Constants.INI_CONFIG_PATH;
                IniFile file = new IniFile(iNI_CONFIG_PATH);
                if (this.cbLanguage.SelectedIndex == 0)
                {
                    CommonAuth.Language = EnumType.Language.EN.ToString();
                }
                else if (this.cbLanguage.SelectedIndex == 1)
                {
                    CommonAuth.Language = EnumType.Language.SC.ToString();
                }
                else if (this.cbLanguage.SelectedIndex == 2)
                {
                    CommonAuth.Language = EnumType.Language.TC.ToString();
                }
                // BindMenu clears ListType and every stored update time, so the selection and the
                // polling baseline start over in the new language.
                this.BindMenu(CommonAuth.Language);
                file.IniWriteValue("LoginWindow", "Language", CommonAuth.Language);
                this.SetLanguage();
            }
        }

        /// <summary>
        /// Sets the current thread's UI culture so ComponentResourceManager picks that language's
        /// resources, then records it in _Language for the message texts. An unknown value changes
        /// no culture but is still stored.
        /// </summary>
        private void SetLanguage()
        {
            string str = CommonAuth.Language;
            if (str == EnumType.Language.EN.ToString())
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en");
                this.ApplyResource();
            }
            else if (str == EnumType.Language.SC.ToString())
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CHS");
                this.ApplyResource();
            }
            else if (str == EnumType.Language.TC.ToString())
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CHT");
                this.ApplyResource();
            }
            this._Language = str;
            // ApplyResource resets labels to their resource text, so the account name is written
            // back afterwards.
            this.lbUser.Text = Common.LoginAuthType.Loginer.CurrentUser.Account;
        }

        /// <summary>
        /// Starts from the children of each top-level control. The top-level panels themselves are
        /// not passed to ApplyResources.
        /// </summary>
        private void ApplyResource()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(MainForm));
            foreach (Control control in base.Controls)
            {
                this.ResetControlResource(manager, control.Controls);
            }
        }

        /// <summary>
        /// Reapplies each control's resources by its Name and then restores its previous Location
        /// and Size, so the language switch does not undo the user's resizing or splitter layout.
        /// Recurses into child controls.
        /// </summary>
        private void ResetControlResource(ComponentResourceManager res, Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                Point location = control.Location;
                Size size = control.Size;
                res.ApplyResources(control, control.Name);
                control.Location = location;
                control.Size = size;
                if ((control.Controls != null) && (control.Controls.Count > 0))
                {
                    this.ResetControlResource(res, control.Controls);
                }
            }
        }

        private void btnMenu_MouseLeave(object sender, EventArgs e)
        {
            this.panelEx1.BackColor = Color.Transparent;
        }

        private void btnMenu_MouseMove(object sender, MouseEventArgs e)
        {
            this.panelEx1.BackColor = ColorTranslator.FromHtml("#ff8400");
        }

        /// <summary>
        /// Resets ListType and every LoadTime and LastUpdateTime, clears the NavBar, and loads the
        /// menu models for the language. It adds one collapsed group per model with one item per
        /// child, chooses an initial selection, and finally hands InitData to a DelayLoader.
        /// </summary>
        private void BindMenu(string language)
        {
            this.ListType = "";
            PZUpdateTime.LoadTime = null;
            JCUpdateTime.LoadTime = null;
            MarketUpdateTime.LoadTime = null;
            TopUpdateTime.LoadTime = null;
            ZZDUpdateTime.LoadTime = null;
            PZUpdateTime.LastUpdateTime = null;
            JCUpdateTime.LastUpdateTime = null;
            MarketUpdateTime.LastUpdateTime = null;
            TopUpdateTime.LastUpdateTime = null;
            ZZDUpdateTime.LastUpdateTime = null;
            this.bar_Menu.RemoveGroup();
            this.groupList = MenuTools.GetRigthMenu(language);
            if ((this.groupList != null) && (this.groupList.Count > 0))
            {
                foreach (MenuModel model in this.groupList)
                {
                    NavGroup group1 = this.bar_Menu.AddGroup();
                    group1.Title = model.Text;
                    group1.Id = model.Id;
                    group1.Enable = model.IsEnable;
                    group1.key = model.key;
                    // An enabled PZ group sets AuthCode and ListType. If several qualify, the last
                    // one wins.
                    if ((model.ListType == EnumType.ListType.PZ.ToString()) && model.IsEnable)
                    {
                        CommonAuth.AuthCode = model.Name;
                        this.ListType = EnumType.ListType.PZ.ToString();
                    }
                    if (model.childList != null)
                    {
                        foreach (MenuModel model2 in model.childList)
                        {
                            NavBarItem item = group1.AddItem();
                            item.Text = model2.Text;
                            item.Id = model2.Id;
                            item.Enable = model2.IsEnable;
                            item.key = model2.key;
                        }
                    }
                    group1.GroupState = NavGroupState.collapse;
                }
            }
            // When a PZ group was found, NavValues(1, -1) selects the group at index 1.
            if (this.ListType != "")
            {
                this.bar_Menu.SelectItemValue = new NavValues(1, -1);
            }
            else
            {
                // Otherwise selects the first enabled group, or else the first enabled child of
                // the first group that has one. For a child, ListType and AuthCode are taken from
                // its parent group model, not from the child.
                for (int i = 0; i < this.groupList.Count; i++)
                {
                    MenuModel model3 = this.groupList[i];
                    if (model3.IsEnable)
                    {
                        this.ListType = model3.ListType;
                        CommonAuth.AuthCode = model3.Name;
                        this.bar_Menu.SelectItemValue = new NavValues(i, -1);
                        break;
                    }
                    bool flag = false;
                    if (model3.childList != null)
                    {
                        for (int j = 0; j < model3.childList.Count; j++)
                        {
                            MenuModel model4 = model3.childList[j];
                            if (model4.IsEnable)
                            {
                                this.ListType = model3.ListType;
                                CommonAuth.AuthCode = model3.Name;
                                this.bar_Menu.SelectItemValue = new NavValues(i, j);
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (flag)
                    {
                        break;
                    }
                }
            }
            // InitData runs through DelayLoader.run; when and on which thread it runs is decided
            // inside DelayLoader.
            new DelayLoader { delayProcess = new DelayLoader.LoadProgress(this.InitData) }.run();
        }

        /// <summary>
        /// Seeds each type's LoadTime and LastUpdateTime with the newest CreateTime the server
        /// reports, so the first refresh tick prompts only for records newer than that. Unlike
        /// RefreshTick it does not check IsEnable. A result without a CreateTime column is skipped
        /// without a warning or a timer stop.
        /// </summary>
        private void InitData()
        {
            Console.WriteLine("InitData");
            if (this.groupList != null)
            {
                DataSet set = new DataSet();
                foreach (MenuModel model in this.groupList)
                {
                    if (model.ListType == EnumType.ListType.PZ.ToString())
                    {
                        set = this.listBll.GetPZMaxId(model.Name);
                        // Tables[0] is read without checking Tables.Count, so a set with no tables
                        // throws here.
                        if ((set != null) && (set.Tables[0].Rows.Count > 0) && set.Tables[0].Columns.Contains("CreateTime"))
                        {
                            string str = set.Tables[0].Rows[0]["CreateTime"].ToString();
                            if (!string.IsNullOrEmpty(str))
                            {
                                PZUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(str));
                                PZUpdateTime.LastUpdateTime = new DateTime?(Convert.ToDateTime(str));
                            }
                        }
                    }
                    else if (model.ListType == EnumType.ListType.EarlyBird.ToString())
                    {
                        set = this.listBll.GetZzdMaxId(model.Name);
                        if ((set != null) && (set.Tables[0].Rows.Count > 0) && set.Tables[0].Columns.Contains("CreateTime"))
                        {
                            string str3 = set.Tables[0].Rows[0]["CreateTime"].ToString();
                            if (!string.IsNullOrEmpty(str3))
                            {
                                ZZDUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(str3));
                                ZZDUpdateTime.LastUpdateTime = new DateTime?(Convert.ToDateTime(str3));
                            }
                        }
                    }
                    else if (model.ListType == EnumType.ListType.Strategy.ToString())
                    {
                        set = this.listBll.GetJcMaxId(model.Name);
                        if ((set != null) && (set.Tables[0].Rows.Count > 0) && set.Tables[0].Columns.Contains("CreateTime"))
                        {
                            string str4 = set.Tables[0].Rows[0]["CreateTime"].ToString();
                            if (!string.IsNullOrEmpty(str4))
                            {
                                JCUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(str4));
                                JCUpdateTime.LastUpdateTime = new DateTime?(Convert.ToDateTime(str4));
                            }
                        }
                    }
                    else if (model.ListType == EnumType.ListType.Markets.ToString())
                    {
                        set = this.listBll.GetMarketMaxId();
                        if ((set != null) && (set.Tables[0].Rows.Count > 0) && set.Tables[0].Columns.Contains("CreateTime"))
                        {
                            string str4 = set.Tables[0].Rows[0]["CreateTime"].ToString();
                            if (!string.IsNullOrEmpty(str4))
                            {
                                MarketUpdateTime.LoadTime = new DateTime?(Convert.ToDateTime(str4));
                                MarketUpdateTime.LastUpdateTime = new DateTime?(Convert.ToDateTime(str4));
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Drives the program's windows in-process, with FormsUi running each step on the UI thread.
 * FormsUi also answers message boxes with Answer, records their texts in Messages and fills modal
 * dialogs through Handler. Each test starts from the shipped ini settings, loads them through
 * Program's private IniData, logs in and shows MainForm; Dispose closes the form and restores the
 * news service's data file. Tests reach private fields and handlers by name, and the window-button
 * tests move the real pointer with xdotool. Sharing the "news" collection keeps these tests serial
 * with the others that use NewsServerFixture.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NavBar;
using Newtonsoft.Json.Linq;
using TelreLio;
using TelreLio.BaseControl;
using TelreLio.BLL;
using TelreLio.Common;
using TelreLio.Common.LoginAuthType;
using TelreLio.Forms;
using Xunit;

/// <summary>
/// The program's windows driven in-process under Xvfb against the news service stand-in: login, the
/// menu, lists and paging, shortcuts, articles and read marks, search, the new-item notice, language,
/// settings, about, close, exit and the window buttons.
/// </summary>
[Collection("news")]
public class FormsTests : IDisposable
{
    /// <summary>
    /// Program is reached by reflection for its private IniData method and its static MainForm
    /// property.
    /// </summary>
    private static readonly Type programType = typeof(MainForm).Assembly.GetType("TelreLio.Program");
    private readonly NewsServerFixture news;
    private readonly string originalData;
    private MainForm main;

    public FormsTests(NewsServerFixture news)
    {
        this.news = news;
        // Kept so that Dispose can undo AddItems and any other change to the service's data.
        originalData = File.ReadAllText(news.DataFile);
        // the shipped settings, the server's address kept, then read as Program.Main reads them
        string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user.ini");
        IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
        // Each listed key gets its shipped value back, overwriting what an earlier test saved,
        // such as a switched language or TopMost.
        foreach (string key in new[] { "Language", "DefaultFontSize", "AutoUpdate", "TopMost", "SearchDate", "Notice", "CloseNow" })
            ini.IniWriteValue("LoginWindow", key, new IniFile(shipped).IniReadValue("LoginWindow", key));
        // update.ini is copied only when it is missing, so an existing copy is left as it is.
        if (!File.Exists(Constants.INI_UPDATE_PATH))
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.ini"), Constants.INI_UPDATE_PATH);
        // This must run after the ini writes above; otherwise CommonAuth would keep the previous
        // test's values.
        programType.GetMethod("IniData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        CommonAuth.AutoUpdate = false;   // only the updater's test fetches it
        // Resets FormsUi's shared state: no recorded messages, message boxes answered Yes and no
        // dialog handler.
        FormsUi.Messages.Clear();
        FormsUi.Answer = DialogResult.Yes;
        FormsUi.Handler = null;
    }

    public void Dispose()
    {
        // Closed on the UI thread, and skipped when the test has already disposed the form (exit
        // and close tests).
        if (main != null)
            FormsUi.Run(() => { if (!main.IsDisposed) main.Close(); });
        FormsUi.Wait(100);
        // The data file is written back only when it has changed.
        if (File.ReadAllText(news.DataFile) != originalData)
            File.WriteAllText(news.DataFile, originalData);
    }

    private MainForm Open(string language, string user = "demo", string password = "demo123")
    {
        main = FormsUi.Run(() =>
        {
            CommonAuth.Language = language;
            Assert.True(new UserBLL().Login(language, user, password));
            // The culture is set before MainForm is constructed so that its texts load in that
            // language: EN maps to en, TC to zh-CHT and anything else to zh-CHS.
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(language == "EN" ? "en" : language == "TC" ? "zh-CHT" : "zh-CHS");
            MainForm form = new MainForm();
            form.Show();
            return form;
        });
        // MainForm loads its list after a delay, so 500 ms pass before the test reads it.
        FormsUi.Wait(500);   // the delayed InitData
        return main;
    }

    private T Get<T>(string field)
    {
        return FormsUi.Get<T>(main, field);
    }

    private string[] Titles()
    {
        return FormsUi.Run(() => Enumerable.Range(0, Get<UserListBox>("NewsList").Items.Count)
            .Select(i => Get<UserListBox>("NewsList").Items[i].Title).ToArray());
    }

    private NavBar.NavBar Bar
    {
        get { return Get<NavBar.NavBar>("bar_Menu"); }
    }

    private void Select(int group, int item)
    {
        // The tests pass item -1 to select a group's own entry, and 0 upward for its children.
        FormsUi.Run(() => { Bar.SelectItemValue = new NavValues(group, item); });
    }

    /// <summary>Adds items to the stand-in's data (restored after the test).</summary>
    private void AddItems(string list, string lang, int count, string title, DateTime time)
    {
        JObject data = JObject.Parse(File.ReadAllText(news.DataFile));
        for (int i = 0; i < count; i++)
            ((JArray)data["Items"]).Add(new JObject(new JProperty("Id", "9" + i + DateTime.Now.Ticks % 100000), new JProperty("Lang", lang),
                new JProperty("List", list), new JProperty("Category", ""), new JProperty("Title", title + i),
                new JProperty("Content", "<p>" + title + "</p>"), new JProperty("CreateTime", time.AddMinutes(-i).ToString("yyyy-MM-dd HH:mm:ss")),
                new JProperty("CreateBy", "test")));
        File.WriteAllText(news.DataFile, data.ToString());
    }

    private static bool IsReadMark(Image image)
    {
        return ((Bitmap)image).GetPixel(0, 0).R > 100;   // the read placeholder is grey, the unread one blue
    }

    // ---- login ----

    private bool LoginWith(string user, string password, int languageIndex)
    {
        // Fills the login dialog and presses Login. If DialogResult is still None, the login was
        // refused, so Close is pressed to let Login return.
        FormsUi.Handler = form =>
        {
            if (!(form is frmLogin))
                return;
            form.Controls["txtUser"].Text = user;
            form.Controls["txtPassword"].Text = password;
            ((ComboBox)form.Controls["cbLanguage"]).SelectedIndex = languageIndex;
            ((Button)form.Controls["btnLogin"]).PerformClick();
            if (form.DialogResult == DialogResult.None)
                ((Button)form.Controls["btnClose"]).PerformClick();
        };
        return FormsUi.Run(() => frmLogin.Login());
    }

    [Fact]
    public void Login_SavesLanguageAndMakesMainForm()
    {
        // Clears the property so the assert below can only see a form made by this login.
        programType.GetProperty("MainForm").SetValue(null, null);

        // Index 2 of the language box is TC, as the asserts on CommonAuth and the ini show.
        Assert.True(LoginWith("demo", "demo123", 2));

        main = (MainForm)programType.GetProperty("MainForm").GetValue(null);
        Assert.NotNull(main);
        Assert.Equal("TC", CommonAuth.Language);
        Assert.Equal("TC", new IniFile(Constants.INI_CONFIG_PATH).IniReadValue("LoginWindow", "Language"));
        Assert.Equal("demo", Loginer.CurrentUser.Account);
        Assert.Empty(FormsUi.Messages);
    }

    [Theory]
    [InlineData("demo", "")]
    [InlineData("", "demo123")]
    [InlineData("demo", "wrong")]
    public void Login_RefusesEmptyFieldOrWrongPassword(string user, string password)
    {
        Assert.False(LoginWith(user, password, 0));

        Assert.Single(FormsUi.Messages);
        // An empty field and a wrong password produce different messages, and only one message is
        // shown either way.
        Assert.Contains(password == "wrong" ? "wrong user name or password" : "enter the user name", FormsUi.Messages[0]);
    }

    [Fact]
    public void Login_WithAutoUpdate_FetchesTheUpdater()
    {
        // the path as Constants.Update makes it (the test runner's base folder has no closing separator)
        string updater = AppDomain.CurrentDomain.BaseDirectory + "AutoUpdate.exe", kept = updater + ".kept";
        // Any existing updater is moved aside so that its presence afterwards proves the login
        // fetched it; it is put back at the end.
        File.Delete(kept);
        if (File.Exists(updater))
            File.Move(updater, kept);
        CommonAuth.AutoUpdate = true;

        LoginWith("demo", "demo123", 1);

        Assert.True(File.Exists(updater));
        File.Delete(updater);
        if (File.Exists(kept))
            File.Move(kept, updater);
    }

    // ---- menu and lists ----

    [Theory]
    [InlineData("SC", "每日十大(T)", "盘后扫描(A)")]
    [InlineData("TC", "每日十大(T)", "盤后掃描(A)")]
    [InlineData("EN", "Top News(T)", "After Market(A)")]
    public void Menu_PerLanguage_NotGrantedIsGreyAndNotClickable(string language, string first, string firstChild)
    {
        // The guest account is granted only part of the menu, unlike demo.
        Open(language, "guest", "guest123");

        FormsUi.Run(() =>
        {
            Assert.Equal(5, Bar.Groups.Count);
            Assert.Equal(first, Bar.Groups[0].Title);
            Assert.Equal(firstChild, Bar.Groups[1].Items[0].Text);
            // guest: Top News, After Market, Early Bird and Stocks only
            Assert.Equal(new[] { true, false, true, false, false }, Bar.Groups.Select(g => g.Enable).ToArray());
            Assert.True(Bar.Groups[1].Items[0].Enable);
            Assert.False(Bar.Groups[1].Items[1].Enable);
            Assert.True(Bar.Groups[4].Items[0].Enable);

            // Starting on group 0, a click on a disabled item and a left click on a disabled group
            // header must leave the selection there. The handlers are protected, so they are
            // invoked by reflection.
            Select(0, -1);
            MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
            click.Invoke(Bar.Groups[1].Items[1], new object[] { EventArgs.Empty });
            MethodInfo mouseClick = typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            mouseClick.Invoke(Bar.Groups[3], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 40, 20, 0) });
            Assert.Equal(0, Bar.SelectedIndex);

            // The enabled item selects group 1, item 0, and switches the list type to "PZ".
            click.Invoke(Bar.Groups[1].Items[0], new object[] { EventArgs.Empty });
            Assert.Equal(1, Bar.SelectedIndex);
            Assert.Equal(0, Bar.SelectedItemIndex);
            Assert.Equal("PZ", Get<string>("ListType"));
        });
        Assert.NotEmpty(Titles());
    }

    [Theory]
    [InlineData("SC")]
    [InlineData("TC")]
    [InlineData("EN")]
    public void Menu_PerLanguage_EntriesNameTheLanguagesTables(string language)
    {
        // The method name is spelled as the code has it. Each entry that has a table must name the
        // one for its language: "_sc", "_tc" or "_en".
        Assert.All(MenuTools.GetRigthMenu(language).Where(m => m.TableName != null),
            m => Assert.EndsWith("_" + language.ToLowerInvariant(), m.TableName));
    }

    [Fact]
    public void Lists_EveryMenuEntryShowsItsList()
    {
        Open("SC");

        // Walks all five groups, each group's own entry first (-1) and then each child. Every one
        // must show titles and hide the no-list label.
        for (int g = 0; g < 5; g++)
        {
            int children = FormsUi.Run(() => Bar.Groups[g].Items.Count);
            for (int i = -1; i < children; i++)
            {
                Select(g, i);
                Assert.True(Titles().Length > 0, "group " + g + " item " + i);
                Assert.False(FormsUi.Run(() => Get<Label>("lbNoList").Visible));
            }
        }
        Assert.Empty(FormsUi.Messages);
    }

    [Fact]
    public void Paging_ByButtonsAndArrowKeys()
    {
        // With 10 items added, group 2's list holds 22 items: 15 on the first page and 7 on the
        // second.
        AddItems("EarlyBird", "SC", 10, "分页测试", DateTime.Now.AddDays(-1));
        Open("SC");
        Select(2, -1);
        Button next = Get<Button>("btn_Next"), pre = Get<Button>("btn_Pre");
        string[] first = Titles();
        Assert.Equal(15, first.Length);
        Assert.True(next.Enabled);
        Assert.False(pre.Enabled);

        FormsUi.Run(() => next.PerformClick());
        Assert.Equal(7, Titles().Length);
        Assert.False(next.Enabled);
        Assert.True(pre.Enabled);

        FormsUi.Run(() => pre.PerformClick());
        Assert.Equal(first, Titles());

        // The Right and Left keys page like the Next and Previous buttons.
        FormsUi.Run(() => FormsUi.Key(main, Keys.Right));
        Assert.Equal(7, Titles().Length);
        FormsUi.Run(() => FormsUi.Key(main, Keys.Left));
        Assert.Equal(first, Titles());
    }

    [Fact]
    public void Shortcuts_AltLetterSelectsGroupOrItem()
    {
        Open("SC");

        // Alt+G selects group 3 and the Strategy list. Alt+S selects group 4's first item, sets
        // its auth code and expands the group.
        FormsUi.Run(() => FormsUi.Key(main, Keys.Alt | Keys.G));
        Assert.Equal(3, Bar.SelectedIndex);
        Assert.Equal("Strategy", Get<string>("ListType"));
        Assert.NotEmpty(Titles());

        FormsUi.Run(() => FormsUi.Key(main, Keys.Alt | Keys.S));
        Assert.Equal(4, Bar.SelectedIndex);
        Assert.Equal(0, Bar.SelectedItemIndex);
        Assert.Equal("SC-MARKETS-24", CommonAuth.AuthCode);
        Assert.Equal(NavGroupState.expand, Bar.Groups[4].GroupState);
    }

    [Fact]
    public void Article_ChoosingAnItemFetchesItAndMarksItRead()
    {
        Open("SC");
        Select(3, -1);
        UserListBox list = Get<UserListBox>("NewsList");
        // Takes the first unread item and keeps its id, to check it is still the same item after
        // the reload.
        int index = FormsUi.Run(() => Enumerable.Range(0, list.Items.Count).First(i => !IsReadMark(list.Items[i].Image)));
        string id = FormsUi.Run(() => list.Items[index].Id);

        FormsUi.Run(() => { list.SelectedIndex = index; });
        // Selecting the group again reloads the list. If the item moved, null reaches IsReadMark
        // and the cast throws, which fails the test.
        FormsUi.Run(() => Select(3, -1));

        Assert.True(FormsUi.Run(() => IsReadMark(list.Items.Count > index && list.Items[index].Id == id ? list.Items[index].Image : null)));
    }

    // ---- search ----

    [Fact]
    public void Search_ByButtonAndEnter_EmptyKeywordGivesPlainList()
    {
        Open("SC");
        Select(2, -1);
        string[] plain = Titles();
        TextBox keywords = Get<TextBox>("txtKeyWords");
        // The keyword is the first two characters of the second title, so at least one result is
        // certain.
        string word = plain[1].Substring(0, 2);

        FormsUi.Run(() => { keywords.Text = word; Get<Button>("btnSearch").PerformClick(); });
        string[] found = Titles();
        Assert.NotEmpty(found);
        Assert.True(found.Length < plain.Length);
        Assert.All(found, t => Assert.Contains(word, t));

        // Switching to group 0 and back resets the list. Enter in the keyword box must then give
        // the same results as the button.
        FormsUi.Run(() => { Select(0, -1); Select(2, -1); keywords.Text = word; FormsUi.Call(main, "txtKeyWords_KeyDown", keywords, new KeyEventArgs(Keys.Return)); });
        Assert.Equal(found, Titles());

        // An empty keyword brings back the full, unfiltered list.
        FormsUi.Run(() => { keywords.Text = ""; FormsUi.Call(main, "txtKeyWords_KeyDown", keywords, new KeyEventArgs(Keys.Return)); });
        Assert.Equal(plain, Titles());
    }

    // ---- new-item notice ----

    [Fact]
    public void Notice_NewItemAtTimerTick_ShowsPromptAndRedDot()
    {
        Open("SC");
        Assert.False(Bar.Groups[1].hadNew);
        // One PZ item dated five minutes ahead, which group 1 should report as new.
        AddItems("PZ", "SC", 1, "新消息测试", DateTime.Now.AddMinutes(5));

        // The timer's handler is called directly instead of waiting for the timer to fire.
        FormsUi.Run(() => FormsUi.Call(main, "Timer_Refresh_Tick", null, EventArgs.Empty));

        // (the stand-in dates its other items from when it reads the changed data, so they may come as new too)
        PromptForm[] prompts = FormsUi.Run(() => Application.OpenForms.OfType<PromptForm>().ToArray());
        // Exactly one prompt carries this list's title, and it shows the added item's title.
        PromptForm prompt = prompts.Single(p => p.Text == "【盘中信息】有新消息");
        Assert.Equal("新消息测试0", prompt.Controls["lbContent"].Text);
        Assert.True(Bar.Groups[1].hadNew);
        FormsUi.Run(() => { foreach (PromptForm p in prompts) p.Close(); });
    }

    // ---- language, settings, about ----

    [Fact]
    public void Language_SwitchRebuildsMenuAndTextsAndIsSaved()
    {
        Open("SC");

        // Index 0 is EN and index 2 is TC. Each switch is saved to the ini and relabels the menu
        // and the buttons.
        FormsUi.Run(() => { Get<ComboBox>("cbLanguage").SelectedIndex = 0; });

        Assert.Equal("EN", CommonAuth.Language);
        Assert.Equal("EN", new IniFile(Constants.INI_CONFIG_PATH).IniReadValue("LoginWindow", "Language"));
        Assert.Equal("Top News(T)", Bar.Groups[0].Title);
        // Demo is granted every group, so all of them stay enabled after the menu is rebuilt.
        Assert.True(FormsUi.Run(() => Bar.Groups.All(g => g.Enable)));
        Assert.Equal("Next", Get<Button>("btn_Next").Text);
        Assert.NotEmpty(Titles());

        FormsUi.Run(() => { Get<ComboBox>("cbLanguage").SelectedIndex = 2; });
        Assert.Equal("TC", new IniFile(Constants.INI_CONFIG_PATH).IniReadValue("LoginWindow", "Language"));
        Assert.Equal("下一頁", Get<Button>("btn_Next").Text);
    }

    [Fact]
    public void Settings_SavedToIniAndApplied()
    {
        Open("SC");
        Assert.False(main.TopMost);
        // Fills the settings dialog: always on top, 7 search days, and font size index 2, which is
        // saved as "max".
        FormsUi.Handler = form =>
        {
            ((CheckBox)form.Controls["chkTopMost"]).Checked = true;
            ((NumericUpDown)form.Controls["numSearchDate"]).Value = 7;
            ((ComboBox)form.Controls["cbFontSize"]).SelectedIndex = 2;
            ((Button)form.Controls["btnSave"]).PerformClick();
        };

        FormsUi.Run(() => Get<ToolStripMenuItem>("itemConfig").PerformClick());

        Assert.True(FormsUi.Run(() => main.TopMost));
        Assert.Equal("7", CommonAuth.SearchDays);
        Assert.Equal("max", CommonAuth.FontSize);
        IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
        Assert.Equal("Y", ini.IniReadValue("LoginWindow", "TopMost"));
        Assert.Equal("7", ini.IniReadValue("LoginWindow", "SearchDate"));
        Assert.Equal("max", ini.IniReadValue("LoginWindow", "DefaultFontSize"));
    }

    [Fact]
    public void About_ShowsNameAndVersion()
    {
        Open("EN");
        string info = null;
        // Reads the about text and presses OK so that the modal dialog returns.
        FormsUi.Handler = form => { info = form.Controls["lbInfo"].Text; ((Button)form.Controls["btnOK"]).PerformClick(); };

        FormsUi.Run(() => FormsUi.Call(main, "pAbout_Click", null, EventArgs.Empty));

        Assert.Contains("TelreLio", info);
        Assert.Contains("Version", info);
    }

    // ---- close, exit, window buttons ----

    [Fact]
    public void Close_FirstAsks_NoHidesAndIsRemembered_ThenCloseNow()
    {
        Open("SC");
        // Answering No on the first close hides the window instead of exiting and stores CloseNow
        // as "N".
        FormsUi.Answer = DialogResult.No;

        FormsUi.Run(() => FormsUi.Call(main, "imgClose_Click", null, EventArgs.Empty));
        Assert.Equal("选择【是】退出系统，【否】最小化到托盘", FormsUi.Messages.Single());
        Assert.False(main.Visible);
        Assert.Equal("N", new IniFile(Constants.INI_CONFIG_PATH).IniReadValue("LoginWindow", "CloseNow"));

        // A left click on the tray icon shows the window again.
        FormsUi.Run(() => FormsUi.Call(main, "notifyIcon1_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
        Assert.True(main.Visible);
        // The second close asks nothing new, so Messages still holds one entry, and the window
        // hides again.
        FormsUi.Run(() => FormsUi.Call(main, "imgClose_Click", null, EventArgs.Empty));
        Assert.Single(FormsUi.Messages);
        Assert.False(main.Visible);

        // With CloseNow set to "Y", close asks for confirmation, and Yes disposes the form.
        new IniFile(Constants.INI_CONFIG_PATH).IniWriteValue("LoginWindow", "CloseNow", "Y");
        FormsUi.Answer = DialogResult.Yes;
        FormsUi.Run(() => FormsUi.Call(main, "imgClose_Click", null, EventArgs.Empty));
        Assert.Equal("确定退出系统？", FormsUi.Messages.Last());
        Assert.True(main.IsDisposed);
    }

    [Fact]
    public void Exit_AsksAndClosesOnlyOnYes()
    {
        Open("EN");
        FormsUi.Answer = DialogResult.No;
        // Exit asks every time; No leaves the form open and Yes disposes it.
        FormsUi.Run(() => FormsUi.Call(main, "pExit_Click", null, EventArgs.Empty));
        Assert.Equal("Are you sure to exit?", FormsUi.Messages.Single());
        Assert.False(main.IsDisposed);

        FormsUi.Answer = DialogResult.Yes;
        FormsUi.Run(() => FormsUi.Call(main, "pExit_Click", null, EventArgs.Empty));
        Assert.True(main.IsDisposed);
    }

    /// <summary>The point of the control (client coordinates) on the screen.</summary>
    private Point OnScreen(string control, int x, int y)
    {
        return FormsUi.Run(() => Get<Control>(control).PointToScreen(new Point(x, y)));
    }

    /// <summary>Moves the real pointer and presses its buttons (xdotool) once the main window is on the screen.</summary>
    private static void Pointer(string arguments)
    {
        // xdotool waits (--sync) for a visible window whose name is exactly TelreLio and then runs
        // the given commands on it.
        FormsUi.Pointer("search --sync --onlyvisible --name ^TelreLio$ " + arguments);
    }

    /// <summary>Waits (at most 5 s) until the condition holds on the UI thread.</summary>
    private static void Until(Func<bool> condition)
    {
        // Polls up to 50 times, 100 ms apart, checking the condition on the UI thread.
        for (int i = 0; i < 50 && !FormsUi.Run(condition); i++)
            Thread.Sleep(100);
    }

    [Fact]
    public void Maximise_ByButtonThenRestoreByTitleDoubleClick()
    {
        // Maximise and minimise run inside FormsUi.WindowManager's scope, which is disposed after
        // the asserts. Move and resize do not use it.
        using (FormsUi.WindowManager())
        {
            Open("SC");
            Point max = OnScreen("imgMax", 15, 15);
            Pointer("mousemove " + max.X + " " + max.Y + " click 1");
            Until(() => main.WindowState == FormWindowState.Maximized);
            Assert.Equal(FormWindowState.Maximized, FormsUi.Run(() => main.WindowState));
            // Maximised, the form fills the primary screen's working area; restored, it returns to
            // 1150 × 700.
            Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, FormsUi.Run(() => main.Size));

            Point title = OnScreen("panel1", 600, 20);
            // Two clicks 80 ms apart on the title panel make the double click.
            Pointer("mousemove " + title.X + " " + title.Y + " click --repeat 2 --delay 80 1");
            Until(() => main.WindowState == FormWindowState.Normal);
            Assert.Equal(FormWindowState.Normal, FormsUi.Run(() => main.WindowState));
            Assert.Equal(new Size(1150, 700), FormsUi.Run(() => main.Size));
        }
    }

    [Fact]
    public void Minimise_ByButton()
    {
        using (FormsUi.WindowManager())
        {
            Open("SC");
            Point min = OnScreen("imgMin", 15, 15);
            Pointer("mousemove " + min.X + " " + min.Y + " click 1");
            Until(() => main.WindowState == FormWindowState.Minimized);
            Assert.Equal(FormWindowState.Minimized, FormsUi.Run(() => main.WindowState));
        }
    }

    [Fact]
    public void Move_ByDraggingTheTitle()
    {
        Open("SC");
        // The drag moves the pointer 30 left and 40 down, so the form is expected at the start
        // position offset by −30, +40.
        Point start = FormsUi.Run(() => main.Location), from = OnScreen("panel1", 600, 20), moved = new Point(start.X - 30, start.Y + 40);
        Pointer("mousemove " + from.X + " " + from.Y + " mousedown 1 mousemove " + (from.X - 30) + " " + (from.Y + 40) + " mouseup 1");
        Until(() => main.Location == moved);
        Assert.Equal(moved, FormsUi.Run(() => main.Location));
    }

    [Fact]
    public void Resize_ByDraggingTheBottomRightEdge()
    {
        Open("SC");
        Size start = FormsUi.Run(() => main.Size), resized = new Size(start.Width - 102, start.Height - 82);
        // The drag starts 2 pixels inside panel4's bottom-right corner.
        Point from = FormsUi.Run(() => Get<Control>("panel4").PointToScreen(new Point(Get<Control>("panel4").Width - 2, Get<Control>("panel4").Height - 2)));
        Pointer("mousemove " + from.X + " " + from.Y + " mousedown 1 mousemove " + (from.X - 100) + " " + (from.Y - 80) + " mouseup 1");
        Until(() => main.Size == resized);   // the pointer ends 100, 80 inside the corner it took 2, 2 inside
        Assert.Equal(resized, FormsUi.Run(() => main.Size));
    }

    // ---- updater, expired session ----

    /// <summary>Programs this test process started (its children) whose command line names the file.</summary>
    private static int[] Children(string file)
    {
        string self = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
        // Scans the numeric entries of /proc. In each stat line, the text after the last ")" of
        // the command name starts with the state and then the parent pid, which is field 1. A
        // match must have this process as parent and the file in its command line.
        return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit)).Where(pid =>
        {
            try
            {
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                return stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] == self
                    && File.ReadAllText("/proc/" + pid + "/cmdline").Contains(file);
            }
            catch (IOException) { return false; }
        }).Select(int.Parse).ToArray();
    }

    /// <summary>Waits until the file's program has started and the condition holds, then ends it.</summary>
    private static int[] WaitForChildren(string file, Func<bool> done)
    {
        // Waits up to 100 × 100 ms for a matching child and the condition, then kills every
        // matching child and returns their pids.
        for (int i = 0; i < 100 && (Children(file).Length == 0 || !done()); i++)
            Thread.Sleep(100);
        int[] children = Children(file);
        foreach (int pid in children)
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        return children;
    }

    [Fact]
    public void CheckForUpdates_StartsTheUpdaterWithArgument1()
    {
        Open("SC");
        string folder = AppDomain.CurrentDomain.BaseDirectory, log = Path.Combine(folder, "AutoUpdate.log");
        File.Delete(log);
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;   // the program runs from its folder
        try
        {
            // The menu item is looked up by its field name, which is in Chinese.
            FormsUi.Run(() => Get<ToolStripMenuItem>("检测更新ToolStripMenuItem").PerformClick());
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }

        // Exactly one updater is started, and its log shows it got argument 1.
        Assert.Single(WaitForChildren("AutoUpdate.exe", () => File.Exists(log)));
        Assert.Contains("argument: 1", File.ReadAllText(log));
    }

    [Fact]
    public void ExpiredToken_WarnsAndStartsTheProgramAgain()
    {
        Open("SC");
        // A token the service refuses, so the next refresh finds the session expired.
        Loginer.CurrentUser.UserToken = "expired";

        FormsUi.Run(() => FormsUi.Call(main, "Timer_Refresh_Tick", null, EventArgs.Empty));

        Assert.Equal("登录已过期，请重新登录", FormsUi.Messages.Single());
        // The program is started again as a child, and the old form is disposed 200 ms later.
        Assert.Single(WaitForChildren("TelreLio.exe", () => true));
        FormsUi.Wait(200);
        Assert.True(main.IsDisposed);
    }
}

/*
 * Calls the program's private static IniData by reflection and checks how it seeds and reads the
 * per-user settings. It also runs Constants.Update against a local HTTP listener. The first test
 * deletes the user and update ini files and runs IniData. It expects the shipped user.ini copied
 * over and its values loaded into CommonAuth, then writes its own values and runs IniData again.
 * The second test serves a higher updater version but answers 404 for everything else, and expects
 * the updater on disk unchanged. Both tests save the user.ini text first and write it back in
 * finally, because they change it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using TelreLio;
using TelreLio.Common;
using Xunit;

/// <summary>
/// The start's settings: Program.IniData gives a new user the shipped user.ini and update.ini and reads them.
/// </summary>
[Collection("news")]
public class ProgramTests
{
    private readonly NewsServerFixture news;

    public ProgramTests(NewsServerFixture news)
    {
        this.news = news;
    }

    private static void IniData()
    {
        FormsUi.Run(() => { });   // Application.StartupPath: the program's folder
        // IniData is private, static and takes no parameters, so it is found with NonPublic |
        // Static and invoked with a null target and no arguments.
        typeof(MainForm).Assembly.GetType("TelreLio.Program").GetMethod("IniData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }

    [Fact]
    public void Start_NewUserGetsShippedSettings_ThenOwnSettingsAreRead()
    {
        // Keeps the current user.ini text so the finally block can restore it whatever the asserts
        // do.
        string own = File.ReadAllText(Constants.INI_CONFIG_PATH);
        try
        {
            // Deleting both files makes IniData act as it does for a new user.
            File.Delete(Constants.INI_CONFIG_PATH);
            File.Delete(Constants.INI_UPDATE_PATH);
            // TopMost is set true first, so the false asserted later shows the value was read from
            // the file and not left over.
            CommonAuth.TopMost = true;

            IniData();

            // The user's copy must match the shipped user.ini in the test runner's base folder,
            // compared as text.
            Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user.ini")), File.ReadAllText(Constants.INI_CONFIG_PATH));
            Assert.True(File.Exists(Constants.INI_UPDATE_PATH));
            Assert.False(CommonAuth.TopMost);
            Assert.True(CommonAuth.AutoUpdate);
            Assert.Equal("30", CommonAuth.SearchDays);

            // a user's own values win over the shipped ones; anything but N counts as on
            IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
            ini.IniWriteValue("LoginWindow", "AutoUpdate", "N");
            ini.IniWriteValue("LoginWindow", "TopMost", "");
            // The file key SearchDate is what surfaces as CommonAuth.SearchDays.
            ini.IniWriteValue("LoginWindow", "SearchDate", "5");
            IniData();
            Assert.False(CommonAuth.AutoUpdate);
            Assert.True(CommonAuth.TopMost);
            Assert.Equal("5", CommonAuth.SearchDays);
        }
        finally
        {
            File.WriteAllText(Constants.INI_CONFIG_PATH, own);
        }
    }

    [Fact]
    public void Update_DownloadFails_KeepsTheUpdater()
    {
        // a service that announces a newer updater and then fails its download
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        // Binding to port 0 lets the OS pick a free port. The probe is stopped at once so
        // HttpListener can take that port for its prefix.
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // The serving loop runs on a background thread so it cannot keep the test process alive.
        // It ends when GetContext throws HttpListenerException.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // Only a path ending with the remote updater version file gets 200 and the
                    // version 9.9.9.9. Every other request, the updater download included, gets
                    // 404 with an empty body.
                    bool version = context.Request.Url.AbsolutePath.EndsWith(Constants.REMOTE_UPDATER_VERSION_FILE);
                    context.Response.StatusCode = version ? 200 : 404;
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(version ? "9.9.9.9" : "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
        }) { IsBackground = true }.Start();
        string own = File.ReadAllText(Constants.INI_CONFIG_PATH);
        // the path as Constants.Update makes it (the test runner's base folder has no closing separator)
        string updater = AppDomain.CurrentDomain.BaseDirectory + Constants.UPDATER_EXE_NAME;
        // A marker text at the updater's path; if the failed download replaced the file, the read
        // below would not return it.
        File.WriteAllText(updater, "installed");
        try
        {
            // Points the user's updateUrl at the local listener under /update.
            new IniFile(Constants.INI_CONFIG_PATH).IniWriteValue("LoginWindow", "updateUrl", url + "update");
            Constants.Update();
            Assert.Equal("installed", File.ReadAllText(updater));
        }
        finally
        {
            File.WriteAllText(Constants.INI_CONFIG_PATH, own);
            File.Delete(updater);
            listener.Stop();
        }
    }
}

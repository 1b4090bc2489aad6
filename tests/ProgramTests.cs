using System;
using System.IO;
using System.Reflection;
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
        typeof(MainForm).Assembly.GetType("TelreLio.Program").GetMethod("IniData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }

    [Fact]
    public void Start_NewUserGetsShippedSettings_ThenOwnSettingsAreRead()
    {
        string own = File.ReadAllText(Constants.INI_CONFIG_PATH);
        try
        {
            File.Delete(Constants.INI_CONFIG_PATH);
            File.Delete(Constants.INI_UPDATE_PATH);
            CommonAuth.TopMost = true;

            IniData();

            Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user.ini")), File.ReadAllText(Constants.INI_CONFIG_PATH));
            Assert.True(File.Exists(Constants.INI_UPDATE_PATH));
            Assert.False(CommonAuth.TopMost);
            Assert.True(CommonAuth.AutoUpdate);
            Assert.Equal("30", CommonAuth.SearchDays);

            // a user's own values win over the shipped ones; anything but N counts as on
            IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
            ini.IniWriteValue("LoginWindow", "AutoUpdate", "N");
            ini.IniWriteValue("LoginWindow", "TopMost", "");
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
}

// Shared fixture: the news service stand-in (stubs/NewsServer) for the whole test run.
// Any test class that calls the news service (UserDAL, NewsListDAL, UserBLL, NewsListBLL, or forms that use them)
// joins the collection and may take the fixture in its constructor:
//     [Collection("news")]
//     public class MyTests { public MyTests(NewsServerFixture news) { ... news.Url ... } }
// It starts the built server (stubs/NewsServer/bin/Release/NewsServer.exe, under mono) on a free port with a
// copy of its news.json (DataFile; a test may add items there, the server re-reads it), and writes Url, newsUrl
// and updateUrl into the per-user user.ini (Constants.INI_CONFIG_PATH, under the XDG_CONFIG_HOME the test
// command sets) before any DAL type is touched: BaseDAL reads them once. Users in the data: demo/demo123 (every
// authCode) and guest/guest123 (XX-TOPNEWS, XX-BLSH-3, XX-EARLYBIRD, XX-MARKETS-24). The server stops at the end.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TelreLio.Common;
using Xunit;

[CollectionDefinition("news")]
public class NewsCollection : ICollectionFixture<NewsServerFixture>
{
}

public class NewsServerFixture : IDisposable
{
    public int Port { get; private set; }

    /// <summary>http://127.0.0.1:PORT/ (Url and newsUrl); updateUrl is Url + "update".</summary>
    public string Url { get; private set; }

    /// <summary>The data file the running server reads.</summary>
    public string DataFile { get; private set; }

    private readonly Process server;

    public NewsServerFixture()
    {
        string testDir = Path.GetDirectoryName(new Uri(typeof(NewsServerFixture).Assembly.CodeBase).LocalPath);
        string serverDir = Path.GetFullPath(Path.Combine(testDir, "..", "..", "..", "stubs", "NewsServer", "bin", "Release"));
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + Port + "/";
        DataFile = Path.Combine(Path.GetTempPath(), "news-" + Port + "-" + Guid.NewGuid().ToString("N") + ".json");
        File.Copy(Path.Combine(serverDir, "news.json"), DataFile, true);

        server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(serverDir, "NewsServer.exe"), Port, DataFile))
        {
            UseShellExecute = false,
        });
        for (int i = 0; ; i++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port)) break;
            }
            catch (SocketException)
            {
                if (i > 300 || server.HasExited)
                    throw new InvalidOperationException("the news service stand-in did not start on port " + Port);
                Thread.Sleep(100);
            }
        }

        Directory.CreateDirectory(Constants.APPDATA_PATH);
        IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
        ini.IniWriteValue("LoginWindow", "Url", Url);
        ini.IniWriteValue("LoginWindow", "newsUrl", Url);
        ini.IniWriteValue("LoginWindow", "updateUrl", Url + "update");
    }

    public void Dispose()
    {
        try
        {
            if (!server.HasExited)
                server.Kill();
            server.WaitForExit(5000);
        }
        catch (InvalidOperationException)
        {
        }
        File.Delete(DataFile);
    }
}

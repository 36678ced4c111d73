/*
 * Sets up the single running site that every class in the site collection shares. It copies src
 * into a new temp folder and deletes the copied database. It then starts start.sh with that folder
 * and two free ports in its environment, and waits until the admin page answers. Tests reach the
 * site through BaseUrl and LoginAsAdmin and seed or inspect its database with Sql. Dispose stops
 * the server and removes the folder.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace ZAdmin.Tests;

/// <summary>
/// Copies src/ to a temporary folder, starts it with ./start.sh on free loopback ports, and stops
/// it at the end. The tests share this one site.
/// </summary>
public sealed class SiteFixture : IDisposable
{
    private readonly Process server;
    public string SiteRoot { get; }
    public string BaseUrl { get; }

    public SiteFixture()
    {
        string repo = FindRepo();
        // A Guid in the folder name keeps concurrent or leftover runs apart.
        SiteRoot = Path.Combine(Path.GetTempPath(), "zadmin-" + Guid.NewGuid().ToString("N"));
        Copy(Path.Combine(repo, "src"), SiteRoot);
        // Without the copied database file, the site starts from a fresh one.
        File.Delete(Path.Combine(SiteRoot, "App_Data", "zadmin.db"));

        // FreePort releases each port before start.sh binds it.
        int port = FreePort(), fastCgiPort = FreePort();
        BaseUrl = $"http://127.0.0.1:{port}/";
        var start = new ProcessStartInfo("bash", Path.Combine(repo, "start.sh")) { UseShellExecute = false };
        start.Environment["SITE_ROOT"] = SiteRoot;
        start.Environment["PORT"] = port.ToString();
        start.Environment["FPORT"] = fastCgiPort.ToString();
        server = Process.Start(start);

        using var http = new HttpClient();
        // Polls once a second for up to 120 tries; a refused connection surfaces as
        // AggregateException from .Result and counts as not ready.
        for (int i = 0; i < 120; i++)
        {
            try
            {
                if (http.GetAsync(BaseUrl + "z-admin/Default.aspx").Result.StatusCode == HttpStatusCode.OK)
                {
                    LoginAsAdmin().Wait(); // the site creates its database on the first query
                    return;
                }
            }
            catch (AggregateException) { }
            Thread.Sleep(1000);
        }
        // Stops the server and removes the folder before failing.
        Dispose();
        throw new InvalidOperationException("The site did not start.");
    }

    /// <summary>A client that has logged in as the seeded administrator.</summary>
    public async Task<WebFormsClient> LoginAsAdmin()
    {
        var client = new WebFormsClient(BaseUrl);
        await client.Get("z-admin/Default.aspx");
        client.Set("tboxUsername", "admin");
        client.Set("tboxPassword", "admin");
        await client.Post("btnLogin");
        return client;
    }

    /// <summary>Runs SQL on the copied site's database with Debian's sqlite3.</summary>
    public string Sql(string sql)
    {
        var run = new ProcessStartInfo("sqlite3", new[] { Path.Combine(SiteRoot, "App_Data", "zadmin.db"), sql })
        { RedirectStandardOutput = true };
        using var process = Process.Start(run);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Trim drops the trailing newline; rows come one per line with columns joined by |, and a
        // statement with no output gives an empty string.
        return output.Trim();
    }

    public void Dispose()
    {
        // Sends SIGTERM to the bash process running start.sh, then allows up to 20 seconds for it
        // to exit before deleting the folder.
        Process.Start("kill", new[] { "-TERM", server.Id.ToString() }).WaitForExit();
        server.WaitForExit(20000);
        Directory.Delete(SiteRoot, true);
    }

    private static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    private static void Copy(string from, string to)
    {
        // Creates every subfolder first so that each file copy finds its target folder.
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(from, to));
    }

    private static int FreePort()
    {
        // Port 0 lets the OS pick a free loopback port, which is read and then released.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }

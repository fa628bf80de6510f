/*
 * Starts one forum instance for the tests and lets them act as browsers. ForumSite finds start.sh
 * above the test output folder and copies src into a temp folder without its database. It then
 * runs start.sh on two free ports, waits for its ready line, seeds the database through the
 * sqlite3 shell, and polls the home page until it answers. ForumCollection shares that one
 * instance, and Visitor replays WebForms postbacks from the loaded page's hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ForumTests
{
    /// <summary>
    /// The forum as its users run it: a copy of src/ started by start.sh on free ports, with its
    /// database seeded from seed.sql. Dispose stops the processes it started.
    /// </summary>
    public sealed class ForumSite : IDisposable
    {
        private readonly Process server;
        private readonly string folder;
        private readonly StringBuilder log = new StringBuilder();

        public Uri BaseUri { get; }

        public ForumSite()
        {
            string root = AppContext.BaseDirectory;
            // Climbs one directory at a time. If no ancestor holds start.sh, GetDirectoryName
            // returns null at the root and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root);
            }
            folder = Directory.CreateTempSubdirectory("forum-tests").FullName;
            // WaitForExit makes the copy complete before the copied forum.db is deleted. Tests
            // work on folder/src, never on the source tree.
            Process.Start("cp", new[] { "-r", Path.Combine(root, "src"), folder }).WaitForExit();
            // Keeps rows from the source tree's database out of the tests; File.Delete does
            // nothing when the file is absent.
            File.Delete(Path.Combine(folder, "src", "App_Data", "forum.db"));

            int port = FreePort();
            ProcessStartInfo start = new ProcessStartInfo("bash") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(root, "start.sh"));
            start.ArgumentList.Add(Path.Combine(folder, "src"));
            start.Environment["PORT"] = port.ToString();
            start.Environment["FCGI_PORT"] = FreePort().ToString();
            ManualResetEventSlim started = new ManualResetEventSlim();
            server = Process.Start(start);
            // Both streams call this handler from reader threads, so the log is locked. At end of
            // stream e.Data is null and only a newline is added.
            DataReceivedEventHandler record = (sender, e) =>
            {
                lock (log) log.AppendLine(e.Data);
                if (e.Data != null && e.Data.StartsWith("Forum: ")) started.Set();
            };
            server.OutputDataReceived += record;
            server.ErrorDataReceived += record;
            // Reading starts only after the handler is attached, so no early line, the ready line
            // included, is missed.
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            // Fails the fixture, printing everything logged so far, if no line starting "Forum: "
            // arrives within 60 seconds.
            Assert.True(started.Wait(TimeSpan.FromSeconds(60)), "start.sh did not start: " + log);

            Sql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql")));
            BaseUri = new Uri("http://127.0.0.1:" + port + "/Forum/");
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromMinutes(3) })
            {
                // Polls every 500 ms for three minutes. Before the deadline, a failed request is
                // swallowed and a non-success status loops. After the deadline, the exception
                // escapes the filter or the assert fails.
                for (DateTime until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(500))
                {
                    try
                    {
                        if (client.GetAsync(new Uri(BaseUri, "Default.aspx")).Result.IsSuccessStatusCode) break;
                    }
                    catch (AggregateException) when (DateTime.Now < until)
                    {
                    }
                    Assert.True(DateTime.Now < until, "the home page did not answer: " + log);
                }
            }
        }

        /// <summary>
        /// Runs SQL on the site's database with the sqlite3 shell and returns what it prints.
        /// </summary>
        public string Sql(string sql)
        {
            ProcessStartInfo info = new ProcessStartInfo("sqlite3") { RedirectStandardInput = true, RedirectStandardOutput = true };
            // -bail stops sqlite3 at the first failing statement with a non-zero exit code, which
            // the assert below turns into a failure.
            info.ArgumentList.Add("-bail");
            info.ArgumentList.Add(Path.Combine(folder, "src", "App_Data", "forum.db"));
            using (Process sqlite = Process.Start(info))
            {
                sqlite.StandardInput.Write(sql);
                // Closing stdin lets sqlite3 finish the script and exit. Stdout is read to its end
                // before WaitForExit, so a full pipe cannot stall it.
                sqlite.StandardInput.Close();
                // sqlite3's default output separates columns with |, the form the tests compare
                // against, as in 5|张三.
                string output = sqlite.StandardOutput.ReadToEnd().Trim();
                sqlite.WaitForExit();
                Assert.Equal(0, sqlite.ExitCode);
                return output;
            }
        }

        public void Dispose()
        {
            // kill sends SIGTERM to bash. If bash has not exited after 15 seconds, Kill(true) ends
            // it together with its child processes.
            Process.Start("kill", server.Id.ToString()).WaitForExit();
            if (!server.WaitForExit(15000))
            {
                server.Kill(true);
            }
            Directory.Delete(folder, true);
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// xUnit builds one ForumSite for all classes in this collection, runs them one after another,
    /// and disposes it after the last.
    /// </summary>
    [CollectionDefinition("forum")]
    public class ForumCollection : ICollectionFixture<ForumSite>
    {
    }

    /// <summary>
    /// One visitor of the site: its own cookies (session and sign-in), redirects not followed.
    /// </summary>
    public sealed class Visitor
    {
        private readonly HttpClient client;

        public CookieContainer Cookies { get; } = new CookieContainer();

        public Visitor(ForumSite site)
        {
            // Leaving redirects unfollowed lets tests assert a 302 status and read its Location
            // header.
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { BaseAddress = site.BaseUri };
        }

        public HttpResponseMessage Get(string url)
        {
            return client.GetAsync(url).Result;
        }

        /// <summary>
        /// The page's HTML, which must come with 200 and no error page.
        /// </summary>
        public string Page(string url)
        {
            return Read(Get(url));
        }

        /// <summary>
        /// Loads the page, then posts it back with its view state, its event validation and fields
        /// (the button's name and value, or __EVENTTARGET for a link button).
        /// </summary>
        public HttpResponseMessage PostBack(string url, params (string Name, string Value)[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Matches only hidden fields written as name, then id, then value. The values are
            // HTML-decoded so the server gets them back as they were before rendering.
            foreach (Match m in Regex.Matches(Page(url), "name=\"(__VIEWSTATE|__EVENTVALIDATION)\" id=\"\\w+\" value=\"([^\"]*)\""))
            {
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            }
            foreach ((string name, string value) in fields)
            {
                form[name] = value;
            }
            return client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        }

        public HttpResponseMessage SignIn(string userName, string password)
        {
            return PostBack("login.aspx", ("username1", userName), ("password1", password), ("loginsubmit", "登录"));
        }

        public static string Read(HttpResponseMessage response)
        {
            string html = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.StatusCode == HttpStatusCode.OK, response.StatusCode + ": " + html);
            Assert.DoesNotContain("Server Error", html);
            return html;
        }
    }
}

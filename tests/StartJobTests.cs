/*
 * Tests for the update check, the upgrade of old sync-data files on load, and Exit from the tray
 * menu. CheckForUpdate writes a feed file and serves it from a local server, which is set as the
 * default web proxy, then restores the proxy whatever happens. The upgrade test writes two old
 * file layouts and checks both the loaded syncer and the file written back. The Exit test starts
 * the program as its own process beside a tray and clicks its menu with xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Core;
using IREmbeddedApp;
using Wordcycler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs around the program's start and end: the update check, old sync files upgraded on
    /// load, and Exit.
    /// </summary>
    public class StartJobTests
    {
        /// <summary>The update check against a feed served by the stand-in, reached as a proxy (what http_proxy gives Mono).</summary>
        static System.Collections.Generic.List<string> CheckForUpdate(string feed, Action check)
        {
            // The feed's elements are wrapped in a wordcycler root together with a fixed download
            // url.
            string file = Path.Combine(StubServer.TempDir(), "version.xml");
            File.WriteAllText(file, "<wordcycler>" + feed + "<url>http://www.readersync.example/download.html</url></wordcycler>");
            var proxy = WebRequest.DefaultWebProxy;
            using (var server = new StubServer("sample.json", file))
            {
                try
                {
                    // With the server as the default proxy, the program's request is sent there
                    // whatever host it names; the finally block puts the old proxy back even if
                    // the check throws.
                    WebRequest.DefaultWebProxy = new WebProxy(server.Url);
                    return App.Answer(check, DialogResult.No);
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
            }
        }

        [Fact]
        public void UpdateCheckAsksOnlyWhenTheFeedHasAnotherVersion()
        {
            // The start-up check runs on a worker thread: let it end before the stand-in's feed is served.
            Assert.NotNull(App.Main);
            // This sleep gives the check App.Main started on its worker thread time to end before
            // this test's feed is served.
            Thread.Sleep(2000);
            // A 2.1 feed raises one prompt, a 2.1 feed with test versions raises none, and a 2.0
            // feed raises none from this check; the About button instead reports that the program
            // is up to date.
            Assert.Equal(new[] { "New version avaliable.  Go to download page?" },
                CheckForUpdate("<version>2.1</version>", () => App.Main.CheckForUpdate(false)));
            Assert.Empty(CheckForUpdate("<version>2.1</version><test-version>1.9</test-version><test-version>2.0</test-version>", () => App.Main.CheckForUpdate(false)));
            Assert.Empty(CheckForUpdate("<version>2.0</version>", () => App.Main.CheckForUpdate(false)));
            using (var about = new AboutDialog())
            {
                about.Show();
                Assert.Equal(new[] { "Wordcycler is up to date" },
                    CheckForUpdate("<version>2.0</version>", ((Button)about.Controls["buttonUpdate"]).PerformClick));
            }
        }

        [Fact]
        public void OldSyncDataFilesAreUpgradedOnLoad()
        {
            // The password is encrypted with the same phrase used below to decrypt the saved
            // token, which is the form the loader reads from these files.
            string password = Encrypter.EncryptString("secret", "ENCRYPTION_PHRASE_PLACEHOLDER");
            string dir = StubServer.TempDir();
            using (new StubServer())
            {
                // v0.3: one flat article list and the download type on the root.
                string v03 = Path.Combine(dir, "v03.xml");
                File.WriteAllText(v03, "<syncdata downloadformat=\"Mobi\" username=\"reader@example.com\" password=\"" + password
                    + "\" downloadtype=\"Individual\"><articles><article id=\"101\" title=\"A\" url=\"http://a.example/\" filename=\"101.mobi\" status=\"Transferred\" />"
                    + "</articles></syncdata>");
                // Loading upgrades the flat list into one folder with id "unread" that keeps the
                // root's download type; the article url loses its trailing slash, the user id
                // "1001" comes from the server, and with no kindlegen element the converter stays
                // off.
                var syncer = new InstapaperSyncer(v03);
                Assert.True(syncer.HasCredentials());
                Assert.Equal("1001", syncer.UserId);
                var readLater = syncer.SyncedFolders.Single();
                Assert.Equal("unread Individual", readLater.Id + " " + readLater.DownloadType);
                Assert.Equal("101 http://a.example Transferred", string.Join(",", readLater.Articles.Select(x => x.Id + " " + x.Url + " " + x.Status)));
                Assert.False(syncer.UseKindlegen);

                // v1.x: folders keyed by url, an encrypted password and no token.
                string v1 = Path.Combine(dir, "v1.xml");
                File.WriteAllText(v1, "<syncdata downloadformat=\"Epub\" username=\"reader@example.com\" userid=\"\" password=\"" + password + "\"><folders>"
                    + "<folder name=\"Read Later\" url=\"http://www.instapaper.com/u\" downloadtype=\"Individual\" />"
                    + "<folder name=\"Science\" url=\"http://www.instapaper.com/u/folder/1\" downloadtype=\"Packaged\" />"
                    + "<folder name=\"Gone\" url=\"http://www.instapaper.com/u/folder/2\" downloadtype=\"Individual\" />"
                    + "</folders><kindlegen use=\"True\" path=\"/k\" /></syncdata>");
                // Folder urls become ids: "/u" becomes unread and Science becomes 3001, while
                // Gone, which the server does not list, is dropped.
                syncer = new InstapaperSyncer(v1);
                Assert.Equal("unread 3001", string.Join(" ", syncer.SyncedFolders.Select(x => x.Id)));
                Assert.Equal(DownloadTypes.Packaged, syncer.SyncedFolders[1].DownloadType);
                // The upgraded file is written back: the password attribute is removed and the
                // token is stored encrypted.
                var root = XDocument.Load(v1).Root;
                Assert.Null(root.Attribute("password"));
                Assert.Equal(syncer.Token, Encrypter.DecryptString((string)root.Attribute("token"), "ENCRYPTION_PHRASE_PLACEHOLDER"));
            }
        }

        [Fact]
        public void ExitFromTheTrayMenuEndsTheProgram()
        {
            // Wordcycler.exe itself in a tray (trayer): right-click its icon, then click Exit.
            string home = StubServer.TempDir();
            // xdotool prints the width and the height separated by a space, and only the width is
            // used.
            var size = Run("xdotool", "getdisplaygeometry").Split(' ');
            int width = int.Parse(size[0]);
            // The tray panel is 100 px wide and 24 px high at the top right, so the program's icon
            // sits close to the right edge of the screen.
            using (var tray = Process.Start(new ProcessStartInfo("trayer", "--edge top --align right --widthtype pixel --width 100 --height 24") { UseShellExecute = false }))
            {
                // XDG_CONFIG_HOME and the working directory both point at the temp folder, so the
                // program writes its files there and not into the user's settings.
                var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wordcycler.exe") + "\"") { UseShellExecute = false, WorkingDirectory = home };
                info.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
                using (var wordcycler = Process.Start(info))
                {
                    // Each try, up to 30 of them, right-clicks 14 px in from the right edge at y
                    // 12, waits a second, clicks 80 px in at y 115 where the Exit item lies, and
                    // then waits up to 2 s for the program to exit.
                    for (int i = 0; i < 30 && !wordcycler.HasExited; i++)
                    {
                        Thread.Sleep(1000);
                        Run("xdotool", "mousemove " + (width - 14) + " 12 click 3 sleep 1 mousemove " + (width - 80) + " 115 sleep 0.3 click 1");
                        wordcycler.WaitForExit(2000);
                    }
                    bool exited = wordcycler.HasExited;
                    // Both processes are killed before the asserts, so a failed assert still
                    // leaves neither running.
                    if (!exited) wordcycler.Kill();
                    tray.Kill();
                    Assert.True(exited);
                    Assert.Equal(0, wordcycler.ExitCode);
                    // A normal exit leaves options.xml under the config home in the
                    // Wordcycler/Wordcycler/1.0.0 folders.
                    Assert.True(File.Exists(Path.Combine(home, "Wordcycler", "Wordcycler", "1.0.0", "options.xml")));
                }
            }
        }

        /// <summary>
        /// All of standard output is read before WaitForExit, so a full pipe cannot leave the child
        /// waiting for a reader that is itself waiting for the child to exit.
        /// </summary>
        static string Run(string file, string args)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}

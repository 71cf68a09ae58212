using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core;
using Wordcycler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's one MainInterface, shared by every test in the process: use App.Main before
    /// any form. Before it is built, the user's application-data folder and the working directory
    /// point at temp folders (Mono reads HOME only at process start, so XDG_CONFIG_HOME is set
    /// instead), and forms no longer install their SynchronizationContext, which would take over
    /// xunit's awaits on the test thread and hang the run.
    /// </summary>
    static class App
    {
        public static readonly string Home = StubServer.TempDir();
        public static readonly string WorkDir = StubServer.TempDir();

        static App()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            Environment.CurrentDirectory = WorkDir;
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        internal static MainInterface Main
        {
            get { return MainInterface.GetMainInterfaceObject(); }
        }

        /// <summary>
        /// Logs the app's syncer in to the sample account on server (subscribed if asked) and links
        /// a stand-in reader "E:" (label Kindle) in the working directory, folder "documents".
        /// </summary>
        internal static InstapaperSyncer LogIn(StubServer server, bool subscribe)
        {
            Directory.CreateDirectory("E:/documents");
            File.WriteAllLines("E:/volume.txt", new[] { "Kindle", "WC-TEST-1" });
            Main.WordcyclerOptions.ReaderSerialNumber = "WC-TEST-1";
            Main.WordcyclerOptions.ReaderDocumentPath = "documents";
            Main.Reader = new ReaderManager("WC-TEST-1", "documents");
            Main.Syncer.SetCredentials("reader@example.com", "secret");
            if (subscribe)
            {
                server.Control("stub/subscribe", "username=reader@example.com");
            }
            return Main.Syncer;
        }

        /// <summary>Runs action, closing the modal window (a MessageBox) it opens; returns that window's title.</summary>
        public static string CloseModal(Action action)
        {
            string title = null;
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (form != null)
                    {
                        timer.Stop();
                        title = form.Text;
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return title;
        }

        /// <summary>
        /// Runs action, answering the modal windows (MessageBoxes) it opens with answers in turn;
        /// returns their texts (Mono's MessageBoxForm keeps its message in msgbox_text).
        /// </summary>
        public static List<string> Answer(Action action, params DialogResult[] answers)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (form != null && texts.Count < answers.Length)
                    {
                        texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                        form.DialogResult = answers[texts.Count - 1];
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        /// <summary>
        /// The last balloon shown, as "title|text": Mono's theme keeps it in balloon_window until
        /// the next one.
        /// </summary>
        public static string LastBalloon()
        {
            var theme = typeof(Form).Assembly.GetType("System.Windows.Forms.ThemeEngine").GetProperty("Current", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            var type = theme.GetType();
            while (type.GetField("balloon_window", BindingFlags.Instance | BindingFlags.NonPublic) == null) type = type.BaseType;
            var balloon = (Form)type.GetField("balloon_window", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(theme);
            return balloon == null ? null : balloon.GetType().GetField("title", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(balloon) + "|" + balloon.Text;
        }

        /// <summary>Clicks the app's balloon: raises BalloonTipClicked of MainInterface's NotifyIcon nIcon.</summary>
        public static void ClickBalloon()
        {
            var icon = typeof(MainInterface).GetField("nIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Main);
            typeof(NotifyIcon).GetMethod("OnBalloonTipClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(icon, new object[] { EventArgs.Empty });
        }
    }

    public class AppTests
    {
        [Fact]
        public void StartWritesAndLoadsTheDefaultSettings()
        {
            Assert.Equal("2.0", App.Main.WordcyclerOptions.Version);
            string dir = Application.UserAppDataPath;
            Assert.StartsWith(App.Home, dir);

            // The defaults themselves, loaded afresh (other tests may have changed the app's).
            string tmp = StubServer.TempDir();
            foreach (var name in new[] { "options", "syncdata" })
            {
                Assert.True(File.Exists(Path.Combine(dir, name + ".xml")));
                File.WriteAllText(Path.Combine(tmp, name + ".xml"), Wordcycler.Properties.Resources.ResourceManager.GetString(name));
            }
            var options = new Options(Path.Combine(tmp, "options.xml"));
            Assert.Equal(new object[] { "", "", false, false }, new object[] {
                options.ReaderSerialNumber, options.ReaderDocumentPath, options.SyncOnInsert, options.AutomaticallyEject });
            var syncer = new InstapaperSyncer(Path.Combine(tmp, "syncdata.xml"));
            Assert.False(syncer.HasCredentials() || syncer.UseKindlegen);
            Assert.Equal("Read Later unread Individual", string.Join(",",
                syncer.SyncedFolders.Select(x => x.Name + " " + x.Id + " " + x.DownloadType)));
            syncer.SaveSyncData(); // XAttribute refuses null: every attribute it writes must be there
        }

        [Fact]
        public void OptionsKeepSavedValuesAndReadOnlyTrueAsTrue()
        {
            string path = Path.Combine(StubServer.TempDir(), "options.xml");
            File.WriteAllText(path, Wordcycler.Properties.Resources.options);
            var options = new Options(path) { ReaderSerialNumber = "WC-1", ReaderDocumentPath = "documents", SyncOnInsert = true };
            options.SaveOptions();
            options = new Options(path);
            Assert.Equal(new object[] { "2.0", "WC-1", "documents", true, false }, new object[] { options.Version,
                options.ReaderSerialNumber, options.ReaderDocumentPath, options.SyncOnInsert, options.AutomaticallyEject });

            File.WriteAllText(path, File.ReadAllText(path).Replace("\"True\"", "\"true\""));
            options.LoadOptions();
            Assert.False(options.SyncOnInsert);
        }

        [Fact]
        public void AboutShowsTheVersionAndChecksForUpdates()
        {
            Assert.NotNull(App.Main);
            using (var about = new AboutDialog())
            {
                about.Show();
                Assert.Equal("Wordcycler 2.0", about.Controls["labelVersion"].Text);
                Assert.Equal(MainInterface.HOME_PAGE, about.Controls["linkHome"].Text);
                // No update site here, so CheckForUpdate(true) says it is up to date.
                Assert.Equal("Wordcycler", App.CloseModal(((Button)about.Controls["buttonUpdate"]).PerformClick));
            }
        }

        [Fact]
        public void SyncReportShowsTheSyncersReport()
        {
            var syncer = App.Main.Syncer;
            var folders = syncer.SyncedFolders;
            var folder = new FolderInfo { Name = "Read Later", Id = "unread" };
            folder.Articles.Add(new ArticleInfo { Title = "Lost", Url = "http://a.example", Status = StatusCodes.Error, StatusMessage = "failed" });
            syncer.SyncedFolders = new List<FolderInfo> { folder };
            try
            {
                using (var report = new SyncReport())
                {
                    var text = (TextBox)report.Controls["textReport"];
                    Assert.Contains("Lost:", text.Text);
                    Assert.Equal(syncer.SyncReport, text.Text);
                    Assert.True(text.ReadOnly);
                }
            }
            finally
            {
                syncer.SyncedFolders = folders;
            }
        }

        [Fact]
        public void FailingStartShowsSendErrorReport()
        {
            // Wordcycler.exe itself, with an options.xml that does not parse.
            string home = StubServer.TempDir();
            string dir = Path.Combine(home, "Wordcycler", "Wordcycler", "1.0.0");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "options.xml"), "not xml");
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wordcycler.exe") + "\"") { UseShellExecute = false, WorkingDirectory = home };
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            using (var wordcycler = Process.Start(info))
            using (var search = Process.Start(new ProcessStartInfo("timeout", "60 xdotool search --sync --name \"Wordcycler Error Report\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                search.WaitForExit();
                if (!wordcycler.HasExited) wordcycler.Kill();
                Assert.Equal(0, search.ExitCode);
            }
        }
    }
}

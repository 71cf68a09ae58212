/*
 * End-to-end tests of the tray program's sync, eject, insert, background-archive and converter
 * jobs, started through App.Main's own menu and drive detector. Private fields of MainInterface
 * are read through reflection to get at the tray icon, the detector, the scheduler and the
 * archiving flag. Ready puts the shared App.Main and a new syncer into a known state before each
 * test, and results are read from balloons, message texts and files under E:.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Core;
using Newtonsoft.Json.Linq;
using Wordcycler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tray program's sync jobs, started as the user (or the drive detector, or the scheduler)
    /// starts them on App.Main, each against its own stand-in server and a fresh reader "E:".
    /// </summary>
    public class SyncJobTests
    {
        /// <summary>
        /// A wrong field name gives a null FieldInfo, so GetValue throws NullReferenceException.
        /// </summary>
        static object Private(string name)
        {
            return typeof(MainInterface).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(App.Main);
        }

        /// <summary>
        /// Single throws unless exactly one menu item has this text.
        /// </summary>
        static void Menu(string text)
        {
            ((NotifyIcon)Private("nIcon")).ContextMenu.MenuItems.Cast<MenuItem>().Single(x => x.Text == text).PerformClick();
        }

        /// <summary>Logs in (subscribed if asked) with an empty reader, Read Later only, EPUB and no flags.</summary>
        static InstapaperSyncer Ready(StubServer server, bool subscribe)
        {
            // Removes any E: left by an earlier test, so that files counted later come only from
            // this test's syncs.
            if (Directory.Exists("E:")) Directory.Delete("E:", true);
            var syncer = App.LogIn(server, subscribe);
            syncer.SyncedFolders = new List<FolderInfo> { new FolderInfo { Name = "Read Later", Id = "unread" } };
            syncer.DownloadFormat = DownloadFormats.Epub;
            syncer.UseKindlegen = false;
            // These flags live on the shared App.Main, and a test that turns them on would
            // otherwise leak them into this one.
            App.Main.WordcyclerOptions.SyncOnInsert = App.Main.WordcyclerOptions.AutomaticallyEject = false;
            return syncer;
        }

        /// <summary>
        /// One poll of the program's DriveDetector: its Timer ticks only on the thread that built
        /// App.Main, which need not be this test's, so the tick is raised here.
        /// </summary>
        static void Poll()
        {
            // Calling the protected OnTick raises the timer's Tick handlers at once on this
            // thread, as one poll.
            var detector = Private("driveDetector");
            var timer = detector.GetType().GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(detector);
            typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(timer, new object[] { EventArgs.Empty });
        }

        static void Close<T>() where T : Form
        {
            // Single throws unless exactly one form of that type is open.
            Application.OpenForms.OfType<T>().Single().Close();
        }

        [Fact]
        public void SyncFromTheMenuChecksLoginSubscriptionFoldersAndReaderAndReports()
        {
            // Science's one article cannot be fetched.
            var data = JObject.Parse(File.ReadAllText(Path.Combine(StubServer.Repo, "stubs", "sample.json")));
            // Setting the last bookmark's html to null makes its fetch fail.
            data["bookmarks"].Last["html"] = JValue.CreateNull();
            var file = Path.Combine(StubServer.TempDir(), "data.json");
            File.WriteAllText(file, data.ToString());
            using (var server = new StubServer(file))
            {
                var syncer = Ready(server, false);
                string token = syncer.Token;
                // With no token the sync reports missing credentials; answering Yes opens the
                // options dialog, which is closed here.
                syncer.Token = null;
                Assert.Contains("credentials missing", App.Answer(() => Menu("Sync"), DialogResult.Yes).Single());
                Close<OptionsDialog>();
                syncer.Token = token;
                // The account is not yet subscribed; answering No ends the attempt.
                Assert.Contains("is not a subscription account", App.Answer(() => Menu("Sync"), DialogResult.No).Single());
                server.Control("stub/subscribe", "username=reader@example.com");
                var folders = syncer.SyncedFolders;
                // With no folders selected, the sync stops with a balloon, and clicking it opens
                // the options dialog.
                syncer.SyncedFolders = new List<FolderInfo>();
                Menu("Sync");
                Assert.Equal("Cannot sync|No Instapaper folders selected for syncing.  Click to open options dialog.", App.LastBalloon());
                App.ClickBalloon();
                Close<OptionsDialog>();

                syncer.SyncedFolders = folders;
                // A serial that matches no drive gives "No reader found"; WC-TEST-1 matches E:,
                // and the sync writes the three Read Later articles there.
                App.Main.Reader = new ReaderManager("WC-OTHER", "documents");
                Menu("Sync");
                Assert.Equal("Syncing failed|No reader found.", App.LastBalloon());
                App.Main.Reader = new ReaderManager("WC-TEST-1", "documents");
                Menu("Sync");
                Assert.Equal("Syncing complete|Reader synced with Instapaper", App.LastBalloon());
                Assert.Equal(new[] { "101.epub", "102.epub", "103.epub" }, Directory.GetFiles("E:/documents/_wordcycler").Select(Path.GetFileName).OrderBy(x => x));

                // Science adds the article whose html was cleared, so one article fails, and
                // clicking the balloon opens the report naming it.
                syncer.SyncedFolders.Add(new FolderInfo { Name = "Science", Id = "3001" });
                Menu("Sync");
                Assert.Equal("Syncing failed|1 articles failed to sync.  Click for more info.", App.LastBalloon());
                App.ClickBalloon();
                Assert.Contains("Why the Sky Is Blue:", Application.OpenForms.OfType<SyncReport>().Single().Controls["textReport"].Text);
                Close<SyncReport>();
            }
        }

        [Fact]
        public void EjectFromTheMenu()
        {
            using (var server = new StubServer())
            {
                Ready(server, false);
                Menu("Eject reader");
                Assert.Equal("Reader ejected|It is now safe to remove your reader.", App.LastBalloon());
                // After an eject, E no longer appears among the removable drives, so a second
                // eject reports that no reader is present.
                Assert.DoesNotContain(App.Main.Reader.GetRemovableDrives(), x => x.DriveLetter == 'E');
                Menu("Eject reader");
                Assert.Equal("No reader|Your reading device is not present.", App.LastBalloon());
            }
        }

        [Fact]
        public void InsertingTheReaderSyncsOnlyWhenSetAndEjectsAfter()
        {
            using (var server = new StubServer())
            {
                Ready(server, true);
                // The drive is moved out and back with a poll after each move, so the detector
                // sees a removal followed by a new arrival.
                Action reinsert = () =>
                {
                    Directory.Move("E:", "E-out");
                    Poll(); // the detector sees the reader gone
                    Directory.Move("E-out", "E:");
                    Poll();
                };
                // With both flags off, an arrival starts no sync and writes nothing to the reader.
                reinsert();
                Assert.False(Directory.Exists("E:/documents/_wordcycler"));
                App.Main.WordcyclerOptions.SyncOnInsert = App.Main.WordcyclerOptions.AutomaticallyEject = true;
                try
                {
                    reinsert();
                    Assert.False(Directory.Exists("E:"));
                    Assert.Equal("Syncing complete|Reader synced with Instapaper and ejected", App.LastBalloon());
                    // Max picks one of the "E: ejected" folders by string order, and the synced
                    // file is checked inside it.
                    Assert.True(File.Exists(Directory.GetDirectories(".", "E: ejected*").Max() + "/documents/_wordcycler/101.epub"));
                }
                finally
                {
                    App.Main.WordcyclerOptions.SyncOnInsert = App.Main.WordcyclerOptions.AutomaticallyEject = false;
                }
            }
        }

        [Fact]
        public void FailedArchivingIsRetriedInTheBackgroundUntilItWorks()
        {
            using (var server = new StubServer())
            {
                var syncer = Ready(server, true);
                Menu("Sync");
                // Deleting 101's file from the reader makes the next sync archive that article,
                // while the server is set to fail archive calls.
                File.Delete("E:/documents/_wordcycler/101.epub");
                server.Control("stub/fail", "path=bookmarks/archive&on=1");
                Menu("Sync");
                Assert.Equal("Syncing complete|Reader synced with Instapaper. Archiving still in progress.", App.LastBalloon());

                server.Control("stub/fail", "path=bookmarks/archive&on=0");
                var clock = Stopwatch.StartNew();
                while ((bool)Private("_failedArchiving") && clock.ElapsedMilliseconds < 20000) Thread.Sleep(200);
                // False means archiveTrigger has already been unscheduled, so the retrying stopped
                // once archiving worked.
                Assert.False(((Quartz.IScheduler)Private("scheduler")).UnscheduleJob("archiveTrigger", null));
                Assert.Equal(new[] { "102", "103" }, new InstapaperInterface(syncer.Token, syncer.TokenSecret).Folders
                    .Single(x => x.Id == "unread").Articles.Select(x => x.Id));
            }
        }

        [Fact]
        public void MissingFoldersAreRemovedAfterYes()
        {
            using (var server = new StubServer())
            {
                var syncer = Ready(server, true);
                syncer.SyncedFolders.Add(new FolderInfo { Name = "Gone", Id = "9999" });
                // The first sync's prompt is answered No and the second sync's prompt Yes, and
                // only Yes removes the missing folder.
                var texts = App.Answer(() => { Menu("Sync"); Menu("Sync"); }, DialogResult.No, DialogResult.Yes);
                Assert.Equal(2, texts.Count);
                Assert.StartsWith("The folder “Gone” is set to be synced", texts[1]);
                Assert.Equal(new[] { "unread" }, syncer.SyncedFolders.Select(x => x.Id));
            }
        }

        [Fact]
        public void MissingKindlegenWarnsAndTheOwnGeneratorMakesMobi()
        {
            using (var server = new StubServer())
            {
                var syncer = Ready(server, true);
                // The converter path is saved here so that the finally block can restore it.
                string path = syncer.KindlegenPath, balloon = null;
                // The balloon is captured inside the handler, when the event is raised, because
                // later balloons replace App.LastBalloon.
                EventHandler seen = (s, e) => balloon = App.LastBalloon();
                syncer.DownloadFormat = DownloadFormats.Mobi;
                syncer.UseKindlegen = true;
                syncer.KindlegenPath = "/no/kindlegen";
                syncer.KindlegenMissing += seen;
                try
                {
                    Menu("Sync");
                }
                finally
                {
                    syncer.KindlegenMissing -= seen;
                    syncer.UseKindlegen = false;
                    syncer.KindlegenPath = path;
                    syncer.DownloadFormat = DownloadFormats.Epub;
                }
                Assert.Equal("Kindlegen missing|Falling back to default mobipocket generator.", balloon);
                // Bytes 60 to 67 of a MOBI file hold the PalmDB type "BOOK" and creator "MOBI",
                // which shows that the fallback generator wrote a real MOBI file.
                Assert.Equal("BOOKMOBI", Encoding.ASCII.GetString(File.ReadAllBytes("E:/documents/_wordcycler/101.mobi"), 60, 8));
            }
        }
    }
}

/*
 * Runs the tray application as a singleton whose constructor enables visual styles, starts a
 * background update check, builds the notification icon and its menu, writes default config files
 * and builds the reader manager and Instapaper syncer from them. It also hooks drive arrival and
 * starts a Quartz scheduler with a recurring update job. Syncs start from the menu or when the
 * reader's drive arrives, and they report through balloon tips whose click action depends on
 * _syncStatus. When archiving fails, a job retries once a minute until Syncer.ArchiveDeleted
 * succeeds, and the shared flags make AttemptSync wait for any running pass. Each dialog is kept
 * as a single instance and released when it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using Quartz.Impl;
using Quartz;
using Quartz.Util;
using Core;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Net;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Dolinay;

namespace Wordcycler
{
    class MainInterface
    {
        #region Variables and Declarations
        #region Constants
        /// <summary>
        /// Url to check for updates
        /// </summary>
        public const string UPDATE_URL = "http://www.readersync.example/version.xml";
        /// <summary>
        /// Wordcycler homepage
        /// </summary>
        public const string HOME_PAGE = "http://www.readersync.example";
        /// <summary>
        /// Version number
        /// </summary>
        public const string CURRENT_VERSION = "2.0";
        #endregion

        #region Private Members
        /// <summary>
        /// Outcome of the latest sync attempt; nIcon_BalloonClick reads it to decide what a balloon
        /// click opens.
        /// </summary>
        private SyncStatus _syncStatus;
        private NotifyIcon nIcon;
        private DriveDetector driveDetector;
        /// <summary>
        /// Quartz scheduler holding the recurring update job and, after a failed archive, the
        /// retrying archive job.
        /// </summary>
        private IScheduler scheduler;
        #endregion

        #region Public Members
        /// <summary>
        /// Readermanager
        /// </summary>
        public ReaderManager Reader { get; set; }
        /// <summary>
        /// Syncer object
        /// </summary>
        public InstapaperSyncer Syncer { get; set; }
        /// <summary>
        /// Wordcycler options
        /// </summary>
        public Options WordcyclerOptions;
        #endregion

        #region Dialogs
        /// <summary>
        /// Each dialog field is null while its form is closed; the opening methods reuse a live
        /// instance instead of creating a second window.
        /// </summary>
        private OptionsDialog options;
        private AboutDialog about;
        private SyncReport syncReport;
        #endregion

        private bool _syncInProgress;
        /// <summary>
        /// True while BackgroundArchive runs on a scheduler thread; AttemptSync waits on this
        /// before touching articles.
        /// </summary>
        private bool _backgroundArchivingInProgress;
        /// <summary>
        /// True from a scheduled archive retry until an archive succeeds or a new sync starts; it
        /// adds a note to the sync completion message.
        /// </summary>
        private bool _failedArchiving;

        /// <summary>
        /// Current version
        /// </summary>
        public string Version
        {
            get
            {
                return CURRENT_VERSION;
            }
        }
        #endregion

        #region Singleton Pattern
        /// <summary>
        /// Singleton instance to this class
        /// </summary>
        static readonly MainInterface mainInterface = new MainInterface();

        /// <summary>
        /// Initializes all internal members
        /// </summary>
        private MainInterface()
        {
            #region  Application Setup
            // Both calls must come before any window is created; SetCompatibleTextRenderingDefault
            // throws once one exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false); // Needed to run any GUI thing
            #endregion

            #region Update Checker
            // The first update check runs off the constructor thread, so the request, which can
            // take up to its 4 second timeout, does not hold up startup; it is silent unless a
            // newer version is found.
            BackgroundWorker bg = new BackgroundWorker();

            bg.DoWork += (object s, DoWorkEventArgs e) =>
            {
                CheckForUpdate(false);
            };

            // Drops the local reference once the worker has finished.
            bg.RunWorkerCompleted += (s, e) => { bg = null; };

            bg.RunWorkerAsync();
            #endregion

            #region Notification Icon
            nIcon = new NotifyIcon();

            nIcon.Text = "Wordcycler";
            // restIcon is already set here because instance field initializers run before the
            // constructor body.
            nIcon.Icon = restIcon;
            nIcon.Visible = true;
            nIcon.DoubleClick += new EventHandler(nIcon_DoubleClick);
            nIcon.BalloonTipClicked += new EventHandler(nIcon_BalloonClick);

            nIcon.ContextMenu = new ContextMenu(new MenuItem[] {
                new MenuItem("Sync", (s,e) => 
                {
                    // A manual sync never ejects the reader afterwards; only drive-arrival syncs
                    // pass the eject option.
                    AttemptSync(false);
                }),
                new MenuItem("Eject reader", (s,e) => 
                {
                    AttemptEject();
                }),
                new MenuItem("Options", (s,e) => 
                {
                    this.Options();
                }),
                new MenuItem("Help", (s,e) =>
                {
                    Help();
                }),
                new MenuItem("About", (s,e) =>
                {
                    About();
                }),
                new MenuItem("Exit", (s,e) =>
                {
                    Quit();
                })
            });
            #endregion



            // Must run before Options is constructed so that options.xml exists when it is read.
            SetupConfigurationFiles();

            #region File System Setup
            string userSpecificAppDataPath = Application.UserAppDataPath;
            WordcyclerOptions = new Options(userSpecificAppDataPath + "//options.xml");
            #endregion

            #region Programme Setup
            // The reader is identified by the serial number and document path stored in the
            // options.
            Reader = new ReaderManager(WordcyclerOptions.ReaderSerialNumber, WordcyclerOptions.ReaderDocumentPath);
            Syncer = new InstapaperSyncer(userSpecificAppDataPath + "//syncdata.xml");
            // The syncer raises these while syncing; the handlers ask about missing folders, warn
            // about Kindlegen, or schedule archive retries.
            Syncer.FoldersMissing += (object sender, EventArgs args) => HandleMissingFolders();
            Syncer.KindlegenMissing += (object sender, EventArgs args) => HandleMissingKindlegen();
            Syncer.ArchivingFailed += (object sender, EventArgs args) => HandleFailedArchiving();

            #endregion

            #region USB Drive Detection
            driveDetector = new DriveDetector();
            // Each drive arrival goes to OnDriveArrived, which may start an automatic sync.
            driveDetector.DeviceArrived += new DriveDetectorEventHandler(OnDriveArrived);

            _syncInProgress = false;
            #endregion

            StdSchedulerFactory factory = new StdSchedulerFactory();
            scheduler = factory.GetScheduler();
            scheduler.Start();

            JobDetail job = new JobDetail("updatejob", null, typeof(UpdateJob));
            // Fires every 72 hours, first two days after startup, since the constructor has
            // already run one check.
            Trigger trigger = TriggerUtils.MakeHourlyTrigger(72);
            trigger.Name = "updateTrigger";
            trigger.StartTimeUtc = DateTime.UtcNow.AddDays(2);
            scheduler.ScheduleJob(job, trigger);

            ClearMemory();
        }
        #endregion

        #region Scheduler Jobs
        /// <summary>
        /// Quartz builds the job from its type using the parameterless constructor and runs Execute
        /// on a scheduler worker thread, so it reaches the application through the static
        /// singleton.
        /// </summary>
        private class UpdateJob : Quartz.IJob
        {
            public UpdateJob()
            {
            }

            public void Execute(JobExecutionContext context)
            {
                mainInterface.CheckForUpdate(false);

            }
        }

        /// <summary>
        /// Created by Quartz the same way as UpdateJob; each firing makes one archive attempt.
        /// </summary>
        private class ArchiveJob : Quartz.IJob
        {
            public ArchiveJob()
            {
            }

            public void Execute(JobExecutionContext context)
            {
                mainInterface.BackgroundArchive();
            }
        }
        #endregion

        /// <summary>
        /// Sets up scheduler to try to archive failed files later
        /// </summary>
        private void HandleFailedArchiving()
        {
            // Retries once a minute, starting ten seconds from now; the trigger is named so that
            // BackgroundArchive and AttemptSync can remove it by name.
            JobDetail job = new JobDetail("archivejob", null, typeof(ArchiveJob));
            Trigger trigger = TriggerUtils.MakeMinutelyTrigger(1);
            trigger.StartTimeUtc = DateTime.UtcNow.AddSeconds(10);
            trigger.Name = "archiveTrigger";
            scheduler.ScheduleJob(job, trigger);

            _failedArchiving = true;
        }

        /// <summary>
        /// Archives files in the background
        /// </summary>
        private void BackgroundArchive()
        {
            // Set before archiving starts so that a sync started meanwhile waits instead of
            // deleting articles Kindlegen may still be reading.
            _backgroundArchivingInProgress = true;
            bool success = Syncer.ArchiveDeleted();
            if (success)
            {
                // A null group means Quartz's default group, where the trigger was scheduled;
                // removing it stops further retries.
                scheduler.UnscheduleJob("archiveTrigger", null);
                _failedArchiving = false;
            }
            ClearMemory();
            _backgroundArchivingInProgress = false;
        }

        /// <summary>
        /// Alerts user to missing folders
        /// </summary>
        private void HandleMissingFolders()
        {
            List<string> missingFolders = Syncer.MissingFolders;

            // Example: with ["News", "Tech"] the prompt begins "The folders “News” and “Tech” are
            // set to be synced"; an empty list shows nothing.
            if (missingFolders.Count > 0)
            {
                string message = "The " + (missingFolders.Count > 1 ? "folders " : "folder ")
                    + JoinIntoSentence(missingFolders) + (missingFolders.Count > 1 ? " are " : " is ")
                    + "set to be synced, but are no longer present on your Instapaper account.  Do you want to remove them from the list of folders to be synced?";

                DialogResult result = MessageBox.Show(message, "Wordcycler", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    // Folders are removed only on Yes; answering No leaves the synced list
                    // unchanged.
                    missingFolders.ForEach((x) =>
                    {
                        Syncer.RemoveFolder(x);
                    });
                }
            }
        }

        /// <summary>
        /// Alerts user to missing Kindlegen
        /// </summary>
        private void HandleMissingKindlegen()
        {
            // Shown for 4000 ms; the sync itself continues with the fallback generator.
            nIcon.ShowBalloonTip(4000, "Kindlegen missing", "Falling back to default mobipocket generator.", ToolTipIcon.Warning);
        }

        /// <summary>
        /// Copies the embedded default options.xml and syncdata.xml into the per-user application
        /// data folder when they are absent; existing files are never overwritten, so user settings
        /// survive restarts.
        /// </summary>
        private void SetupConfigurationFiles()
        {
            string userSpecificAppDataPath = Application.UserAppDataPath;
            if (!File.Exists(userSpecificAppDataPath + "//options.xml"))
            {
                using (StreamWriter sw = new StreamWriter(userSpecificAppDataPath + "//options.xml"))
                {
                    sw.Write(Properties.Resources.options);
                }
            }

            if (!File.Exists(userSpecificAppDataPath + "//syncdata.xml"))
            {
                using (StreamWriter sw = new StreamWriter(userSpecificAppDataPath + "//syncdata.xml"))
                {
                    sw.Write(Properties.Resources.syncdata);
                }
            }

        }

        private void Help()
        {
            Process.Start("http://www.readersync.example/help.html");
        }

        /// <summary>
        /// Icons shown in the notification area
        /// </summary>
        private Icon restIcon = Icon.FromHandle(Properties.Resources.book.GetHicon());
        /// <summary>
        /// Shown while a sync runs; AttemptSync puts restIcon back before each of its returns.
        /// </summary>
        private Icon syncIcon = Icon.FromHandle(Properties.Resources.book_open.GetHicon());

        /// <summary>
        /// Success gives a balloon click no action, Error opens the sync report, and NoFolders
        /// opens the options dialog.
        /// </summary>
        private enum SyncStatus { Success, Error, NoFolders }


        /// <summary>
        /// Triggered when the user clicks the body of the balloon notification.
        /// Depending on the current status, it will do different things.
        /// </summary>
        /// <param name="Sender">System pipes this parameter automatically</param>
        /// <param name="e">System pipes this parameter automatically</param>
        private void nIcon_BalloonClick(object Sender, EventArgs e)
        {
            // Balloons are shared by all messages, so the click action comes from the last
            // recorded status rather than from the balloon itself.
            switch (_syncStatus)
            {
                case (SyncStatus.Error):
                    ShowSyncErrors();
                    break;
                case (SyncStatus.NoFolders):
                    Options();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the options dialog
        /// </summary>
        /// <param name="Sender">System pipes this parameter automatically</param>
        /// <param name="e">System pipes this parameter automatically</param>
        private void nIcon_DoubleClick(object Sender, EventArgs e)
        {
            Options();
        }

        /// <summary>
        /// Opens up the options dialog
        /// </summary>
        private void Options()
        {
            // A closed form is disposed and cannot be shown again, so a new one is built whenever
            // the field is null.
            if (options == null)
            {
                options = new OptionsDialog();
                options.FormClosed += (s, e) =>
                {
                    // Clearing the field on close makes the next call create a fresh dialog.
                    options = null;
                    ClearMemory();
                };

            }
            options.Show();
            options.Activate();
            options.BringToFront();
        }

        /// <summary>
        /// Opens up the About dialog
        /// </summary>
        private void About()
        {
            // Same single-instance pattern as Options.
            if (about == null)
            {
                about = new AboutDialog();

                about.FormClosed += (s, e) =>
                {
                    about = null;
                    ClearMemory();
                };

            }
            about.Show();
            about.Activate();
            about.BringToFront();
        }

        /// <summary>
        /// Attempts to eject a reader
        /// </summary>
        private void AttemptEject()
        {
            // A null or empty location means no reader is currently attached.
            if (String.IsNullOrEmpty(Reader.GetReaderLocation()))
            {
                nIcon.ShowBalloonTip(1000, "No reader", "Your reading device is not present.", ToolTipIcon.Error);
            }
            else
            {
                bool success = Reader.EjectReader();
                if (success)
                {
                    nIcon.ShowBalloonTip(1000, "Reader ejected", "It is now safe to remove your reader.", ToolTipIcon.Info);
                }
                else
                {
                    nIcon.ShowBalloonTip(1000, "Ejection failed", "Wordcycler could not eject your reader.", ToolTipIcon.Error);
                }
            }
        }

        /// <summary>
        /// Exits the programme
        /// </summary>
        private void Quit()
        {
            // Passing true waits for running jobs to finish, so an archive pass in progress
            // completes before exit.
            scheduler.Shutdown(true);
            // Disposing the icon removes it from the notification area before the message loop
            // ends.
            nIcon.Dispose();
            nIcon = null;
            Application.Exit();
        }

        /// <summary>
        /// Synchronizes the reader with Instapaper
        /// </summary>
        private void AttemptSync(bool eject)
        {
            // Any pending archive retry is dropped because this sync starts archiving again.
            _syncInProgress = true;
            scheduler.UnscheduleJob("archiveTrigger", null); // we'll start archiving from scratch.
            _failedArchiving = false;

            // Reset first, so a click on the "Syncing" balloon does nothing unless a later step
            // records Error or NoFolders.
            _syncStatus = SyncStatus.Success;
            nIcon.Icon = syncIcon;
            nIcon.ShowBalloonTip(10000, "Syncing", "Syncing with Instapaper", ToolTipIcon.Info);

            do { } while (_backgroundArchivingInProgress); // we need to make sure there is no archiving going on before we begin 
            // so that Kindlegen doesn't try to access an article that we're deleting
            // on the main thread.

            if (!Syncer.HasCredentials())
            {
                // With no credentials there is nothing to sync; the user may open options, and the
                // status stays Success.
                DialogResult result = MessageBox.Show("Cannot sync.  Instapaper credentials missing.  Open options dialog?", "Wordcycler", MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    Options();
                }
                nIcon.Icon = restIcon;
                return;
            }

            // Accounts without a subscription stop the sync here, after an optional link to the
            // subscription page.
            if (!Syncer.IsSubscribed())
            {
                string subscribeMessage = "The Instapaper account with the username " + Syncer.Username 
                    + " is not a subscription account.  Wordcycler can only be used with subscription accounts. Do you want to find out more about subscribing to Instapaper?";

                DialogResult result = MessageBox.Show(subscribeMessage, "Wordcycler", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.Yes)
                    Process.Start("http://www.instapaper.com/subscription");
                nIcon.Icon = restIcon;
                return;
            }

            // A null or empty list sets NoFolders, so clicking the warning balloon opens the
            // options dialog.
            if (Syncer.SyncedFolders == null || Syncer.SyncedFolders.Count == 0)
            {
                _syncStatus = SyncStatus.NoFolders;
                nIcon.Icon = restIcon;
                nIcon.ShowBalloonTip(4000, "Cannot sync", "No Instapaper folders selected for syncing.  Click to open options dialog.", ToolTipIcon.Warning);
                return;
            }

            string readerLocation = Reader.GetReaderLocation();
            if (!String.IsNullOrEmpty(readerLocation))
            {
                try
                {
                    // Ejection happens only after Sync returns without throwing.
                    Syncer.Sync(readerLocation);
                    if (eject)
                    {
                        Reader.EjectReader();
                    }
                }
                catch
                {
                    // Any exception from syncing or ejecting ends here; setting Error makes a
                    // balloon click open the sync report.
                    nIcon.Icon = restIcon;
                    _syncStatus = SyncStatus.Error;
                    nIcon.ShowBalloonTip(1000, "Syncing Failed", "Error during syncing.", ToolTipIcon.Error);
                    return;
                }

            }
            else
            {
                nIcon.Icon = restIcon;
                nIcon.ShowBalloonTip(1000, "Syncing failed", "No reader found.", ToolTipIcon.Error);
                return;
            }

            nIcon.Icon = restIcon;

            // ErrorCount counts failed articles; for example, 3 gives "3 articles failed to sync"
            // and sets Error so a click shows the details.
            int errorCount = Syncer.ErrorCount;
            string message = "Reader synced with Instapaper";
            if (eject) message += " and ejected";
            // Example: with eject true and a pending archive retry, the message reads "Reader
            // synced with Instapaper and ejected. Archiving still in progress."
            if(_failedArchiving) message += ". Archiving still in progress.";

            if (errorCount == 0)
                nIcon.ShowBalloonTip(5000, "Syncing complete", message, ToolTipIcon.Info);
            else
            {
                _syncStatus = SyncStatus.Error;
                nIcon.ShowBalloonTip(5000, "Syncing failed", errorCount + " articles failed to sync.  Click for more info.", ToolTipIcon.Error);
            }

            _syncInProgress = false;
            ClearMemory();
        }

        /// <summary>
        /// Automatically attempts to sync when reader is attached
        /// </summary>
        /// <param name="sender">Object raising the event</param>
        /// <param name="e">Event arguments</param>
        private void OnDriveArrived(object sender, DriveDetectorEventArgs e)
        {

            // Nothing happens on insertion unless the sync-on-insert option is on.
            if (!WordcyclerOptions.SyncOnInsert) return;
            
            string readerLocation = Reader.GetReaderLocation();
            if (!String.IsNullOrEmpty(readerLocation))
            {
                // Only the drive letters are compared, ignoring case; for example, a reader at
                // "e:\documents" matches an arriving drive "E:\".
                char readerLetter = readerLocation.ToUpper()[0];
                char letter = e.Drive.ToUpper()[0];
                if (readerLetter == letter)
                {
                    // Automatic syncs eject afterwards only when the options ask for it.
                    AttemptSync(WordcyclerOptions.AutomaticallyEject);
                }
            }
        }

        /// <summary>
        /// Displays the sync error dialog.
        /// </summary>
        private void ShowSyncErrors()
        {

            // Same single-instance pattern as Options, released on close.
            if (syncReport == null)
            {
                syncReport = new SyncReport();

                syncReport.FormClosed += (s, e) =>
                    {
                        syncReport = null;
                        ClearMemory();
                    };

            }
            syncReport.Show();
            syncReport.Activate();
            syncReport.BringToFront();
        }

        /// <summary>
        /// Checks for updates
        /// </summary>
        /// <param name="showMessageIfCurrent">If true, will show a message if the user already has the latest version</param>
        public void CheckForUpdate(bool showMessageIfCurrent)
        {
            // The wait cursor is restored after the request finishes or fails.
            Cursor.Current = Cursors.WaitCursor;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UPDATE_URL);
            request.UserAgent = "Wordcycler " + CURRENT_VERSION;
            request.Method = "GET";
            request.Timeout = 4000;

            bool needsUpdate = false;
            string latestComparisonVersion = "";
            string url = "";

            // A failed request, unreadable XML, or a missing version or url element throws and
            // lands in the empty catch, leaving needsUpdate false.
            try
            {
                WebResponse wr = request.GetResponse();
                XDocument xdoc;
                using (var sr = new System.IO.StreamReader(wr.GetResponseStream()))
                {
                    xdoc = XDocument.Load(sr);
                }

                latestComparisonVersion = xdoc.Root.Element("version").Value;

                List<string> testVersions = new List<string>();
                // Versions listed as test-version elements are treated as current even when they
                // differ from the published version.
                if (xdoc.Root.Element("test-version") != null)
                {
                    testVersions.AddRange(xdoc.Root.Elements("test-version").Select(x => x.Value));
                }

                url = xdoc.Root.Element("url").Value;

                // Versions are compared as strings for inequality, not by order. Example: with
                // current "2.0", version "2.1", no test versions and an http url, an update is
                // offered; adding a test-version of "2.0", or an ftp url, prevents the offer.
                needsUpdate = (CURRENT_VERSION != latestComparisonVersion) && !(testVersions.Any((x) => x == CURRENT_VERSION))
                    && IsWebUrl(url);
            }
            catch { }

            Cursor.Current = Cursors.Default;
            if (needsUpdate)
            {
                DialogResult result = MessageBox.Show("New version avaliable.  Go to download page?", "Wordcycler", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    // The url has already passed IsWebUrl, so only an http or https address is
                    // opened.
                    Process.Start(url);
                }
            }
            else if (showMessageIfCurrent)
            {
                MessageBox.Show("Wordcycler is up to date", "Wordcycler", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Determines whether the given text is an absolute http or https address
        /// </summary>
        /// <param name="url">Address to check</param>
        /// <returns>True if the address is a web address</returns>
        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Clears the memory of unneeded objects
        /// </summary>
        public void ClearMemory()
        {
            // Asks Windows to remove as many pages as it can from the process working set; the
            // memory stays allocated and pages back in when touched, so this lowers the resident
            // footprint rather than freeing objects.
            EmptyWorkingSet(Process.GetCurrentProcess().Handle);
        }

        #region P/Invokes
        /// <summary>
        /// psapi's EmptyWorkingSet returns nonzero on success; callers here ignore the result.
        /// </summary>
        [DllImport("psapi.dll")]
        static extern int EmptyWorkingSet(IntPtr hwProc);
        #endregion

        /// <summary>
        /// Properly joins a list into a sentence
        /// </summary>
        /// <param name="list">List to join</param>
        /// <returns>Sentence</returns>
        private string JoinIntoSentence(List<string> list)
        {
            // Each name is wrapped in curly quotes. Example: ["A","B","C"] gives “A,” “B,” and
            // “C”, while an empty list falls through to the loop and returns an empty string.
            int count = list.Count;
            if (count == 1)
            {
                return "“" + list[0] + "”";
            }
            else if (count == 2)
            {
                return "“" + list[0] + "” and “" + list[1] + "”";
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    if (i < count - 1)
                    {
                        sb.Append("“" + list[i] + ",” ");
                    }
                    else
                    {
                        sb.Append("and “" + list[i] + "”");
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns the singleton instance
        /// </summary>
        /// <returns>The main interface object</returns>
        public static MainInterface GetMainInterfaceObject()
        {
            // The static field initializer builds the instance on first use of the class, so the
            // first call here runs the whole constructor setup.
            return mainInterface;
        }
    }
}

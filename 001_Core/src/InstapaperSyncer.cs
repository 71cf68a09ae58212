/*
 * Keeps a local e-reader in step with Instapaper folders and records each article's state in an
 * XML sync-data file. The constructor loads that file, upgrading older layouts first, and then
 * refreshes the user id on a background worker. Sync reloads the remote folders, follows renames
 * and flags folders that vanished. For each remaining folder it either mirrors articles one file
 * at a time or rebuilds a single package file. Article entries move between Downloaded or Queued,
 * Transferred, Deleted and Error, and most steps rewrite the whole file through SaveSyncData so
 * progress is persisted as it happens.
 */
using HtmlAgilityPack;
using IREmbeddedApp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using oAuthInterface;
using System.Web;

namespace Core
{
    /// <summary>
    /// Holds all sync state in memory: credentials, download format, Kindlegen settings and the
    /// per-folder article lists in _folderList, which SaveSyncData serializes in full. Callers set
    /// credentials with SetCredentials, call Sync with the reader's root path, and may later call
    /// ArchiveDeleted to retry archiving articles the user removed.
    /// </summary>
    public class InstapaperSyncer
    {
        
        #region Member variables
        /// <summary>
        /// Passphrase handed to Encrypter for every stored secret; the same value is used to
        /// encrypt on save and to decrypt on load.
        /// </summary>
        private const string PHRASE = "ENCRYPTION_PHRASE_PLACEHOLDER";
        /// <summary>
        /// Base name of the packaged download; the format's lowercase enum name is appended as the
        /// extension, so Epub gives "Instapaper-Package.epub".
        /// </summary>
        private const string BUNDLE_BASE_NAME = "Instapaper-Package";

        /// <summary>
        /// Converted files are written here first and copied to the device afterwards; GetTempPath
        /// ends in a separator, so file names are appended directly.
        /// </summary>
        private string _tempFolder = System.IO.Path.GetTempPath();
        /// <summary>
        /// Appended to the reader location; each folder's files go into a subdirectory under it
        /// named by FolderInfo.DirName.
        /// </summary>
        private static readonly string BASE_DIR = Path.DirectorySeparatorChar + "_wordcycler" + Path.DirectorySeparatorChar;
        /// <summary>
        /// Queued articles are read from a per-folder subdirectory under this directory inside the
        /// temp folder.
        /// </summary>
        private static readonly string QUEUE_DIR = Path.DirectorySeparatorChar + "wordcycler_queue" + Path.DirectorySeparatorChar;

        private string _syncDataPath;
        /// <summary>
        /// Set by each Sync call; every device path is built from it.
        /// </summary>
        private string _readerLocation;
        private string _queueLocation;
        private DownloadFormats _downloadFormat;
        private string _username;
        private string _userId;
        private string _token;
        /// <summary>
        /// The encrypted forms are what SaveSyncData writes, while the plain _token and
        /// _tokenSecret are what the API calls use.
        /// </summary>
        private string _encryptedToken;
        private string _tokenSecret;
        private string _encryptedTokenSecret;
        /// <summary>
        /// One entry per synced folder; SetCredentials resets it to just "Read Later" with id
        /// "unread" when the user changes or login fails.
        /// </summary>
        private List<FolderInfo> _folderList;
        /// <summary>
        /// Recomputed on every Sync; KindlegenPath reaches the Mobi converters only when this is
        /// true, and otherwise they receive null.
        /// </summary>
        private bool _validKindlegen;
        #endregion Member variables

        #region Public Properties
        /// <summary>
        /// Created lazily by InitializeInstapaper and set to null by SetCredentials, so the next
        /// use builds it with the new token.
        /// </summary>
        public InstapaperInterface Instapaper { get; set; }

        public bool UseKindlegen { get; set; }
        public string KindlegenPath { get; set; }
        public string Username
        {
            get { return _username; }
        }
        public string UserId
        {
            get { return _userId; }
        }
        /// <summary>
        /// Upper bound on how many new articles are converted per folder in one individual-article
        /// sync.
        /// </summary>
        private const int MAX_ARTICLES = 500;
        public DownloadFormats DownloadFormat
        {
            get { return _downloadFormat; }
            set { _downloadFormat = value; }
        }

        /// <summary>
        /// Sum of Error entries across all tracked folders, computed again on every read.
        /// </summary>
        public int ErrorCount
        {
            get { return CountErrors(); }

        }
        /// <summary>
        /// Built fresh on every read from the current article states.
        /// </summary>
        public string SyncReport
        {
            get { return GetSyncingReport(); }
        }
        /// <summary>
        /// Names of tracked folders whose id was not among the remote folders during the last Sync.
        /// </summary>
        public List<string> MissingFolders { get; private set; }

        public List<FolderInfo> SyncedFolders
        {
            get { return _folderList; }
            set { _folderList = value; }
        }
        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }
        public string TokenSecret
        {
            get { return _tokenSecret; }
            set { _tokenSecret = value; }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler FoldersMissing = delegate { };
        public event EventHandler KindlegenMissing = delegate { };
        public event EventHandler ArchivingFailed = delegate { };

        #endregion Events

        /// <summary>
        /// Sync data is loaded synchronously, so an unreadable file makes the constructor throw.
        /// The user-id refresh runs on a BackgroundWorker and does not delay construction.
        /// </summary>
        public InstapaperSyncer(string syncDataPath)
        {
            _syncDataPath = syncDataPath;
            _queueLocation = _tempFolder + QUEUE_DIR;
            LoadSyncData();

            var bg = new BackgroundWorker();
            bg.DoWork += (s, e) => {
                ReloadUsername();
            };
            bg.RunWorkerCompleted += (s, e) => {
                bg = null;
            };
            bg.RunWorkerAsync();
        }



        /// <summary>
        /// Order matters here. Folders must be reloaded before renames and existence checks, and
        /// GetMissingFolders must set Exists before the loop, which syncs only folders still
        /// present remotely. Any article still marked Deleted afterwards was not archived on the
        /// server, and this raises ArchivingFailed.
        /// </summary>
        public void Sync(string readerLocation)
        {
            _readerLocation = readerLocation;
            // Creates the device base directory if it is absent; folder subdirectories are created
            // later as files are copied.
            Directory.CreateDirectory(_readerLocation + BASE_DIR);
            InitializeInstapaper();
            HandleRenamedFolders();
            MissingFolders = GetMissingFolders();
            if (MissingFolders.Count > 0)
            {
                FoldersMissing(this, EventArgs.Empty);
            }

            //Check for valid kindlegen
            _validKindlegen = false;
            // If Kindlegen is enabled but its path is empty or missing, KindlegenMissing is raised
            // and the sync continues without it.
            if (UseKindlegen)
            {
                if (string.IsNullOrEmpty(KindlegenPath) || !File.Exists(KindlegenPath))
                {
                    _validKindlegen = false;
                    KindlegenMissing(this, EventArgs.Empty);
                }
                else
                {
                    _validKindlegen = true;
                }
            }

            //better for configuration file to get changed before proceeding
            foreach (var folderinfo in _folderList.Where(x => x.Exists))
            {
                SyncFolder(folderinfo);
            }
            if (_folderList.Any(x => x.Articles.Any(y => y.Status == StatusCodes.Deleted)))
            {
                ArchivingFailed(this, EventArgs.Empty);
            }

        }

        #region Public methods
        /// <summary>
        /// Both halves of the token pair must be non-empty; the username is not checked.
        /// </summary>
        public bool HasCredentials()
        {
            return !string.IsNullOrEmpty(_token) && !string.IsNullOrEmpty(_tokenSecret);
        }
        /// <summary>
        /// Reloads the remote folder list as a side effect through InitializeInstapaper.
        /// </summary>
        public bool IsSubscribed()
        {
            if (!HasCredentials())
                return false;
            InitializeInstapaper();
            return Instapaper.Subscriber;

        }

        /// <summary>
        /// Retry path for archiving after a sync; it relies on the Exists flags and the Instapaper
        /// interface set up by an earlier Sync. Starred folders are skipped because articles cannot
        /// be archived from them. The method returns true only when no Deleted entry remains in any
        /// tracked folder, including the skipped ones.
        /// </summary>
        public bool ArchiveDeleted()
        {
            foreach (var folderinfo in _folderList.Where(x => x.Exists))
            {
                var folder = Instapaper.Folders.Single(x => x.Id == folderinfo.Id);
                //check for starred, we can't archive from starred folders
                if (!folder.Starred)
                {
                    ArchiveDeletedArticles(folderinfo, folder);
                }
            }
            return !_folderList.Any(x => x.Articles.Any(y => y.Status == StatusCodes.Deleted));
        }

        /// <summary>
        /// Every entry with that name is removed. Nothing on disk changes, and the removal is
        /// persisted only by the next SaveSyncData.
        /// </summary>
        public void RemoveFolder(string name)
        {
            _folderList.RemoveAll(x => x.Name == name);
        }
        /// <summary>
        /// Any exception from the token request, whether rejected credentials or a network failure,
        /// yields false.
        /// </summary>
        public bool ValidCredentials(string username, string password)
        {
            oAuthInstapaper oauth = new oAuthInstapaper();
            try
            {
                oauth.xAuthAccessTokenGet(username, password);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Switching to a different username discards the old folder list and leaves only the
        /// default "Read Later" folder. A failed login resets every credential, the user id and the
        /// folders, saves that state and leaves HasCredentials false.
        /// </summary>
        public void SetCredentials(string username, string password)
        {
            if (_username != username)
            {
                _folderList = new List<FolderInfo>();
                _folderList.Add(new FolderInfo() { Name = "Read Later", Id = "unread" });
            }
            _username = username;

            oAuthInstapaper oauth = new oAuthInstapaper();
            try
            {
                oauth.xAuthAccessTokenGet(username, password);
            }
            catch (Exception)
            {
                _token = null;
                _tokenSecret = "";
                _encryptedToken = "";
                _encryptedTokenSecret = "";
                _userId = "";
                _username = "";
                _folderList = new List<FolderInfo>();
                _folderList.Add(new FolderInfo() { Name = "Read Later", Id = "unread" });
                SaveSyncData();
                return;
            }

            //save the token
            _token = oauth.Token;
            _tokenSecret = oauth.TokenSecret;
            _encryptedToken = Encrypter.EncryptString(_token, PHRASE);
            _encryptedTokenSecret = Encrypter.EncryptString(_tokenSecret, PHRASE);
            // The next sync builds its interface with the new token.
            Instapaper = null;

            //get the userId
            string databaseURL = "https://www.instapaper.com/api/1/account/verify_credentials";
            // verify_credentials answers with a JSON array; the first element's user_id is read as
            // an int and stored as text.
            string userInfo = oauth.oAuthWebRequest(databaseURL, null);
            JArray userArray = JArray.Parse(userInfo);
            _userId = ((int)userArray[0]["user_id"]).ToString();

            SaveSyncData();
        }

        /// <summary>
        /// Called from the constructor's background worker. It does nothing without a full token
        /// pair, and otherwise saves the file after refreshing the user id.
        /// </summary>
        public void ReloadUsername()
        {
            if (!string.IsNullOrEmpty(_token) && !string.IsNullOrEmpty(_tokenSecret))
            {
                //get the userId
                string databaseURL = "https://www.instapaper.com/api/1/account/verify_credentials";
                oAuthInstapaper oauth = new oAuthInstapaper() { Token = _token, TokenSecret = _tokenSecret };
                string userInfo = oauth.oAuthWebRequest(databaseURL, null);
                JArray userArray = JArray.Parse(userInfo);
                _userId = ((int)userArray[0]["user_id"]).ToString();
                SaveSyncData();
            }
        }

        /// <summary>
        /// Reuses an existing interface but always reloads its folder list, so every call makes a
        /// round trip.
        /// </summary>
        public void InitializeInstapaper()
        {
            if (Instapaper == null)
            {
                Instapaper = new InstapaperInterface(_token, _tokenSecret);
            }
            Instapaper.ReloadFolders();
        }
        #endregion Public methods

        #region Private methods
        private void SyncFolder(FolderInfo folderinfo)
        {
            // Single throws if the id is not among the remote folders, which is why Sync passes
            // only folders with Exists set. Reload refreshes the folder's article list before any
            // comparison.
            Folder folder = Instapaper.Folders.Single(x => x.Id == folderinfo.Id);
            folder.Reload();
            if (folderinfo.DownloadType == DownloadTypes.Individual)
            {
                SyncIndividualArticles(folderinfo, folder);
            }
            else
            {
                SyncBundle(folderinfo, folder);
            }
        }

        /// <summary>
        /// Order matters. FindDeletedArticles first changes Transferred entries whose device file
        /// is gone into Deleted, so DeleteArchivedArticles, which looks only at Transferred
        /// entries, does not treat them as archived remotely. New downloads are then copied, and
        /// the Deleted ones are archived on the server last.
        /// </summary>
        private void SyncIndividualArticles(FolderInfo folderinfo, Folder folder)
        {
            FindDeletedArticles(folderinfo, folder);
            DeleteArchivedArticles(folderinfo, folder);
            DownloadSingleArticles(folderinfo, folder, MAX_ARTICLES);  //max articles = 500
            CopyArticlesToDevice(folderinfo);
            ArchiveDeletedArticles(folderinfo, folder);
        }

        /// <summary>
        /// The package is rebuilt each time. The old device copy is deleted just before the new one
        /// is copied over, and articles inside a package are not tracked individually.
        /// </summary>
        private void SyncBundle(FolderInfo folderinfo, Folder folder)
        {
            DownloadBundle(folder, MAX_ARTICLES);  //max articles = 500
            DeleteOldBundle(folderinfo);
            CopyBundleToDevice(folderinfo);
            SaveSyncData();
        }

        private int CountErrors()
        {
            int errorCount = _folderList.Select(x => x.Articles.Count(a => a.Status == StatusCodes.Error)).Aggregate((total, next) => total + next);
            return errorCount;
        }
        private List<string> GetMissingFolders()
        {
            foreach (var folderinfo in _folderList)
            {
                // Also stores Exists on each FolderInfo, which Sync and ArchiveDeleted use to
                // choose the folders they touch.
                folderinfo.Exists = Instapaper.Folders.Any(x => x.Id == folderinfo.Id);
            }
            return _folderList.Where(x => !x.Exists).Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Updates each tracked folder's name from the server and moves its device directory when
        /// the new name gives a different DirName.
        /// </summary>
        private void HandleRenamedFolders()
        {
            
            foreach (var folderinfo in _folderList)
            {
                var folder = Instapaper.Folders.SingleOrDefault(x => x.Id == folderinfo.Id);
                if (folder != null)
                {
                    // Captured before Name is updated. newDirName below is computed after the
                    // update, so the move happens only when DirName changes with the new name.
                    var dirName = Path.GetFullPath(_readerLocation + BASE_DIR + folderinfo.DirName);
                    // When DirName adds nothing, the path is the base directory itself. Moving it
                    // would carry every folder's files, so the folder is skipped and its name is
                    // left unchanged.
                    if (dirName == _readerLocation + BASE_DIR)
                    {
                        //there is a problem retrieving folder name, avoid doing directory move
                        continue;
                    }
                    folderinfo.Name = folder.Name;
                    if (Directory.Exists(dirName))
                    {
                        var newDirName = Path.GetFullPath(_readerLocation + BASE_DIR + folderinfo.DirName);
                        if (dirName != newDirName)
                        {
                            Directory.Move(dirName, newDirName);
                        }
                    }
                }
            }
        }

        private void CopyArticlesToDevice(FolderInfo folderinfo)
        {
            var allInfoArticles = folderinfo.Articles;
            // ToList takes a snapshot, so the loop can remove and add entries in allInfoArticles
            // while it iterates.
            var filteredArticlesInfo = allInfoArticles.Where(x => x.Status == StatusCodes.Downloaded || x.Status == StatusCodes.Queued).ToList();
            foreach (ArticleInfo article in filteredArticlesInfo)
            {
                // Any failure leaves the entry at its old status, so the copy is attempted again
                // on the next sync.
                try
                {
                    var fileName = article.FileName;
                    //must still deal with moving a new directory to device
                    var articleDir = _readerLocation + BASE_DIR + folderinfo.DirName + Path.DirectorySeparatorChar;
                    Directory.CreateDirectory(articleDir);

                    // Downloaded files come from the temp folder, and Queued ones come from this
                    // folder's subdirectory of the queue location. In both cases the copy
                    // overwrites the device file before the source is deleted.
                    if (article.Status == StatusCodes.Downloaded)
                    {
                        File.Copy(_tempFolder + fileName, articleDir + fileName, true);
                        File.Delete(_tempFolder + fileName);
                    }
                    else
                    {
                        File.Copy(_queueLocation + folderinfo.DirName + Path.DirectorySeparatorChar + fileName, articleDir + fileName, true);
                        File.Delete(_queueLocation + folderinfo.DirName + Path.DirectorySeparatorChar + fileName);
                    }

                    // The replacement entry carries no StatusMessage, so any earlier message is
                    // dropped.
                    var msg = new ArticleInfo() { 
                        Title = article.Title, 
                        Id = article.Id, 
                        Url = article.Url, 
                        FileName = article.FileName, 
                        Status = StatusCodes.Transferred 
                    };

                    //replace messages to ensure only 1 for each
                    allInfoArticles.RemoveAll(x => x.Id == article.Id);
                    allInfoArticles.Add(msg);
                }
                catch { }

            }
            SaveSyncData();
        }

        private void CopyBundleToDevice(FolderInfo folderinfo)
        {
            var articleDir = _readerLocation + BASE_DIR + folderinfo.DirName + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(articleDir);
            // Must match the name DownloadBundle wrote into the temp folder, so the format must
            // not change between the two calls.
            var fileName = BUNDLE_BASE_NAME + "." + _downloadFormat.ToString().ToLower();

            File.Copy(_tempFolder + fileName, articleDir + fileName, true);
            File.Delete(_tempFolder + fileName);
        }

        /// <summary>
        /// Detects articles the user removed on the reader. Transferred entries whose file is gone
        /// from the device become Deleted and wait for ArchiveDeletedArticles.
        /// </summary>
        private void FindDeletedArticles(FolderInfo folderinfo, Folder folder)
        {
            var allInfoArticles = folderinfo.Articles;
            var filteredArticlesInfo = allInfoArticles.Where(x => x.Status == StatusCodes.Transferred).ToList();
            var articleDir = _readerLocation + BASE_DIR + folderinfo.DirName + Path.DirectorySeparatorChar;
            foreach (ArticleInfo article in filteredArticlesInfo)
            {
                var fileName = articleDir + article.FileName;
                if (!File.Exists(fileName))
                {
                    var msg = new ArticleInfo() { 
                        Id = article.Id, 
                        Title = article.Title,
                        Url = article.Url,
                        FileName = article.FileName,
                        Status = StatusCodes.Deleted 
                    };

                    //replace messages to ensure only 1 for each
                    allInfoArticles.RemoveAll(x => x.Id == article.Id);
                    allInfoArticles.Add(msg);

                    // Need to find all occurences of files by deleting any file that has the same prefix ie. myfile.epub, myfile.html, myfile.mobi
                    string[] fileNames = Directory.GetFiles(articleDir, article.FileName.Split(new[] { '.' })[0] + ".*");

                    // The pattern keeps the text before the first dot. For "123.epub" it matches
                    // "123.*", which removes other formats of the same article left in the
                    // directory.
                    foreach (string fileNameToRemove in fileNames)
                        File.Delete(fileNameToRemove);
                }
            }
            SaveSyncData();
        }

        /// <summary>
        /// Archives on the server each Deleted article that is still in the remote folder. The
        /// first failing Archive call stops the loop. The folder is then reloaded and only entries
        /// no longer present are dropped, so failed ones stay Deleted and are retried by the next
        /// sync or ArchiveDeleted.
        /// </summary>
        private void ArchiveDeletedArticles(FolderInfo folderinfo, Folder folder)
        {
            var allInfoArticles = folderinfo.Articles;
            List<ArticleInfo> deleted = allInfoArticles.Where(x => x.Status == StatusCodes.Deleted).ToList();
            //only proceed if there are any deleted articles
            if (deleted.Count() > 0)
            {
                for (int i = 0; i < deleted.Count; i++)
                {
                    // Deleted entries already gone remotely are skipped here and removed after the
                    // reload.
                    var article = folder.Articles.SingleOrDefault(x => x.Id == deleted[i].Id);
                    if (article != null)
                    {
                        try
                        {
                            article.Archive();
                        }
                        catch
                        {
                            break;
                        }
                    } 
                }
                folder.Reload();
                foreach (ArticleInfo article in deleted)
                {
                    if (!folder.Articles.Any(x => x.Id == article.Id))
                    {
                        allInfoArticles.RemoveAll(x => x.Id == article.Id);
                    }
                }
                SaveSyncData();
            }
        }

        /// <summary>
        /// Handles the opposite direction. Transferred articles no longer in the remote folder,
        /// because they were archived or removed elsewhere, lose every device file with their name
        /// prefix and are dropped from tracking.
        /// </summary>
        private void DeleteArchivedArticles(FolderInfo folderinfo, Folder folder)
        {
            var allInfoArticles = folderinfo.Articles;
            var filteredArticlesInfo = allInfoArticles.Where(x => x.Status == StatusCodes.Transferred
                                                                && !folder.Articles.Any(y => y.Id == x.Id)).ToList();

            var articleDir = _readerLocation + BASE_DIR + folderinfo.DirName + Path.DirectorySeparatorChar;
            foreach (ArticleInfo article in filteredArticlesInfo)
            {
                string[] fileNames = Directory.GetFiles(articleDir, article.FileName.Split(new[] { '.' })[0] + ".*");

                foreach (string fileName in fileNames)
                    File.Delete(fileName);

                allInfoArticles.RemoveAll(x => x.Id == article.Id);
            }
            SaveSyncData();
        }

        private void DeleteOldBundle(FolderInfo folderinfo)
        {
            //We can just delete and replace since there's no syncing
            var articleDir = _readerLocation + BASE_DIR + folderinfo.DirName + Path.DirectorySeparatorChar;
            var fileName = BUNDLE_BASE_NAME + "." + _downloadFormat.ToString().ToLower();
            if (File.Exists(articleDir + fileName))
                File.Delete(articleDir + fileName);

        }

        /// <summary>
        /// Error entries are removed first, so those articles count as new and are converted again.
        /// An article is new when its remote id is not tracked. At most count articles are
        /// converted into the temp folder, each named by its id plus the format's extension.
        /// </summary>
        private void DownloadSingleArticles(FolderInfo folderinfo, Folder folder, int count = MAX_ARTICLES)
        {
            var articleList = folderinfo.Articles;
            //remove all errors from list to try redownloading
            articleList.RemoveAll(x => x.Status == StatusCodes.Error);

            var newArticles = folder.Articles.Where(x => articleList.Any(y => x.Id == y.Id) == false).ToList();
            string fileName;
            foreach (var a in newArticles.Take(count))
            {
                try
                {
                    if (_downloadFormat == DownloadFormats.Epub)
                    {
                        fileName = a.Id + ".epub";
                        Converter.HtmltoEpub(a.XHTML, _tempFolder + fileName, a.Title + " - Instapaper");
                    }
                    else
                    {
                        fileName = a.Id + ".mobi";
                        Converter.HtmltoMobi(a.XHTML, _tempFolder + fileName, a.Title + " - Instapaper", _validKindlegen ? KindlegenPath : null);
                    }
                    articleList.Add(new ArticleInfo() { Id = a.Id, Title = a.Title, Url = a.Url, FileName = fileName, Status = StatusCodes.Downloaded });
                }
                catch (Exception ex)
                {
                    // The failure is recorded with the exception message and no file name.
                    // CountErrors and GetSyncingReport report it, and the next sync retries it.
                    articleList.Add(new ArticleInfo() { Id = a.Id, Title = a.Title, Url = a.Url, Status = StatusCodes.Error, StatusMessage = ex.Message });
                }

            }

            SaveSyncData();
        }

        /// <summary>
        /// Converts every article in the folder into one file in the temp folder, which
        /// CopyBundleToDevice then moves to the device.
        /// </summary>
        public void DownloadBundle(Folder folder, int count = MAX_ARTICLES)
        {
            string fileName;
            if (_downloadFormat == DownloadFormats.Epub)
            {
                fileName = BUNDLE_BASE_NAME + ".epub";
                Converter.FolderToEpub(folder.Articles, _tempFolder + fileName, folder.Name + " - Instapaper");
            }
            else
            {
                fileName = BUNDLE_BASE_NAME + ".mobi";
                Converter.FolderToMobi(folder.Articles, _tempFolder + fileName, folder.Name + " - Instapaper", _validKindlegen ? KindlegenPath : null);
            }
            SaveSyncData();
        }

        private string GetSyncingReport()
        {
            string message = "";
            // Only folders with individual downloads feed the article counts. Problem articles are
            // entries that are neither Transferred nor Deleted. For example, 10 entries with 8
            // Transferred, 1 Deleted and 1 Error give "8 out of 10" synced, "1 article(s) did not
            // sync", and then the Error entry's title, URL and message.
            var all = _folderList.Where(x => x.DownloadType == DownloadTypes.Individual).SelectMany(x => x.Articles);
            if (all.Count() > 0)
            {
                var problemArticles = all.Where(x => x.Status != StatusCodes.Transferred && x.Status != StatusCodes.Deleted);
                var pCount = problemArticles.Count();
                string problems = pCount.ToString();
                int all_count = all.Count();
                string total_all = all_count.ToString();
                int processed_all = all.Count(x => x.Status == StatusCodes.Transferred);
                string done_all = processed_all.ToString();
                //after this point, now we proceed to producing syncing report
                if (problemArticles.Count() == 0)
                {
                    // This total counts Deleted entries as well as Transferred ones.
                    message = all.Count() + " article(s) successfully transfered to device.";
                }
                else
                {
                    message = string.Join(Environment.NewLine,
                        new[]{
                            done_all + " out of " + total_all + " article(s) successfully synced to device.",
                            problems + " article(s) did not sync with device.",
                            "",
                            "Problem Articles:",
                            "---------------------------------------------",
                            ""});
                    message += string.Join(Environment.NewLine + Environment.NewLine,
                        problemArticles.Select(x => x.Title + ":" + Environment.NewLine + x.Url + Environment.NewLine + x.StatusMessage).ToArray());
                }
            }
            var packagedFolders = _folderList.Where(x => x.DownloadType == DownloadTypes.Packaged);
            if (packagedFolders.Count() > 0)
            {
                foreach (var folder in packagedFolders)
                {
                    var downloadFormat = DownloadFormat.ToString();
                    message = "Packaged download for folder " + folder.Name + " (" + downloadFormat + ") failed.";
                }
            }
            return message;
        }
        #endregion Private methods

        #region Saving and loading
        /// <summary>
        /// Two upgrades run in order before anything is read. A file without a folders element is
        /// first moved to the folder layout and saved. A file without a token attribute then has
        /// its stored password exchanged for a token pair, and that step saves the file itself.
        /// </summary>
        private void LoadSyncData()
        {
            XDocument configDoc = XDocument.Load(_syncDataPath);

            //check for new downloadtype attribute for folders
            if (!configDoc.Root.Elements("folders").Any())
            {
                UpgradeSyncData_v03_to_v04(configDoc);
                configDoc.Save(_syncDataPath);
            }

            //check for upgraded password to tokens and tokensecrets
            if (configDoc.Root.Attribute("token") == null)
            {
                UpgradeSyncData_v1x_to_v2(configDoc);
            }

            //startup
            _username = (string)configDoc.Root.Attribute("username");
            _userId = (string)configDoc.Root.Attribute("userid");

            _encryptedToken = (string)configDoc.Root.Attribute("token");
            if (!string.IsNullOrEmpty(_encryptedToken))
            {
                _token = Encrypter.DecryptString(_encryptedToken, PHRASE);
            }

            _encryptedTokenSecret = (string)configDoc.Root.Attribute("tokensecret");
            if (!string.IsNullOrEmpty(_encryptedTokenSecret))
            {
                _tokenSecret = Encrypter.DecryptString(_encryptedTokenSecret, PHRASE);
            }
            // Enum.Parse throws if downloadformat is absent or names no DownloadFormats value.
            _downloadFormat = (DownloadFormats)Enum.Parse(typeof(DownloadFormats), (string)configDoc.Root.Attribute("downloadformat"));

            _folderList = configDoc.Root.Element("folders").Elements("folder").Select(folder => new FolderInfo
            {
                Name = (string)folder.Attribute("name"),
                DownloadType = (DownloadTypes)Enum.Parse(typeof(DownloadTypes), (string)folder.Attribute("downloadtype")),
                Id = (string)(folder.Attribute("id")),
                Articles = folder.Elements("article")
                                .Select(article =>
                                    new ArticleInfo
                                    {
                                        Id = (string)article.Attribute("id"),
                                        Title = (string)article.Attribute("title"),
                                        FileName = (string)article.Attribute("filename"),
                                        Url = ((string)(article.Attribute("url")) ?? "").TrimEnd(new char[]{'/'}),
                                        Status = (StatusCodes)Enum.Parse(typeof(StatusCodes), (string)article.Attribute("status")),
                                        StatusMessage = ((string)article.Attribute("statusmessage"))
                                    }).ToList()
            }).ToList();

            //Change Read Later To
            var readLater = _folderList.SingleOrDefault(x => x.Name == "To Read");
            if (readLater != null)
            {
                readLater.Name = "Read Later";
            }

            //Kindlegen
            UseKindlegen = (((string)configDoc.Root.Element("kindlegen").Attribute("use")) == "True");
            // The use flag is compared with "True", the text SaveSyncData writes from
            // bool.ToString, so any other value reads as false.
            KindlegenPath = ((string)configDoc.Root.Element("kindlegen").Attribute("path"));

        }
        /// <summary>
        /// Exchanges the stored encrypted password for an OAuth token pair. If login is rejected,
        /// credentials are blanked, the password is removed and every folder element is deleted
        /// before saving, so LoadSyncData then reads an empty folder list.
        /// </summary>
        private void UpgradeSyncData_v1x_to_v2(XDocument configDoc)
        {
            string username = (string)configDoc.Root.Attribute("username");
            string encryptedPassword = (string)configDoc.Root.Attribute("password");
            string password = "";
            if (!string.IsNullOrEmpty(encryptedPassword))
            {
                //Decrypt password before using
                password = Encrypter.DecryptString(encryptedPassword, PHRASE);
            }

            oAuthInstapaper oauth = new oAuthInstapaper();
            try
            {
                oauth.xAuthAccessTokenGet(username, password);
            }
            catch
            {
                //Blank out username and password
                configDoc.Root.Attribute("password").Remove();
                configDoc.Root.SetAttributeValue("username", "");
                configDoc.Root.SetAttributeValue("token", "");
                configDoc.Root.SetAttributeValue("tokensecret", "");
                configDoc.Root.SetAttributeValue("userid", "");
                //Remove all articles
                configDoc.Root.Element("folders").Elements().Remove();

                configDoc.Save(_syncDataPath);
                return;
            }

            //save the token
            string token = Encrypter.EncryptString(oauth.Token, PHRASE);
            string tokenSecret = Encrypter.EncryptString(oauth.TokenSecret, PHRASE);

            //get the userId
            string databaseURL = "https://www.instapaper.com/api/1/account/verify_credentials";
            string userInfo = oauth.oAuthWebRequest(databaseURL, null);
            JArray userArray = JArray.Parse(userInfo);
            string userId = ((int)userArray[0]["user_id"]).ToString();

            // The password attribute goes once the encrypted token pair and user id replace it.
            configDoc.Root.Attribute("password").Remove();
            configDoc.Root.SetAttributeValue("token", token);
            configDoc.Root.SetAttributeValue("tokensecret", tokenSecret);
            configDoc.Root.SetAttributeValue("userid", userId);

            //Go through all folders / subscriptions and ensure they exist, and its ids are updated.
            //Also rid of the url as now it's no longer useful.
            InstapaperInterface insta = new InstapaperInterface(oauth);
            // Folders are matched by name. "Read Later" gets the id "unread", others take the id
            // of the remote folder with the same name, and folders with no match are removed. Each
            // kept folder loses its url attribute.
            foreach (var folder in configDoc.Root.Element("folders").Elements())
            {
                var name = (string)folder.Attribute("name");
                if (name == "Read Later")
                {
                    folder.SetAttributeValue("id", "unread");
                    folder.Attribute("url").Remove();
                }
                else if (insta.Folders.Any(x => x.Name == name))
                {
                    folder.SetAttributeValue("id", insta.Folders.Single(x => x.Name == name).Id);
                    folder.Attribute("url").Remove();
                }
                else
                {
                    folder.Remove();
                }
            }

            configDoc.Save(_syncDataPath);
        }
        /// <summary>
        /// Wraps the children of the single articles element into one "Read Later" folder that
        /// takes the root's downloadtype, and adds a kindlegen element with Kindlegen switched off.
        /// It does not save; LoadSyncData saves afterwards. The url attribute added here is the one
        /// the token upgrade later removes.
        /// </summary>
        private void UpgradeSyncData_v03_to_v04(XDocument configDoc)
        {
            string downloadAll = (string)configDoc.Root.Attribute("downloadtype");
            configDoc.Root.Attribute("downloadtype").Remove();
            var articleInfos = configDoc.Descendants("articles").Single();
            XElement folders = new XElement("folders");
            folders.Add(new XElement("folder",
                new XAttribute("name", "Read Later"),
                new XAttribute("url", "http://www.instapaper.com/u"),
                new XAttribute("downloadtype", downloadAll),
                articleInfos.Elements()));

            articleInfos.ReplaceWith(folders);

            //add new kindlegen data to be saved
            configDoc.Root.Add(new XElement("kindlegen",
              new XAttribute("use", "False"),
              new XAttribute("path", "")));
        }

        /// <summary>
        /// Rewrites the whole file from memory on every call, so anything in the file that is not
        /// modelled here is lost. Folder and article text fields fall back to empty strings because
        /// XAttribute rejects null values.
        /// </summary>
        public void SaveSyncData()
        {
            XDocument doc = new XDocument();
            doc.Add(new XElement("syncdata"));
            doc.Root.Add(new XAttribute("downloadformat", _downloadFormat.ToString()));
            doc.Root.Add(new XAttribute("username", _username));
            doc.Root.Add(new XAttribute("userid", _userId));
            doc.Root.Add(new XAttribute("token", _encryptedToken));
            doc.Root.Add(new XAttribute("tokensecret", _encryptedTokenSecret));

            var folderList = new XElement("folders");
            folderList.Add(
                _folderList.Select(folder => new XElement("folder",
                    new XAttribute("name", folder.Name ?? ""),
                    new XAttribute("id", folder.Id),
                    new XAttribute("downloadtype", folder.DownloadType.ToString()),
                    folder.Articles.Select(art => new XElement("article",
                                                    new XAttribute("title", art.Title ?? ""),
                                                    new XAttribute("id", art.Id ?? ""),
                                                    new XAttribute("url", art.Url ?? ""),
                                                    new XAttribute("filename", art.FileName ?? ""),
                                                    new XAttribute("status", art.Status.ToString()),
                                                    new XAttribute("statusmessage", art.StatusMessage ?? "")
                            )))));
            doc.Root.Add(folderList);

            //Kindlegen
            XElement kindle = new XElement("kindlegen",
                    new XAttribute("use", UseKindlegen.ToString()),
                    new XAttribute("path", KindlegenPath));
            doc.Root.Add(kindle);

            doc.Save(_syncDataPath);
        }
        #endregion Saving and loading

    }
}

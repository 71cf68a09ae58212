/*
 * Runs InstapaperSyncer.Sync against a StubServer and checks what lands under a temporary reader
 * folder. Each test builds a logged-in syncer from a minimal settings file and adjusts its
 * folders, format or kindlegen settings. It then calls Sync and checks the files under Base
 * alongside the syncer's own state: article statuses, ErrorCount, SyncReport and the raised
 * events. Some tests call Sync more than once to see how earlier results are reconciled with
 * changes made on the reader or online.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// InstapaperSyncer.Sync against stubs/web.py, each test on its own server and reader folder.
    /// </summary>
    public class SyncTests
    {
        /// <summary>
        /// Settings with blank credentials, Epub format, kindlegen off and only the Read Later
        /// folder (id "unread"), so every test starts from the same single folder.
        /// </summary>
        const string Empty = "<syncdata downloadformat=\"Epub\" username=\"\" userid=\"\" token=\"\" tokensecret=\"\"><folders>"
            + "<folder name=\"Read Later\" id=\"unread\" downloadtype=\"Individual\" /></folders><kindlegen use=\"False\" path=\"\" /></syncdata>";

        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets a fresh temporary
        /// directory.
        /// </summary>
        readonly string _dir = StubServer.TempDir();
        string Reader { get { return Path.Combine(_dir, "documents"); } }
        /// <summary>
        /// Read Later articles are written straight into this folder, and other folders go into
        /// subfolders named by their DirName, such as Science_3001.
        /// </summary>
        string Base { get { return Path.Combine(Reader, "_wordcycler"); } }

        /// <summary>
        /// The settings file is rewritten before each syncer is built, so no state carries over
        /// from an earlier syncer in the same test.
        /// </summary>
        InstapaperSyncer LoggedIn()
        {
            var path = Path.Combine(_dir, "syncdata.xml");
            File.WriteAllText(path, Empty);
            var syncer = new InstapaperSyncer(path);
            syncer.SetCredentials("reader@example.com", "secret");
            return syncer;
        }

        static FolderInfo Science(DownloadTypes type)
        {
            return new FolderInfo { Name = "Science", Id = "3001", DownloadType = type };
        }

        /// <summary>
        /// Bytes 60 to 67 are the type and creator field of a Palm database header, which reads
        /// BOOKMOBI for a MOBI book; a file shorter than 68 bytes makes GetString throw.
        /// </summary>
        static bool IsPalmBook(string file)
        {
            var bytes = File.ReadAllBytes(file);
            return Encoding.ASCII.GetString(bytes, 60, 8) == "BOOKMOBI";
        }

        [Fact]
        public void DirNameCleansNamesAndKeepsReadLaterAtTheBase()
        {
            Assert.Equal("", new FolderInfo { Name = "Read Later", Id = "unread" }.DirName);
            // " A/B " with id 7 is trimmed, loses its slash and gets "_7" appended, giving AB_7.
            Assert.Equal("AB_7", new FolderInfo { Name = " A/B ", Id = "7" }.DirName);
        }

        [Fact]
        public void NewArticlesAreCopiedIntoRealFolders()
        {
            using (new StubServer())
            {
                var syncer = LoggedIn();
                Assert.Equal("unread", syncer.SyncedFolders.Single().Id);
                syncer.SyncedFolders.Add(Science(DownloadTypes.Individual));
                bool missing = false;
                syncer.FoldersMissing += (s, e) => missing = true;
                syncer.Sync(Reader);

                Assert.False(missing);
                // The stub's Read Later folder holds articles 101 to 103, and its Science folder
                // holds 301.
                Assert.Equal(new[] { "101.epub", "102.epub", "103.epub" },
                    Directory.GetFiles(Base).Select(Path.GetFileName).OrderBy(x => x));
                Assert.True(File.Exists(Path.Combine(Base, "Science_3001", "301.epub")));
                Assert.All(syncer.SyncedFolders.SelectMany(x => x.Articles), a => Assert.Equal(StatusCodes.Transferred, a.Status));
                Assert.Equal(0, syncer.ErrorCount);
            }
        }

        [Fact]
        public void DeletedOnReaderIsArchivedAndArchivedOnlineIsRemoved()
        {
            using (new StubServer())
            {
                var syncer = LoggedIn();
                syncer.Sync(Reader);
                File.Delete(Path.Combine(Base, "101.epub"));
                var online = new InstapaperInterface(syncer.Token, syncer.TokenSecret);
                online.Folders.Single(x => x.Id == "unread").Articles.Single(x => x.Id == "102").Archive();

                // On this second sync, 101, which was deleted on the reader, is archived online.
                // 102, which was archived online, loses its file and its entry, so only 103 is
                // left everywhere.
                syncer.Sync(Reader);

                var unread = new InstapaperInterface(syncer.Token, syncer.TokenSecret).Folders.Single(x => x.Id == "unread");
                Assert.Equal(new[] { "103" }, unread.Articles.Select(x => x.Id));
                Assert.Equal(new[] { "103" }, syncer.SyncedFolders.Single().Articles.Select(x => x.Id));
                Assert.Equal(new[] { "103.epub" }, Directory.GetFiles(Base).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void PackagedFolderGetsOneBundle()
        {
            using (new StubServer())
            {
                var syncer = LoggedIn();
                syncer.DownloadFormat = DownloadFormats.Mobi;
                // Replacing the list leaves Packaged Science as the only folder, so its articles
                // end up in one MOBI bundle whose text carries the folder title.
                syncer.SyncedFolders = new[] { Science(DownloadTypes.Packaged) }.ToList();
                syncer.Sync(Reader);

                var bundle = Path.Combine(Base, "Science_3001", "Instapaper-Package.mobi");
                Assert.True(IsPalmBook(bundle));
                Assert.Contains("Science - Instapaper", Encoding.UTF8.GetString(File.ReadAllBytes(bundle)));
            }
        }

        [Fact]
        public void KindlegenIsUsedWhenSetAndFailuresAreReported()
        {
            using (new StubServer())
            {
                var syncer = LoggedIn();
                syncer.DownloadFormat = DownloadFormats.Mobi;
                syncer.UseKindlegen = true;
                int missing = 0;
                syncer.KindlegenMissing += (s, e) => missing++;

                // The stub kindlegen writes a non-MOBI file, so a result without the Palm header
                // shows that its output was used.
                syncer.KindlegenPath = Path.Combine(StubServer.Repo, "stubs", "kindlegen");
                syncer.Sync(Reader);
                Assert.False(IsPalmBook(Path.Combine(Base, "101.mobi")));

                syncer.SyncedFolders.Add(Science(DownloadTypes.Individual));
                // With kindlegen missing, the event fires once and 301 still comes out as a real
                // MOBI book.
                syncer.KindlegenPath = Path.Combine(_dir, "nowhere");
                syncer.Sync(Reader);
                Assert.Equal(1, missing);
                Assert.True(IsPalmBook(Path.Combine(Base, "Science_3001", "301.mobi")));

                // Clearing the recorded articles makes Sync treat 301 as new again, while Read
                // Later stays recorded, so only 301 meets the failing /bin/false and ErrorCount is
                // 1.
                syncer.SyncedFolders.Single(x => x.Id == "3001").Articles.Clear();
                syncer.KindlegenPath = "/bin/false";
                syncer.Sync(Reader);
                var failed = syncer.SyncedFolders.Single(x => x.Id == "3001").Articles.Single();
                Assert.Equal(StatusCodes.Error, failed.Status);
                Assert.Equal(1, syncer.ErrorCount);
                Assert.Contains(failed.Title + ":", syncer.SyncReport);
                Assert.Contains("1 article(s) did not sync", syncer.SyncReport);
            }
        }

        [Fact]
        public void FolderGoneFromTheAccountIsReported()
        {
            using (new StubServer())
            {
                var syncer = LoggedIn();
                // Id 999 is not on the account, so Sync raises FoldersMissing, names the folder,
                // and still downloads the three Read Later files.
                syncer.SyncedFolders.Add(new FolderInfo { Name = "Gone", Id = "999" });
                bool raised = false;
                syncer.FoldersMissing += (s, e) => raised = true;
                syncer.Sync(Reader);

                Assert.True(raised);
                Assert.Equal(new[] { "Gone" }, syncer.MissingFolders);
                Assert.Equal(3, Directory.GetFiles(Base).Length);
            }
        }
    }
}

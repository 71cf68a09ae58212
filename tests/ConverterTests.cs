/*
 * Checks Encrypter's round trip and the raw layout of the files Converter writes, reading EPUBs
 * back through ZipArchive and MOBIs through fixed byte offsets. The shared Article is sanitized
 * once and fed to all three converter tests. Its 600 extra paragraphs push the text past one
 * 4096-byte MOBI record, so the record split is exercised. AssertEpub serves both the direct EPUB
 * and the kindlegen path. Each test instance writes into its own temp folder _dir.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Core;
using IREmbeddedApp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Encrypter, and the layout of the EPUB and MOBI files Converter writes.
    /// </summary>
    public class ConverterTests
    {
        readonly string _dir = StubServer.TempDir();

        /// <summary>An article longer than one 4096-byte MOBI text record.</summary>
        static readonly XDocument Article = HtmlSanitizer.Sanitize("<!DOCTYPE html>\n<html><head><title>T</title></head><body><p>Hello wörld</p>"
            + string.Concat(Enumerable.Range(0, 600).Select(i => "<p>Line " + i + "</p>")) + "</body></html>");

        /// <summary>
        /// Reads a big-endian 32-bit value at offset at; e.g. bytes 00 00 10 00 give 4096.
        /// </summary>
        static int U32(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }

        static void AssertEpub(string file, string title)
        {
            using (var zip = new ZipArchive(File.OpenRead(file)))
            {
                var mimetype = zip.Entries.First();
                Assert.Equal("mimetype", mimetype.FullName);
                // Equal stored and compressed lengths show the mimetype entry is stored
                // uncompressed, as well as first.
                Assert.Equal(mimetype.Length, mimetype.CompressedLength);
                Assert.Equal("application/epub+zip", Read(mimetype));
                // The container's rootfile full-path leads to the OPF package, whose Dublin Core
                // title must match.
                var rootfile = XDocument.Parse(Read(zip.GetEntry("META-INF/container.xml"))).Descendants().Single(x => x.Name.LocalName == "rootfile");
                var opf = XDocument.Parse(Read(zip.GetEntry((string)rootfile.Attribute("full-path"))));
                Assert.Equal(title, opf.Descendants((XNamespace)"http://purl.org/dc/elements/1.1/" + "title").Single().Value);
                Assert.NotNull(zip.GetEntry("toc.ncx"));
                // Needing both the first and the last paragraph in one entry shows the whole
                // article was written, not a truncated part.
                Assert.Contains(zip.Entries, x => x.FullName.EndsWith(".xhtml") && Read(x).Contains("Hello wörld") && Read(x).Contains("Line 599"));
            }
        }

        static string Read(ZipArchiveEntry entry)
        {
            using (var reader = new StreamReader(entry.Open()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void EncrypterRoundTripsOnlyWithTheSamePhrase()
        {
            var secret = Encrypter.EncryptString("token wörld", "phrase");
            Assert.DoesNotContain("token", Encoding.UTF8.GetString(Convert.FromBase64String(secret)));
            Assert.Equal("token wörld", Encrypter.DecryptString(secret, "phrase"));
            string wrong;
            // A wrong phrase counts as refused whether decryption throws CryptographicException or
            // returns other text.
            try
            {
                wrong = Encrypter.DecryptString(secret, "other phrase");
            }
            catch (CryptographicException)
            {
                wrong = null;
            }
            Assert.NotEqual("token wörld", wrong);
        }

        [Fact]
        public void EpubHasStoredMimetypeFirstTitleAndText()
        {
            var file = Path.Combine(_dir, "a.epub");
            Converter.HtmltoEpub(Article, file, "Tëst - Instapaper");
            AssertEpub(file, "Tëst - Instapaper");
        }

        [Fact]
        public void OwnMobiIsAPalmBookWithTitleAndTextRecords()
        {
            var file = Path.Combine(_dir, "a.mobi");
            Converter.HtmltoMobi(Article, file, "Tëst - Instapaper", null);
            var bytes = File.ReadAllBytes(file);
            // PalmDB header: the type and creator at 60 read BOOKMOBI, the record count is a
            // 16-bit value at 76, and each 8-byte entry from 78 begins with its record's offset.
            Assert.Equal("BOOKMOBI", Encoding.ASCII.GetString(bytes, 60, 8));
            int records = bytes[76] << 8 | bytes[77];
            // Past the last record, start gives the file length, so start(i + 1) - start(i) is the
            // size of any record, the last one included.
            Func<int, int> start = i => i < records ? U32(bytes, 78 + 8 * i) : bytes.Length;
            int record0 = start(0);
            // In record 0, compression 1 means uncompressed. The MOBI header sits at 16 and gives
            // text encoding 65001, which is UTF-8. The full title's offset and length are at 84
            // and 88.
            Assert.Equal(1, bytes[record0 + 1]);
            Assert.Equal("MOBI", Encoding.ASCII.GetString(bytes, record0 + 16, 4));
            Assert.Equal(65001, U32(bytes, record0 + 28));
            Assert.Equal("Tëst - Instapaper", Encoding.UTF8.GetString(bytes, record0 + U32(bytes, record0 + 84), U32(bytes, record0 + 88)));

            // Text records 1 to textRecords, joined, must equal the text length stored at record 0
            // offset 4, and every record but the last must be exactly 4096 bytes.
            int textRecords = bytes[record0 + 8] << 8 | bytes[record0 + 9];
            Assert.True(textRecords > 1);
            var text = Enumerable.Range(1, textRecords).SelectMany(i => bytes.Skip(start(i)).Take(start(i + 1) - start(i))).ToArray();
            Assert.Equal(U32(bytes, record0 + 4), text.Length);
            Assert.All(Enumerable.Range(1, textRecords - 1), i => Assert.Equal(4096, start(i + 1) - start(i)));
            var html = Encoding.UTF8.GetString(text);
            Assert.Contains("<p>Hello wörld</p>", html);
            Assert.Contains("<p>Line 599</p>", html);
        }

        [Fact]
        public void KindlegenMobiIsTheEpubRunThroughKindlegen()
        {
            var file = Path.Combine(_dir, "k.mobi");
            // The file written through the kindlegen under stubs is expected to pass the same EPUB
            // checks.
            Converter.HtmltoMobi(Article, file, "Tëst - Instapaper", Path.Combine(StubServer.Repo, "stubs", "kindlegen"));
            AssertEpub(file, "Tëst - Instapaper");
        }
    }
}

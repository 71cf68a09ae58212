using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;
using Core;

namespace IREmbeddedApp
{
    /// <summary>
    /// Writes articles (sanitized XHTML) as EPUB 2 or MOBI books, one chapter per article, in order.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// A zip holding only the mimetype entry, stored (made with Python's zipfile). ZipArchive
        /// deflates every entry it writes, so an EPUB starts as this and the rest is added in Update
        /// mode, which keeps the entry as it is.
        /// </summary>
        private const string MIMETYPE_ZIP = "UEsDBBQAAAAAAAAAIQBvYassFAAAABQAAAAIAAAAbWltZXR5cGVhcHBsaWNhdGlvbi9lcHViK3ppcFBLAQIUAxQAAAAAAAAAIQBvYassFAAAABQAAAAIAAAAAAAAAAAAAACAAQAAAABtaW1ldHlwZVBLBQYAAAAAAQABADYAAAA6AAAAAAA=";
        private const int RECORD_SIZE = 4096;
        private static readonly XNamespace Opf = "http://www.idpf.org/2007/opf";
        private static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";
        private static readonly XNamespace Ncx = "http://www.daisy.org/z3986/2005/ncx/";
        private static readonly XNamespace Container = "urn:oasis:names:tc:opendocument:xmlns:container";

        public static void HtmltoEpub(XDocument xhtml, string fileName, string title)
        {
            WriteEpub(new[] { xhtml }, new[] { title }, fileName, title);
        }

        public static void FolderToEpub(List<Article> articles, string fileName, string title)
        {
            WriteEpub(articles.Select(x => x.XHTML).ToList(), articles.Select(x => x.Title).ToList(), fileName, title);
        }

        public static void HtmltoMobi(XDocument xhtml, string fileName, string title, string kindlegenPath)
        {
            WriteMobi(new[] { xhtml }, new[] { title }, fileName, title, kindlegenPath);
        }

        public static void FolderToMobi(List<Article> articles, string fileName, string title, string kindlegenPath)
        {
            WriteMobi(articles.Select(x => x.XHTML).ToList(), articles.Select(x => x.Title).ToList(), fileName, title, kindlegenPath);
        }

        private static void WriteEpub(IList<XDocument> chapters, IList<string> names, string fileName, string title)
        {
            var id = "urn:uuid:" + Guid.NewGuid();
            var indexes = Enumerable.Range(0, chapters.Count).ToList();
            var container = new XDocument(new XElement(Container + "container", new XAttribute("version", "1.0"),
                new XElement(Container + "rootfiles", new XElement(Container + "rootfile",
                    new XAttribute("full-path", "content.opf"), new XAttribute("media-type", "application/oebps-package+xml")))));
            var opf = new XDocument(new XElement(Opf + "package", new XAttribute("version", "2.0"), new XAttribute("unique-identifier", "id"),
                new XElement(Opf + "metadata", new XAttribute(XNamespace.Xmlns + "dc", Dc),
                    new XElement(Dc + "title", title),
                    new XElement(Dc + "language", "en"),
                    new XElement(Dc + "identifier", new XAttribute("id", "id"), id)),
                new XElement(Opf + "manifest",
                    new XElement(Opf + "item", new XAttribute("id", "ncx"), new XAttribute("href", "toc.ncx"), new XAttribute("media-type", "application/x-dtbncx+xml")),
                    indexes.Select(i => new XElement(Opf + "item", new XAttribute("id", "c" + i), new XAttribute("href", "c" + i + ".xhtml"), new XAttribute("media-type", "application/xhtml+xml")))),
                new XElement(Opf + "spine", new XAttribute("toc", "ncx"),
                    indexes.Select(i => new XElement(Opf + "itemref", new XAttribute("idref", "c" + i))))));
            var ncx = new XDocument(new XElement(Ncx + "ncx", new XAttribute("version", "2005-1"),
                new XElement(Ncx + "head", new XElement(Ncx + "meta", new XAttribute("name", "dtb:uid"), new XAttribute("content", id))),
                new XElement(Ncx + "docTitle", new XElement(Ncx + "text", title)),
                new XElement(Ncx + "navMap", indexes.Select(i => new XElement(Ncx + "navPoint", new XAttribute("id", "n" + i), new XAttribute("playOrder", i + 1),
                    new XElement(Ncx + "navLabel", new XElement(Ncx + "text", names[i])),
                    new XElement(Ncx + "content", new XAttribute("src", "c" + i + ".xhtml")))))));

            var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            var mimetype = Convert.FromBase64String(MIMETYPE_ZIP);
            stream.Write(mimetype, 0, mimetype.Length);
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Update))
            {
                AddEntry(zip, "META-INF/container.xml", container);
                AddEntry(zip, "content.opf", opf);
                AddEntry(zip, "toc.ncx", ncx);
                foreach (var i in indexes)
                {
                    AddEntry(zip, "c" + i + ".xhtml", chapters[i]);
                }
            }
        }

        private static void AddEntry(ZipArchive zip, string name, XDocument document)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                document.Save(writer, SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// With no Kindlegen, the own generator: a PalmDB of type BOOK, creator MOBI, whose record 0
        /// holds the PalmDOC header (no compression) and the MOBI header (UTF-8, full name = title),
        /// followed by the book's HTML in 4096-byte text records. With Kindlegen, the EPUB goes
        /// through it; a failing exit or no output throws.
        /// </summary>
        private static void WriteMobi(IList<XDocument> chapters, IList<string> names, string fileName, string title, string kindlegenPath)
        {
            if (kindlegenPath != null)
            {
                // Kindlegen writes its output beside its input
                var epub = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".epub");
                var output = Path.ChangeExtension(epub, ".mobi");
                WriteEpub(chapters, names, epub, title);
                using (var process = Process.Start(new ProcessStartInfo(kindlegenPath, "\"" + epub + "\" -o \"" + Path.GetFileName(output) + "\"") { UseShellExecute = false, CreateNoWindow = true }))
                {
                    process.WaitForExit();
                    File.Delete(epub);
                    if (process.ExitCode != 0 || !File.Exists(output))
                    {
                        throw new Exception("Kindlegen could not convert \"" + title + "\" (exit code " + process.ExitCode + ").");
                    }
                }
                File.Delete(fileName);
                File.Move(output, fileName);
                return;
            }

            var html = Encoding.UTF8.GetBytes("<html><head><title>" + SecurityElement.Escape(title) + "</title></head><body>"
                + string.Join("<mbp:pagebreak/>", chapters.Select(HtmlBody)) + "</body></html>");
            var fullName = Encoding.UTF8.GetBytes(title);
            int textRecords = (html.Length + RECORD_SIZE - 1) / RECORD_SIZE;
            int records = textRecords + 1;

            // Record 0: PalmDOC header (16 bytes), MOBI header (232 bytes), the full name and at least two zero bytes, to a multiple of 4
            var record0 = new byte[(248 + fullName.Length + 5) & ~3];
            PutUInt32(record0, 0, 1 << 16);
            PutUInt32(record0, 4, html.Length);
            PutUInt32(record0, 8, (textRecords << 16) | RECORD_SIZE);
            Encoding.ASCII.GetBytes("MOBI").CopyTo(record0, 16);
            PutUInt32(record0, 20, 232);
            PutUInt32(record0, 24, 2);
            PutUInt32(record0, 28, 65001);
            PutUInt32(record0, 32, new Random().Next());
            PutUInt32(record0, 36, 6);
            PutUInt32(record0, 80, records);
            PutUInt32(record0, 84, 248);
            PutUInt32(record0, 88, fullName.Length);
            PutUInt32(record0, 92, 9);
            PutUInt32(record0, 104, 6);
            PutUInt32(record0, 192, (1 << 16) | textRecords);
            foreach (var offset in new[] { 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 108, 164, 168, 200, 208, 224, 232, 236, 244 })
            {
                PutUInt32(record0, offset, 0xFFFFFFFF);
            }
            foreach (var offset in new[] { 196, 204, 212 })
            {
                PutUInt32(record0, offset, 1);
            }
            fullName.CopyTo(record0, 248);

            // PalmDB header (78 bytes), the record list (8 bytes each) and two bytes of gap
            var header = new byte[78 + 8 * records + 2];
            Encoding.ASCII.GetBytes(new string(title.Select(c => c < 128 && char.IsLetterOrDigit(c) ? c : '_').Take(31).ToArray())).CopyTo(header, 0);
            var now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            PutUInt32(header, 36, now);
            PutUInt32(header, 40, now);
            Encoding.ASCII.GetBytes("BOOKMOBI").CopyTo(header, 60);
            PutUInt32(header, 68, 2 * records - 1);
            // the number of records is the u16 at 76, after a zero next-record-list id
            PutUInt32(header, 74, records);
            long recordOffset = header.Length;
            for (int i = 0; i < records; i++)
            {
                PutUInt32(header, 78 + 8 * i, recordOffset);
                PutUInt32(header, 82 + 8 * i, 2 * i);
                recordOffset += i == 0 ? record0.Length : Math.Min(RECORD_SIZE, html.Length - (i - 1) * RECORD_SIZE);
            }

            using (var file = File.Create(fileName))
            {
                file.Write(header, 0, header.Length);
                file.Write(record0, 0, record0.Length);
                file.Write(html, 0, html.Length);
            }
        }

        /// <summary>
        /// An article's body as a div of plain HTML: the XHTML namespace is dropped.
        /// </summary>
        private static string HtmlBody(XDocument xhtml)
        {
            var div = new XElement("div", (xhtml.Descendants().FirstOrDefault(x => x.Name.LocalName == "body") ?? xhtml.Root).Nodes());
            foreach (var element in div.Descendants())
            {
                element.Name = element.Name.LocalName;
                element.Attributes().Where(x => x.IsNamespaceDeclaration).Remove();
            }
            return div.ToString(SaveOptions.DisableFormatting);
        }

        private static void PutUInt32(byte[] bytes, int offset, long value)
        {
            for (int i = 0; i < 4; i++)
            {
                bytes[offset + i] = (byte)(value >> (24 - 8 * i));
            }
        }
    }
}

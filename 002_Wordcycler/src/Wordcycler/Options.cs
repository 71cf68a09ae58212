/*
 * Reads and writes settings in an XML file whose path is fixed at construction; the constructor
 * loads it at once, so the file must exist and parse. Saving rebuilds the whole document from the
 * properties and overwrites the file. SyncedFolders is neither loaded nor saved.
 */
namespace Wordcycler
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class Options
    {
        private string _optionsDocPath;

        public string Version { get; set; }

        public string ReaderSerialNumber { get; set; }

        public string ReaderDocumentPath { get; set; }

        public bool SyncOnInsert { get; set; }

        public bool AutomaticallyEject { get; set; }

        public Dictionary<string, string> SyncedFolders { get; set; }

        public Options(string path)
        {
            _optionsDocPath = path;
            LoadOptions();
        }

        public void LoadOptions()
        {
            var optionDoc = XDocument.Load(_optionsDocPath);

            this.Version = (string)optionDoc.Root.Attribute("version");
            // A missing reader or sync element makes this chain throw, while a missing attribute
            // only yields null.
            this.ReaderSerialNumber = (string)optionDoc.Root.Element("reader").Attribute("serialnumber");
            this.ReaderDocumentPath = (string)optionDoc.Root.Element("reader").Attribute("path");
            // Only the exact text "True", as SaveOptions writes it via bool.ToString, gives true;
            // any other value or a missing attribute gives false.
            this.SyncOnInsert = (string)optionDoc.Root.Element("sync").Attribute("synconinsert") == "True" ? true : false;
            this.AutomaticallyEject = (string)optionDoc.Root.Element("sync").Attribute("automaticeject") == "True" ? true : false;
        }

        public void SaveOptions()
        {
            var optionDoc = new XDocument(new XElement("options"));
            optionDoc.Root.Add(new XAttribute("version", this.Version));

            var syncOptions = new XElement(
                "sync",
                new XAttribute("synconinsert", this.SyncOnInsert.ToString()),
                new XAttribute("automaticeject", this.AutomaticallyEject.ToString()));

            // XAttribute rejects a null value, so both reader properties must be set before
            // saving.
            var readerOptions = new XElement(
                "reader",
                new XAttribute("serialnumber", this.ReaderSerialNumber),
                new XAttribute("path", this.ReaderDocumentPath));

            optionDoc.Root.Add(syncOptions, readerOptions);

            optionDoc.Save(_optionsDocPath);
        }
    }
}

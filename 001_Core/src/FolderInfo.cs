/*
 * Describes one folder: its name, id, whether it exists, and the articles chosen under a download
 * type. DirName builds a directory name from these. The first instance made with the default
 * constructor builds the shared regex that DirName uses.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.IO;

namespace Core
{
    public class FolderInfo
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public bool Exists { get; set; }

        private DownloadTypes _downloadType;
        public DownloadTypes DownloadType
        {
            get
            {
                return _downloadType;
            }
            set
            {
                // A different download type discards the current article list. Setting the same
                // type keeps it.
                if (_downloadType != value)
                {
                    Articles = new List<ArticleInfo>();
                }
                _downloadType = value;
            }
        }
        public List<ArticleInfo> Articles { get; set; }

        private static Regex _removeIllegalChars;

        public string DirName
        {
            get
            {
                // The "unread" folder maps to an empty directory name.
                if (Id == "unread")
                {
                    return "";
                }
                // Name "A/B " with Id "7" loses '/' and is trimmed to "AB", giving "AB_7". Only
                // non-breaking spaces left inside the name become underscores.
                var dirName = (_removeIllegalChars.Replace(Name, "").Trim()).Replace("\u00A0", "_") + "_" + Id;

                return dirName;
            }
        }

        public FolderInfo()
        {            
            Exists = true;
            Articles = new List<ArticleInfo>();
            // The regex is built once and shared through the static field by all later instances.
            if (_removeIllegalChars == null)
            {
                string invalidChars = string.Format("{0}{1}", new string(Path.GetInvalidFileNameChars()), new string(Path.GetInvalidPathChars()));
                _removeIllegalChars = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
            }
        }

        public FolderInfo(FolderInfo old)
        {
            Name = old.Name;
            Id = old.Id;
            Exists = old.Exists;
            // The setter may create a fresh list here, but the next line overwrites it.
            DownloadType = old.DownloadType;
            // This is the same list object, so an article added through either folder shows up in
            // both.
            Articles = old.Articles;
        }
    }
}

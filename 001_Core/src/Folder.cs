using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using oAuthInterface;

namespace Core
{
    /// <summary>
    /// An Instapaper folder. Articles load on first use and again on each Reload.
    /// </summary>
    public class Folder
    {
        private const int MAX_ARTICLES = 500;

        private oAuthInstapaper _oauth;
        private List<Article> _articles;

        public string Id { get; private set; }
        public string Name { get; private set; }
        public bool Starred { get; private set; }
        public List<Article> Articles
        {
            get
            {
                if (_articles == null)
                {
                    Reload();
                }
                return _articles;
            }
        }

        internal Folder(oAuthInstapaper oauth, string id, string name, bool starred)
        {
            _oauth = oauth;
            Id = id;
            Name = name;
            Starred = starred;
        }

        public void Reload()
        {
            JArray list = JArray.Parse(_oauth.oAuthWebRequest(InstapaperInterface.API_URL + "bookmarks/list",
                "folder_id=" + Id + "&limit=" + MAX_ARTICLES));
            _articles = list.Where(x => (string)x["type"] == "bookmark")
                .Select(x => new Article(_oauth, (string)x["bookmark_id"], (string)x["title"], (string)x["url"])).ToList();
        }

        /// <summary>
        /// The name, as shown in the options dialog's folder list.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}

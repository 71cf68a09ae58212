using System.Xml.Linq;
using oAuthInterface;

namespace Core
{
    /// <summary>
    /// An Instapaper bookmark. Its text is downloaded on first use of XHTML and kept.
    /// </summary>
    public class Article
    {
        private oAuthInstapaper _oauth;
        private XDocument _xhtml;

        public string Id { get; private set; }
        public string Title { get; private set; }
        public string Url { get; private set; }

        /// <summary>
        /// The article's text from bookmarks/get_text, sanitized into XHTML.
        /// </summary>
        public XDocument XHTML
        {
            get
            {
                if (_xhtml == null)
                {
                    _xhtml = HtmlSanitizer.Sanitize(_oauth.oAuthWebRequest(InstapaperInterface.API_URL + "bookmarks/get_text", "bookmark_id=" + Id));
                }
                return _xhtml;
            }
        }

        internal Article(oAuthInstapaper oauth, string id, string title, string url)
        {
            _oauth = oauth;
            Id = id;
            Title = title;
            Url = url;
        }

        public void Archive()
        {
            _oauth.oAuthWebRequest(InstapaperInterface.API_URL + "bookmarks/archive", "bookmark_id=" + Id);
        }
    }
}

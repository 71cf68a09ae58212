using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using oAuthInterface;

namespace Core
{
    /// <summary>
    /// An Instapaper account. The constructor loads its subscription state and its folders.
    /// </summary>
    public class InstapaperInterface
    {
        internal const string API_URL = "https://www.instapaper.com/api/1/";

        private oAuthInstapaper _oauth;

        public bool Subscriber { get; private set; }
        public List<Folder> Folders { get; private set; }

        public InstapaperInterface(string token, string tokenSecret)
            : this(new oAuthInstapaper() { Token = token, TokenSecret = tokenSecret })
        {
        }

        public InstapaperInterface(oAuthInstapaper oauth)
        {
            _oauth = oauth;
            ReloadFolders();
        }

        /// <summary>
        /// Reads the subscription again (a user may subscribe while the program runs), then the
        /// folders: Read Later and Starred first, then the account's own folders.
        /// </summary>
        public void ReloadFolders()
        {
            JArray user = JArray.Parse(_oauth.oAuthWebRequest(API_URL + "account/verify_credentials", null));
            Subscriber = (string)user[0]["subscription_is_active"] == "1";
            var folders = new List<Folder>();
            folders.Add(new Folder(_oauth, "unread", "Read Later", false));
            folders.Add(new Folder(_oauth, "starred", "Starred", true));
            JArray list = JArray.Parse(_oauth.oAuthWebRequest(API_URL + "folders/list", null));
            folders.AddRange(list.Where(x => (string)x["type"] == "folder")
                .Select(x => new Folder(_oauth, (string)x["folder_id"], (string)x["title"], false)));
            Folders = folders;
        }
    }
}

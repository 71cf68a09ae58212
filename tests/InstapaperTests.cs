/*
 * Runs the Instapaper client against the stub web server, which lives only inside each test's
 * using block. Each test logs in to the sample account through xAuth, and the stub's state is
 * changed through Control calls. The tests cover stored credentials, which errors count as a
 * refused login, the account's folders and subscriber flag, and article download and archiving.
 * They also check HtmlSanitizer's conversion of loose HTML into XHTML.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Core;
using oAuthInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Instapaper client against stubs/web.py, and HtmlSanitizer's rules.
    /// </summary>
    public class InstapaperTests
    {
        static readonly XNamespace Xhtml = "http://www.w3.org/1999/xhtml";

        static oAuthInstapaper Login()
        {
            var oauth = new oAuthInstapaper();
            oauth.xAuthAccessTokenGet("reader@example.com", "secret");
            return oauth;
        }

        [Fact]
        public void LoginStoresEncryptedTokenAndWrongPasswordBlanksTheAccount()
        {
            using (new StubServer())
            {
                var path = Path.Combine(StubServer.TempDir(), "syncdata.xml");
                // A copy of the shipped default syncdata.xml, so SetCredentials rewrites a fresh
                // file rather than the resource.
                File.Copy(Path.Combine(StubServer.Repo, "002_Wordcycler", "src", "Wordcycler", "Resources", "syncdata.xml"), path);
                var syncer = new InstapaperSyncer(path);
                Assert.True(syncer.ValidCredentials("reader@example.com", "secret"));
                Assert.False(syncer.ValidCredentials("reader@example.com", "wrong"));

                syncer.SetCredentials("reader@example.com", "secret");
                var root = XDocument.Load(path).Root;
                Assert.Equal("1001", (string)root.Attribute("userid"));
                Assert.Equal("reader@example.com", (string)root.Attribute("username"));
                // The saved token is non-empty yet differs from the in-memory Token and
                // TokenSecret, so the file holds them encrypted.
                Assert.NotEmpty((string)root.Attribute("token"));
                Assert.NotEqual(syncer.Token, (string)root.Attribute("token"));
                Assert.NotEqual(syncer.TokenSecret, (string)root.Attribute("tokensecret"));

                // A failed login blanks username, userid and token in the file, and HasCredentials
                // turns false.
                syncer.SetCredentials("reader@example.com", "wrong");
                root = XDocument.Load(path).Root;
                Assert.Equal(new[] { "", "", "" }, new[] { "username", "userid", "token" }.Select(x => (string)root.Attribute(x)));
                Assert.False(syncer.HasCredentials());
            }
        }

        [Fact]
        public void OnlyARefusedTokenThrowsOAuthException()
        {
            using (var stub = new StubServer())
            {
                var oauth = Login();
                // An unknown token or a wrong secret is refused with OAuthException. After
                // stub/fail is set for account/verify_credentials, the server error instead
                // surfaces as a WebException with status 500.
                Assert.Throws<OAuthException>(() => new InstapaperInterface("nosuchtoken", oauth.TokenSecret));
                Assert.Throws<OAuthException>(() => new InstapaperInterface(oauth.Token, "wrongsecret"));
                stub.Control("stub/fail", "path=account/verify_credentials&on=1");
                var ex = Assert.Throws<WebException>(() => new InstapaperInterface(oauth));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)ex.Response).StatusCode);
            }
        }

        [Fact]
        public void FoldersAndSubscriberComeFromTheAccount()
        {
            using (var stub = new StubServer())
            {
                var oauth = Login();
                var instapaper = new InstapaperInterface(oauth);
                Assert.False(instapaper.Subscriber);
                // The built-in unread and starred folders come before the account's own folder;
                // ToString gives the title, and Starred is true only for the starred folder.
                Assert.Equal(new[] { "unread", "starred", "3001" }, instapaper.Folders.Select(x => x.Id));
                Assert.Equal(new[] { "Read Later", "Starred", "Science" }, instapaper.Folders.Select(x => x.ToString()));
                Assert.Equal(new[] { false, true, false }, instapaper.Folders.Select(x => x.Starred));

                // Subscribing on the stub shows only in a newly built interface; the first one was
                // read before the change.
                stub.Control("stub/subscribe", "username=reader@example.com");
                Assert.True(new InstapaperInterface(oauth.Token, oauth.TokenSecret).Subscriber);
            }
        }

        [Fact]
        public void ArticlesGiveSanitizedXhtmlAndArchiveTakesThemOut()
        {
            using (new StubServer())
            {
                var folders = new InstapaperInterface(Login()).Folders;
                Assert.Equal(new[] { "201" }, folders.Single(x => x.Starred).Articles.Select(x => x.Id));
                var unread = folders.Single(x => x.Id == "unread");
                Assert.Equal(new[] { "101", "102", "103" }, unread.Articles.Select(x => x.Id));
                var article = unread.Articles.First();
                Assert.Equal("http://example.com/slow-reading", article.Url);
                Assert.Equal(Xhtml + "html", article.XHTML.Root.Name);
                Assert.Equal("Slow Reading", article.XHTML.Descendants(Xhtml + "h1").Single().Value);

                // Archive leaves the local list unchanged, at 3 articles; only Reload fetches the
                // folder again, now without 101.
                article.Archive();
                Assert.Equal(3, unread.Articles.Count);
                unread.Reload();
                Assert.Equal(new[] { "102", "103" }, unread.Articles.Select(x => x.Id));
            }
        }

        [Fact]
        public void SanitizerMakesXmlOutOfHtml()
        {
            // The root lands in the XHTML namespace despite xmlns="", and comments are dropped.
            // Attributes whose names are not valid XML (1bad, a$b) go, while class stays. HTML
            // entities such as nbsp and eacute become characters, and the element my$tag comes out
            // as x with its text kept.
            var doc = HtmlSanitizer.Sanitize("\n<div xmlns=\"\"><!-- note --><p 1bad=\"x\" a$b=\"y\" class=\"c\">Tea &amp; cake&nbsp;&eacute;</p><my$tag>kept</my$tag></div>");
            var p = doc.Root.Element(Xhtml + "p");
            Assert.Equal(Xhtml + "div", doc.Root.Name);
            Assert.Empty(doc.DescendantNodes().OfType<XComment>());
            Assert.Equal(new[] { "class" }, p.Attributes().Select(x => x.Name.LocalName));
            Assert.Equal("Tea & cake\u00a0\u00e9", p.Value);
            Assert.Equal("kept", doc.Root.Element(Xhtml + "x").Value);
        }
    }
}

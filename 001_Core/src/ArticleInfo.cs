/*
 * Holds one article's title, id, URL, local file name and a download status code with its message.
 */
namespace Core
{
    public struct ArticleInfo
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }
        public string FileName { get; set; }
        public StatusCodes Status { get; set; }
        public string StatusMessage { get; set; }
    }
}

namespace Core
{
    /// <summary>
    /// File format of the books written to the reader.
    /// </summary>
    public enum DownloadFormats { Mobi, Epub }
}

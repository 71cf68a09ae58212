namespace Core
{
    /// <summary>
    /// How a folder is synced: one file per article, or one bundle for the whole folder.
    /// </summary>
    public enum DownloadTypes { Individual, Packaged }
}

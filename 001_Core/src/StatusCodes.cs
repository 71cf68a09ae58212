namespace Core
{
    /// <summary>
    /// State of a synced article; stored by name in syncdata.xml.
    /// </summary>
    public enum StatusCodes { Downloaded, Queued, Transferred, Deleted, Error }
}

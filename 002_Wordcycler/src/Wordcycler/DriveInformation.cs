namespace Wordcycler
{
    /// <summary>
    /// A removable drive as listed by ReaderManager
    /// </summary>
    public class DriveInformation
    {
        /// <summary>
        /// Drive letter, e.g. 'E'
        /// </summary>
        public char DriveLetter { get; set; }
        /// <summary>
        /// Volume label
        /// </summary>
        public string VolumeLabel { get; set; }
        /// <summary>
        /// Volume serial number, which identifies the linked reader
        /// </summary>
        public string SerialNumber { get; set; }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using RemovableDriveService;

namespace Wordcycler
{
    /// <summary>
    /// Lists the removable drives and finds and ejects the linked reader, known by its drive's
    /// serial number
    /// </summary>
    public class ReaderManager
    {
        private string _serialNumber;
        private string _documentPath;

        /// <summary>
        /// Creates the manager for the reader linked by the given serial number
        /// </summary>
        /// <param name="serialNumber">Serial number of the reader's drive; null when no reader is linked</param>
        /// <param name="documentPath">Folder on the reader that holds the articles</param>
        public ReaderManager(string serialNumber, string documentPath)
        {
            _serialNumber = serialNumber;
            _documentPath = documentPath;
        }

        /// <summary>
        /// Gets the removable drives attached now
        /// </summary>
        /// <returns>The drives</returns>
        public IEnumerable<DriveInformation> GetRemovableDrives()
        {
            return RemovableDrives.List().Select(x => new DriveInformation
                { DriveLetter = x[0][0], VolumeLabel = x[1], SerialNumber = x[2] }).ToList();
        }

        /// <summary>
        /// Gets the reader's document folder, its drive's root followed by the document path
        /// (e.g. E:\documents)
        /// </summary>
        /// <returns>The location, or null when the reader is not attached</returns>
        public string GetReaderLocation()
        {
            DriveInformation drive = GetReaderDrive();
            return drive == null ? null : drive.DriveLetter + ":" + Path.DirectorySeparatorChar + _documentPath;
        }

        /// <summary>
        /// Ejects the reader's drive
        /// </summary>
        /// <returns>False when the reader could not be ejected</returns>
        public bool EjectReader()
        {
            DriveInformation drive = GetReaderDrive();
            return drive != null && RemovableDrives.Eject(drive.DriveLetter);
        }

        private DriveInformation GetReaderDrive()
        {
            return GetRemovableDrives().FirstOrDefault(x => x.SerialNumber == _serialNumber);
        }
    }
}

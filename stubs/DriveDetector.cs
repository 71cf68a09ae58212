using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RemovableDriveService;

namespace Dolinay
{
    /// <summary>
    /// Stand-in for Dolinay.DriveDetector (reports drives added to Windows): checks the stand-in
    /// drive list about once a second on the UI thread and raises DeviceArrived for each drive that
    /// appears.
    /// </summary>
    public class DriveDetector
    {
        private Timer _timer = new Timer();
        private List<string> _drives;

        /// <summary>
        /// Raised when a drive is added
        /// </summary>
        public event DriveDetectorEventHandler DeviceArrived;

        /// <summary>
        /// Starts watching the drives
        /// </summary>
        public DriveDetector()
        {
            _drives = RemovableDrives.List().Select(x => x[0]).ToList();
            _timer.Interval = 1000;
            _timer.Tick += (s, e) =>
            {
                // The list is updated before the handlers run, since a handler may pump messages
                // (a message box) and let this tick run again.
                List<string> drives = RemovableDrives.List().Select(x => x[0]).ToList();
                List<string> arrived = drives.Except(_drives).ToList();
                _drives = drives;
                foreach (string drive in arrived)
                {
                    if (DeviceArrived != null)
                        DeviceArrived(this, new DriveDetectorEventArgs { Drive = drive + "\\" });
                }
            };
            _timer.Start();
        }
    }

    /// <summary>
    /// Arguments of DeviceArrived
    /// </summary>
    public class DriveDetectorEventArgs : EventArgs
    {
        /// <summary>
        /// Root of the drive, e.g. "E:\"
        /// </summary>
        public string Drive { get; set; }
    }
}

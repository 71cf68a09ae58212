using System;
using System.Collections.Generic;
using System.IO;

namespace RemovableDriveService
{
    /// <summary>
    /// Stand-in for Windows' removable-drive service (listing removable volumes with their label
    /// and serial number, and ejecting one). A removable drive is a folder named like "E:" in the
    /// working directory; its file "volume.txt" holds the volume label on its first line and the
    /// serial number on its second.
    /// </summary>
    public static class RemovableDrives
    {
        /// <summary>
        /// Lists the attached drives
        /// </summary>
        /// <returns>For each drive: its name ("E:"), volume label and serial number</returns>
        public static IEnumerable<string[]> List()
        {
            foreach (string dir in Directory.GetDirectories("."))
            {
                string name = Path.GetFileName(dir);
                string file = Path.Combine(dir, "volume.txt");
                if (name.Length == 2 && name[1] == ':' && File.Exists(file))
                {
                    string[] lines = File.ReadAllLines(file);
                    yield return new string[] { name, lines[0], lines[1] };
                }
            }
        }

        /// <summary>
        /// Ejects a drive: its folder is renamed, so it leaves the list
        /// </summary>
        /// <param name="letter">Drive letter</param>
        /// <returns>False when the drive could not be ejected</returns>
        public static bool Eject(char letter)
        {
            try
            {
                Directory.Move(letter + ":", letter + ": ejected " + DateTime.Now.Ticks);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}

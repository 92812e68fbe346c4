/*
 * Describes one file for display: only FullName, move date, icon and key are stored, and Name is
 * recomputed from FullName on every read.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace ModConflictDetector.Model
{
    public class FileInformation
    {
        public string Name { get { return Path.GetFileName(FullName); } }
        public string FullName { get; set; }
        public DateTime MoveDate { get; set; }
        public BitmapImage Icon { get; set; }

        public string Key { get; set; }
    }
}

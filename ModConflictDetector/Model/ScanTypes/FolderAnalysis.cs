using ModConflictDetector.ViewModel;
using System.IO;

namespace ModConflictDetector.Model.ScanTypes
{
    /// <summary>
    /// Сканирование папки: настройки FileAnalysis без отдельного файла, с деревом папок.
    /// </summary>
    public class FolderAnalysis : FileAnalysis, IScanTypes
    {
        public new string[] GetFiles()
        {
            return Directory.GetFiles(ScanFolder, SearchMask, RecursiveSearch ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public new FolderTreeFilter GetTree()
        {
            return new FolderTreeFilter(ScanFolder);
        }
    }
}

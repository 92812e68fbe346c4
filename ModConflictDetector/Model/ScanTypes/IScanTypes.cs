using ModConflictDetector.ViewModel;

namespace ModConflictDetector.Model.ScanTypes
{
    /// <summary>
    /// Настройки одного вида сканирования, которые страница результатов получает сообщением.
    /// </summary>
    public interface IScanTypes
    {
        bool IsScanGame { get; set; }
        bool Delay { get; set; }
        bool FindDuplicates { get; set; }
        bool IsSupportsTree { get; }

        IScanTypes Copy();
        string[] GetFiles();
        FolderTreeFilter GetTree();
    }
}

namespace ModConflictDetector.ViewModel
{
    /// <summary>
    /// Что показывает список вторых файлов: конфликты или копии.
    /// </summary>
    public enum TypeDisplaySecondFile
    {
        Conflicts,
        Duplicates
    }
}

namespace ModConflictDetector.Model.Analyzer
{
    /// <summary>
    /// Состояние выполнения загрузки или анализа.
    /// </summary>
    public enum Status
    {
        NotStarted,
        Started,
        Pause,
        Canceled
    }

    /// <summary>
    /// Этап анализа файлов.
    /// </summary>
    public enum StatusAnalysis
    {
        None,
        RequiresFileUploading,
        UploadingIsInProgress,
        RequiresFileAnalysis,
        FindDuplicates,
        ConflictSearch,
        Ready,
        Error
    }
}

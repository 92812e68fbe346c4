namespace ModConflictDetector.Model
{
    /// <summary>
    /// Способ удаления файлов.
    /// </summary>
    public enum FileRemovalMethod
    {
        MoveToTrash,
        PermanentlyDelete
    }
}

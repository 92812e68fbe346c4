/*
 * These are plain int codes, not an enum type, and the values skip 1 and 3.
 */
namespace ModConflictDetector.Model
{
    /// <summary>
    /// Коды ошибок ErrorManager.RegisteredErrors.
    /// </summary>
    public static class ErrorMessageEnum
    {
        public const int Program_error = 0;
        public const int Cannot_open_at_file = 2;
        public const int GetGameFile = 4;
        public const int No_confirmation_of_updates = 5;
    }
}

namespace PribeTo.SimsMods.Enums
{
    /// <summary>
    /// SimsModBase.Categories отдает значение как int; 1024 - файл Resource.cfg.
    /// </summary>
    public enum OtherCategoriesEnum
    {
        Cfg = 1024,
        Unknown = 1025,
        Indefined = 1026
    }
}

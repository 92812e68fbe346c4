namespace PribeTo.SimsMods.Enums
{
    /// <summary>
    /// Категория пакета по заголовку DBPF. Значение 0 означает, что заголовок еще не прочитан.
    /// </summary>
    public enum PackageCategoriesEnum
    {
        TS4 = 1,
        TS3 = 2,
        TS3New = 3,
        TS4Convert = 4,
        ErorPackage = 5,
        Indefined = 6
    }
}

namespace PribeTo.SimsMods.Enums
{
    /// <summary>
    /// Тип файла по его расширению.
    /// </summary>
    public enum ExtensionsTypeFile
    {
        None,       //файл закрыт
        Package,    //.package
        ScriptMod,  //.ts4script, .zip, .rar
        cfg,        //.cfg
        Disabled,   //.disabled
        Unknown     //любое другое расширение
    }
}

namespace PribeTo.SimsMods.Enums
{
    /// <summary>
    /// Вид мода, по которому SimsModBase выбирает свой подкласс.
    /// </summary>
    public enum TypeISimsModEnum
    {
        None,
        Package,
        ScriptMod,
        Disabled,
        Other,
        CASTSim2k,
        JAsimsCas,
        JAworlds,
        JAsimwalls
    }
}

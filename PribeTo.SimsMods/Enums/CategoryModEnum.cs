/*
 * Mod categories, numbered 0 to 3 in declaration order.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum CategoryModEnum
    {
        teenposes,
        youngadultposes,
        childposes,
        SingleCustomFiles
    }
}

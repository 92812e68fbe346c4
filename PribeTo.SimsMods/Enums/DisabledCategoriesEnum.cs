/*
 * Two states: Disabled is 0 and Indefined is 1.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum DisabledCategoriesEnum
    {
        Disabled,
        Indefined
    }
}

namespace PribeTo.SimsMods.Interfaces
{
    /// <summary>
    /// Мод игры; реализует SimsModBase.
    /// </summary>
    public interface ISimsMod
    {
    }
}

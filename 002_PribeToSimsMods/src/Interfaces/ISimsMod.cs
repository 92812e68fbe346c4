using PribeTo.SimsMods.Enums;
using System.IO;

namespace PribeTo.SimsMods.Interfaces
{
    public interface ISimsMod
    {
        FileInfo AboutFile { get; }

        TypeISimsModEnum TypeISimsMod { get; }

        int Categories { get; }
    }
}

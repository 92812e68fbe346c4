using System;

namespace FENLAVIA.SimsMods.PackedFile.Enums
{
    /// <summary>
    /// Флаги параметров ресурса CASP (байт ParameterFlags).
    /// </summary>
    [Flags]
    public enum ParmFlag : byte
    {
        /// <summary>
        /// Деталь берет миниатюру по умолчанию из пакета, своей миниатюры у нее нет.
        /// </summary>
        Package = 2
    }
}

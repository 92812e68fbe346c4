using System;

namespace FENLAVIA.SimsMods.PackedFile.Enums
{
    /// <summary>
    /// Флаги параметров ресурса CASP (байт ParameterFlags).
    /// </summary>
    [Flags]
    public enum ParmFlag : byte
    {
        DefaultForBodyType = 1,
        DefaultThumbnailPart = 2,
        AllowForRandom = 4,
        ShowInUI = 8,
        ShowInSimInfoPanel = 16,
        ShowInCasDemo = 32,
        AllowForLiveRandom = 64,
        RestrictOppositeGender = 128,
        /// <summary>
        /// Деталь берет миниатюру по умолчанию из пакета, своей миниатюры у нее нет.
        /// </summary>
        Package = DefaultThumbnailPart
    }
}

using System.IO;

namespace FENLAVIA.SimsMods.PackedFile.Types
{
    /// <summary>
    /// Ресурс CWAL (стена): хеш имени из общего блока каталога.
    /// </summary>
    public class CWALType
    {
        public uint NameHash { get; private set; }

        public CWALType(Stream s)
        {
            BinaryReader br = new BinaryReader(s);
            br.ReadBytes(8); // версия ресурса и версия общего блока каталога
            NameHash = br.ReadUInt32();
        }
    }
}

using FENLAVIA.SimsMods.PackedFile.Enums;
using System.IO;
using System.Text;

namespace FENLAVIA.SimsMods.PackedFile.Types
{
    /// <summary>
    /// Ресурс CASP (деталь внешности): имя и флаги параметров.
    /// </summary>
    public class CASPType
    {
        public string Name { get; private set; }
        public ParmFlag ParameterFlags { get; private set; }

        public CASPType(Stream s)
        {
            BinaryReader br = new BinaryReader(s);
            br.ReadBytes(12); // версия, смещение таблицы ключей, число пресетов
            Name = Encoding.BigEndianUnicode.GetString(br.ReadBytes(Read7BitEncodedInt(br)));
            br.ReadBytes(14); // приоритет сортировки, вторичный индекс, свойство, хеш звука материала
            ParameterFlags = (ParmFlag)br.ReadByte();
        }

        private static int Read7BitEncodedInt(BinaryReader br)
        {
            int value = 0, shift = 0;
            byte b;
            do
            {
                b = br.ReadByte();
                value |= (b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return value;
        }
    }
}

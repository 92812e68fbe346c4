/*
 * The constructor reads the header at offset 0 and takes the magic, version, index count, index
 * size and index position from fixed offsets. It counts as initialized only if the magic is DBPF
 * and the index ends within the file. GetPackageGame maps version 2.1 to TS4 and 2.0 to TS3.
 */
using PribeTo.SimsMods.Enums;
using System;
using System.IO;
using System.Text;

namespace PribeTo.SimsMods.Methods
{
    /// <summary>
    /// Читает заголовок пакета DBPF (96 байт в начале файла).
    /// </summary>
    public class ReadHeader
    {
        private const int HeaderSize = 96;

        private bool Isinitialized = false;

        private string Magic;
        private uint MajorVersion;
        private uint MinorVersion;
        public uint IndexResourceCount { get; private set; }
        private uint IndexResourceSize;
        public ulong IndexResourcePosition { get; private set; }

        public ReadHeader(Stream fs)
        {
            // A null or short stream leaves every field zero and IsInitialized false.
            if (fs == null || fs.Length < HeaderSize) return;

            // This moves the caller's stream to position 0, and the reader is left open along with
            // it.
            fs.Position = 0;
            BinaryReader br = new BinaryReader(fs);
            byte[] header = br.ReadBytes(HeaderSize);

            Magic = Encoding.ASCII.GetString(header, 0, 4);
            MajorVersion = BitConverter.ToUInt32(header, 0x04);
            MinorVersion = BitConverter.ToUInt32(header, 0x08);
            IndexResourceCount = BitConverter.ToUInt32(header, 0x24);
            IndexResourceSize = BitConverter.ToUInt32(header, 0x2C);
            // В версии 1 позиция индекса лежит по 0x28, в версии 2 - по 0x40.
            IndexResourcePosition = MajorVersion == 1 ? BitConverter.ToUInt32(header, 0x28) : BitConverter.ToUInt64(header, 0x40);

            // Example: an index at 0x1000 with size 0x200 fits a file of 0x1200 bytes or more.
            Isinitialized = Magic == "DBPF" && IndexResourcePosition + IndexResourceSize <= (ulong)fs.Length;
        }

        public bool IsInitialized() => Isinitialized;

        /// <summary>
        /// Игра пакета по версии заголовка; файл, который не является пакетом, - ErorPackage.
        /// </summary>
        public PackageCategoriesEnum GetPackageGame()
        {
            // A valid version 1 file still gives ErorPackage here.
            if (!Isinitialized || MajorVersion != 2) return PackageCategoriesEnum.ErorPackage;
            if (MinorVersion == 1) return PackageCategoriesEnum.TS4;
            if (MinorVersion == 0) return PackageCategoriesEnum.TS3;
            return PackageCategoriesEnum.ErorPackage;
        }
    }
}

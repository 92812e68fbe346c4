/*
 * Parses a package's resource index into a list of entries and gives each entry its type, group,
 * instance, offset and sizes. The list constructor reads a flag word that says which fields are
 * shared by all entries and stored once. It then reads only the remaining fields for each entry.
 * Each entry constructor merges the two back into one fixed nine-word record and decodes it by
 * byte offset. Entries compare equal by type, group and instance alone, and the comparer class
 * applies that same rule to hash-based collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace PribeTo.SimsMods
{
    public partial class TheSims4PackageIndexResourceList : List<TheSims4PackageIndexResource>, IDisposable
    {
        private bool Isinitialized = false; // Был ли инициализирован список DBPFIndexResource    

        /// <summary>
        /// Empty list, used where no index can be read, such as after a parse failure.
        /// </summary>
        public TheSims4PackageIndexResourceList()
        {
        }

        public TheSims4PackageIndexResourceList(Stream fs, Methods.ReadHeader fh) // Читает только данные связанные с перечнем индексации ресурсов
        {
            // Leaves the list empty when the header was not read or there is no stream.
            if (!fh.IsInitialized() || fs == null) return; // Прерываем, если входные значения пусты

            // The reader is not disposed, because that would close fs, which the package keeps
            // using.
            BinaryReader br = new BinaryReader(fs);  // Используем BinaryReader, чтобы читать указанный поток
            fs.Position = (long)fh.IndexResourcePosition; // Устанавливаем указатель stream для чтения данных типов
            // Each set bit in this flag word means the matching field is stored once here for all
            // entries instead of in every entry.
            IndexResourceType = br.ReadUInt32(); // Считываем байты содержащие типы данных для заголовка ресурсов

            // Создаем массив для инициализации данных заголовка ресурса
            int[] headerData = new int[HeaderSize];
            // Создаем массив для обозначения не установленных в заголовке ресурса типов для данных записи
            int[] entryData = new int[9 - HeaderSize];

            // headerData[0] keeps the flag word so each entry can tell which values came from the
            // header; with flags 0x1, HeaderSize is 2, headerData holds the flags and one shared
            // value, and each entry reads 9 - 2 = 7 words.
            headerData[0] = (int)IndexResourceType; // Присваиваем первому значению массива типы данных заголовка ресурса

            for (int i = 1; i < headerData.Length; i++) headerData[i] = br.ReadInt32(); // Считываем установленные данные заголовка ресурса

            // entryData is reused for every entry; this works because each entry constructor
            // copies the values into its own buffer at once.
            for (int i = 0; i < fh.IndexResourceCount; ++i)
            {
                for (int j = 0; j < entryData.Length; j++)   // Инициализация не установленных данных индекс ресурсов
                    entryData[j] = br.ReadInt32();   // Считываем не установленные данные ресурса

                this.Add(new TheSims4PackageIndexResource(headerData, entryData)); // Добавляем в список индексации ресурсов данные
            }
        }
    }

    public partial class TheSims4PackageIndexResourceList // Свойства
    {
        private uint IndexResourceType { get; set; } // Тип ресурса индексации в пакете

        private int HeaderSize
        {
            get
            {
                int r = 1; // 4 отправной байт для типов данных
                // Counts one word for the flag itself plus one per set bit among the low four;
                // e.g. flags 0x5 gives 3.
                for (int i = 0; i < 4; i++) if ((IndexResourceType & (1 << i)) != 0) r++; // Считаем сколько байт ресурса, относящиеся к ресурсу
                return r;
            }
        }
    }

    public partial class TheSims4PackageIndexResourceList : IDisposable
    {
        private bool disposed = false;
        public void Dispose()
        {
            // A second call does nothing.
            if (disposed) return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear drops the references only; the contained entries are not disposed one by
                // one.
                Clear();
            }
            disposed = true;
        }
    }

    public partial class TheSims4PackageIndexResource : IDisposable
    {
        public ulong Instance { get; private set; } // Код файла
        public uint Group { get; private set; } // Код группы ресурсов
        public uint Type { get; private set; } // Тип файла
        public uint StreamOffset { get; private set; } // Сдвиг потока относительно начала пакета      
        public uint FileSize { get; private set; } // Размер файла
        public uint FileSizeCompressed { get; private set; } // Уменьшенный размер файла  

        private byte[] IndexEntry { get; set; }

        /// <summary>
        /// Rebuilds the full record. Word 0 is the flag word. Words 1 to 3 come from the header
        /// when bits 0x1, 0x2 and 0x4 are set and from the entry otherwise. Whatever header word
        /// remains (at most the one for bit 0x8) lands in word 4, ahead of the rest of the entry.
        /// The buffer is always nine words, because HeaderSize plus the entry length is 9.
        /// </summary>
        public TheSims4PackageIndexResource(int[] header, int[] entry)
        {
            IndexEntry = new byte[(header.Length + entry.Length) * 4];

            BinaryWriter bw = new BinaryWriter(new MemoryStream(IndexEntry));
            bw.Write(header[0]);
            int i = 1, j = 0;
            uint u = (uint)(header[0]);
            bw.Write((u & 0x1) != 0 ? header[i++] : entry[j++]);
            bw.Write((u & 0x2) != 0 ? header[i++] : entry[j++]);
            bw.Write((u & 0x4) != 0 ? header[i++] : entry[j++]);
            for (; i < header.Length; i++) bw.Write(header[i]);
            for (; j < entry.Length; j++) bw.Write(entry[j]);

            FileSizeCompressed = BitConverter.ToUInt32(IndexEntry, 28); // Уменьшенный размер файла
            // The top bit is masked off, so a stored 0x80001000 gives a FileSize of 0x1000.
            FileSize = (BitConverter.ToUInt32(IndexEntry, 24) & 0x7FFFFFFF); // Размер файла
            StreamOffset = BitConverter.ToUInt32(IndexEntry, 20); // Сдвиг потока относительно начала пакета
            Type = BitConverter.ToUInt32(IndexEntry, 4); // Тип файла
            Group = BitConverter.ToUInt32(IndexEntry, 8); // Код группы
            // Word 3 is the high half and word 4 the low half: 0x00000001 and 0x00000002 give
            // 0x0000000100000002.
            Instance = (ulong)BitConverter.ToUInt32(IndexEntry, 12) << 32 | BitConverter.ToUInt32(IndexEntry, 16); // Код файла      
        }

        public void CopyResourceKey()
        {
            // Uses the WPF clipboard, which must be called from an STA thread.
            Clipboard.SetText(ToString()); // Копируем данные в буффер обмена
        }

        /// <summary>
        /// Declared with new, it hides rather than overrides Object.ToString, so calls through an
        /// object reference, string interpolation or a debugger display get the type name instead.
        /// Type 0x220557DA, group 0x00000001 and instance 0x10 give
        /// "0x220557DA-0x00000001-0x0000000000000010".
        /// </summary>
        public new string ToString() // Возвращаем строку идентификации ресурса
        {
            return "0x" + Type.ToString("X8") + "-0x" + Group.ToString("X8") + "-0x" + Instance.ToString("X16");
        }
    }

    public partial class TheSims4PackageIndexResource : IDisposable
    {
        private bool disposed = false;
        public void Dispose()
        {
            if (disposed) return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the buffer leaves the decoded properties intact, since they were copied
                // out in the constructor.
                IndexEntry = null;
            }
            disposed = true;
        }
    }

    public partial class TheSims4PackageIndexResource : IDisposable
    {
        /// <summary>
        /// Equality ignores offset and sizes, so the same type, group and instance found in two
        /// packages compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            TheSims4PackageIndexResource indexResource = obj as TheSims4PackageIndexResource;
            return indexResource != null &&
                   this.Instance == indexResource.Instance &&
                   this.Type == indexResource.Type &&
                   this.Group == indexResource.Group;
        }

        public override int GetHashCode()  // Требует реализации для метода Equals
        {
            // XOR over the same three fields keeps equal objects hashing alike.
            return Type.GetHashCode() ^ Instance.GetHashCode() ^ Group.GetHashCode();
        }
    }

    public class TheSims4PackageIndexResourceComparer : IEqualityComparer<TheSims4PackageIndexResource>
    {
        public bool Equals(TheSims4PackageIndexResource x, TheSims4PackageIndexResource y)
        {
            // x must not be null: a null first argument throws NullReferenceException, while a
            // null y just returns false.
            return x.Equals(y);
        }
        public int GetHashCode(TheSims4PackageIndexResource obj)
        {
            // Same formula as the entry's own GetHashCode, so the comparer and default equality
            // agree.
            return obj.Type.GetHashCode() ^ obj.Instance.GetHashCode() ^ obj.Group.GetHashCode();
        }
    }
}

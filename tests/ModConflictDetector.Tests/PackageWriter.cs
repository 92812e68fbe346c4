/*
 * Builds DBPF 2.x package files for the tests. Add, AddZlib and AddStored queue entries in call
 * order. Save writes all of them in one pass. It leaves a 96-byte header blank, writes each
 * entry's stored bytes back to back while noting where each begins, writes the index, then seeks
 * back to fill in the header fields. SameType and SameInstanceLow change only the index layout:
 * each moves a value shared by all entries out of the records and into the head of the index.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ModConflictDetector.Tests
{
    /// <summary>
    /// Writes DBPF 2.x packages (shared/formats.md) for the tests.
    /// </summary>
    public class PackageWriter
    {
        /// <summary>
        /// One queued resource: Stored is written to the file as it is, MemSize is its size once
        /// unpacked, and Compression is copied into the index record unchanged.
        /// </summary>
        public class Entry
        {
            public uint Type, Group;
            public ulong Instance;
            public byte[] Stored;
            public int MemSize;
            public ushort Compression;
        }

        /// <summary>
        /// Kept in the order entries were added, which is also the order of the data blocks and of
        /// the index records.
        /// </summary>
        private readonly List<Entry> entries = new List<Entry>();

        public uint Minor { get; set; } = 1;

        /// <summary>
        /// Index flag bit 0: every entry has the first entry's Type, held once after the flags.
        /// </summary>
        public bool SameType { get; set; }

        /// <summary>
        /// Index flag bit 3: every entry has the first entry's Instance low word, held once after the Type.
        /// </summary>
        public bool SameInstanceLow { get; set; }

        /// <summary>
        /// Uncompressed entry: compression code 0 and MemSize equal to the stored length.
        /// </summary>
        public PackageWriter Add(uint type, uint group, ulong instance, byte[] data) =>
            AddStored(type, group, instance, data, data.Length, 0);

        public PackageWriter AddZlib(uint type, uint group, ulong instance, byte[] data)
        {
            var ms = new MemoryStream();
            ms.WriteByte(0x78); ms.WriteByte(0x9C);
            // leaveOpen true keeps ms usable after disposing d flushes the last deflate block, so
            // the trailer write and ToArray still work.
            using (var d = new DeflateStream(ms, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
            ms.Write(new byte[4], 0, 4); // Adler-32, not read
            // MemSize is the original length of data, not the length of the compressed bytes.
            return AddStored(type, group, instance, ms.ToArray(), data.Length, 0x5A42);
        }

        public PackageWriter AddStored(uint type, uint group, ulong instance, byte[] stored, int memSize, ushort compression)
        {
            entries.Add(new Entry { Type = type, Group = group, Instance = instance, Stored = stored, MemSize = memSize, Compression = compression });
            return this;
        }

        /// <summary>
        /// extraOffset is added to every offset in the index, so any non-zero value points the
        /// entries past the data actually written.
        /// </summary>
        public void Save(string path, uint extraOffset = 0)
        {
            using (var bw = new BinaryWriter(File.Create(path)))
            {
                bw.Write(new byte[96]);
                var positions = new List<uint>();
                foreach (var e in entries)
                {
                    positions.Add((uint)bw.BaseStream.Position);
                    bw.Write(e.Stored);
                }
                long index = bw.BaseStream.Position;
                // Index head flags. When SameType or SameInstanceLow is set, entries[0] is read,
                // so at least one entry must have been added.
                bw.Write((SameType ? 1u : 0u) | (SameInstanceLow ? 8u : 0u));
                if (SameType) bw.Write(entries[0].Type);
                if (SameInstanceLow) bw.Write((uint)entries[0].Instance);
                // With no flags set, each record is 32 bytes: Type, Group, Instance high word,
                // Instance low word, offset, stored size and MemSize (4 bytes each), then two
                // ushorts. One 3-byte entry gives data at 96..98, the index at 99, and an index
                // size of 4 + 32 = 36.
                for (int i = 0; i < entries.Count; i++)
                {
                    var e = entries[i];
                    if (!SameType) bw.Write(e.Type);
                    bw.Write(e.Group);
                    bw.Write((uint)(e.Instance >> 32));
                    // The cast keeps only the low 32 bits. With SameInstanceLow only the first
                    // entry's low word is written, so every other entry must have the same one.
                    if (!SameInstanceLow) bw.Write((uint)e.Instance);
                    bw.Write(positions[i] + extraOffset);
                    // The high bit is always set on the stored size.
                    bw.Write((uint)e.Stored.Length | 0x80000000u);
                    bw.Write((uint)e.MemSize);
                    bw.Write(e.Compression); bw.Write((ushort)1);
                }
                long end = bw.BaseStream.Position;
                bw.Seek(0, SeekOrigin.Begin);
                bw.Write(new[] { (byte)'D', (byte)'B', (byte)'P', (byte)'F' });
                bw.Write(2u); bw.Write(Minor);
                bw.Seek(0x24, SeekOrigin.Begin); bw.Write((uint)entries.Count);
                // The index size is measured from the bytes written, so it follows whichever flags
                // were used.
                bw.Seek(0x2C, SeekOrigin.Begin); bw.Write((uint)(end - index));
                bw.Seek(0x3C, SeekOrigin.Begin); bw.Write(3u);
                bw.Seek(0x40, SeekOrigin.Begin); bw.Write((ulong)index);
            }
        }
    }
}

/*
 * UncompressStream reads the stored bytes and picks a decoder by sniffing them. A first byte of
 * 0x78 means zlib, a second byte of 0xFB means RefPack, and anything else is returned as read.
 * Zlib fills a buffer of the size the caller expects. RefPack takes its size from its own header
 * and runs a command loop of literal runs and back-references.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace PribeTo.SimsMods.Methods
{
    /// <summary>
    /// Распаковка ресурсов пакета: zlib (The Sims 4) и RefPack (The Sims 3).
    /// </summary>
    public static class Decompressor
    {
        /// <summary>
        /// Читает fileSize байт из потока и возвращает memSize распакованных байт.
        /// </summary>
        public static byte[] UncompressStream(Stream stream, int fileSize, int memSize)
        {
            // The reader is not disposed, so the stream stays open; a short stream gives fewer
            // bytes.
            byte[] data = new BinaryReader(stream).ReadBytes(fileSize);
            // The zlib test comes first, so data starting with 0x78 is never taken as RefPack.
            if (data.Length > 1 && data[0] == 0x78) return Zlib(data, memSize);
            if (data.Length > 1 && data[1] == 0xFB) return RefPack(data);
            return data;
        }

        private static byte[] Zlib(byte[] data, int memSize)
        {
            byte[] result = new byte[memSize];
            // DeflateStream читает чистый deflate, поэтому два байта заголовка zlib пропускаются.
            using (var deflate = new DeflateStream(new MemoryStream(data, 2, data.Length - 2), CompressionMode.Decompress))
            {
                // Read can return less than was asked, so the loop runs until memSize bytes are in
                // or the stream ends; any shortfall stays zero.
                int read = 0, n;
                while (read < memSize && (n = deflate.Read(result, read, memSize - read)) > 0) read += n;
            }
            return result;
        }

        private static byte[] RefPack(byte[] data)
        {
            int pos = 0;
            byte flags = data[pos];
            pos += 2;
            // Flag 0x80 selects 4-byte sizes instead of 3; flag 0x01 means a compressed-size field
            // comes first, and it is skipped.
            int sizeBytes = (flags & 0x80) != 0 ? 4 : 3;
            if ((flags & 0x01) != 0) pos += sizeBytes;
            int size = 0;
            // The size is big-endian: bytes 00 01 00 give 256.
            for (int i = 0; i < sizeBytes; i++) size = (size << 8) | data[pos++];

            byte[] output = new byte[size];
            int outPos = 0;
            while (pos < data.Length)
            {
                int b0 = data[pos++], plain, copy = 0, offset = 0;
                bool last = false;
                if (b0 < 0x80)
                {
                    int b1 = data[pos++];
                    plain = b0 & 3;
                    copy = ((b0 & 0x1C) >> 2) + 3;
                    // Example: bytes 05 02 give 1 literal byte, then 4 bytes copied from 3 back;
                    // offsets here reach at most 1024.
                    offset = ((b0 & 0x60) << 3) + b1 + 1;
                }
                else if (b0 < 0xC0)
                {
                    int b1 = data[pos++], b2 = data[pos++];
                    plain = (b1 >> 6) & 3;
                    copy = (b0 & 0x3F) + 4;
                    offset = ((b1 & 0x3F) << 8) + b2 + 1;
                }
                else if (b0 < 0xE0)
                {
                    int b1 = data[pos++], b2 = data[pos++], b3 = data[pos++];
                    plain = b0 & 3;
                    copy = ((b0 & 0x0C) << 6) + b3 + 5;
                    offset = ((b0 & 0x10) << 12) + (b1 << 8) + b2 + 1;
                }
                else if (b0 < 0xFC)
                {
                    // Commands 0xE0 to 0xFB are literals only, 4 to 112 bytes in steps of 4.
                    plain = ((b0 & 0x1F) << 2) + 4;
                }
                else
                {
                    // Commands 0xFC to 0xFF carry up to 3 final literal bytes and then stop the
                    // loop.
                    plain = b0 & 3;
                    last = true;
                }

                Array.Copy(data, pos, output, outPos, plain);
                pos += plain;
                outPos += plain;
                // Участки могут перекрываться, поэтому копируем по одному байту.
                for (int i = 0; i < copy; i++, outPos++) output[outPos] = output[outPos - offset];
                if (last) break;
            }
            return output;
        }
    }
}

using System.IO;

namespace FENLAVIA.Extensions.System.IO
{
    public static class File
    {
        /// <summary>
        /// Файлы равны, когда совпадает их содержимое. Позиции потоков сбрасываются в начало.
        /// </summary>
        public static bool CompareFiles(FileStream first, FileStream second)
        {
            if (first.Length != second.Length) return false;
            first.Position = 0;
            second.Position = 0;
            byte[] a = new byte[65536], b = new byte[65536];
            int read;
            while ((read = first.Read(a, 0, a.Length)) > 0)
            {
                int got = 0, n;
                while (got < read && (n = second.Read(b, got, read - got)) > 0) got += n;
                if (got != read) return false;
                for (int i = 0; i < read; i++) if (a[i] != b[i]) return false;
            }
            return true;
        }
    }
}

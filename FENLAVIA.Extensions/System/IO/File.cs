using System.IO;

namespace FENLAVIA.Extensions.System.IO
{
    public static class File
    {
        /// <summary>
        /// Файлы равны, когда совпадает их содержимое. Файлы читаются через свои потоки чтения, поэтому
        /// позиции переданных потоков не меняются и сравнения могут идти параллельно.
        /// </summary>
        public static bool CompareFiles(FileStream first, FileStream second)
        {
            if (first.Length != second.Length) return false;
            using (var a = new FileStream(first.Name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var b = new FileStream(second.Name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                byte[] bufferA = new byte[65536], bufferB = new byte[65536];
                int read;
                while ((read = a.Read(bufferA, 0, bufferA.Length)) > 0)
                {
                    int got = 0, n;
                    while (got < read && (n = b.Read(bufferB, got, read - got)) > 0) got += n;
                    if (got != read) return false;
                    for (int i = 0; i < read; i++) if (bufferA[i] != bufferB[i]) return false;
                }
            }
            return true;
        }
    }
}

/*
 * Recursively scans a game directory for files matching the configured mask and loads them into a
 * FilesList off the calling thread.
 */
using ModConflictDetector.Model.Analyzer;
using System.Threading.Tasks;
using System.IO;

namespace ModConflictDetector.Model


{
    public class ModAnalyzer
    {
        /// <summary>
        /// Сканирование папки игры
        /// </summary>
        /// <returns></returns>
        public static async Task<FilesList> GetScanGameDirAsync(string dir)
        {
            // Task.Run moves the blocking directory walk onto the thread pool, and awaiting the
            // async lambda hands the caller the filled list rather than a nested task.
            return await Task.Run(async () =>
            {
                // Directory.GetFiles throws if dir does not exist, and the exception surfaces at
                // the caller's await.
                var files = Directory.GetFiles(dir, AppSettings.Default.GameMask, SearchOption.AllDirectories);
                var pack = new FilesList();
                await pack.UploadingFiles(files, true);
                return pack;
            });
        }

    }
}

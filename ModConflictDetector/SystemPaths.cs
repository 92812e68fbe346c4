using System;
using System.IO;

namespace ModConflictDetector
{
    /// <summary>
    /// Папки, в которых программа хранит свои данные.
    /// </summary>
    public static class SystemPaths
    {
        public static string ApplicationData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public static string ApplicationDataApp => GetPathsDir(Path.Combine(ApplicationData, "FENLAVIA", "ModConflictDetector"));

        public static string VirtualStoragePath => GetPathsDir(Path.Combine(ApplicationDataApp, "VirtualStorage"));

        public static string ColorSchemesFilesPath => Path.Combine(ApplicationDataApp, "ColorSchemes");

        /// <summary>
        /// Возвращает папку, создав ее, если ее нет.
        /// </summary>
        public static string GetPathsDir(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

/*
 * Static helpers over Windows file operations: the icon associated with a file, hard links through
 * kernel32 CreateHardLink, and deletion through the Visual Basic FileSystem class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.FileIO;

namespace Win32.Instruments
{
    public enum IconSize
    {
        Large
    }

    /// <summary>
    /// Файловые операции Windows: значок файла, жесткая ссылка, удаление в корзину или насовсем.
    /// </summary>
    public static class FileSystem
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateHardLink(string lpFileName, string lpExistingFileName, System.IntPtr lpSecurityAttributes);

        /// <summary>
        /// Большой значок, который Windows связывает с файлом.
        /// </summary>
        public static Icon GetIconFromFile(string path, IconSize size)
        {
            return Icon.ExtractAssociatedIcon(path);
        }

        public static void CreateHardLinkFile(string existingFile, string newFile)
        {
            // The native call takes the new link first and the existing file second; a false
            // return is turned into a Win32Exception built from the last error code.
            if (!CreateHardLink(newFile, existingFile, System.IntPtr.Zero))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        public static void DeleteFiles(bool toRecycleBin, string[] files)
        {
            // An exception on one file ends the loop, so the files after it remain.
            foreach (var file in files)
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(file, UIOption.OnlyErrorDialogs,
                    toRecycleBin ? RecycleOption.SendToRecycleBin : RecycleOption.DeletePermanently);
        }
    }
}

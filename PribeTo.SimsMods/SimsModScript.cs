/*
 * Opens a script mod as an archive over the shared StreamFile and sorts it by the extensions of
 * its entries. The open archive stays in Archive so SaveExtract can read it later, and Dispose
 * releases it.
 */
using PribeTo.SimsMods.Enums;
using SharpCompress.Archives;
using SharpCompress.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PribeTo.SimsMods
{
    public class SimsModScript : SimsModBase
    {
        public IArchive Archive { get; private set; }

        private ScriptCategoriesEnum _Categories;

        public ScriptCategoriesEnum Categories
        {
            get
            {
                if (IsIndefined) return ScriptCategoriesEnum.Indefined;
                return _Categories;
            }
            set { _Categories = value; }
        }

        internal SimsModScript(string file) : base(file) // категория TS4Script
        {
            Archive = ArchiveFactory.Open(StreamFile);
            var extensions = Archive.Entries.ToList().ConvertAll(x => Path.GetExtension(x.Key));
            // A .package entry anywhere wins over script entries, so an archive holding both is
            // RequiresExtraction. The extension test is case-sensitive, so ".PY" does not count.
            if (extensions.Contains(".package")) Categories = ScriptCategoriesEnum.RequiresExtraction;
            else if (extensions.Contains(".pyo") || extensions.Contains(".py")) Categories = ScriptCategoriesEnum.NormalScript;
            else Categories = ScriptCategoriesEnum.IncorrectContents;
        }

        public string SaveExtract(string dir, string extension)
        {
            // Appending the separator before GetFullPath makes the prefix test below reject a
            // sibling folder whose name merely starts with the same text as dir.
            string baseDir = Path.GetFullPath(dir + "\\");
            foreach (var archiveEntry in Archive.Entries)
            {
                // The caller passes the extension without a dot and in lower case, e.g. "package",
                // because the entry's extension is trimmed and lowered before comparing.
                if (Path.GetExtension(archiveEntry.Key).TrimStart('.').ToLower() == extension)
                {
                    string target = Path.GetFullPath(dir + "\\" + archiveEntry.Key);
                    // Entry keys that resolve outside dir, such as ones climbing out with "..",
                    // are skipped rather than written.
                    if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) continue;
                    // FileMode.Create overwrites an existing file of the same name, and any
                    // folders named inside the entry key must already exist under dir.
                    using (var fw = new FileStream(target, FileMode.Create))
                    using (var entryStream = archiveEntry.OpenEntryStream())
                    {
                        entryStream.CopyTo(fw);
                    }
                }
            }
            // Returns the path of the archive itself, not of any extracted file.
            return AboutFile.FullName;
        }

        internal void Dispose()
        {
            Archive?.Dispose();
        }
    }
}

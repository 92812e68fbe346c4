/*
 * Represents a mod file that has been switched off. It reports its category and turns the mod back
 * on by renaming the file without its final extension.
 */
using PribeTo.SimsMods.Enums;
using System;
using System.IO;

namespace PribeTo.SimsMods
{
    public class SimsModDisabled : SimsModBase
    {
        private DisabledCategoriesEnum _Categories = DisabledCategoriesEnum.Disabled;

        public DisabledCategoriesEnum Categories
        {
            get
            {
                if (IsIndefined) return DisabledCategoriesEnum.Indefined;
                return _Categories;
            }
        }

        internal SimsModDisabled(string file) : base(file) { }

        /// <summary>
        /// Path.ChangeExtension with null strips only the last extension, so "mod.package.disabled"
        /// is moved to "mod.package".
        /// </summary>
        public void UnDisabling()
        {
            AboutFile.MoveTo(Path.ChangeExtension(AboutFile.FullName, null));
        }

        internal void Dispose() { }
    }
}

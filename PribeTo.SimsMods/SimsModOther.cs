/*
 * Represents a mod file of no other recognised kind and classifies it once in the constructor.
 * Files whose extension type is cfg become Cfg, all others Unknown, and the getter reports
 * Indefined instead whenever the base class marks the file indefined.
 */
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods
{
    public class SimsModOther : SimsModBase
    {
        private OtherCategoriesEnum _Categories;

        public OtherCategoriesEnum Categories
        {
            get
            {
                if (IsIndefined) return OtherCategoriesEnum.Indefined;
                return _Categories;
            }
            private set { _Categories = value; }
        }

        internal SimsModOther(string file) : base(file) // неизвестная категория
        {
            // Часть файлов имеет только некоторые расширения, поэтому проводим расчет
            if (ExtType == ExtensionsTypeFile.cfg) Categories = OtherCategoriesEnum.Cfg;
            else Categories = OtherCategoriesEnum.Unknown;
        }

        internal void Dispose() { }
    }
}

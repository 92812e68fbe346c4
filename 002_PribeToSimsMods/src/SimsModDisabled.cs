using PribeTo.SimsMods.Enums;
using System;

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

        public void UnDisabling()
        {
            AboutFile.MoveTo(AboutFile.FullName.Replace(".disabled", String.Empty));
        }

        internal void Dispose() { }
    }
}

/*
 * Tree node contract: a selection flag and child nodes of the implementing type itself.
 */
using System.Collections.ObjectModel;

namespace FENLAVIA.Extensions.Windows.Interfaces
{
    public interface ITreeViewItemModel<T> where T : ITreeViewItemModel<T>
    {
        bool IsSelected { get; set; }

        ObservableCollection<T> Children { get; }
    }
}

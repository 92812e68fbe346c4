/*
 * Keeps a handler on PropertyChanged of every element it holds, attaching it on insert and replace
 * and detaching it on replace, remove and clear, and turns each element's property change into a
 * Replace CollectionChanged event for that element.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace FENLAVIA.Extensions.System.Collections.ObjectModel
{
    /// <summary>
    /// ObservableCollection, которая сообщает CollectionChanged и тогда, когда меняется свойство элемента.
    /// </summary>
    public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            // Detach from the outgoing element first; otherwise its later changes would still
            // raise events here.
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) item.PropertyChanged -= Item_PropertyChanged;
            base.ClearItems();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Old and new item are the same object, and IndexOf gives the index of the first equal
            // element.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, IndexOf((T)sender)));
        }
    }
}

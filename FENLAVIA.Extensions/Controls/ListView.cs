/*
 * ListView subclass that copies its current selection into a bindable SelectedItemsList property
 * on every SelectionChanged event.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FENLAVIA.Extensions.Controls
{
    public class ListView : global::System.Windows.Controls.ListView
    {
        public ListView() : base()
        {
            SelectionChanged += ListView_SelectionChanged;
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null first, then a fresh ToList copy: each event gives two change notifications, and
            // a list already handed out never changes.
            SelectedItemsList = null;
            SelectedItemsList =  this.SelectedItems.Cast<object>().ToList();
        }

        /// <summary>
        /// Null until the first selection change; setting it never changes the selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register("SelectedItemsList",
                typeof(IEnumerable),
                typeof(ListView),
                null);

        public IEnumerable SelectedItemsList
        {
            get { return (IEnumerable)GetValue(SelectedItemsListProperty); }
            set { SetValue(SelectedItemsListProperty, value); }
        }
    }
}

/*
 * Holds eight attached properties that any DependencyObject can carry: column kind, uniqueness
 * flag, converter, an item source, selected items, selection text, filter text and an open flag.
 * Each is read and written only through its static Get/Set pair, which wrap GetValue/SetValue with
 * a cast. No property has a change callback, so nothing here reacts when a value changes.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace FENLAVIA.Extensions.Controls
{
    /// <summary>
    /// The class is not static, but every member is static; it only holds the registrations and
    /// their accessors.
    /// </summary>
    public class DataGridColumnHeaderExpansions
    {
        /// <summary>
        /// Registered under this owner type, so it is a separate property from
        /// DataGridColumnExpansions.TypeDataGridColumnProperty despite the same name and default; a
        /// value set through one class is not seen through the other.
        /// </summary>
        public static readonly DependencyProperty TypeDataGridColumnProperty = DependencyProperty.RegisterAttached("TypeDataGridColumn", typeof(TypeDataGridColumn),
            typeof(DataGridColumnHeaderExpansions),
            new PropertyMetadata(TypeDataGridColumn.None));

        /// <summary>
        /// Defaults to true like the column-level Unique, but it is again a distinct property.
        /// </summary>
        public static readonly DependencyProperty UniqueProperty = DependencyProperty.RegisterAttached("Unique", typeof(bool),
            typeof(DataGridColumnHeaderExpansions), new PropertyMetadata(true));

        public static readonly DependencyProperty ConverterProperty = DependencyProperty.RegisterAttached("Converter", typeof(IValueConverter), typeof(DataGridColumnHeaderExpansions));

        /// <summary>
        /// Typed as non-generic IEnumerable, so any collection is accepted; the value is null until
        /// it is set.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached("ItemsSource", typeof(IEnumerable), typeof(DataGridColumnHeaderExpansions));

        /// <summary>
        /// Also IEnumerable with no default value, so GetSelectedItems returns null on a target
        /// where it was never set.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached("SelectedItems", typeof(IEnumerable), typeof(DataGridColumnHeaderExpansions));

        public static readonly DependencyProperty SelectionTextProperty = DependencyProperty.RegisterAttached("SelectionText", typeof(string), typeof(DataGridColumnHeaderExpansions));

        /// <summary>
        /// Like SelectionText, this is null when never set.
        /// </summary>
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.RegisterAttached("FilterText", typeof(string), typeof(DataGridColumnHeaderExpansions));

        /// <summary>
        /// Registered with no metadata, so the bool default of false applies and the cast in
        /// GetIsOpen never meets null.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.RegisterAttached("IsOpen", typeof(bool), typeof(DataGridColumnHeaderExpansions));

        public static IEnumerable GetItemsSource(DependencyObject target) => (IEnumerable)target.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(DependencyObject target, IEnumerable value) => target.SetValue(ItemsSourceProperty, value);

        public static string GetSelectionText(DependencyObject target) => (string)target.GetValue(SelectionTextProperty);
        public static void SetSelectionText(DependencyObject target, string value) => target.SetValue(SelectionTextProperty, value);

        public static IEnumerable GetSelectedItems(DependencyObject target) => (IEnumerable)target.GetValue(SelectedItemsProperty);
        public static void SetSelectedItems(DependencyObject target, IEnumerable value) => target.SetValue(SelectedItemsProperty, value);

        public static bool GetUnique(DependencyObject target) => (bool)target.GetValue(UniqueProperty);
        public static void SetUnique(DependencyObject target, bool value) => target.SetValue(UniqueProperty, value);

        public static TypeDataGridColumn GetTypeDataGridColumn(DependencyObject target) => (TypeDataGridColumn)target.GetValue(TypeDataGridColumnProperty);
        public static void SetTypeDataGridColumn(DependencyObject target, TypeDataGridColumn value) => target.SetValue(TypeDataGridColumnProperty, value);

        public static string GetFilterText(DependencyObject target) => (string)target.GetValue(FilterTextProperty);
        public static void SetFilterText(DependencyObject target, string value) => target.SetValue(FilterTextProperty, value);

        public static bool GetIsOpen(DependencyObject target) => (bool)target.GetValue(IsOpenProperty);
        public static void SetIsOpen(DependencyObject target, bool value) => target.SetValue(IsOpenProperty, value);

        public static IValueConverter GetConverter(DependencyObject target) => (IValueConverter)target.GetValue(ConverterProperty);
        public static void SetConverter(DependencyObject target, IValueConverter value) => target.SetValue(ConverterProperty, value);
    }
}

/*
 * Declares a column-kind enumeration and three attached properties that any DependencyObject can
 * carry: column kind, value converter and a uniqueness flag. Each property is read and written
 * only through its static Get/Set pair, which wrap GetValue/SetValue with a cast.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace FENLAVIA.Extensions.Controls
{
    public enum TypeDataGridColumn
    {
        None = 0,       //Оригинальный вид
        ComboBox = 1,   //Выпадающий список из элеменнтов
        ComboBoxMultiSelect = 2,   //Выпадающий список из элеменнтов для мутливыбора
        Text = 3       //Текстовая строка
    }

    public static class DataGridColumnExpansions
    {
        /// <summary>
        /// Defaults to None, so GetTypeDataGridColumn on a target where it was never set returns
        /// None and the cast does not fail.
        /// </summary>
        public static readonly DependencyProperty TypeDataGridColumnProperty = DependencyProperty.RegisterAttached("TypeDataGridColumn", typeof(TypeDataGridColumn),
            typeof(DataGridColumnExpansions),
            new PropertyMetadata(TypeDataGridColumn.None));

        /// <summary>
        /// No metadata is given, so GetConverter returns null until a converter is set.
        /// </summary>
        public static readonly DependencyProperty ConverterProperty = DependencyProperty.RegisterAttached("Converter", typeof(IValueConverter), typeof(DataGridColumnExpansions));

        /// <summary>
        /// Defaults to true, so the bool cast in GetUnique is safe on targets where it was never
        /// set.
        /// </summary>
        public static readonly DependencyProperty UniqueProperty = DependencyProperty.RegisterAttached("Unique", typeof(bool), typeof(DataGridColumnExpansions), new PropertyMetadata(true));

        public static bool GetUnique(DependencyObject target) => (bool)target.GetValue(UniqueProperty);
        public static void SetUnique(DependencyObject target, bool value) => target.SetValue(UniqueProperty, value);

        public static IValueConverter GetConverter(DependencyObject target) => (IValueConverter)target.GetValue(ConverterProperty);
        public static void SetConverter(DependencyObject target, IValueConverter value) => target.SetValue(ConverterProperty, value);

        public static TypeDataGridColumn GetTypeDataGridColumn(DependencyObject target) => (TypeDataGridColumn)target.GetValue(TypeDataGridColumnProperty);
        public static void SetTypeDataGridColumn(DependencyObject target, TypeDataGridColumn value) => target.SetValue(TypeDataGridColumnProperty, value);
    }
}

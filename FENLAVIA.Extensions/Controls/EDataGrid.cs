using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace FENLAVIA.Extensions.Controls
{
    /// <summary>
    /// DataGrid с встроенным фильтром.
    /// </summary>
    public class EDataGrid : DataGrid
    {
        /// <summary>
        /// Представление типа CollectionView для предоставления методов фильтрации.
        /// </summary>
        private ICollectionView View { get; set; }

        #region Зависимые свойства
        /// <summary>
        /// Фильтр.
        /// </summary>
        private static void FilterManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as EDataGrid).UpdateFiltering();
        }

        /// <summary>
        /// Менеджер условий для фильтра.
        /// </summary>
        public FENLAVIA.Extensions.System.MultiPredicate<object> FilterManager
        {
            // The MultiPredicate is merged into the column filters by UpdateFiltering, and a new
            // value re-runs the filtering right away.
            get { return (FENLAVIA.Extensions.System.MultiPredicate<object>)GetValue(FilterManagerProperty); }
            set { SetValue(FilterManagerProperty, value); }
        }

        /// <summary>
        /// Регистрация зависимого свойства.
        /// </summary>
        public static readonly DependencyProperty FilterManagerProperty =
            DependencyProperty.Register("FilterManager", typeof(Extensions.System.MultiPredicate<Object>), typeof(EDataGrid), new PropertyMetadata(FilterManagerChanged));
                                         
        /// <summary>
        /// Регистрация зависимого свойства.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register("SelectedItemsList", typeof(IEnumerable), typeof(EDataGrid), new PropertyMetadata(null));

        /// <summary>
        /// Значение свойства SelectedItemsList.
        /// </summary>
        public IEnumerable SelectedItemsList
        {
            get { return (IEnumerable)this.GetValue(SelectedItemsListProperty); }
            set { this.SetValue(SelectedItemsListProperty, value); }
        }
        #endregion

        /// <summary>
        /// Нетипизированный список, в котором:
        /// Key - столбец, на который распространяется фильтр.
        /// Value - предикат для фильтрации.
        /// </summary>
        private ConcurrentDictionary<DataGridColumn, Predicate<Object>> DataPredicate = new ConcurrentDictionary<DataGridColumn, Predicate<Object>>();

        /// <summary>
        /// Нетипизированный список, в котором:
        /// Key - столбец, на который распространяется фильтр.
        /// Value - заголовок столбца.
        /// </summary>
        private ConcurrentDictionary<DataGridColumn, DataGridColumnHeader> DataColumn = new ConcurrentDictionary<DataGridColumn, DataGridColumnHeader>();
                        
        /// <summary>
        /// Конструктор EDataGrid.
        /// </summary>
        public EDataGrid()
        {
            // ItemsSource has no overridable change hook here, so a descriptor watches it to
            // rebuild View whenever the source is replaced.
            DependencyPropertyDescriptor.FromProperty(
                   DataGrid.ItemsSourceProperty, typeof(DataGrid)
                ).AddValueChanged(this, new EventHandler(ItemsSourceValueChanged)
                );
            

            this.Loaded += EDataGridLoaded;
            this.Unloaded += EDataGridUnloaded;
            this.SelectionChanged += EDataGrid_SelectionChanged;

        }

        /// <summary>
        /// Изменение видимости элемента.
        /// </summary>
        private void VisibilityValueChanged(object sender, EventArgs e)
        {
            EDataGridLoaded(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Событие изменения выбранных элементов. 
        /// </summary>
        private void EDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting to null first makes the second assignment a real change even when the new
            // list compares equal, so bindings on SelectedItemsList are always notified.
            SelectedItemsList = null;
            SelectedItemsList = this.SelectedItems.Cast<Object>().ToList();
        }

        /// <summary>
        /// Событие загрузки элемента.
        /// </summary>
        private void EDataGridLoaded(object sender, RoutedEventArgs e)
        {
            // Headers exist only after layout, so a collapsed grid skips setup; the column header
            // lookup would find nothing.
            if (this.Visibility != Visibility.Collapsed)
            {
                // Every column's work is marshalled back to the UI thread, because headers and
                // dependency properties may only be touched there.
                Parallel.ForEach(this.Columns, async Column =>
                {
                    await Dispatcher.InvokeAsync(() =>
                    {
                        //Добавление столбца в виде ключа, со значением NULL.
                        DataPredicate[Column] = null;
                        //Ссылка на заголовок столбца.
                        DataGridColumnHeader ColumnHeader = this.GetColumnHeaderFromColumn(Column);
                        // A column without a generated header gets no filter; a repeated load first drops the handlers it added before.
                        if (ColumnHeader == null) return;
                        if (DataColumn.TryGetValue(Column, out DataGridColumnHeader OldHeader)) RemoveValueChangedHandlers(Column, OldHeader);
                        //Добавление заголовка столбца.
                        DataColumn[Column] = ColumnHeader;

                        DependencyPropertyDescriptor.FromProperty(
                                DataGridColumnExpansions.UniqueProperty, typeof(DataGridColumn)
                            ).AddValueChanged(Column, new EventHandler(UniqueValueChanged)
                            );

                        DependencyPropertyDescriptor.FromProperty(
                                    DataGridColumnExpansions.TypeDataGridColumnProperty, typeof(DataGridColumn)
                            ).AddValueChanged(Column, new EventHandler(TypeDataGridColumnValueChanged)
                            );

                        DependencyPropertyDescriptor.FromProperty(
                             DataGridColumnExpansions.ConverterProperty, typeof(DataGridColumn)
                            ).AddValueChanged(Column, new EventHandler(ConverterValueChanged)
                            );

                        // Следим за изменением значения в свойстве выбранных значений, чтобы обновить перечень фильтрации.
                        DependencyPropertyDescriptor.FromProperty(
                                        DataGridColumnHeaderExpansions.SelectedItemsProperty, typeof(DataGridColumnHeader)
                            ).AddValueChanged(ColumnHeader, new EventHandler(SelectedItemsValueChanged)
                            );
                        DependencyPropertyDescriptor.FromProperty(
                                        DataGridColumnHeaderExpansions.SelectionTextProperty, typeof(DataGridColumnHeader)
                            ).AddValueChanged(ColumnHeader, new EventHandler(SelectionTextValueChanged)
                            );

                        DependencyPropertyDescriptor.FromProperty(
                                        DataGridColumnHeaderExpansions.IsOpenProperty, typeof(DataGridColumnHeader)
                            ).AddValueChanged(ColumnHeader, new EventHandler(IsOpenValueChanged)
                            );



                        // These run once by hand so that the header receives the column's current
                        // settings, not only later changes.
                        UniqueValueChanged(Column, null);
                        TypeDataGridColumnValueChanged(Column, null);
                        ConverterValueChanged(Column, null);

                    });
                });

            }
        }

        /// <summary>
        /// Событие выгрузки элемента: отпускает обработчики, которые добавила загрузка.
        /// </summary>
        private void EDataGridUnloaded(object sender, RoutedEventArgs e)
        {
            foreach (var item in DataColumn) RemoveValueChangedHandlers(item.Key, item.Value);
        }

        /// <summary>
        /// Снимает обработчики изменений столбца и его заголовка.
        /// </summary>
        private void RemoveValueChangedHandlers(DataGridColumn Column, DataGridColumnHeader ColumnHeader)
        {
            DependencyPropertyDescriptor.FromProperty(DataGridColumnExpansions.UniqueProperty, typeof(DataGridColumn)).RemoveValueChanged(Column, UniqueValueChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumnExpansions.TypeDataGridColumnProperty, typeof(DataGridColumn)).RemoveValueChanged(Column, TypeDataGridColumnValueChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumnExpansions.ConverterProperty, typeof(DataGridColumn)).RemoveValueChanged(Column, ConverterValueChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumnHeaderExpansions.SelectedItemsProperty, typeof(DataGridColumnHeader)).RemoveValueChanged(ColumnHeader, SelectedItemsValueChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumnHeaderExpansions.SelectionTextProperty, typeof(DataGridColumnHeader)).RemoveValueChanged(ColumnHeader, SelectionTextValueChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumnHeaderExpansions.IsOpenProperty, typeof(DataGridColumnHeader)).RemoveValueChanged(ColumnHeader, IsOpenValueChanged);
        }

        /// <summary>
        /// Событие изменения значения конвертера столбца.
        /// </summary>
        private void ConverterValueChanged(object sender, EventArgs e)
        {
            DataGridColumn Column = sender as DataGridColumn;
            // The column must already be registered by EDataGridLoaded; otherwise the dictionary
            // lookup throws.
            this.DataColumn[Column].SetValue(DataGridColumnHeaderExpansions.ConverterProperty, DataGridColumnExpansions.GetConverter(Column));

        }
        
        /// <summary>
        /// Событие изменения значения свойста отображения подсказок фильтра.
        /// </summary>
        private async void IsOpenValueChanged(object sender, EventArgs e)
        {
            DataGridColumnHeader Header = sender as DataGridColumnHeader;
            DataGridColumn Column = Header.Column;
            bool Unique = DataGridColumnExpansions.GetUnique(Column);
            TypeDataGridColumn TypeColumn = DataGridColumnHeaderExpansions.GetTypeDataGridColumn(Header);
                
            // Value lists are loaded only when the drop-down opens, so they reflect the current
            // rows each time.
            if(TypeColumn == TypeDataGridColumn.ComboBox  || TypeColumn == TypeDataGridColumn.ComboBoxMultiSelect)
            {
                await LoadItemsSourceCB(Column, Unique);
            }
            
        }

        /// <summary>
        /// Событие изменения значения выбранных пунктов из фильтра.
        /// </summary>
        private void SelectedItemsValueChanged(object sender, EventArgs e)
        {
            DataGridColumnHeader Header = sender as DataGridColumnHeader;
            DataGridColumn Column = Header.Column;
            IEnumerable SelectedItems = DataGridColumnHeaderExpansions.GetSelectedItems(Header);
            TypeDataGridColumn TypeColumn = DataGridColumnHeaderExpansions.GetTypeDataGridColumn(Header);

            Binding binding = Column.ClipboardContentBinding as Binding;

            // For list-type columns, an empty selection removes the column's predicate, while a
            // null selection leaves the existing predicate in place.
            if (TypeColumn == TypeDataGridColumn.ComboBox || TypeColumn == TypeDataGridColumn.ComboBoxMultiSelect)
            {
                if (SelectedItems != null)
                {
                    // The selection is copied into an array so that the predicate does not follow
                    // later changes to the header's list.
                    object[] si = SelectedItems.Cast<Object>().ToArray();
                    if (si.Count() > 0)
                    {
                        if (binding.Converter == null)
                        {
                            DataPredicate[Column] = (item) => {
                                // The row value is read through the column's clipboard binding
                                // path. That binding must be a Binding with a path, or this
                                // throws.
                                object Value = PropertyPathHelper.GetValue(item, binding.Path.Path);
                                return si.Contains(Value);
                            };
                        }
                        else
                        {
                            DataPredicate[Column] = (item) => {
                                object Value = PropertyPathHelper.GetValue(item, binding.Path.Path);
                                // Values are compared after conversion, with the list's parameter and
                                // culture, because the picked values come from the converted list built
                                // in LoadItemsSourceCB.
                                Value = binding.Converter.Convert(Value, typeof(object), binding.ConverterParameter, binding.ConverterCulture);
                                return si.Contains(Value);
                            };
                        }
                    }
                    else
                    {
                        DataPredicate[Column] = null;
                    }
                }
            }

            UpdateFiltering();
        }

        /// <summary>
        /// Событие изменения текста фильтра.
        /// </summary>
        private async void SelectionTextValueChanged(object sender, EventArgs e)
        {
            DataGridColumnHeader Header = sender as DataGridColumnHeader;
            DataGridColumn Column = Header.Column;
            string SelectionText = DataGridColumnHeaderExpansions.GetSelectionText(Header);
            TypeDataGridColumn TypeColumn = DataGridColumnHeaderExpansions.GetTypeDataGridColumn(Header);

            Binding binding = Column.ClipboardContentBinding as Binding;
                        
            // The text filter is case-insensitive and matches anywhere in the string. Rows whose
            // value is null never match, because of the "== true" comparison.
            if (TypeColumn == TypeDataGridColumn.Text)
            {
                if (!String.IsNullOrWhiteSpace(SelectionText))
                {
                    DataPredicate[Column] = (x) => {
                        return PropertyPathHelper.GetValue(x, binding.Path.Path)?.ToString().ToLower().Contains(SelectionText.ToLower()) == true;
                    };

                }
                else
                {
                    DataPredicate[Column] = null;
                }
            }

            // The header's displayed filter text is written on the UI thread, after the predicate
            // has already been replaced.
            await Dispatcher.BeginInvoke((Action)delegate
            {
                Header.SetValue(
                        DataGridColumnHeaderExpansions.FilterTextProperty,
                        SelectionText
                        );
            });

            UpdateFiltering();

        }
        
        /// <summary>
        /// Загрузка элементов для фильтра.
        /// </summary>
        /// <param name="Column">Столбец.</param>
        /// <param name="IsUnique">Выгружать ли только уникальные значения.</param>
        private async Task LoadItemsSourceCB(DataGridColumn Column, bool IsUnique)
        {
            // Only sources that can be viewed as IEnumerable<object> give values; a source of
            // value types, such as List<int>, yields null here and nothing is loaded.
            IEnumerable<Object> items = this.ItemsSource as IEnumerable<Object>;
            if (items?.Count() > 0)
            {
                await Task.Run(async () => {
                    Binding binding = Column.ClipboardContentBinding as Binding;
                    // Columns whose binding has its own Source do not read from the rows, so they
                    // get no value list.
                    if (binding.Source == null)
                    {
                        var filterlist = new ConcurrentBag<object>();

                        Expansions.For(items, (item) =>
                        {
                            Object Value = PropertyPathHelper.GetValue(item, binding.Path.Path);
                            if (!IsUnique || !(filterlist.Contains(Value)))
                            {
                                filterlist.Add(Value);
                            }
                        });

                        DataGridColumnHeader ColumnHeader = DataColumn[Column];
                        // The value list is shown in the order of its text: a column may hold values of several enum types.
                        var sortedlist = filterlist.OrderBy((x) => x?.ToString()).ToList();

                        Binding bd = new Binding();
                        // The column's converter is passed on, so the list shows values the same
                        // way the cells do.
                        bd.Converter = new FENLAVIA.Extensions.System.Windows.Data.ItemsSourceConverter<IValueConverter>(binding.Converter);
                        bd.ConverterCulture = binding.ConverterCulture;
                        bd.ConverterParameter = binding.ConverterParameter;
                        bd.Source = sortedlist;

                        await Dispatcher.BeginInvoke((Action)delegate
                        {
                            ColumnHeader.SetBinding(DataGridColumnHeaderExpansions.ItemsSourceProperty, bd);
                        });

                    }

                });
            }
        }

        /// <summary>
        /// Событие изменения значения свойства ItemsSource в DataGrid.
        /// </summary>
        private void ItemsSourceValueChanged(object sender, EventArgs e)
        {
            // The default view is shared by every control bound to the same source, so the filter
            // applies to all of them; a new view takes the filters at once.
            View = CollectionViewSource.GetDefaultView(this.ItemsSource);
            UpdateFiltering();
        }

        /// <summary>
        /// Событие изменения значения типа фильтра.
        /// </summary>
        private async void TypeDataGridColumnValueChanged(object sender, EventArgs e)
        {
            DataGridColumn Column = sender as DataGridColumn;
            DataGridColumnHeader Header = DataColumn[Column];

            Header.SetValue(DataGridColumnHeaderExpansions.TypeDataGridColumnProperty, DataGridColumnExpansions.GetTypeDataGridColumn(Column));
            // A filter of the former type no longer applies; the handlers that the lines below wake see the new type and would keep it.
            DataPredicate[Column] = null;
            UpdateFiltering();
            
            if (DataGridColumnExpansions.GetTypeDataGridColumn(Column) == TypeDataGridColumn.ComboBox ||
                DataGridColumnExpansions.GetTypeDataGridColumn(Column) == TypeDataGridColumn.ComboBoxMultiSelect
                )
            {
                bool IsUnique = DataGridColumnExpansions.GetUnique(Column);

                // The text filter is cleared only after the value list has loaded, so a list
                // column never keeps leftover text.
                await LoadItemsSourceCB(Column, IsUnique);
                Header.SetValue(DataGridColumnHeaderExpansions.SelectionTextProperty, null);
            }
            else if (DataGridColumnExpansions.GetTypeDataGridColumn(Column) == TypeDataGridColumn.Text)
            {
                Header.SetValue(DataGridColumnHeaderExpansions.ItemsSourceProperty, null);
                Header.SetValue(DataGridColumnHeaderExpansions.SelectedItemsProperty, null);
            }
            else
            {
                Header.SetValue(DataGridColumnHeaderExpansions.SelectionTextProperty, null);
                Header.SetValue(DataGridColumnHeaderExpansions.ItemsSourceProperty, null);
                Header.SetValue(DataGridColumnHeaderExpansions.SelectedItemsProperty, null);
            }

        }

        /// <summary>
        /// Событие изменения значения свойства Unique.
        /// </summary>
        private void UniqueValueChanged(object sender, EventArgs e)
        {
            DataGridColumn column = sender as DataGridColumn;
            DataGridColumnHeader Header = DataColumn[column];
        }
        
        /// <summary>
        /// Обновление фильтра.
        /// </summary>
        public void UpdateFiltering()
        {
            // Проверка на null.
            if (this.View != null)
            {
                // Создание менеджера для фильтра в типизированном описании 
                FENLAVIA.Extensions.System.MultiPredicate<Object> Filter = new Extensions.System.MultiPredicate<Object>(Extensions.System.TypeComparison.Conjunction);

                // Обходим коллекцию ключей, которые связаны со столбцами.
                for (int i =0; i < DataPredicate.Count; i++)
                { 
                    // Проверяем, что привязан конкретный предикат для столбца и добавляем его в менеджер для фильтра.
                    if (DataPredicate.ElementAt(i).Value != null)
                    {
                        Filter.Add(DataPredicate.ElementAt(i).Value);
                    }
                }

                // Проверяем, что менеджер для фильтра не null.
                if (this.FilterManager != null)
                {
                    // Добавляем менеджер для фильтра в менеджер.
                    Filter.AddRange(this.FilterManager);
                }

                // Привязка менеджера.
                View.Filter = (Predicate<Object>)Filter;
            }
        }

        /// <summary>
        /// Получает заголовок из столбца.
        /// </summary>
        private DataGridColumnHeader GetColumnHeaderFromColumn(DataGridColumn column)
        {
            List<DataGridColumnHeader> columnHeaders = this.GetVisualChildCollection<DataGridColumnHeader>(this);
            foreach (DataGridColumnHeader columnHeader in columnHeaders)
            {
                if (columnHeader.Column == column)
                {
                    return columnHeader;
                }
            }
            return null;
        }

        /// <summary>
        /// Метод, перечисляющий коллекцию объектов VisualChild.
        /// </summary>
        public List<T> GetVisualChildCollection<T>(object parent) where T : Visual
        {
            List<T> visualCollection = new List<T>();
            GetVisualChildCollection(parent as DependencyObject, visualCollection);
            return visualCollection;
        }

        /// <summary>
        /// Метод, перечисляющий коллекцию объектов VisualChild.
        /// </summary>
        private void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // The search stops descending at a match, so headers nested inside another header
                // are not collected.
                if (child is T)
                {
                    visualCollection.Add(child as T);
                }
                else if (child != null)
                {
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }

    }

    /// <summary>
    /// Менеджер для фильтра.
    /// </summary>
    class FilterManager
    {
        /// <summary>
        /// Конструктор FilterManager.
        /// </summary>
        public FilterManager()
        {
        }
    }

    
}

/*
 * A one-way binding converter that runs each element of a sequence through a wrapped converter and
 * returns the results as a new List<object>.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FENLAVIA.Extensions.System.Windows.Data
{
    /// <summary>
    /// Применяет конвертер столбца к каждому значению списка; без конвертера список остается как есть.
    /// </summary>
    public class ItemsSourceConverter<TConverter> : IValueConverter where TConverter : class, IValueConverter
    {
        private readonly TConverter Converter;

        public ItemsSourceConverter(TConverter converter)
        {
            Converter = converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no wrapped converter, or with a value that is not IEnumerable, the value is
            // returned untouched.
            if (Converter == null || !(value is IEnumerable items)) return value;
            // Each element is converted with target type object, not the caller's targetType.
            return items.Cast<object>().Select(x => Converter.Convert(x, typeof(object), parameter, culture)).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

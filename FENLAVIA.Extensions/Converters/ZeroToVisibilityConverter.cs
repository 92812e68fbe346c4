using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FENLAVIA.Extensions.Converters
{
    /// <summary>
    /// Конвертер значения нуля в Видимость элемента.
    /// </summary>
    public class ZeroToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Получает значение, которое распространяется по исходному связыванию.
        /// </summary>
        /// <param name="value">Связанное значение.</param>
        /// <param name="targetType">Тип свойства назначения целевой зависимости.</param>
        /// <param name="parameter">Параметр преобразователя для использования.</param>
        /// <param name="culture">Язык, используемый в преобразователе.</param>
        /// <returns>Преобразованное значение. Если метод возвращает значение NULL, то тогда используется верное значение NULL.Если метод возвращает значение DependencyProperty.UnsetValue, то используется само преобразованное свойство со значением по умолчанию.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-zero number collapses the element and only zero shows it; the dynamic
            // comparison needs a numeric value, so a null or non-numeric binding fails at run time
            // instead of mapping to a visibility.
            return (((dynamic)value != 0) ? Visibility.Collapsed : Visibility.Visible);
        }

        /// <summary>
        /// Преобразует двухстороннее значение, которое объект целевой привязки получает из исходного объекта привязки.
        /// </summary>
        /// <param name="value">Значение, которое произведено целевым объектом привязки.</param>
        /// <param name="targetType">Тип, в котором нужно выполнить преобразование.</param>
        /// <param name="parameter">Параметр конвертера для использования.</param>
        /// <param name="culture">Конвертер, преобразовывающий культуру.</param>
        /// <returns>Значение, передаваемое в исходный объект привязки.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so this converter suits only one-way bindings; a
            // two-way binding would throw here when the target changes.
            throw new NotImplementedException();
        }

    }
}

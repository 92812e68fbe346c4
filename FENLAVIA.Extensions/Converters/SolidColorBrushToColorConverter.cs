using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace FENLAVIA.Extensions.Converters
{
    /// <summary>
    /// Конвертер значения цвета.
    /// </summary>
    public class SolidColorBrushToColorConverter : IValueConverter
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
            // The value must be a SolidColorBrush; any other brush type, such as a gradient, makes
            // the cast throw rather than return a colour.
            return ((SolidColorBrush)value).Color;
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
            // A new brush is built on every conversion back, so the source receives a different
            // brush instance each time the colour changes.
            return new SolidColorBrush((Color)value);
        }
    }
}

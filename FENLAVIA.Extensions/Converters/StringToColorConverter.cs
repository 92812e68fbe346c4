using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace FENLAVIA.Extensions.Converters
{
    /// <summary>
    /// Конвертер строки в цвет.
    /// </summary>
    public class StringToColorConverter : IValueConverter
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
            // Accepts named colours and hex forms that ColorConverter understands; a null or
            // non-string value, or text it cannot parse, makes it throw.
            return ColorConverter.ConvertFromString(value as string);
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
            Color c = (Color)value;
            // Always writes all four channels as #AARRGGBB with two uppercase hex digits each, so
            // an opaque red gives "#FFFF0000" and the alpha channel is kept on the way back.
            return $"#{c.A:X2}{c.R:X2}{c.G:X2}{c.B:X2}";
        }

    }
}

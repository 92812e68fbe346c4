using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FENLAVIA.Extensions.Converters
{
    /// <summary>
    /// Конвертер списка строк в строку, с заданным разделителем.
    /// </summary>
    public class ListStringToString : IValueConverter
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
            // The value must be a List<string>; null makes the Count access below throw.
            List<string> an = (List<string>)value;
            string[] s = new string[an.Count];
            an.CopyTo(s, 0);
            // A missing, empty or whitespace-only parameter falls back to ";" as the separator, so
            // a space can never be used as the separator.
            if (string.IsNullOrWhiteSpace(parameter as string)) parameter = ";";

            // For example ["a","b"] with the default gives "a;b"; an empty list gives an empty
            // string.
            return string.Join(parameter as string, s);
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
            if (string.IsNullOrWhiteSpace(parameter as string)) parameter = ";";
            List<string> an = new List<string>();
            // A null value makes the Split below throw.
            string a = (string)value;

            // Each character of the separator is treated as its own split character, so "; "
            // splits on ';' and on ' ' separately. A multi-character separator therefore does not
            // round-trip with Convert, and empty entries are kept: "a;;b" gives ["a","","b"].
            an.AddRange(a.Split(((string)parameter).ToArray()));
            return an;
        }

    }

}

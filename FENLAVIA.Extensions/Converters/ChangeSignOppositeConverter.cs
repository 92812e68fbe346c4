using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace FENLAVIA.Extensions.Converters
{
    /// <summary>
    /// Конвертер, меняющий знак на противоположный.
    /// </summary>
    public class ChangeSignOppositeConverter : IValueConverter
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
            // Multiplying by -1 through dynamic keeps the operand's numeric type, so an int stays
            // an int and a decimal stays a decimal; for example 5 becomes -5. For int.MinValue the
            // result is int.MinValue again, since it has no positive counterpart.
            return (dynamic)value * -1;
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
            // The same negation undoes Convert, so a two-way binding keeps the sign-flipped view
            // consistent: -5 shown becomes 5 stored.
            return (dynamic)value * -1;
        }

    }

}

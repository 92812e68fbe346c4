using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FENLAVIA.Extensions.System.Settings
{
    /// <summary>
    /// Хранимое значение настройки с именем его типа, чтобы JSON вернул значение того же типа.
    /// </summary>
    public class PropertiesValue
    {
        public string Type { get; set; }
        public object Value { get; set; }
    }

    public class SettingChangingEventArgs : CancelEventArgs
    {
        public SettingChangingEventArgs(string settingName, object newValue)
        {
            SettingName = settingName;
            NewValue = newValue;
        }

        public string SettingName { get; }
        public object NewValue { get; }
    }

    public class GettingValueEventArgs : EventArgs
    {
        public GettingValueEventArgs(string settingName)
        {
            SettingName = settingName;
        }

        public string SettingName { get; }
    }

    public class DefaultValuesEventArgs : EventArgs
    {
        public DefaultValuesEventArgs(Dictionary<string, object> defaultValues)
        {
            DefaultValues = defaultValues;
        }

        /// <summary>
        /// Значения по умолчанию по именам настроек; обработчик заполняет словарь.
        /// </summary>
        public Dictionary<string, object> DefaultValues { get; }
    }
}

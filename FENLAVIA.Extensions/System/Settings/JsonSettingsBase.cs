/*
 * Keeps named setting values in a dictionary and writes it to one JSON file, with defaults
 * supplied through an event. OpenJsonSettings builds the instance, gathers defaults, loads the
 * file if it exists and gives each value back its stored runtime type, then hooks PropertyChanged
 * to Save. From then on, each indexer write or Update call rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FENLAVIA.Extensions.System.Settings
{
    public class JsonSettingsBase : global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One serializer is shared by every instance, for both reading and writing.
        /// </summary>
        public static JsonSerializer js = new JsonSerializer();
        private bool isUpdate;

        #region Properties

        public string StorageFolder { get; set; }
        public string SettingName { get; set; }

        /// <summary>
        /// For folder "cfg" and name "app" this gives "cfg//app.json".
        /// </summary>
        public string Name => $"{StorageFolder}//{SettingName}.json";

        /// <summary>
        /// Values are only written here and read through Get. A handler that sets Cancel drops the
        /// write, so no change event is raised and nothing is saved.
        /// </summary>
        public object this[string name]
        {
            set
            {
                var args = new SettingChangingEventArgs(name, value);
                SettingChanging?.Invoke(this, args);

                if (!args.Cancel)
                {
                    if (!Properties.ContainsKey(name))
                    {
                        Properties[name] = new PropertiesValue();
                        Properties[name].Type = PropertiesDefault[name].GetType().AssemblyQualifiedName;
                        Properties[name].Value = PropertiesDefault[name];
                    }

                    Properties[name].Value = value;
                    // The stored type name follows the latest value, not the default; null has none.
                    Properties[name].Type = value?.GetType().AssemblyQualifiedName;
                    // Once the instance comes from OpenJsonSettings, this event also saves the
                    // file.
                    PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// Entries are keyed by setting name and hold the value with its assembly-qualified type
        /// name; only this dictionary is saved.
        /// </summary>
        private Dictionary<string, PropertiesValue> Properties { get; set; } = new Dictionary<string, PropertiesValue>();
        /// <summary>
        /// SettingsGetDefaultValues handlers fill this dictionary, and it is never written to disk.
        /// </summary>
        private Dictionary<string, object> PropertiesDefault { get; set; } = new Dictionary<string, object>();

        #endregion

        #region Events

        public event EventHandler<SettingChangingEventArgs> SettingChanging;

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public event SettingsSavingEventHandler SettingsSaving;

        public event EventHandler<EventArgs> SettingsLoaded;

        public event EventHandler<GettingValueEventArgs> GettingValue;

        public event EventHandler<DefaultValuesEventArgs> SettingsGetDefaultValues;

        #endregion

        #region Functions

        /// <summary>
        /// Создает настройки T из файла folder//name.json; без файла действуют значения по умолчанию.
        /// </summary>
        public static T OpenJsonSettings<T>(string folder, string name) where T : JsonSettingsBase, new()
        {
            T settings = new T { StorageFolder = folder, SettingName = name };
            // Defaults are gathered before loading. A handler only runs here if it was attached in
            // T's constructor.
            settings.SettingsGetDefaultValues?.Invoke(settings, new DefaultValuesEventArgs(settings.PropertiesDefault));

            Directory.CreateDirectory(folder);
            if (File.Exists(settings.Name))
            {
                using (JsonTextReader reader = new JsonTextReader(new StreamReader(settings.Name)))
                {
                    // An empty file deserializes to null, so an empty dictionary is used instead.
                    settings.Properties = js.Deserialize<Dictionary<string, PropertiesValue>>(reader) ?? new Dictionary<string, PropertiesValue>();
                }
                // Сохраненное имя типа возвращает значению его собственный тип.
                foreach (var item in settings.Properties.Values)
                {
                    // Json.NET reads a stored 5 back as a long; converting through the stored type
                    // name turns it back into an Int32, so casts in Get succeed.
                    if (item.Value != null) item.Value = JToken.FromObject(item.Value).ToObject(Type.GetType(item.Type));
                }
            }
            settings.SettingsLoaded?.Invoke(settings, EventArgs.Empty);

            // This handler is attached last, so loading and the SettingsLoaded handlers never
            // trigger a save.
            settings.PropertyChanged += settings.JsonSettingsBase_PropertyChanged;
            return settings;
        }

        /// <summary>
        /// Сохраненное значение, иначе копия значения по умолчанию, которая с этого момента хранится,
        /// чтобы изменения внутри возвращенной коллекции записал Save.
        /// </summary>
        public T Get<T>(string name)
        {
            GettingValue?.Invoke(this, new GettingValueEventArgs(name));

            if (!Properties.ContainsKey(name))
            {
                // This throws KeyNotFoundException when the name has neither a stored value nor a
                // default.
                object value = PropertiesDefault[name];
                Properties[name] = new PropertiesValue
                {
                    Type = value.GetType().AssemblyQualifiedName,
                    Value = JToken.FromObject(value).ToObject(value.GetType())
                };
            }
            return (T)Properties[name].Value;
        }

        public void Reset()
        {
            // After clearing, Get serves defaults again. Update then saves once per default name
            // if the save handler is attached, and the last Save writes the empty dictionary.
            Properties.Clear();
            Update();
            Save();
        }

        public void Update()
        {
            foreach (var item in PropertiesDefault)
            {
                PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(item.Key));
            }
        }

        private void JsonSettingsBase_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            Save();
        }

        public void Save()
        {
            SettingsSaving?.Invoke(this, new global::System.ComponentModel.CancelEventArgs());
            // FileMode.Create truncates any existing file, so the file holds only the current
            // dictionary.
            using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(new FileStream(Name, FileMode.Create))))
            {
                js.Serialize(writer, Properties);
            }
        }

        #endregion
    }
}

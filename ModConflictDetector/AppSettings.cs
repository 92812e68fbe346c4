/*
 * Program settings kept as named values in a JsonSettingsBase: each typed property reads through
 * Get<T> and writes through the indexer, keyed by its own name via nameof. One shared instance is
 * opened the first time the type is used, from the application data folder under the name
 * Settings. Every instance built with the constructor has the defaults handler attached, and that
 * handler fills a default for every key the properties read.
 */
using FENLAVIA.Extensions.System.Settings;
using System;
using System.Collections.Generic;

namespace ModConflictDetector
{
    /// <summary>
    /// Настройки программы; хранятся в JSON в папке данных программы.
    /// </summary>
    public class AppSettings : JsonSettingsBase
    {
        /// <summary>
        /// Every caller shares this instance, so a change made through Default, such as a test
        /// swapping ServerAddress, is seen program-wide until it is set back.
        /// </summary>
        private static AppSettings defaultInstance = OpenJsonSettings<AppSettings>(SystemPaths.ApplicationDataApp, "Settings");
        public static AppSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public AppSettings()
        {
            this.SettingsGetDefaultValues += AppSettings_SettingsGetDefaultValues;
        }

        /// <summary>
        /// Значения, с которыми программа запускается на новой машине. Папки модов и игры пусты, пока
        /// их не выберут.
        /// </summary>
        private void AppSettings_SettingsGetDefaultValues(object sender, DefaultValuesEventArgs e)
        {
            // Each key here must be spelled exactly like its property, because the properties look
            // values up by nameof; a key with no entry here gets no default from this handler.
            e.DefaultValues["HomeDir"] = string.Empty;
            e.DefaultValues["GameDir"] = string.Empty;
            e.DefaultValues["GameMask"] = "*.package";
            // A new list is built each time the handler runs, so instances do not share one
            // default list object.
            e.DefaultValues["SearchMask"] = new List<string> { "*.package", "*.ts4script", "*.zip", "*.rar", "*.cfg", "*.disabled" };
            e.DefaultValues["IsGameLoad"] = true;
            e.DefaultValues["UseToolTip"] = true;
            e.DefaultValues["OneProcess"] = true;
            e.DefaultValues["StatisticsAndErrorReporting"] = true;
            e.DefaultValues["Language"] = "en-US";
            e.DefaultValues["FixDisabledFilesFirstVersion"] = false;
            e.DefaultValues["InstallationСompleted"] = false;
            e.DefaultValues["BuiltInBrowser"] = false;
            e.DefaultValues["PanelViewer"] = true;
            e.DefaultValues["OpenBuiltCFGEditor"] = true;
            // LastScan starts at DateTime.MinValue, which is earlier than any real scan time.
            e.DefaultValues["LastScan"] = DateTime.MinValue;
            e.DefaultValues["IsReset"] = false;
            e.DefaultValues["UpgradeRequired"] = false;
            // This is the default statistics server address, which NetworkTests replaces through
            // the ServerAddress setter.
            e.DefaultValues["ServerAddress"] = "http://stats.example/ModConflictDetector/MCD2/input.php";
        }

        /// <summary>
        /// Renaming a property renames its stored key too, so the matching default key above must
        /// change with it, and values saved under the old key are no longer read.
        /// </summary>
        public string HomeDir { get { return Get<string>(nameof(HomeDir)); } set { this[nameof(HomeDir)] = value; } }
        public string GameDir { get { return Get<string>(nameof(GameDir)); } set { this[nameof(GameDir)] = value; } }
        public string GameMask { get { return Get<string>(nameof(GameMask)); } set { this[nameof(GameMask)] = value; } }
        public List<string> SearchMask { get { return Get<List<string>>(nameof(SearchMask)); } set { this[nameof(SearchMask)] = value; } }
        public bool IsGameLoad { get { return Get<bool>(nameof(IsGameLoad)); } set { this[nameof(IsGameLoad)] = value; } }
        public bool UseToolTip { get { return Get<bool>(nameof(UseToolTip)); } set { this[nameof(UseToolTip)] = value; } }
        public bool OneProcess { get { return Get<bool>(nameof(OneProcess)); } set { this[nameof(OneProcess)] = value; } }
        public bool StatisticsAndErrorReporting { get { return Get<bool>(nameof(StatisticsAndErrorReporting)); } set { this[nameof(StatisticsAndErrorReporting)] = value; } }
        public string Language { get { return Get<string>(nameof(Language)); } set { this[nameof(Language)] = value; } }
        public bool FixDisabledFilesFirstVersion { get { return Get<bool>(nameof(FixDisabledFilesFirstVersion)); } set { this[nameof(FixDisabledFilesFirstVersion)] = value; } }
        public bool InstallationСompleted { get { return Get<bool>(nameof(InstallationСompleted)); } set { this[nameof(InstallationСompleted)] = value; } }
        public bool BuiltInBrowser { get { return Get<bool>(nameof(BuiltInBrowser)); } set { this[nameof(BuiltInBrowser)] = value; } }
        public bool PanelViewer { get { return Get<bool>(nameof(PanelViewer)); } set { this[nameof(PanelViewer)] = value; } }
        public bool OpenBuiltCFGEditor { get { return Get<bool>(nameof(OpenBuiltCFGEditor)); } set { this[nameof(OpenBuiltCFGEditor)] = value; } }
        public DateTime LastScan { get { return Get<DateTime>(nameof(LastScan)); } set { this[nameof(LastScan)] = value; } }
        public bool IsReset { get { return Get<bool>(nameof(IsReset)); } set { this[nameof(IsReset)] = value; } }
        public bool UpgradeRequired { get { return Get<bool>(nameof(UpgradeRequired)); } set { this[nameof(UpgradeRequired)] = value; } }
        /// <summary>
        /// Адрес сервера статистики: вход, проверка обновлений и отчеты об ошибках.
        /// </summary>
        public string ServerAddress { get { return Get<string>(nameof(ServerAddress)); } set { this[nameof(ServerAddress)] = value; } }
    }
}

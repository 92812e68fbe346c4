/*
 * Persistent JSON store of per-file metadata, kept in one list and three dictionaries keyed by
 * string. The base class reads and writes each collection by name through Get and the indexer. A
 * shared instance is opened from the virtual storage path under the name "Data", and missing
 * entries start as empty collections supplied by the default-values handler.
 */
using FENLAVIA.Extensions.System.Settings;
using System;
using System.Collections.Generic;

namespace ModConflictDetector.Model
{
    public class VirtualStorageData : JsonSettingsBase
    {
        /// <summary>
        /// This is a static initializer, so the store is opened once, when the class is first used,
        /// and every access to Default returns that same object.
        /// </summary>
        private static VirtualStorageData defaultInstance = OpenJsonSettings<VirtualStorageData>(SystemPaths.VirtualStoragePath, "Data");
        public static VirtualStorageData Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public VirtualStorageData()
        {
            // Wiring the handler in the constructor lets the base class request the initial
            // collections through SettingsGetDefaultValues.
            this.SettingsGetDefaultValues += VirtualStorageData_SettingsGetDefaultValues;
        }

        private void VirtualStorageData_SettingsGetDefaultValues(object sender, DefaultValuesEventArgs e)
        {
            // These keys must match the nameof property names below, or the getters would not find
            // the defaults.
            e.DefaultValues["NameFilesInformation"] = new Dictionary<string, string>();
            e.DefaultValues["MoveDateFilesInformation"] = new Dictionary<string, DateTime>();
            e.DefaultValues["IconFilesInformation"] = new Dictionary<string, string>();
            e.DefaultValues["FilesInformation"] = new List<string>();
        }

        /// <summary>
        /// Each setter replaces the whole collection under its name, and each getter returns
        /// whatever Get finds under that name.
        /// </summary>
        public Dictionary<string, string> IconFilesInformation { get { return Get<Dictionary<string, string>>(nameof(IconFilesInformation)); } set { this[nameof(IconFilesInformation)] = value; } }
        public List<string> FilesInformation { get { return Get<List<string>>(nameof(FilesInformation)); } set { this[nameof(FilesInformation)] = value; } }
        public Dictionary<string, DateTime> MoveDateFilesInformation { get { return Get<Dictionary<string, DateTime>>(nameof(MoveDateFilesInformation)); } set { this[nameof(MoveDateFilesInformation)] = value; } }
        public Dictionary<string, string> NameFilesInformation { get { return Get<Dictionary<string, string>>(nameof(NameFilesInformation)); } set { this[nameof(NameFilesInformation)] = value; } }
    }
}

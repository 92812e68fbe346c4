using FENLAVIA.Extensions.System;
using FENLAVIA.Extensions.System.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ModConflictDetector.Tests
{
    /// <summary>
    /// Built the way VirtualStorageData is: defaults from SettingsGetDefaultValues, Get and the indexer.
    /// </summary>
    public class StoreSettings : JsonSettingsBase
    {
        public StoreSettings()
        {
            SettingsGetDefaultValues += (s, e) =>
            {
                e.DefaultValues["Dates"] = new Dictionary<string, DateTime>();
                e.DefaultValues["Names"] = new List<string>();
                e.DefaultValues["Count"] = 5;
            };
        }

        public Dictionary<string, DateTime> Dates { get { return Get<Dictionary<string, DateTime>>(nameof(Dates)); } set { this[nameof(Dates)] = value; } }
        public List<string> Names { get { return Get<List<string>>(nameof(Names)); } set { this[nameof(Names)] = value; } }
        public int Count { get { return Get<int>(nameof(Count)); } set { this[nameof(Count)] = value; } }
    }

    public class ExtensionsTests
    {
        [Fact]
        public void SettingsStoreKeepsValuesWithTheirTypes()
        {
            using (var dir = new TempFolder())
            {
                var settings = JsonSettingsBase.OpenJsonSettings<StoreSettings>(dir.Path, "Data");
                Assert.Equal(5, settings.Count);
                Assert.Empty(settings.Names);

                settings.Count = 7;
                Assert.True(File.Exists(settings.Name));
                var when = new DateTime(2020, 5, 6, 7, 8, 9);
                settings.Dates["a"] = when;
                settings.Names.Add("first");
                settings.Save();

                var again = JsonSettingsBase.OpenJsonSettings<StoreSettings>(dir.Path, "Data");
                Assert.Equal(7, again.Count);
                Assert.Equal(when, again.Dates["a"]);
                Assert.Equal(new[] { "first" }, again.Names);

                again.SettingChanging += (s, e) => e.Cancel = e.SettingName == "Count";
                again.Count = 9;
                Assert.Equal(7, again.Count);

                again.Reset();
                Assert.Equal(5, again.Count);
                Assert.Empty(again.Names);
                var reset = JsonSettingsBase.OpenJsonSettings<StoreSettings>(dir.Path, "Data");
                Assert.Equal(5, reset.Count);
                Assert.Empty(reset.Dates);
            }
        }

        [Fact]
        public void MultiPredicateConjunctionNeedsEveryPredicate()
        {
            var empty = new MultiPredicate<object>();
            Assert.True(((Predicate<object>)empty)(3));

            var filter = new MultiPredicate<object>(TypeСomparison.Сonjunction);
            filter.Add(x => (int)x > 2);
            var other = new MultiPredicate<object>();
            other.Add(x => (int)x % 2 == 0);
            filter.AddRange(other);
            var predicate = (Predicate<object>)filter;
            Assert.True(predicate(4));
            Assert.False(predicate(3));
            Assert.False(predicate(2));
        }
    }
}

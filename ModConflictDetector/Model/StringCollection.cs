/*
 * Observable list of key/value string pairs, so any bound view is notified when items are added or
 * removed.
 */
using System.Collections.ObjectModel;

namespace ModConflictDetector.Model
{
    public class StringCollection : ObservableCollection<StringItem>
    {
    }

    public class StringItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

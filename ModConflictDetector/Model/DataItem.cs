/*
 * Holds a single title string that is set once in the constructor and is read-only from outside.
 */
using GalaSoft.MvvmLight;

namespace ModConflictDetector.Model
{
    public class DataItem
    {
        public string Title { get; private set; }

        public DataItem(string title)
        {
            Title = title;
        }
    }
}

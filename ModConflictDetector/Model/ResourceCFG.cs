/*
 * Holds one bindable set of resource settings: file type, file name, base directory, nesting depth
 * and priority.
 */
using System.ComponentModel;
using ModConflictDetector.ViewModel;
using System.Windows;

namespace ModConflictDetector.Model
{
    public class ResourceCFG:INotifyPropertyChanged
    {
        #region Virtual Extension
        private int _Priority;
        private string _FileType;
        private string _FileName;
        private string _BaseDirectory;
        /// <summary>
        /// Any int is accepted here and for Priority; no range is checked.
        /// </summary>
        private int _DepthNesting;
        public string FileType
        {
            get { return _FileType; }
            set
            {
                // Each setter notifies on every assignment, even when the value is unchanged, so
                // bound views always refresh.
                _FileType = value;
                OnPropertyChanged(nameof(FileType));
            }
        }

        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }
        public string BaseDirectory
        {
            get { return _BaseDirectory; }
            set
            {
                _BaseDirectory = value;
                OnPropertyChanged(nameof(BaseDirectory));
            }
        }
        public int DepthNesting
        {
            get { return _DepthNesting; }
            set
            {
                _DepthNesting = value;
                OnPropertyChanged(nameof(DepthNesting));
            }
        }
        public int Priority
        {
            get { return _Priority; }
            set
            {
                _Priority = value;
                OnPropertyChanged(nameof(Priority));
            }
        }
        //NotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public so other code can raise a change for any name; with no subscriber, the
        /// null-conditional call does nothing.
        /// </summary>
        public void OnPropertyChanged(string nameProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameProperty));
        }
        #endregion
    }
}

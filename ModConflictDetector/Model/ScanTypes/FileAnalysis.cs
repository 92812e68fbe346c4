/*
 * Describes a scan of one file, optionally together with the matching files of a folder, for the
 * scanning code through IScanTypes. The scan options are flags, and turning some of them on sends
 * a help hint. GetFiles builds the list of paths to scan from the folder options and File. Before
 * it accepts that IsScanGame is on, LoadIsScanGame may ask for the game data through the
 * messenger.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.ViewModel;

namespace ModConflictDetector.Model.ScanTypes
{
    public class FileAnalysis : IScanTypes, INotifyPropertyChanged
    {
        public void OnPropertyChanged(string PropertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        #region Properties
        /// <summary>
        /// Read once at construction, so it is on only if game data is already loaded.
        /// </summary>
        private bool _IsScanGame = App.GameFile != null;
        /// <summary>
        /// Each call to LoadIsScanGame raises this number; a call whose number is no longer the
        /// latest drops its result.
        /// </summary>
        private int _IsScanGameRequest;
        public bool IsScanGame
        {
            get { return _IsScanGame; }
            set
            {
                LoadIsScanGame(value);
            }
        }

        /// <summary>
        /// Because this is async void, the setter returns before the value changes, and the result
        /// arrives later through PropertyChanged. Example: setting true starts request 1 while the
        /// data loads. Setting false then makes request 2, which finishes first with false. Request
        /// 1 later stops at the number check because 1 is not 2.
        /// </summary>
        public async void LoadIsScanGame(bool value)
        {
            // A newer choice made while the game data loads wins over this one.
            var request = ++_IsScanGameRequest;
            if (value && App.GameFile is null && AppSettings.Default.IsGameLoad)
            {
                // Messenger.Send runs its handlers before it returns, so the check below sees
                // whether they loaded the game data. Task.Run keeps that work off the calling
                // thread.
                value = await Task.Run(() =>
                {
                    Messenger.Default.Send<GalaSoft.MvvmLight.Messaging.NotificationMessage>(
                        new GalaSoft.MvvmLight.Messaging.NotificationMessage("LoadGameFile"));
                    return App.GameFile != null && AppSettings.Default.IsGameLoad;
                });

            }
            if (request != _IsScanGameRequest) return;
            // Turning the setting off forces false, even when game data is present.
            value &= AppSettings.Default.IsGameLoad;
            if (value) HelpManager.SendHelp(HelpManager.FlagKeys.HelpScanGameS);
            _IsScanGame = value;
            OnPropertyChanged(nameof(IsScanGame));
        }

        private bool _IsScanFolder = false;
        public bool IsScanFolder
        {
            get { return _IsScanFolder; }
            set
            {
                _IsScanFolder = value;
                OnPropertyChanged(nameof(IsScanFolder));
            }
        }
        public bool RecursiveSearch { get; set; } = true;
        private string _File = String.Empty;
        public string File
        {
            get { return _File; }
            set
            {
                _File = value;
                OnPropertyChanged(nameof(File));
            }
        }
        private string _ScanFolder = AppSettings.Default.HomeDir;
        public string ScanFolder
        {
            get { return _ScanFolder; }
            set
            {
                _ScanFolder = value;
                OnPropertyChanged(nameof(ScanFolder));
            }
        }
        public string SearchMask { get; set; } = "*";
        public bool IsSupportsTree { get { return true; } }
        #endregion
        #region constructor
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Shallow copy: the clone also keeps the PropertyChanged subscribers of this instance.
        /// </summary>
        public IScanTypes Copy()
        {
            return (IScanTypes)this.MemberwiseClone();
        }

        private bool _Delay;

        public bool Delay
        {
            get { return _Delay; }
            set
            {
                if (value) HelpManager.SendHelp(HelpManager.FlagKeys.HelpDelayS);
                _Delay = value;
            }
        }

        private bool _FindDuplicates;

        public bool FindDuplicates
        {
            get { return _FindDuplicates; }
            set
            {
                if (value) HelpManager.SendHelp(HelpManager.FlagKeys.HelpFindDuplicatesS);
                _FindDuplicates = value;
            }
        }


        /// <summary>
        /// Returns the folder matches with File as the last entry, unless the folder already holds
        /// it. When no folder is scanned, the result is just File. Example: three matches give four
        /// entries.
        /// </summary>
        public string[] GetFiles()
        {
            string[] result = new string[1];
            if (IsScanFolder)
            {
                // Throws if ScanFolder does not exist or cannot be read.
                result = System.IO.Directory.GetFiles(ScanFolder, SearchMask,
                    RecursiveSearch ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly);
                // Both sides are compared as full paths, without regard to case, so a relative
                // File can still match a file that was found.
                if (Array.Exists(result, x => string.Equals(System.IO.Path.GetFullPath(x), System.IO.Path.GetFullPath(File), StringComparison.OrdinalIgnoreCase))) return result;
                Array.Resize(ref result, result.Length + 1);
            }
            // Without a folder, this fills the single slot made at the start; otherwise it fills
            // the slot added by the resize.
            result[result.Length - 1] = File;
            return result;
        }

        public FolderTreeFilter GetTree()
        {
           // The mask is fixed here; ScanFolder and SearchMask do not affect the tree.
           return FolderTreeFilter.GetVirtual("*");
        }
    }
}

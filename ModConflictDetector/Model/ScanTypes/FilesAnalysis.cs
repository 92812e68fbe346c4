/*
 * Describes a scan over a list of mod files built by hand, for the scanning code through
 * IScanTypes. Add and Remove edit an observable list of ModInfo, and GetFiles turns that list into
 * full paths. The game, delay and duplicate options work as in the single-file scan, including the
 * request counter that lets only the latest IsScanGame choice apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.ViewModel;


namespace ModConflictDetector.Model.ScanTypes
{
    public class FilesAnalysis : IScanTypes,INotifyPropertyChanged
    {
        public void OnPropertyChanged(string PropertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        #region Property
        /// <summary>
        /// On only if game data was loaded when this object was created.
        /// </summary>
        private bool _IsScanGame = App.GameFile != null;
        private int _IsScanGameRequest;
        public bool IsScanGame
        {
            get { return _IsScanGame; }
            set
            {
                LoadIsScanGame(value);
            }
        }

        public async void LoadIsScanGame(bool value)
        {
            // A newer choice made while the game data loads wins over this one.
            var request = ++_IsScanGameRequest;
            if (value && App.GameFile is null && AppSettings.Default.IsGameLoad)
            {
                value = await Task.Run(() =>
                {
                    Messenger.Default.Send<GalaSoft.MvvmLight.Messaging.NotificationMessage>(
                        new GalaSoft.MvvmLight.Messaging.NotificationMessage("LoadGameFile"));
                    return App.GameFile != null && AppSettings.Default.IsGameLoad;
                });

            }
            if (request != _IsScanGameRequest) return;
            value &= AppSettings.Default.IsGameLoad;
            if (value) HelpManager.SendHelp(HelpManager.FlagKeys.HelpScanGameS);
            _IsScanGame = value;
            OnPropertyChanged(nameof(IsScanGame));
        }
        public bool IsSupportsTree { get { return false; } }
        /// <summary>
        /// Observable so bound lists update on Add and Remove; the setter is private, so the list
        /// instance stays the same.
        /// </summary>
        public ObservableCollection<ModInfo> FileList { get; private set; } = new ObservableCollection<ModInfo>();


        #endregion
        #region constructor
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public IScanTypes Copy()
        {
            // Shallow copy: the clone shares this FileList, so adding or removing through either
            // one shows in both.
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

        public string[] GetFiles()
        {

            // ToList takes a snapshot; paths come in list order, and a mod added twice gives its
            // path twice.
            return FileList.ToList().ConvertAll(x => x.SimsMod.AboutFile.FullName).ToArray();
        }

        public void Add(ModInfo md)
        {
            FileList.Add(md);
        }

        public void Remove(ModInfo md)
        {
            // ModInfo does not override Equals, so this removes the first entry that is the same
            // object; a mod that is not in the list leaves it unchanged.
            FileList.Remove(md);
        }

        public FolderTreeFilter GetTree()
        {
            // Fixed mask; IsSupportsTree is false for this scan.
            return FolderTreeFilter.GetVirtual("*");
        }
    }


}

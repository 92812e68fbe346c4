/*
 * Drives a scan-result page. When an IScanTypes message arrives, it builds a FilesList of mod
 * files and a folder tree, then runs duplicate and conflict analysis on a worker thread. The
 * folder tree's selected node decides FilterManager. Handlers attached recursively to every node
 * and child collection rebuild that predicate list whenever any node's IsSelected changes.
 * Commands act on the ModInfo items the view passes in, and the disable, activate and delete
 * commands need a Ready analysis status. SelectedFile and SelectedSecondFile together choose the
 * conflicting resources shown for a pair of files.
 */
using AsyncMvvmMessenger;
using PribeTo.SimsMods;
using PribeTo.SimsMods.Enums;
using FENLAVIA.Extensions;
using FENLAVIA.Extensions.System;
using FENLAVIA.SimsMods.PackedFile.Enums;
using FENLAVIA.SimsMods.PackedFile.Types;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ModConflictDetector.Model;
using ModConflictDetector.Model.Analyzer;
using ModConflictDetector.Model.Navigator;
using ModConflictDetector.Model.ResoursePackage;
using ModConflictDetector.Model.ScanTypes;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Win32.Instruments;

namespace ModConflictDetector.ViewModel
{
    public class ScanResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved from the SimpleIoc container on every access; no field keeps the instance.
        /// </summary>
        private MCDNavigationService Nav => SimpleIoc.Default.GetInstance<MCDNavigationService>();

        #region ICommand Virtual Storage

        /// <summary>
        /// Each read of the property builds a new RelayCommand. The parameter is the view's
        /// selection as an untyped IEnumerable, and Cast&lt;ModInfo&gt; throws InvalidCastException
        /// on any other element type.
        /// </summary>
        public ICommand ToVirtualStorageCommand => new RelayCommand<IEnumerable>(ToVirtualStorageAction, ToVirtualStorageExecude);

        private bool ToVirtualStorageExecude(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            // Enabled for Ready or RequiresFileAnalysis. When Files is null both comparisons are
            // true (null differs from each enum value), so the result is false.
            return Files?.StatusAnalysis != ModConflictDetector.Model.Analyzer.StatusAnalysis.Ready && Files?.StatusAnalysis != ModConflictDetector.Model.Analyzer.StatusAnalysis.RequiresFileAnalysis ? false : true;
        }

        private void ToVirtualStorageAction(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            // Each file gets a fresh GUID, which keys all the VirtualStorageData dictionaries and
            // also names the hard link under VirtualStoragePath.
            FilesList.For(item =>
            {
                var GUID = Guid.NewGuid().ToString();
                System.Drawing.Bitmap ico;
                // The icon is read from the file while it is still at its original path. It is
                // kept as a Bitmap, serialized with ToStringArray, and only then disposed.
                using (var icon = FileSystem.GetIconFromFile(item.SimsMod.AboutFile.FullName, IconSize.Large)) ico = icon.ToBitmap();

                VirtualStorageData.Default.MoveDateFilesInformation[GUID] = DateTime.Now;
                VirtualStorageData.Default.NameFilesInformation[GUID] = item.SimsMod.AboutFile.FullName;
                VirtualStorageData.Default.IconFilesInformation[GUID] = ico.ToStringArray();
                ico.Dispose();
                VirtualStorageData.Default.FilesInformation.Add(GUID);
                // The record is saved before the file leaves its folder. Once the original path is
                // deleted, the hard link named by the GUID is the remaining name for the file's
                // content.
                VirtualStorageData.Default.Save();
                FileSystem.CreateHardLinkFile(item.SimsMod.AboutFile.FullName, SystemPaths.VirtualStoragePath + "\\" + GUID);
                System.IO.File.Delete(item.SimsMod.AboutFile.FullName);
            });
        }

        #endregion ICommand Virtual Storage

        #region ICommand Disabled-Activation

        public ICommand ActivationFileCommand => new RelayCommand<IEnumerable>(ActivationFileCommandAction, ActivationFileCommandExecude);

        public ICommand DisabledFileCommand => new RelayCommand<IEnumerable>(DisabledFileCommandAction, DisabledFileCommandExecude);

        private bool DisabledFileCommandExecude(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            if (Files?.StatusAnalysis != ModConflictDetector.Model.Analyzer.StatusAnalysis.Ready) return false;
            // At least one selected file must be neither disabled nor a game file. Example: two
            // game files plus one already disabled mod leave zero candidates, so the command is
            // disabled.
            if (FilesList.Where(x => x.SimsMod.TypeISimsMod != TypeISimsModEnum.Disabled && !x.IsGameFile).Count() == 0) return false;
            return true;
        }

        private void DisabledFileCommandAction(IEnumerable SelectedFiles)
        {
            // The same filter is applied again, so in a mixed selection only the eligible files
            // are changed.
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList().Where(x => x.SimsMod.TypeISimsMod != TypeISimsModEnum.Disabled && !x.IsGameFile).ToList();
            FilesList.ForEach(x =>
            {
                // State change, then ToIndefined, then SimsModUpdate: this sequence repeats in
                // activation and deletion, so each ModInfo is refreshed after its file changes.
                x.SimsMod.Disabling();
                x.SimsMod.ToIndefined();
                x.SimsModUpdate();
            });
            HelpManager.SendHelp(HelpManager.FlagKeys.FirstPageSearchResult);
        }

        private bool ActivationFileCommandExecude(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            if (Files?.StatusAnalysis != ModConflictDetector.Model.Analyzer.StatusAnalysis.Ready) return false;
            // Unlike disabling, game files are not excluded here; only the disabled state counts.
            if (FilesList.Where(x => x.SimsMod.TypeISimsMod == TypeISimsModEnum.Disabled).Count() == 0) return false;
            return true;
        }

        private void ActivationFileCommandAction(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList().Where(x => x.SimsMod.TypeISimsMod == TypeISimsModEnum.Disabled).ToList();
            FilesList.ForEach(x =>
            {
                // The conversion is valid because the filter above lets only Disabled items
                // through.
                x.SimsMod.ToSimsModDisabled().UnDisabling();
                x.SimsMod.ToIndefined();
                x.SimsModUpdate();
            });
            HelpManager.SendHelp(HelpManager.FlagKeys.FirstPageSearchResult);
        }

        #endregion ICommand Disabled-Activation

        #region ICommand OpenFileCommand

        public ICommand OpenFileCommand => new RelayCommand<IEnumerable>(OpenFileCommandAction, OpenFileCommandExecude);

        private bool OpenFileCommandExecude(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            // Exactly one file must be selected. Resource.cfg files are allowed even when read-only,
            // and all other files must be writable.
            return FilesList.Count == 1 && (FilesList[0].SimsMod.Categories == (int)OtherCategoriesEnum.Cfg || !FilesList[0].IsReadOnly);
        }

        private async void OpenFileCommandAction(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            // Indexing [0] relies on the can-execute check, which allows exactly one selected
            // file.
            var Item = FilesList[0];
            var Category = Item.SimsMod.Categories;
            if (Category == (int)OtherCategoriesEnum.Cfg)
            {
                if (AppSettings.Default.OpenBuiltCFGEditor)
                {
                    // Navigation is awaited before the path is sent, so the message goes out after
                    // CfgEditorPage has been navigated to. A recipient registered by that page
                    // would otherwise miss it.
                    await Nav.NavigateToAsync("CfgEditorPage");
                    Messenger.Default.Send(Item.SimsMod.AboutFile.FullName);
                }
                else Item.StartFile();
            }
            else if (!FilesList[0].IsReadOnly) Item.StartFile();
        }

        #endregion ICommand OpenFileCommand

        #region ICommand OpenFileInExplorerCommand

        public ICommand OpenFileInExplorerCommand => new RelayCommand<IEnumerable>(OpenFileInExplorerCommandAction, OpenFileInExplorerCommandExecude);

        /// <summary>
        /// Needs exactly one selected file, whatever the analysis status.
        /// </summary>
        private bool OpenFileInExplorerCommandExecude(IEnumerable SelectedFiles) => SelectedFiles.Cast<ModInfo>().ToList().Count == 1;

        /// <summary>
        /// The list holds a single item here, so Explorer is started once.
        /// </summary>
        private void OpenFileInExplorerCommandAction(IEnumerable SelectedFiles) => SelectedFiles.Cast<ModInfo>().ToList().For(x => x.StartFileInExplorer());

        #endregion ICommand OpenFileInExplorerCommand

        #region ICommand DeleteFileCommand

        public ICommand DeleteFileCommand => new RelayCommand<IEnumerable>(DeleteFileCommandAction, DeleteFileCommandExecude);

        private bool DeleteFileCommandExecude(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            if (Files?.StatusAnalysis != ModConflictDetector.Model.Analyzer.StatusAnalysis.Ready) return false;
            // Enabled only when at least one selected file is not a game file. An empty selection
            // gives 0 == 0 and is also disabled.
            if (FilesList.Where(x => x.IsGameFile).Count() == FilesList.Count) return false;
            return true;
        }

        private async void DeleteFileCommandAction(IEnumerable SelectedFiles)
        {
            var FilesList = SelectedFiles.Cast<ModInfo>().ToList();
            if (FilesList == null) return;
            // Every exit pairs this with a LoadFalse message: the cancel branch sends one, and the
            // worker sends one after deleting.
            Messenger.Default.Send(new NotificationMessage("LoadTrue"));
            // Game files are dropped here, so they are never deleted even when selected.
            var FilesNotGame = FilesList.Where(x => x.IsGameFile == false).ToList();

            //Диалоговое окно потверждения удаления файлов
            var answer = await Messenger.Default.SendAsync<NotificationMessage<object>, object>(new NotificationMessage<object>(FilesNotGame, "DeleteFile"));

            // A null answer from the confirmation exchange cancels the deletion. Any other answer
            // is cast to FileRemovalMethod.
            if (answer == null)
            {
                Messenger.Default.Send(new NotificationMessage("LoadFalse"));
                return;
            }
            var Method = (FileRemovalMethod)answer;

            // Deletion runs on a thread-pool thread. MoveToTrash passes true to DeleteFiles; every
            // other method passes false.
            await Task.Run(() =>
            {
                var FilesName = FilesNotGame.ConvertAll(x => x.SimsMod.AboutFile.FullName).ToArray();
                if (Method == FileRemovalMethod.MoveToTrash) FileSystem.DeleteFiles(true, FilesName);
                else FileSystem.DeleteFiles(false, FilesName);

                // Sent from the worker thread after deletion and before the ModInfo objects are
                // refreshed.
                Messenger.Default.Send(new NotificationMessage("LoadFalse"));

                HelpManager.SendHelp(HelpManager.FlagKeys.FirstPageSearchResult);

                FilesNotGame.ForEach(x =>
                {
                    x.SimsMod.ToIndefined();
                    x.SimsModUpdate();
                });
            });
        }

        #endregion ICommand DeleteFileCommand

        #region ItemGroup

        /// <summary>
        /// Preview list rebuilt by LoadingResourceInfo. It is null when no file is selected or the
        /// selected file is read-only.
        /// </summary>
        private ObservableCollection<ModConflictDetector.Model.ResoursePackage.InfoResourse> _InfoResourse;

        public ObservableCollection<ModConflictDetector.Model.ResoursePackage.InfoResourse> InfoResourse
        {
            get => _InfoResourse;
            set => Set(ref _InfoResourse, value);
        }

        /// <summary>
        /// FilterUpdate replaces this with a newly built MultiPredicate each time rather than
        /// editing the current one.
        /// </summary>
        private MultiPredicate<object> _FilterManager;

        public MultiPredicate<object> FilterManager
        {
            get => _FilterManager;
            set => Set(ref _FilterManager, value);
        }

        /// <summary>
        /// Replaced for each received IScanTypes message. The commands read its status through ?.
        /// so they stay disabled while it is null.
        /// </summary>
        private ModConflictDetector.Model.Analyzer.FilesList _Files;

        public ModConflictDetector.Model.Analyzer.FilesList Files
        {
            get => _Files;
            set => Set(ref _Files, value);
        }

        private ICollectionView _FilesView;

        public ICollectionView FilesView
        {
            get => _FilesView;
            set => Set(ref _FilesView, value);
        }

        private TypeDisplaySecondFile _TypeDisplaySecondFile;

        public TypeDisplaySecondFile TypeDisplaySecondFile
        {
            get => _TypeDisplaySecondFile;
            set => Set(ref _TypeDisplaySecondFile, value);
        }

        private ModInfo _SelectedFile;

        public ModInfo SelectedFile
        {
            get => _SelectedFile;
            set
            {
                // Set returns true only for a different value, so the second file is cleared only
                // on a real selection change. Previews still reload on every assignment when
                // PanelViewer is on.
                if (Set(ref _SelectedFile, value)) SelectedSecondFile = null;
                if (AppSettings.Default.PanelViewer) LoadingResourceInfo();
            }
        }

        private void LoadingResourceInfo()
        {
            // For a null SelectedFile the comparison yields null, not false, so the else branch
            // clears the previews.
            if (SelectedFile?.IsReadOnly == false)
            {
                var Package = SelectedFile.SimsMod.ToSimsModPackage();
                List<InfoResourse> res = new List<InfoResourse>();
                // Walks every resource entry, but only the two matched types produce an
                // InfoResourse.
                Package.ResourceList.For(item =>
                {
                    if (item.Type == PackageTags.CASP)
                    {
                        var casp = new CASPType(Package.GetStreamResource(item));
                        BitmapImage image = new BitmapImage();
                        // The thumbnail is looked up only when ParameterFlags lacks the Package
                        // flag. Otherwise the entry keeps an empty BitmapImage.
                        if (!casp.ParameterFlags.HasFlag(ParmFlag.Package))
                        {
                            // Find returns the first entry whose type is in the THUM list and
                            // whose Instance equals this resource's Instance.
                            var thumbnail = Package.ResourceList.Find(x => PackageTags.THUM.Contains(x.Type) && x.Instance.Equals(item.Instance));
                            if (thumbnail != null)
                            {
                                try
                                {
                                    image.BeginInit();
                                    image.StreamSource = Package.GetStreamResource(thumbnail);
                                    // OnLoad reads the whole stream during EndInit, and Freeze
                                    // makes the image usable across threads. A decode failure
                                    // replaces the image with null.
                                    image.CacheOption = BitmapCacheOption.OnLoad;
                                    image.EndInit();
                                    image.Freeze();
                                }
                                catch (Exception e) { image = null; }
                            }
                        }
                        // With no thumbnail, Image is a BitmapImage with no source, not null; it
                        // is null only after a failed decode.
                        res.Add(new InfoResourse() { Name = casp.Name, Image = image });
                    }
                    else if (item.Type == PackageTags.CWAL)
                    {
                        var cwal = new CWALType(Package.GetStreamResource(item));
                        BitmapImage image = new BitmapImage();
                        var thumbnail = Package.ResourceList.Find(x => PackageTags.THUM.Contains(x.Type) && x.Instance.Equals(item.Instance));
                        if (thumbnail != null)
                        {
                            try
                            {
                                image.BeginInit();
                                image.StreamSource = Package.GetStreamResource(thumbnail);
                                image.CacheOption = BitmapCacheOption.OnLoad;
                                image.EndInit();
                                image.Freeze();
                            }
                            catch (Exception e) { image = null; }
                        }
                        // The name shown is NameHash converted to a string.
                        res.Add(new InfoResourse() { Name = cwal.NameHash.ToString(), Image = image });
                    }
                });
                InfoResourse = new ObservableCollection<ModConflictDetector.Model.ResoursePackage.InfoResourse>(res);
            }
            else InfoResourse = null;
        }

        private ModInfo _SelectedSecondFile;

        public ModInfo SelectedSecondFile
        {
            get => _SelectedSecondFile;
            set
            {
                Set(ref _SelectedSecondFile, value);
                // Raised even when the value did not change, so the conflict list is re-read on
                // every assignment.
                RaisePropertyChanged(nameof(ConflictsResource));
            }
        }

        #endregion ItemGroup

        #region Scan

        /// <summary>
        /// In effect enabled only while Started, since Started already excludes Pause.
        /// </summary>
        public ICommand PauseScanning => new RelayCommand(PauseScanningAction, () => Files?.Status == ModConflictDetector.Model.Analyzer.Status.Started && Files?.Status != ModConflictDetector.Model.Analyzer.Status.Pause);

        public ICommand StopScanning => new RelayCommand(StopScanningAction, () => Files?.Status == ModConflictDetector.Model.Analyzer.Status.Started || Files?.Status == ModConflictDetector.Model.Analyzer.Status.Pause);

        public ICommand StartScanning => new RelayCommand(StartScanningAction, () => Files?.Status == ModConflictDetector.Model.Analyzer.Status.NotStarted || Files?.Status == ModConflictDetector.Model.Analyzer.Status.Canceled || Files?.Status == ModConflictDetector.Model.Analyzer.Status.Pause);

        private void StartScanningAction()
        {
            // From Pause, Resume continues the running analysis, and no second StartAnalysisAsync
            // is started.
            if (Files.Status == ModConflictDetector.Model.Analyzer.Status.Pause) Files.Resume();
            else
            {
                // After a stop, Resume clears Canceled, so the analysis of the loaded files runs again.
                if (Files.Status == ModConflictDetector.Model.Analyzer.Status.Canceled) Files.Resume();
                StartAnalysisAsync();
            }
        }

        private async void StartAnalysisAsync()
        {
            await Task.Run(() =>
            {
                // The duplicate search runs only when the scan type asks for it. Status is checked
                // again before the conflict search, so a stop during the duplicate search skips
                // the conflict search.
                if (CurrentScanTypes.FindDuplicates == true && Files.Status != ModConflictDetector.Model.Analyzer.Status.Canceled)
                {
                    Files.FindDuplicates();
                }
                if (Files.Status != ModConflictDetector.Model.Analyzer.Status.Canceled)
                {
                    Files.ConflictSearch();
                }
                // LastScan moves forward only when the analysis ends Ready, not after a stop.
                if (Files.StatusAnalysis == ModConflictDetector.Model.Analyzer.StatusAnalysis.Ready) AppSettings.Default.LastScan = DateTime.Now;
            });
        }

        private void StopScanningAction()
        {
            Files.Canceled();
        }

        private void PauseScanningAction()
        {
            Files.Pause();
        }

        /// <summary>
        /// Looks up the conflicting resources between the two selected files in SelectedFile's
        /// dictionary, keyed by the second ModInfo. It returns null without a second file or
        /// without an entry. Setting SelectedFile clears the second file, so SelectedFile is set
        /// whenever the lookup runs.
        /// </summary>
        public ConcurrentBag<ResourceInfo> ConflictsResource
        {
            get
            {
                if (SelectedSecondFile != null && SelectedFile.FilesConflictsResource.ContainsKey(SelectedSecondFile))
                {
                    return SelectedFile.FilesConflictsResource[SelectedSecondFile];
                }
                return null;
            }
        }

        #endregion Scan

        /// <summary>
        /// Kept from the last message; StartAnalysisAsync reads FindDuplicates from it, including
        /// later runs started by the StartScanning command.
        /// </summary>
        private IScanTypes CurrentScanTypes;

        public ScanResultViewModel()
        {
            // Each IScanTypes message sent through the default Messenger resets the files, the
            // filter and the folder tree.
            Messenger.Default.Register<IScanTypes>(this, ReceivingIScanTypes);
        }

        private void ReceivingIScanTypes(IScanTypes obj)
        {
            // Both actions run in parallel. The first is an async lambda, so Parallel.Invoke
            // returns once that lambda reaches its first await. The rest of it continues after
            // that. The tree is built under TreeLock, so FilterUpdate never walks it half built.
            Parallel.Invoke(async () =>
             {
                 CurrentScanTypes = obj;
                 // FilesList gets the UI dispatcher. FilterUpdate runs at once so FilterManager
                 // matches whatever tree selection exists at that moment.
                 Files = new ModConflictDetector.Model.Analyzer.FilesList(DispatcherHelper.UIDispatcher);
                 FilterUpdate();
                 // Status is checked after the upload, so a stop pressed during uploading prevents
                 // adding game files and starting analysis.
                 await Files.UploadingFiles(obj.GetFiles(), false);

                  // Кнопка стоп,отмена сканированя
                  if (Files.Status != ModConflictDetector.Model.Analyzer.Status.Canceled)
                 {
                    if (obj.IsScanGame == true) await Files.AddRangeAsync(App.GameFile);
                    // With Delay set, analysis waits for the StartScanning command.
                    if (obj.Delay == false) StartAnalysisAsync();
                 }
             }, () =>
             {
                 lock (TreeLock)
                 {
                     TopLevelItems = new ObservableCollection<FolderTreeFilter>();
                     // Handlers are created before the root is added, so the CollectionChanged
                     // raised by Add subscribes the root and its whole subtree.
                     _propertyChangedHandler = new PropertyChangedEventHandler(item_PropertyChanged);
                     _collectionChangedhandler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items_CollectionChanged);
                     TopLevelItems.CollectionChanged += _collectionChangedhandler;
                     TopLevelItems.Add(obj.GetTree());
                      // экспериментальный,фильтр игровых файлов.
                      if (obj.IsScanGame == true) TopLevelItems.Add(FolderTreeFilter.GetVirtual("Game"));
                     // If this IsSelected change raises PropertyChanged, item_PropertyChanged
                     // calls FilterUpdate, which takes TreeLock again. Monitor locks are reentrant
                     // on the same thread, so this nests without blocking.
                     if (TopLevelItems[0].Children.Count > 0) TopLevelItems[0].Children[0].IsSelected = true;
                     else TopLevelItems[0].IsSelected = true;
                 }
             });
        }

        /// <summary>
        /// Serializes tree construction and filter rebuilding between the two Parallel.Invoke
        /// branches.
        /// </summary>
        private readonly object TreeLock = new object();

        private void FilterUpdate()
        {
            lock (TreeLock)
            {
                var FilterManagerList = new MultiPredicate<object>();
                // With no selected node, an empty MultiPredicate is assigned.
                if (SelectedItem != null)
                {
                    // The predicates read SelectedItem each time they run, so they use the
                    // selection current at evaluation time. "*" keeps mod files and "Game" keeps
                    // game files.
                    if (SelectedItem.Path == "*") FilterManagerList.Add(x => ((ModInfo)x).IsGameFile == false);
                    else if (SelectedItem.Path == "Game") FilterManagerList.Add(x => ((ModInfo)x).IsGameFile == true);
                    else if (SelectedItem.ShowAll) FilterManagerList.Add(x => (((ModInfo)x).SimsMod.AboutFile.DirectoryName + Path.DirectorySeparatorChar).StartsWith(SelectedItem?.Path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase));
                    else FilterManagerList.Add(x => ((ModInfo)x).SimsMod.AboutFile.DirectoryName.Equals(SelectedItem?.Path, StringComparison.CurrentCultureIgnoreCase));
                }
                FilterManager = FilterManagerList;
            }
        }

        #region Карта фильтра папок.

        private ObservableCollection<FolderTreeFilter> _TopLevelItems;

        public ObservableCollection<FolderTreeFilter> TopLevelItems
        {
            get => _TopLevelItems;
            private set => Set(ref _TopLevelItems, value);
        }

        /// <summary>
        /// The first node in Traverse order whose IsSelected is true. It is null when the tree is
        /// null or nothing is selected.
        /// </summary>
        public FolderTreeFilter SelectedItem => TopLevelItems?.Traverse(item => item.Children)
            .FirstOrDefault(m => m.IsSelected);

        private PropertyChangedEventHandler _propertyChangedHandler;

        /// <summary>
        /// Recurses so that every existing descendant and every child collection gets both
        /// handlers. Nodes added later are wired through items_CollectionChanged.
        /// </summary>
        private void subscribePropertyChanged(FolderTreeFilter item)
        {
            item.PropertyChanged += _propertyChangedHandler;
            item.Children.CollectionChanged += _collectionChangedhandler;
            foreach (var child in item.Children)
            {
                subscribePropertyChanged(child);
            }
        }

        /// <summary>
        /// Mirrors the subscription, children first, so a removed subtree no longer triggers filter
        /// rebuilds.
        /// </summary>
        private void unsubscribePropertyChanged(FolderTreeFilter item)
        {
            foreach (var child in item.Children)
            {
                unsubscribePropertyChanged(child);
            }
            item.Children.CollectionChanged -= _collectionChangedhandler;
            item.PropertyChanged -= _propertyChangedHandler;
        }

        private System.Collections.Specialized.NotifyCollectionChangedEventHandler _collectionChangedhandler;

        /// <summary>
        /// Serves TopLevelItems and every node's Children collection, keeping subscriptions in step
        /// with nodes added or removed anywhere in the tree.
        /// </summary>
        private void items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (FolderTreeFilter item in e.OldItems)
                {
                    unsubscribePropertyChanged(item);
                }
            }
            if (e.NewItems != null)
            {
                foreach (FolderTreeFilter item in e.NewItems)
                {
                    subscribePropertyChanged(item);
                }
            }
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter. They refresh the SelectedItem binding and rebuild
            // the filter for the new node.
            if (e.PropertyName == nameof(FolderTreeFilter.IsSelected))
            {
                RaisePropertyChanged(nameof(SelectedItem));
                FilterUpdate();
            }
        }

        #endregion Карта фильтра папок.
    }
}

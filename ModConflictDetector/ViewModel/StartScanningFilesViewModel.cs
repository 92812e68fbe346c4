/*
 * Keeps a list of mod files for a multi-file scan and offers actions on the entries selected in
 * the view. Files come in from a multi-select OpenFileDialog or by drag and drop; each is wrapped
 * as ModInfo(path, false) and appended to FilesAnalysis.FileList, and RemoveFile takes the
 * selected entries out again. StartScanAction navigates to the result page and then sends
 * FilesAnalysis.Copy() as an IScanTypes message, but only when the list is not empty. The per-item
 * commands receive the view's selection as a parameter and cast it to ModInfo. They open a Cfg
 * entry in the built-in editor or externally, or show an entry in Explorer.
 */
using FENLAVIA.Extensions;
using GalaSoft.MvvmLight;
using Microsoft.Win32;
using ModConflictDetector.Model.Navigator;
using ModConflictDetector.Model.ScanTypes;
using PribeTo.SimsMods.Enums;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ModConflictDetector.ViewModel
{
    public class StartScanningFilesViewModel : ViewModelBase
    {
        private MCDNavigationService Nav => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MCDNavigationService>();

        /// <summary>
        /// Returns SelectedFiles cast to ModInfo and copied by ToList on each read, or null when no
        /// selection is bound. The setter raises PropertyChanged for this name only.
        /// </summary>
        public List<ModConflictDetector.Model.ModInfo> SelectedFilesList 
        { 
            get {
                if (SelectedFiles == null) return null;
                return SelectedFiles.Cast<ModConflictDetector.Model.ModInfo>().ToList();
            } 
            set { Set(ref _SelectedFiles, value); }
        }

        private IEnumerable _SelectedFiles;
        public IEnumerable SelectedFiles
        {
            get => _SelectedFiles;
            set => Set(ref _SelectedFiles, value);
        }

        public FilesAnalysis FilesAnalysis { get; set; } = new FilesAnalysis();

        public ICommand AddFile => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(AddFileAction);
        /// <summary>
        /// RemoveFileExecude decides whether RemoveFile is enabled.
        /// </summary>
        public ICommand RemoveFile => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(RemoveFileAction, RemoveFileExecude);

        public ICommand DropFile => new GalaSoft.MvvmLight.CommandWpf.RelayCommand<DragEventArgs>(DropFileAction);

        /// <summary>
        /// Drops that carry no file paths are ignored. Dropped paths are added as they are, without
        /// filtering by the search masks.
        /// </summary>
        private void DropFileAction(DragEventArgs obj)
        {
            if (obj.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = ((string[])obj.Data.GetData(DataFormats.FileDrop));

                FilesAnalysis.FileList.AddRange(files.ToList().ConvertAll(x => new ModConflictDetector.Model.ModInfo(x, false)));
            }
        }

        public ICommand StartScan => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(StartScanAction);

        private async void StartScanAction()
        {
            // An empty list takes the ErrorManager branch and does not navigate.
            if (FilesAnalysis.FileList.Count > 0)
            {
                await Nav.NavigateToAsync(ViewModelLocator.NameScanResult);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<IScanTypes>(FilesAnalysis.Copy());
            }
            else
                ErrorManager.SendError(7);
        }

        private void AddFileAction()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;

            // Uses the same doubled-mask filter as the single-file page. Multiselect lets one
            // dialog add several files, which are appended in FileNames order.
            var masks = AppSettings.Default.SearchMask.ToArray();

            var list = new List<string>(masks.Length * 2);
            for (var i = 0; i < masks.Length; i++)
            {
                list.Add(masks[i]);
                list.Add(masks[i]);
            }

            openFileDialog.Filter = string.Join("|", list.ToArray());

            if (openFileDialog.ShowDialog() == true)
                FilesAnalysis.FileList.AddRange(openFileDialog.FileNames.ToList().ConvertAll(x => new ModConflictDetector.Model.ModInfo(x, false)));
        }

        /// <summary>
        /// SelectedFilesList is a ToList snapshot, so removing items from FileList does not change
        /// the sequence being walked. This relies on RemoveFileExecude having already ruled out a
        /// null selection.
        /// </summary>
        private void RemoveFileAction()
        {
            SelectedFilesList.ForEach(x => FilesAnalysis.FileList.Remove(x));
        }

        /// <summary>
        /// With a null selection the null-conditional gives a null Count, and null &gt; 0 is false,
        /// so the command is disabled instead of throwing.
        /// </summary>
        private bool RemoveFileExecude()
        {
            return SelectedFilesList?.Count > 0;
        }

        public ICommand ActivationFileCommand => new GalaSoft.MvvmLight.CommandWpf.RelayCommand<IEnumerable>(ActivationFileCommandAction, ActivationFileCommandExecude);

        public ICommand DisabledFileCommand => new GalaSoft.MvvmLight.CommandWpf.RelayCommand<IEnumerable>(DisabledFileCommandAction, DisabledFileCommandExecude);

        private bool DisabledFileCommandExecude(IEnumerable SelectedFiles)
        {
            return false;
        }

        private void DisabledFileCommandAction(IEnumerable SelectedFiles)
        {

        }

        private bool ActivationFileCommandExecude(IEnumerable SelectedFiles)
        {
            return false;
        }

        private void ActivationFileCommandAction(IEnumerable SelectedFiles)
        {

        }

        public ICommand OpenFileCommand => new GalaSoft.MvvmLight.CommandWpf.RelayCommand<IEnumerable>(OpenFileCommandAction, OpenFileCommandExecude);

        /// <summary>
        /// Enabled only for exactly one selected item whose Categories value is OtherCategoriesEnum.Cfg,
        /// a Resource.cfg file. If SelectedFiles is null, Cast throws.
        /// </summary>
        private bool OpenFileCommandExecude(IEnumerable SelectedFiles)
        {
            var list = SelectedFiles.Cast<ModConflictDetector.Model.ModInfo>().ToList();
            return list.Count == 1 && list[0].SimsMod.Categories == (int)OtherCategoriesEnum.Cfg;
        }

        /// <summary>
        /// Assumes OpenFileCommandExecude has passed, so list[0] exists and is the single selected
        /// Cfg entry. Categories other than Cfg fall through the switch and do nothing. With
        /// OpenBuiltCFGEditor set, the app navigates to the editor page first and then sends the
        /// file's full path as a string message. Otherwise the file is opened through
        /// ModInfo.StartFile.
        /// </summary>
        private async void OpenFileCommandAction(IEnumerable SelectedFiles)
        {
            var list = SelectedFiles.Cast<ModConflictDetector.Model.ModInfo>().ToList();
            var first = list[0];
            switch (first.SimsMod.Categories)
            {
                case (int)OtherCategoriesEnum.Cfg:
                    if (AppSettings.Default.OpenBuiltCFGEditor)
                    {
                        await Nav.NavigateToAsync(ViewModelLocator.NameCfgEditorPage);
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(first.SimsMod.AboutFile.FullName);
                    }
                    else
                        first.StartFile();
                    break;
            }
        }

        public ICommand OpenFileInExplorerCommand => new GalaSoft.MvvmLight.CommandWpf.RelayCommand<IEnumerable>(OpenFileInExplorerCommandAction, OpenFileInExplorerCommandExecude);
        /// <summary>
        /// Enabled only when exactly one ModInfo is selected. As with OpenFileCommandExecude, a
        /// null parameter makes Cast throw.
        /// </summary>
        private bool OpenFileInExplorerCommandExecude(IEnumerable SelectedFiles)
        {
            var list = SelectedFiles.Cast<ModConflictDetector.Model.ModInfo>().ToList();
            return list.Count == 1;
        }

        /// <summary>
        /// Passes StartFileInExplorer to the For extension over the cast selection, which the
        /// can-execute check limits to one item.
        /// </summary>
        private void OpenFileInExplorerCommandAction(IEnumerable SelectedFiles)
        {
            SelectedFiles.Cast<ModConflictDetector.Model.ModInfo>().ToList().For(x => x.StartFileInExplorer());
        }

        public ICommand DeleteFileCommand => new GalaSoft.MvvmLight.CommandWpf.RelayCommand<IEnumerable>(DeleteFileCommandAction, DeleteFileCommandExecude);

        private bool DeleteFileCommandExecude(IEnumerable SelectedFiles)
        {
            return false;
        }

        private void DeleteFileCommandAction(IEnumerable SelectedFiles)
        {
        }
    }
}

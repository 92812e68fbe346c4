/*
 * Lets the user choose one mod file and a folder, then starts a single-file scan. AddFileAction
 * fills FileAnalysis.File from an OpenFileDialog filtered by the configured search masks, and
 * SelectFolderAction fills FileAnalysis.ScanFolder. StartScanAction first checks that the file
 * exists, then navigates to the result page and sends FileAnalysis.Copy() as an IScanTypes
 * message.
 */
using GalaSoft.MvvmLight;
using Microsoft.Win32;
using ModConflictDetector.Model.Navigator;
using ModConflictDetector.Model.ScanTypes;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace ModConflictDetector.ViewModel
{
    public class StartScanningFileViewModel : ViewModelBase
    {
        private MCDNavigationService Nav => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MCDNavigationService>();

        /// <summary>
        /// Reads SelectedFiles cast to ModInfo and returns a new list on each read, or null when no
        /// selection is bound. Changing the returned list does not change the selection, and Cast
        /// throws if an item is not a ModInfo. The setter writes the same backing field, but
        /// through Set's caller name it raises PropertyChanged for SelectedFilesList only.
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

        public FileAnalysis FileAnalysis { get; set; } = new FileAnalysis();

        /// <summary>
        /// Each read of these command properties builds a new RelayCommand.
        /// </summary>
        public ICommand AddFile => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(AddFileAction);
        public ICommand SelectFolder => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(SelectFolderAction);
        public ICommand StartScan => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(StartScanAction);

        private void SelectFolderAction()
        {
            using var folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                FileAnalysis.ScanFolder = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// File.Exists is false for a null or empty path, so the scan starts only after a file has
        /// been picked.
        /// </summary>
        private async void StartScanAction()
        {
            if (File.Exists(FileAnalysis.File))
            {
                await Nav.NavigateToAsync(ViewModelLocator.NameScanResult);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<IScanTypes>(FileAnalysis.Copy());
            }
            else
                ErrorManager.SendError(7);
        }

        private void AddFileAction()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = false;

            // OpenFileDialog.Filter expects description|pattern pairs, so each mask is added twice
            // and serves as its own description. For example, masks {"*.x", "*.y"} give
            // "*.x|*.x|*.y|*.y".
            var masks = AppSettings.Default.SearchMask.ToArray();

            var list = new List<string>(masks.Length * 2);
            for (var i = 0; i < masks.Length; i++)
            {
                list.Add(masks[i]);
                list.Add(masks[i]);
            }

            openFileDialog.Filter = string.Join("|", list.ToArray());

            if (openFileDialog.ShowDialog() == true)
                FileAnalysis.File = openFileDialog.FileName;
        }
    }
}

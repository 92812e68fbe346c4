/*
 * Lets the user pick a folder with a Windows Forms dialog and start a folder scan. SelectDirAction
 * writes the chosen path into FolderAnalysis.ScanFolder. StartScanAction checks that the path
 * exists, navigates to the scan result page through the shared navigator, and only then broadcasts
 * FolderAnalysis.Copy() as an IScanTypes message.
 */
using FENLAVIA.Extensions;
using GalaSoft.MvvmLight;
using ModConflictDetector.Model.Navigator;
using ModConflictDetector.Model.ScanTypes;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;

namespace ModConflictDetector.ViewModel
{
    public class StartScanningDirViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved from SimpleIoc on every access, and ViewModelLocator registers one instance, so
        /// every read returns the same navigator.
        /// </summary>
        private MCDNavigationService Nav => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MCDNavigationService>();

        public FolderAnalysis FolderAnalysis { get; set; } = new FolderAnalysis();

        public ICommand SelectDir => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(SelectDirAction);
        public ICommand StartScan => new GalaSoft.MvvmLight.CommandWpf.RelayCommand(StartScanAction);


        /// <summary>
        /// The message is sent only after the awaited navigation finishes. A null, empty or missing
        /// ScanFolder makes Directory.Exists false and takes the ErrorManager branch.
        /// </summary>
        private async void StartScanAction()
        {
            if (Directory.Exists(FolderAnalysis.ScanFolder))
            {
                await Nav.NavigateToAsync(ViewModelLocator.NameScanResult);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<IScanTypes>(FolderAnalysis.Copy());
            }
            else
                ErrorManager.SendError(3);
        }

        private void SelectDirAction()
        {
            using var folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                FolderAnalysis.ScanFolder = folderBrowserDialog.SelectedPath;
        }
    }
}

/*
 * Offers three bindable commands. Each one asks the navigation service, looked up in the SimpleIoc
 * container on every use, to show one scanning page by its key.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ModConflictDetector.Model.Navigator;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;

namespace ModConflictDetector.ViewModel
{
    public class MainStartScanningViewModel : ViewModelBase
    {
        private MCDNavigationService Nav => SimpleIoc.Default.GetInstance<MCDNavigationService>();

        /// <summary>
        /// Every read of the property builds a new RelayCommand. The async void action starts
        /// navigation without the command waiting for it to finish.
        /// </summary>
        public ICommand OpenStartScanningDir => new RelayCommand(OpenStartScanningDirAction);

        private async void OpenStartScanningDirAction()
        {
            await Nav.NavigateToAsync("StartScanningDir");
        }

        public ICommand OpenStartScanningFiles => new RelayCommand(OpenStartScanningFilesAction);

        private async void OpenStartScanningFilesAction()
        {
            await Nav.NavigateToAsync("StartScanningFiles");
        }

        public ICommand OpenStartScanningFile => new RelayCommand(OpenStartScanningFileAction);

        private async void OpenStartScanningFileAction()
        {
            await Nav.NavigateToAsync("StartScanningFile");
        }
    }
}

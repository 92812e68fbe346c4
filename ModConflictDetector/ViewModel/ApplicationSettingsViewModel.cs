/*
 * Backs the settings page. Two commands open folder pickers and store the chosen paths as the home
 * and game directories in AppSettings, and a third resets every setting to its default and saves
 * the result. Each command property builds a new RelayCommand every time it is read.
 */
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Views;

namespace ModConflictDetector.ViewModel
{
    public class ApplicationSettingsViewModel : ViewModelBase
    {
        INavigationService Nav 
        {
            get
            {
                return GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<INavigationService>();
            }
        }
        public ICommand SelectingHomeDir
        {
            get
            {
                return new RelayCommand(SelectingHomeDirAction);
            }
        }
        public ICommand SelectingGameDir
        {
            get
            {
                return new RelayCommand(SelectingGameDirAction);
            }
        }
        public ICommand ResetSettings
        {
            get
            {
                return new RelayCommand(ResetSettingsAction);
            }
        }
        public ICommand EndUse
        {
            get
            {
                return new RelayCommand(EndUsesAction);
            }
        }

        private void EndUsesAction()
        {
        }

        private void SelectingHomeDirAction()
        {
            using (var fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    // The setting is only written when the dialog returns OK, so cancelling keeps
                    // the previous path.
                    AppSettings.Default.HomeDir = fbd.SelectedPath;
                }
            }
        }

        private void SelectingGameDirAction()
        {
            using (var fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    AppSettings.Default.GameDir = fbd.SelectedPath;
                }
            }
        }
        private void ResetSettingsAction() 
        {
            // IsReset is true only while Reset restores the default values.
            AppSettings.Default.IsReset = true;
            AppSettings.Default.Reset();
            AppSettings.Default.IsReset = false;
            // After the defaults are restored, UpgradeRequired is forced to false, and Save then
            // writes the settings as they stand.
            AppSettings.Default.UpgradeRequired = false;

            AppSettings.Default.Save();
        }
    }
}

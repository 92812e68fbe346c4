/*
 * Drives the update page. The check command sends the running assembly's version to the network
 * layer and stores the reply, and the progress flag stays raised for the whole request. The
 * download command opens the URL from the last successful reply. Because a failed check reports an
 * error and leaves UpdateResult unchanged, the download command depends only on the most recent
 * successful check.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ModConflictDetector.Model.Navigator;
using ModConflictDetector.Network;

namespace ModConflictDetector.ViewModel
{
    public class CheckUpdatesViewModel : ViewModelBase
    {
        private MCDNavigationService Nav
        {
            get
            {
                return GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MCDNavigationService>();
            }
        }
        private UpdateResult _UpdateResult;
        private bool _ValidationProgress = false;
        /// <summary>
        /// Информация о обновлении ПО
        /// </summary>
        public UpdateResult UpdateResult
        { 
            get 
            {
                return _UpdateResult;
            }
            set 
            {
                Set(ref _UpdateResult, value);
            }

        }
        /// <summary>
        /// Информер обновления ПО
        /// </summary>
        public bool ValidationProgress
        {
            get
            {
                return _ValidationProgress;
            }
            set
            {
                Set(ref _ValidationProgress, value);
            }

        }
        /// <summary>
        /// Текущая версия ПО
        /// </summary>
        public string SoftwareVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        /// <summary>
        /// Комманда проверки обновления
        /// </summary>
        public ICommand CheckUpdatesCommand
        {
            get
            {
                // The command is disabled while ValidationProgress is true, so a second check
                // cannot start while one is still running.
                return new RelayCommand(CheckUpdatesCommandAction, CheckUpdatesCommandExecude);
            }
        }

        public ICommand GetWindowsStoreCommand
        {
            get
            {
                return new RelayCommand(GetWindowsStoreCommandAction);
            }
        }
        private void GetWindowsStoreCommandAction()
        {
        }
        /// <summary>
        /// Комманда открывает браузер для скачивания обновления
        /// </summary>
        public ICommand DownloadUpdateCommand
        {
            get
            {
                return new RelayCommand(DownloadUpdateCommandAction, DownloadUpdateCommandExecude);
            }
        }
        private void DownloadUpdateCommandAction()
        {
            // This can only run when the can-execute check passes, which means UpdateResult is not
            // null here.
            Url.StartUrl(UpdateResult.URL);
        }
        private async void CheckUpdatesCommandAction()
        {
            // Raised before the await and cleared after both branches, so progress ends whether
            // the request succeeds or fails.
            ValidationProgress = true;
            var result = await InternetConnection.CheckUpdate(SoftwareVersion);
            if (result.IsError)
            {
                ErrorManager.SendError(Model.ErrorMessageEnum.No_confirmation_of_updates, result.ConnectErrorResult.ErrorMessage);
            }
            else
            {
                UpdateResult = result.Result;
            }
            ValidationProgress = false;
        }
        private bool DownloadUpdateCommandExecude()
        {
            // Stays false until a check has succeeded, because UpdateResult is null before then.
            return UpdateResult != null ? UpdateResult.IsNewVersion : false ;
        }
        private bool CheckUpdatesCommandExecude()
        {
            return !ValidationProgress;
        }

    }
}

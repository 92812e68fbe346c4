/*
 * Runs the main window's startup and keeps a busy flag that views can bind to. On load it shows
 * the version, may rename old "*.disable" files under the home folder, and removes three
 * application data folders. It then either settles installation by a messenger request and closes
 * or restarts, or goes on to scan the game folder. The scan sends "LoadTrue" before it and
 * "LoadFalse" after, and this class also receives both to set Load. "LoadGameFile" messages rerun
 * the scan, menu commands map names to navigation keys, and a language setting change sends a help
 * message.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Reflection;
using FENLAVIA.Extensions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ModConflictDetector.Model.Navigator;
using System.Windows.Controls;
using AsyncMvvmMessenger;
using ModConflictDetector.Model;
using FENLAVIA.Extensions.Controls;

namespace ModConflictDetector.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
       
        public Uri UpdateURL => new Uri("Pages\\CheckUpdates.xaml", UriKind.RelativeOrAbsolute);
        private MCDNavigationService Nav => SimpleIoc.Default.GetInstance<MCDNavigationService>();

        public ICommand OpenFrame => new RelayCommand<string>(OpenFrameAction);

        public ICommand WindowLoaded => new RelayCommand(WindowLoadedAction);

        private bool _Load;

        /// <summary>
        /// Set raises PropertyChanged only when the value actually changes. MessageProcessing turns
        /// the flag on for "LoadTrue" and off for "LoadFalse".
        /// </summary>
        public bool Load { get => _Load; set => Set(ref _Load, value); }

        public string SoftwareVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private async void WindowLoadedAction()
        {
            Messenger.Default.Send(new InformationMessageOnScreen($"{SoftwareVersion}", TypesMessages.Success));

            // Nothing in this method clears the flag, so renaming is tried on every load while it
            // stays true.
            if (AppSettings.Default.FixDisabledFilesFirstVersion)
            {
                if (Directory.Exists(AppSettings.Default.HomeDir))
                {
                    var files = Directory.GetFiles(AppSettings.Default.HomeDir, "*.disable", SearchOption.AllDirectories);
                    // Only the file's own extension changes; a file whose new name is taken stays as it is.
                    Parallel.For(0, files.Length, i =>
                    {
                        var file = files[i];
                        // For example, "a.esp.disable" becomes "a.esp.disabled", and only the last
                        // extension is replaced.
                        var target = Path.ChangeExtension(file, ".disabled");
                        if (!File.Exists(target)) File.Move(file, target);
                    });
                }
            }

            // Each Exists check keeps Directory.Delete from throwing on a missing folder. The true
            // argument removes the folder together with all its contents.
            if (Directory.Exists(SystemPaths.ColorSchemesFilesPath))
            {
                Directory.Delete(SystemPaths.ColorSchemesFilesPath, true);
            }

            if (Directory.Exists(SystemPaths.ApplicationData + @"\ModConflictDetector"))
            {
                Directory.Delete(SystemPaths.ApplicationData + @"\ModConflictDetector", true);
            }

            if (Directory.Exists(SystemPaths.ApplicationData + @"\Belvatra Software\Mod Conflict Detector"))
            {
                Directory.Delete(SystemPaths.ApplicationData + @"\Belvatra Software\Mod Conflict Detector", true);
            }

            if (!AppSettings.Default.InstallationСompleted)
            {
                // Waits for the reply of whichever handler answers "GetInstallation". The reply is
                // unboxed to bool, so it must be a boxed bool.
                bool checkInstallation = (bool)await Messenger.Default.SendAsync<NotificationMessage<object>, object>(new NotificationMessage<object>(null, "GetInstallation"));

                // The reply becomes the setting, so a load that finds it true skips this branch.
                AppSettings.Default.InstallationСompleted = checkInstallation;

                if (!checkInstallation)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    Application.Current.Restart();
                }
                // Either way this instance closes, so it scans nothing.
                return;
            }

            // This line is reached only once installation is marked complete.
            await LoadGameFile();
        }

        /// <summary>
        /// Shows the busy indicator for the whole scan by sending "LoadTrue" before it and
        /// "LoadFalse" after, also when the scan throws.
        /// </summary>
        private async Task LoadGameFile()
        {
            // Runs on the UI dispatcher, so the message handlers and settings changes happen on
            // the UI thread; the task ends when the whole scan has ended.
            var task = DispatcherHelper.UIDispatcher.InvokeAsync(async () =>
            {
                Messenger.Default.Send(new NotificationMessage("LoadTrue"));
                try
                {
                    if (AppSettings.Default.IsGameLoad)
                    {
                        // With no game folder saved, the folder is asked for through "GetGameDir".
                        // Because of "as string", a reply that is not a string counts as null.
                        if (string.IsNullOrWhiteSpace(AppSettings.Default.GameDir))
                        {
                            var dir = await Messenger.Default.SendAsync<NotificationMessage<object>, object>(new NotificationMessage<object>(null, "GetGameDir")) as string;

                            if (dir != null && Directory.Exists(dir))
                            {
                                // The folder is saved before the scan, so later loads use the else
                                // branch below.
                                AppSettings.Default.GameDir = dir;
                                App.GameFile = await ModAnalyzer.GetScanGameDirAsync(AppSettings.Default.GameDir);
                            }
                            else
                            {
                                // A missing or nonexistent folder turns game loading off instead
                                // of scanning. The next load then sends the GetGameFile error.
                                AppSettings.Default.IsGameLoad = false;
                            }
                        }
                        else
                        {
                            App.GameFile = await ModAnalyzer.GetScanGameDirAsync(AppSettings.Default.GameDir);
                        }
                    }
                    else
                    {
                        ErrorManager.SendError(ErrorMessageEnum.GetGameFile);
                    }
                }
                finally
                {
                    Messenger.Default.Send(new NotificationMessage("LoadFalse"));
                }

            }).Task.Unwrap();

            // InvokeAsync on an async lambda returns a task of a task. After Unwrap, awaiting it
            // waits for the scan itself and not just for the dispatcher to start it.
            await task;
            // The await has already finished the task, so Wait returns at once.
            task.Wait();
        }

        /// <summary>
        /// The command parameter picks the page. "OpenScanResult" goes to the "ScanResult" key, the
        /// other known names pass through unchanged, and any other string does nothing.
        /// </summary>
        private async void OpenFrameAction(string obj)
        {
            switch (obj)
            {
                case "StartScanningDir":
                    await Nav.NavigateToAsync("StartScanningDir");
                    break;

                case "OpenScanResult":
                    await Nav.NavigateToAsync("ScanResult");
                    break;

                case "OpenApplicationSettings":
                    await Nav.NavigateToAsync("ApplicationSettings");
                    break;

                case "CfgEditorPage":
                    await Nav.NavigateToAsync("CfgEditorPage");
                    break;

                default:
                    break;
            }
        }

        public string Text { get => "sdsds"; }

        public MainViewModel()
        {
            // Captures the UI dispatcher, which LoadGameFile needs before it calls UIDispatcher.
            DispatcherHelper.Initialize();

            // Registering before the Send below lets this instance receive its own "LoadTrue".
            // That keeps Load true from construction until the first scan sends "LoadFalse".
            Messenger.Default.Register<NotificationMessage>(this, MessageProcessing);

            Messenger.Default.Send(new NotificationMessage("LoadTrue"));

            AppSettings.Default.PropertyChanged += Default_PropertyChanged;

        }

        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the Language setting are handled. Every other setting change is
            // ignored.
            if(e.PropertyName == nameof(AppSettings.Default.Language))
            {
                HelpManager.SendHelp(HelpManager.FlagKeys.ChangeSettingsLang);
            }
        }

        private void MessageProcessing(NotificationMessage obj)
        {
            switch (obj.Notification)
            {
                case "LoadGameFile":
                    // WaitAll blocks the thread that sent the message until the scan's task has
                    // ended.
                    Task.WaitAll(LoadGameFile());
                    break;

                case "LoadTrue":
                    Load = true;
                    break;

                case "LoadFalse":
                    Load = false;
                    break;

                default:
                    break;
            }
        }
    }
}

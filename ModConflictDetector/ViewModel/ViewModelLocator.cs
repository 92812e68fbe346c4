/*
 * Builds the application's dependency container once and exposes view models for XAML binding. The
 * static constructor points CommonServiceLocator at SimpleIoc.Default and registers one
 * MCDNavigationService that maps each page key to its XAML page. It then registers the view model
 * types. The instance properties resolve from that container, so bindings and the view models' Nav
 * lookups all reach the same registered objects. The Name constants are the keys that view models
 * pass to NavigateToAsync.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using ModConflictDetector.Model.Navigator;
using System;

namespace ModConflictDetector.ViewModel
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Each of these ten keys is registered with the navigation service in the static
        /// constructor.
        /// </summary>
        public const string NameStartScanningDir = "StartScanningDir";
        public const string NameStartScanningFiles = "StartScanningFiles";
        public const string NameStartScanningFile = "StartScanningFile";
        public const string NameApplicationSettings = "ApplicationSettings";
        public const string NameMainStartScanning = "MainStartScanning";
        public const string NameScanResult = "ScanResult";
        public const string NameCfgEditorPage = "CfgEditorPage";
        public const string NameCheckUpdates = "CheckUpdates";
        public const string NameWebBrowser = "WebBrowser";
        public const string NameVirtualStorage = "VirtualStorage";

        /// <summary>
        /// Runs once, before the type is first used, so the container is filled before any property
        /// below resolves from it. Registering view models without creating them means SimpleIoc
        /// builds each one on its first GetInstance, so their relative order here does not matter.
        /// </summary>
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // The page Uris are relative, backslash-separated paths to XAML files, and
            // UriKind.RelativeOrAbsolute accepts them without a scheme.
            var navigationService = new MCDNavigationService();
            navigationService.Registration(NameScanResult, new Uri("Pages\\ResultScanning\\ScanResult.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameStartScanningDir, new Uri("Pages\\StartScanning\\StartScanningDir.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameStartScanningFiles, new Uri("Pages\\StartScanning\\StartScanningFiles.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameStartScanningFile, new Uri("Pages\\StartScanning\\StartScanningFile.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameMainStartScanning, new Uri("Pages\\StartScanning\\MainStartScanning.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameCheckUpdates, new Uri("Pages\\CheckUpdates.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameWebBrowser, new Uri("Pages\\WebBrowser.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameApplicationSettings, new Uri("Pages\\ApplicationSettings.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameCfgEditorPage, new Uri("Pages\\CfgEditorPage.xaml", UriKind.RelativeOrAbsolute));
            navigationService.Registration(NameVirtualStorage, new Uri("Pages\\ResultScanning\\VirtualStorage.xaml", UriKind.RelativeOrAbsolute));

            // Registered as a factory that returns the navigator built above, so every
            // GetInstance<MCDNavigationService> gets this one object with its page map.
            SimpleIoc.Default.Register(() => navigationService);

            // Register<T> without a key makes SimpleIoc keep one cached instance per type. A page
            // bound again later therefore gets the same view model and its state, such as a file
            // list.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<ScanResultViewModel>();

            SimpleIoc.Default.Register<StartScanningDirViewModel>();
            SimpleIoc.Default.Register<ApplicationSettingsViewModel>();
            SimpleIoc.Default.Register<CfgEditorViewModel>();

            SimpleIoc.Default.Register<AboutViewModel>();

            SimpleIoc.Default.Register<StartScanningFilesViewModel>();
            SimpleIoc.Default.Register<StartScanningFileViewModel>();
            SimpleIoc.Default.Register<MainStartScanningViewModel>();

            SimpleIoc.Default.Register<CheckUpdatesViewModel>();

            SimpleIoc.Default.Register<VirtualStorageViewModel>();
        }

        /// <summary>
        /// Each getter asks ServiceLocator.Current, which the static constructor tied to
        /// SimpleIoc.Default.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
        public StartScanningDirViewModel StartScanningDirViewModel => ServiceLocator.Current.GetInstance<StartScanningDirViewModel>();
        public StartScanningFilesViewModel StartScanningFilesViewModel => ServiceLocator.Current.GetInstance<StartScanningFilesViewModel>();
        public StartScanningFileViewModel StartScanningFileViewModel => ServiceLocator.Current.GetInstance<StartScanningFileViewModel>();
        public ScanResultViewModel ScanResultViewModel => ServiceLocator.Current.GetInstance<ScanResultViewModel>();
        public ApplicationSettingsViewModel ApplicationSettings => ServiceLocator.Current.GetInstance<ApplicationSettingsViewModel>();
        public CfgEditorViewModel CfgEditor => ServiceLocator.Current.GetInstance<CfgEditorViewModel>();
        public AboutViewModel About => ServiceLocator.Current.GetInstance<AboutViewModel>();
        public MainStartScanningViewModel MainStartScanning => ServiceLocator.Current.GetInstance<MainStartScanningViewModel>();

        public CheckUpdatesViewModel CheckUpdates => ServiceLocator.Current.GetInstance<CheckUpdatesViewModel>();

        public VirtualStorageViewModel VirtualStorage => ServiceLocator.Current.GetInstance<VirtualStorageViewModel>();

        public static void Cleanup()
        {
        }
    }
}

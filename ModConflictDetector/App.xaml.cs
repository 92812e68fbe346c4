/*
 * Starts the WPF application and handles its process-wide concerns. The constructor registers a
 * resolver that loads referenced assemblies from resources embedded in the executable. At startup,
 * a second copy closes when the OneProcess setting is on, the design color dictionary is swapped
 * for the default one, and the app signs in for statistics if reporting is enabled. Unhandled
 * UI-thread exceptions are reported and marked handled, and on exit the single-instance
 * registration is cleaned up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Shell;
using ModConflictDetector.Model;
using ModConflictDetector.Network;

namespace ModConflictDetector
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Key passed to SingleInstance to tell whether another copy of the app is already running.
        /// </summary>
        private const string Unique = "ModConflictDetector";
        public static AuthorizeResult AuthorizeResult { get; set; }
        public static Model.Analyzer.FilesList GameFile { get; set; }
        public App()
        {
            // Registered in the constructor so the resolver is in place before any type from an
            // embedded assembly is first needed.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var currentAssembly = Assembly.GetExecutingAssembly();
            var name = args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";

            // Matches by suffix, so a namespaced resource such as "ModConflictDetector.Lib.dll" is
            // found; the first match wins.
            var resourceName = currentAssembly
                .GetManifestResourceNames().FirstOrDefault(s => s.EndsWith(name));

            if (resourceName == null)
                return null;

            byte[] bytes;
            Assembly assembly;
            using (var stream = currentAssembly.GetManifestResourceStream(resourceName))
            {

                bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                assembly = Assembly.Load(bytes);
            }
            return assembly;
        }
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorManager.SendError(ErrorMessageEnum.Program_error,"",e.Exception);
            // Marking the exception handled keeps the application running after the report.
            e.Handled = true;
        }
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // Arguments from a later launch are ignored; returning true just reports them as
            // handled.
            return true;
        }
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            // When OneProcess is off, the single-instance check is skipped and every launch goes
            // on; when it is on, a launch that is not the first one shuts down.
            if (!AppSettings.Default.OneProcess||SingleInstance<App>.InitializeAsFirstInstance(App.Unique))
            {
                ResourceDictionary DictionaryColor = new ResourceDictionary() { Source = new Uri("Themes/DefaultColor.xaml", UriKind.Relative) };
                var prev = Current.Resources.MergedDictionaries.Where(d => d.Source!=null&&d.Source.OriginalString == "Themes/DesignColor.xaml").First();
                if (prev!=null)
                {
                    // The new dictionary goes in at the old index so its place in the merge order,
                    // where later dictionaries override earlier ones, stays the same.
                    var prev_index = Current.Resources.MergedDictionaries.IndexOf(prev);
                    App.Current.Resources.MergedDictionaries.Remove(prev);
                    App.Current.Resources.MergedDictionaries.Insert(prev_index, DictionaryColor);
                }
                // One sign-in at start; a failed one leaves AuthorizeResult null, so no report is sent.
                if (AppSettings.Default.StatisticsAndErrorReporting)
                    AuthorizeResult = (await InternetConnection.Authorization(InternetConnection.GetMacAddress(), Assembly.GetExecutingAssembly().GetName().Version.ToString())).Result;
            }
            else
            {
                Current.Shutdown();
            }
        }
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            SingleInstance<App>.Cleanup();
        }
    }
}

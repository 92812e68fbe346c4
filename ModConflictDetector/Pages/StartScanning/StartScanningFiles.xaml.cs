namespace ModConflictDetector.Pages.StartScanning
{
    /// <summary>
    /// Interaction logic for StartScanningFiles.xaml
    /// </summary>
    public partial class StartScanningFiles
    {
        /// <summary>
        /// Loads the several-files scan layout from XAML; no extra setup.
        /// </summary>
        public StartScanningFiles()
        {
            InitializeComponent();
        }
    }
}

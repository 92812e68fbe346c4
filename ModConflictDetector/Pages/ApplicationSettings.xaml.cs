using Microsoft.Win32;

namespace ModConflictDetector.Pages
{
    /// <summary>
    /// Interaction logic for ApplicationSettings.xaml
    /// </summary>
    public partial class ApplicationSettings
    {
        /// <summary>
        /// Loads the settings layout from XAML; nothing else is initialised here.
        /// </summary>
        public ApplicationSettings()
        {
            InitializeComponent();
        }
    }
}

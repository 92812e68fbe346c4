using ModConflictDetector.Model;
using System.Windows;
using System.Windows.Controls;
using ModConflictDetector.Controls;

namespace ModConflictDetector.Pages.ResultScanning
{
    /// <summary>
    /// Interaction logic for ScanResult.xaml
    /// </summary>
    public partial class ScanResult : ManagedPage
    {
        /// <summary>
        /// Loads the results layout from XAML; ScanResultViewModel fills it through its bindings.
        /// </summary>
        public ScanResult()
        {
            InitializeComponent();
        }
    }


}

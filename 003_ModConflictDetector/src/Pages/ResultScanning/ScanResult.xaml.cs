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
        /// The XAML holds a single TreeView named TreeDir, and nothing in this class fills it; the
        /// constructor only loads the markup.
        /// </summary>
        public ScanResult()
        {
            InitializeComponent();
        }
    }


}

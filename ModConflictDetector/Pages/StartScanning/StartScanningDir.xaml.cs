/*
 * Code-behind for the directory scanning page; its constructor only builds the controls defined in
 * the XAML through InitializeComponent.
 */
using System.Windows;
using Forms = System.Windows.Forms;

namespace ModConflictDetector.Pages.StartScanning
{
    /// <summary>
    /// Interaction logic for StartScanningDir.xaml
    /// </summary>
    public partial class StartScanningDir
    {
        public StartScanningDir()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the single-file scanning page; construction does nothing beyond loading the
 * XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Forms = System.Windows.Forms;

namespace ModConflictDetector.Pages.StartScanning
{
    /// <summary>
    /// Interaction logic for StartScanningFile.xaml
    /// </summary>
    public partial class StartScanningFile
    {
        public StartScanningFile()
        {
            InitializeComponent();
        }
    }
}

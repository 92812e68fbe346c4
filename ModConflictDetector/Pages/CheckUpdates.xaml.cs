/*
 * Code-behind for the update-check view; its constructor only loads the layout defined in the XAML
 * through InitializeComponent.
 */
using FENLAVIA.Extensions;
using ModConflictDetector.Network;

namespace ModConflictDetector.Pages.ResultScanning
{
    /// <summary>
    /// Interaction logic for CheckUpdates.xaml
    /// </summary>
    public partial class CheckUpdates
    {
        public CheckUpdates()
        {
            InitializeComponent();
        }
    }
}

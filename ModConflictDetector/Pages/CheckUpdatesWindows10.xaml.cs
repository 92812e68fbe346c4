/*
 * Code-behind for the Windows 10 variant of the update-check view; construction only builds the
 * XAML-defined controls through InitializeComponent.
 */
using FENLAVIA.Extensions;
using ModConflictDetector.Network;

namespace ModConflictDetector.Pages
{
    /// <summary>
    /// Interaction logic for CheckUpdatesWindows10.xaml
    /// </summary>
    public partial class CheckUpdatesWindows10
    {
        public CheckUpdatesWindows10()
        {
            InitializeComponent();
        }
    }
}

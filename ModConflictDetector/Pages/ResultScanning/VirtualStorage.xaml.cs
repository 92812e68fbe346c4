using System.Drawing.Text;
using System.Runtime.InteropServices.ComTypes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using ModConflictDetector.Controls;
using ModConflictDetector.Model;

namespace ModConflictDetector.Pages.ResultScanning
{
    /// <summary>
    /// Interaction logic for VirtualStorage.xaml
    /// </summary>
    public partial class VirtualStorage : ManagedPage
    {
        /// <summary>
        /// Loads the stored files list from XAML; VirtualStorageViewModel fills it through its bindings.
        /// </summary>
        public VirtualStorage()
        {
            InitializeComponent();
        }
    }


}

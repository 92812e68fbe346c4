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
        /// The XAML declares only the ManagedPage root, so this page has no content and the
        /// constructor just loads that markup.
        /// </summary>
        public VirtualStorage()
        {
            InitializeComponent();
        }
    }


}

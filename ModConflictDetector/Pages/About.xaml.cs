using System.Windows;

namespace ModConflictDetector.Pages
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About
    {
        /// <summary>
        /// Loads the layout defined in About.xaml; the page needs nothing else.
        /// </summary>
        public About()
        {
            InitializeComponent();
        }
    }
}

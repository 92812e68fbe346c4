namespace ModConflictDetector.Pages
{
    /// <summary>
    /// Interaction logic for CfgEditorPage.xaml
    /// </summary>
    public partial class CfgEditorPage
    {
        /// <summary>
        /// Builds the editor page from its XAML; no further setup runs here.
        /// </summary>
        public CfgEditorPage()
        {
            InitializeComponent();
        }
    }
}

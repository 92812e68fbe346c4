/*
 * Code-behind for a popup dialog with two buttons. Save closes it by passing true to Close, and
 * Skip closes it by passing false.
 */
using ModConflictDetector.Controls.PopupDialog;

namespace ModConflictDetector.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для CFGFileNotSaved.xaml
    /// </summary>
    public partial class CFGFileNotSaved
    {
        public CFGFileNotSaved()
        {
            InitializeComponent();
        }

        void Skip_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close(false);
        }

        void Save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close(true);
        }
    }
}

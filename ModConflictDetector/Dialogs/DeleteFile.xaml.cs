/*
 * Code-behind for a popup dialog that lists the given ModInfo items and asks how to remove them.
 * Skip calls Cancel. The other two buttons close the dialog with FileRemovalMethod.MoveToTrash or
 * FileRemovalMethod.PermanentlyDelete.
 */
using ModConflictDetector.Controls.PopupDialog;
using ModConflictDetector.Model;
using ModConflictDetector.Model.Analyzer;
using System.Collections.Generic;

namespace ModConflictDetector.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для DeleteFile.xaml
    /// </summary>
    public partial class DeleteFile
    {
        public DeleteFile(List<ModInfo> data)
        {
            InitializeComponent();
            // The caller's list is bound directly as the grid's item source.
            DataFile.ItemsSource = data;
        }

        void Skip_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unlike the other buttons, Skip returns no removal method.
            Cancel();
        }

        void ToTrash_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close(FileRemovalMethod.MoveToTrash);
        }

        void Completely_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close(FileRemovalMethod.PermanentlyDelete);
        }

    }
}

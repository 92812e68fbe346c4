/*
 * Dialog page that asks the user for a game directory and accepts it only if the directory exists
 * on disk. Skip cancels, Save closes with the typed path, and the browse button fills the text box
 * from a Windows Forms folder picker.
 */
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.Controls.PopupDialog;
using ModConflictDetector.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ModConflictDetector.Dialogs
{
    public partial class GetGameDir : DialogPage
    {
        public GetGameDir()
        {
            InitializeComponent();
        }     

        private void Skip_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var dir = Dir.Text;
            // Only an existing directory closes the dialog; otherwise it stays open and an error
            // message is sent through the messenger for display.
            if (System.IO.Directory.Exists(dir))
            {
                this.Close(Dir.Text);                              
                return;
            }
            Messenger.Default.Send(new InformationMessageOnScreen(Translator.String("U20_mes_s1"), FENLAVIA.Extensions.Controls.TypesMessages.Error, false));

        }

        private void GetDir_Click(object sender, RoutedEventArgs e)
        {
            // The using block disposes the folder picker, and cancelling the picker leaves the
            // text box unchanged.
            using (var fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    Dir.Text = fbd.SelectedPath;
                }
            }
        }
    }
}

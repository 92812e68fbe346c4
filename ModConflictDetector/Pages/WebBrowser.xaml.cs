/*
 * Hosts an embedded browser that navigates to whatever address arrives in an "OpenUrl" string
 * notification, and passes new-window requests to Url.StartUrl instead of opening them itself.
 */
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.Network;

namespace ModConflictDetector.Pages
{
    /// <summary>
    /// Interaction logic for WebBrowser.xaml
    /// </summary>
    public partial class WebBrowser
    {
        public WebBrowser()
        {
            InitializeComponent();

            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<string>>(this, MessangerAction);
        }

        private void MessangerAction(GalaSoft.MvvmLight.Messaging.NotificationMessage<string> obj)
        {
            // Any other notification text is ignored, and the message's Content is the address to
            // load.
            if (obj.Notification == "OpenUrl")
            {
                MainBrowser.Navigate(obj.Content);
            }
        }

        private void MainBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the control from opening a window of its own.
            e.Cancel = true;

            // This passes the address of the page currently shown, not the pop-up's target, to
            // Url.StartUrl together with true.
            Url.StartUrl(MainBrowser.Url.ToString(), true);
        }
    }
}

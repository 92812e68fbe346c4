/*
 * Code-behind for the scanning start view: after loading its XAML, it subscribes to plain
 * notification messages from the MVVM Light default messenger and branches on their text.
 */
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace ModConflictDetector.Pages.StartScanning
{
    /// <summary>
    /// Interaction logic for MainStartScanning.xaml
    /// </summary>
    public partial class MainStartScanning
    {
        public MainStartScanning()
        {
            InitializeComponent();

            // The page itself is the recipient, and only messages of exactly the non-generic
            // NotificationMessage type are delivered to this handler.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, MessageProcessing);
        }

        private void MessageProcessing(GalaSoft.MvvmLight.Messaging.NotificationMessage obj)
        {
            switch (obj.Notification)
            {
                case "LoadTrue":
                    break;
                case "LoadFalse":
                    break;
            }
        }
    }
}

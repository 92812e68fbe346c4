/*
 * Main window of a WPF app that answers messages sent through the MVVM Light default messenger.
 * Its constructor registers three handlers. The first is asynchronous and shows a dialog for each
 * known notification, returning that dialog's result. The second hands the frame's
 * NavigationService to the sender, and the third adds status messages at the bottom. The remaining
 * handlers back title-bar buttons for close, maximize, minimize and restore, plus a back button
 * that navigates the same frame.
 */
namespace ModConflictDetector
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using AsyncMvvmMessenger;
    using FENLAVIA.Extensions.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using ModConflictDetector.Dialogs;
    using ModConflictDetector.Model;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : EWindow
    {
        System.IDisposable notificationMessageToken;

        public MainWindow()
        {
            this.InitializeComponent();

            // Registered with object as the result type, which matches MessageProcessingAsync: it
            // returns each dialog's result, or null when the notification is unknown.
            this.notificationMessageToken = Messenger.Default.RegisterAsyncMessage<NotificationMessage<object>, object>(this.MessageProcessingAsync);

            Messenger.Default.Register<NotificationMessageAction<NavigationService>>(this, this.MessageProcessing);
            Messenger.Default.Register<InformationMessageOnScreen>(this, this.InformationMessageOnScreenProcessing);

            this.Anim.Opacity = 1.0;
        }

        /// <summary>
        /// Processes the messages from other parts of the program
        /// </summary>
        /// <param name="arg">The message received</param>
        private async Task<object> MessageProcessingAsync(NotificationMessage<object> arg)
        {
            // The match is by exact, case-sensitive string, so a misspelled notification falls
            // through to the final null rather than failing.
            switch (arg.Notification)
            {
                case "GetGameDir":
                    return await this.Dialog.ShowDialog(new GetGameDir());

                case "GetInstallation":
                    return await this.Dialog.ShowDialog(new Welcome());

                case "DeleteFile":
                    // Content must be a List<ModInfo>: any other type throws InvalidCastException
                    // here, while a null Content passes the cast unchanged.
                    return await this.Dialog.ShowDialog(new DeleteFile((List<ModInfo>)arg.Content));

                case "CFGFileNotSaved":
                    return await this.Dialog.ShowDialog(new CFGFileNotSaved());
            }

            return null;
        }

        /// <summary>
        /// Processes a message to display one of the messages in the bottom
        /// </summary>
        /// <param name="obj">The message</param>
        private void InformationMessageOnScreenProcessing(InformationMessageOnScreen obj)
        {
            // Invoke marshals the work onto the UI thread, so senders on background threads can
            // still add to the Messages control; the sender's thread waits until the message is
            // added.
            this.Dispatcher.Invoke(new System.Action(() => {
                this.Messages.AddMessage(new FENLAVIA.Extensions.Controls.UIMessage()
                {
                    DoNotClean = obj.AlwaysDisplay,
                    TypesMessages = obj.Rating,
                    Text = obj.TextMessage
                });
            }));
        }

        /// <summary>
        /// Processes a message to navigate
        /// </summary>
        /// <param name="obj">The message</param>
        private void MessageProcessing(NotificationMessageAction<NavigationService> obj)
        {
            switch (obj.Notification)
            {
                case "NavigationService":
                    // Execute runs the callback the sender supplied, passing it the frame's
                    // navigation service so pages can navigate without a reference to this window;
                    // other notifications are ignored.
                    obj.Execute(this.menulist.NavigationService);
                    break;
            }
        }

        /*
         * Code to implement the minimize, maximize and close buttons
         * 
         */

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Close, and the buttons without their own CanExecute handler, are always enabled.
            e.CanExecute = true;
        }

        private void CommandBinding_CanExecute_Max(object sender, CanExecuteRoutedEventArgs e)
        {
            // This handler and the one below set opposite visibilities from the same WindowState
            // test. When maximized, the button handled here collapses and the other shows;
            // otherwise the reverse, so exactly one of the pair is visible. Both update whenever
            // WPF re-queries CanExecute.
            Button b = e.OriginalSource as Button;
            if (this.WindowState == WindowState.Maximized)
                b.Visibility = Visibility.Collapsed;
            else
                b.Visibility = Visibility.Visible;

            e.CanExecute = true;
        }

        private void CommandBinding_CanExecute_Min(object sender, CanExecuteRoutedEventArgs e)
        {
            Button b = e.OriginalSource as Button;
            if (this.WindowState == WindowState.Maximized)
                b.Visibility = Visibility.Visible;
            else
                b.Visibility = Visibility.Collapsed;

            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        /// <summary>
        /// Executes the go-back command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // GoBack throws when the back stack is empty, so the CanGoBack check turns a click
            // with no history into a no-op.
            if (this.menulist.NavigationService.CanGoBack)
                this.menulist.NavigationService.GoBack();
        }
    }
}

using GalaSoft.MvvmLight.Messaging;

namespace ModConflictDetector.Model.Message
{
    /// <summary>
    /// Class DialogMessage.
    /// Implements the <see cref="GalaSoft.MvvmLight.Messaging.MessageBase" />
    /// </summary>
    /// <seealso cref="GalaSoft.MvvmLight.Messaging.MessageBase" />
    public class DialogMessage<TContent> : MessageBase
    {
        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>The content.</value>
        public TContent Content
        { get; private set; }

        /// <summary>
        /// Gets the name dialog.
        /// </summary>
        /// <value>The name dialog.</value>
        public string NameDialog
        { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogMessage{TContent}" /> class.
        /// </summary>
        /// <param name="nameDialog">Name of the dialog.</param>
        /// <param name="content">The content.</param>
        public DialogMessage(string nameDialog, TContent content)
        {
            // Neither argument is checked, so a null name or null content is carried as given.
            this.Content = content;
            this.NameDialog = nameDialog;
        }
    }
}

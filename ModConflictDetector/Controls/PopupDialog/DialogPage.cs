using System.Threading.Tasks;
using System.Windows.Controls;

namespace ModConflictDetector.Controls.PopupDialog
{
    /// <summary>
    /// Содержимое диалога в DialogFrame; Close передает ответ ожидающему.
    /// </summary>
    public class DialogPage : UserControl
    {
        internal TaskCompletionSource<object> Result { get; } = new TaskCompletionSource<object>();

        public void Close(object result)
        {
            Result.TrySetResult(result);
        }

        /// <summary>
        /// Закрывает диалог без ответа (null).
        /// </summary>
        public void Cancel()
        {
            Close(null);
        }
    }
}

/*
 * Wraps a messenger payload together with a completion source, so a sender can await an answer
 * from whoever receives it. Receivers post the answer or a failure through SetResult or
 * SetException, and the sender reads it through Task.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;

namespace AsyncMvvmMessenger
{
    class AsyncMessage<TMessage> : MessageBase
        where TMessage : MessageBase
    {
        /// <summary>
        /// Completes only once; when several receivers answer, the first answer counts.
        /// </summary>
        readonly TaskCompletionSource<object> source = new TaskCompletionSource<object>();

        public TMessage InnerMessage { get; private set; }

        public Task<object> Task
        {
            get { return source.Task; }
        }

        public AsyncMessage(TMessage innerMessage)
        {
            InnerMessage = innerMessage;
        }

        public void SetResult(object result)
        {
            source.TrySetResult(result);
        }

        public void SetException(Exception ex)
        {
            // A failure that arrives first also fixes the outcome; any later SetResult is ignored.
            source.TrySetException(ex);
        }
    }
}

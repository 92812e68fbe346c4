/*
 * Registers a handler on an MVVM Light messenger for AsyncMessage wrappers of one message type.
 * The handler runs the async callback on each inner message and completes the wrapper's task with
 * the callback's result or exception. Dispose unregisters the handler and clears its references,
 * so a second Dispose does nothing.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;

namespace AsyncMvvmMessenger
{
    class AsyncMessageReceiver<TMessage> : IDisposable
        where TMessage : MessageBase
    {
        IMessenger messenger;
        Func<TMessage, Task<object>> callback;
        object token;

        public AsyncMessageReceiver(IMessenger messenger, object token, bool receiveDerivedMessagesToo, Func<TMessage, Task<object>> callback)
        {
            this.messenger = messenger;
            this.token = token;
            this.callback = callback;

            messenger.Register<AsyncMessage<TMessage>>(this, token, receiveDerivedMessagesToo, ReceiveAsyncMessage);
        }

        /// <summary>
        /// Exceptions are caught and put on the message, because an async void method has no task
        /// of its own to carry them.
        /// </summary>
        async void ReceiveAsyncMessage(AsyncMessage<TMessage> m)
        {
            try
            {
                var result = await callback(m.InnerMessage);
                m.SetResult(result);
            }
            catch (Exception e)
            {
                m.SetException(e);
            }
        }

        public void Dispose()
        {
            // callback is set to null by the first Dispose, so here it serves as the
            // already-disposed flag.
            if (callback == null)
                return;

            messenger.Unregister<AsyncMessage<TMessage>>(this, token, ReceiveAsyncMessage);
            callback = null;
            token = null;
            messenger = null;
        }
    }
}

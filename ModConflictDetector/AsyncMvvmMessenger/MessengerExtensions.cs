/*
 * Extension methods on IMessenger add a request/response layer. SendAsync wraps a message in an
 * AsyncMessage, broadcasts it and returns the wrapper's task. The RegisterAsyncMessage overloads
 * build an AsyncMessageReceiver that answers such wrappers, and the returned IDisposable is the
 * only handle for unregistering it. Callbacks with no result are adapted to answer null. Typed
 * callbacks have their result boxed to object, which the two-type-parameter SendAsync casts back.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;

namespace AsyncMvvmMessenger
{
    public static class MessengerExtensions
    {
        public static Task SendAsync<TMessage>(this IMessenger self, TMessage message)
            where TMessage : MessageBase
        {
            var asyncMessage = new AsyncMessage<TMessage>(message);
            // Only receivers complete the task, so if none answers this wrapper type, the returned
            // task never finishes.
            self.Send(asyncMessage);
            return asyncMessage.Task;
        }

        public static async Task<TResult> SendAsync<TMessage, TResult>(this IMessenger self, TMessage message)
            where TMessage : MessageBase
        {
            var asyncMessage = new AsyncMessage<TMessage>(message);
            self.Send(asyncMessage);
            // The cast throws if the receiver returned another type, or if a no-result receiver
            // answered null for a value-type TResult.
            return (TResult)await asyncMessage.Task;
        }

        public static IDisposable RegisterAsyncMessage<TMessage>(this IMessenger self, object token, Func<TMessage, Task> callback)
            where TMessage : MessageBase
        {
            // Overloads that take no receiveDerivedMessagesToo argument pass false.
            return new AsyncMessageReceiver<TMessage>(self, token, false, async m =>
            {
                await callback(m);
                return null;
            });
        }

        public static IDisposable RegisterAsyncMessage<TMessage>(this IMessenger self, Func<TMessage, Task> callback)
            where TMessage : MessageBase
        {
            // Overloads without a token register with a null token.
            return new AsyncMessageReceiver<TMessage>(self, null, false, async m =>
            {
                await callback(m);
                return null;
            });
        }

        public static IDisposable RegisterAsyncMessage<TMessage>(this IMessenger self, object token, bool receiveDerivedMessagesToo, Func<TMessage, Task> callback)
            where TMessage : MessageBase
        {
            return new AsyncMessageReceiver<TMessage>(self, token, receiveDerivedMessagesToo, async m =>
            {
                await callback(m);
                return null;
            });
        }

        public static IDisposable RegisterAsyncMessage<TMessage, TResult>(this IMessenger self, object token, Func<TMessage, Task<TResult>> callback)
            where TMessage : MessageBase
        {
            return new AsyncMessageReceiver<TMessage>(self, token, false, async m =>
            {
                // The typed result is boxed to object for the receiver; the sender's cast recovers
                // it.
                return await callback(m);
            });
        }

        public static IDisposable RegisterAsyncMessage<TMessage, TResult>(this IMessenger self, Func<TMessage, Task<TResult>> callback)
            where TMessage : MessageBase
        {
            return new AsyncMessageReceiver<TMessage>(self, null, false, async m =>
            {
                return await callback(m);
            });
        }

        public static IDisposable RegisterAsyncMessage<TMessage, TResult>(this IMessenger self, object token, bool receiveDerivedMessagesToo, Func<TMessage, Task<TResult>> callback)
            where TMessage : MessageBase
        {
            return new AsyncMessageReceiver<TMessage>(self, token, receiveDerivedMessagesToo, async m =>
            {
                return await callback(m);
            });
        }
    }
}

// Stands in for the backport's ConnectEventArgs (a copy of .NET's internal ConnectHelper one): completes a pending Socket.ConnectAsync as a Task.
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace System.Net.Http
{
    internal sealed class ConnectEventArgs : SocketAsyncEventArgs
    {
        /// <summary>
        /// Completes when a pending connect ends: with success, or with a SocketException of its
        /// SocketError (a connect cancelled through Socket.CancelConnectAsync ends as OperationAborted).
        /// </summary>
        public AsyncTaskMethodBuilder Builder { get; private set; }

        /// <summary>
        /// Prepares one connect. Cancellation reaches the socket through Socket.CancelConnectAsync,
        /// which the caller registers on the token.
        /// </summary>
        public void Initialize(CancellationToken cancellationToken)
        {
            var builder = new AsyncTaskMethodBuilder();
            // Create the task now, so every copy of this struct shares it.
            _ = builder.Task;
            Builder = builder;
        }

        /// <summary>
        /// Drops the finished connect's task.
        /// </summary>
        public void Clear()
        {
            Builder = default;
        }

        protected override void OnCompleted(SocketAsyncEventArgs e)
        {
            if (SocketError == SocketError.Success)
            {
                Builder.SetResult();
            }
            else
            {
                Builder.SetException(new SocketException((int)SocketError));
            }
        }
    }
}

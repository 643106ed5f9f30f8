// Stands in for the backport's CancellationHelper (a copy of .NET's internal one): turns a failure caused by cancellation into a cancellation.
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http
{
    internal static class CancellationHelper
    {
        /// <summary>
        /// True when the token was cancelled and the exception is not already a cancellation.
        /// </summary>
        internal static bool ShouldWrapInOperationCanceledException(Exception exception, CancellationToken cancellationToken)
        {
            return !(exception is OperationCanceledException) && cancellationToken.IsCancellationRequested;
        }

        internal static Exception CreateOperationCanceledException(Exception innerException, CancellationToken cancellationToken)
        {
            return new TaskCanceledException("The operation was canceled.", innerException, cancellationToken);
        }
    }
}

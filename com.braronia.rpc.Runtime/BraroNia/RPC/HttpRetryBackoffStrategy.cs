using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;

namespace BraroNia.RPC
{
    /// <summary>
    /// HTTP retry strategy
    /// </summary>
    public enum HttpRetryBackoffStrategy
    {
        FixedDelay,    // Fixed delay
        /// <summary>
        /// Delay grows with each retry attempt instead of staying constant.
        /// </summary>
        Exponential    // Exponential backoff
    }
}

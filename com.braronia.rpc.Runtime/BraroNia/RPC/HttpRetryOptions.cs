using System;

namespace BraroNia.RPC
{
    /// <summary>
    /// How HttpRetryHandler retries a request. The defaults equal those of Builder.WithHttpRetry():
    /// 3 retries, exponential backoff from 150 ms capped at 2 s, +/- 20% jitter, Retry-After honoured.
    /// </summary>
    public class HttpRetryOptions
    {
        /// <summary>
        /// Retries after the first attempt; 0 turns retrying off.
        /// </summary>
        public int MaxRetries { get; set; } = 3;

        public HttpRetryBackoffStrategy BackoffStrategy { get; set; } = HttpRetryBackoffStrategy.Exponential;

        /// <summary>
        /// Delay before the first retry; Exponential doubles it for each later one.
        /// </summary>
        public TimeSpan BaseDelay { get; set; } = TimeSpan.FromMilliseconds(150);

        /// <summary>
        /// Upper bound of the backoff delay before jitter is applied.
        /// </summary>
        public TimeSpan MaxDelay { get; set; } = TimeSpan.FromMilliseconds(2000);

        /// <summary>
        /// Each delay is moved by a random amount of up to this fraction of it, up or down.
        /// </summary>
        public float JitterRatio { get; set; } = 0.2f;

        /// <summary>
        /// When set, a Retry-After header on a retryable reply replaces the computed delay.
        /// </summary>
        public bool RespectRetryAfterHeader { get; set; } = true;
    }
}

/*
 * Sends each request through the inner handler and, after a thrown HttpRequestException or a
 * retryable reply, waits and sends the same request again. Retries continue until MaxRetries of
 * them have been made. The wait comes from the reply's Retry-After header when the options allow
 * it. Otherwise it is BaseDelay, doubled for each attempt under the exponential strategy, capped
 * at MaxDelay and then spread by random jitter.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BraroNia.RPC
{
    /// <summary>
    /// Resends a request after a transport failure (HttpRequestException) or a retryable status
    /// (5xx, 408, 429), up to MaxRetries times, waiting the backoff delay between attempts.
    /// The last reply or failure is returned or thrown as it is.
    /// </summary>
    public class HttpRetryHandler : DelegatingHandler
    {
        /// <summary>
        /// Shared by every handler instance; Random is not thread-safe, so each draw is made under
        /// a lock on it.
        /// </summary>
        static readonly Random jitterRand = new Random();

        readonly HttpRetryOptions options;

        public HttpRetryHandler(HttpMessageHandler innerHandler, HttpRetryOptions options)
            : base(innerHandler)
        {
            this.options = options;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The body is a one-shot stream; buffered, it can be sent again on a retry.
            if (request.Content != null)
            {
                await request.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            }

            // attempt counts the retries already made. With MaxRetries 2 the request goes out at
            // most three times, as attempts 0, 1 and 2. At attempt 2 any reply is returned, and an
            // exception is no longer caught by the filter.
            for (int attempt = 0; ; attempt++)
            {
                HttpResponseMessage response;
                try
                {
                    response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                }
                catch (HttpRequestException) when (attempt < options.MaxRetries && !cancellationToken.IsCancellationRequested)
                {
                    // A thrown failure has no reply, so its wait never uses Retry-After. A
                    // cancellation during the wait throws instead of retrying.
                    await Task.Delay(GetDelay(attempt, null), cancellationToken).ConfigureAwait(false);
                    continue;
                }

                if (attempt >= options.MaxRetries || !IsRetryable(response.StatusCode))
                {
                    return response;
                }

                TimeSpan delay = GetDelay(attempt, response);
                // The reply is disposed only after GetDelay has read its headers.
                response.Dispose();
                await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
            }
        }

        static bool IsRetryable(HttpStatusCode status)
        {
            int code = (int)status;
            return code >= 500 || code == 408 || code == 429;
        }

        TimeSpan GetDelay(int attempt, HttpResponseMessage response)
        {
            if (options.RespectRetryAfterHeader && response?.Headers.RetryAfter != null)
            {
                var retryAfter = response.Headers.RetryAfter;
                // Retry-After gives either a delta or a date. A date already past gives a negative
                // wait, which the next line raises to zero.
                TimeSpan wait = retryAfter.Delta ?? (retryAfter.Date.Value - DateTimeOffset.UtcNow);
                return wait > TimeSpan.Zero ? wait : TimeSpan.Zero;
            }

            double ms = options.BaseDelay.TotalMilliseconds;
            if (options.BackoffStrategy == HttpRetryBackoffStrategy.Exponential)
            {
                // Example: with BaseDelay 200 ms, attempt 2 gives 800 ms. The cap is applied
                // before jitter, so the final wait can go past MaxDelay by up to JitterRatio of
                // it.
                ms *= Math.Pow(2, attempt);
            }
            ms = Math.Min(ms, options.MaxDelay.TotalMilliseconds);

            double jitter;
            lock (jitterRand)
            {
                jitter = jitterRand.NextDouble() * 2 - 1;
            }
            // jitter lies in [-1, 1). With 800 ms and JitterRatio 0.25, the wait falls between 600
            // and 1000 ms.
            ms += ms * options.JitterRatio * jitter;
            // The floor at zero matters only when JitterRatio is above 1, because only then can
            // the jitter take ms below zero.
            return TimeSpan.FromMilliseconds(Math.Max(0, ms));
        }
    }
}

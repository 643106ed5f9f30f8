/*
 * Adds Result-style combinators to UniRx observables of IResult, plus an exponential-backoff
 * retry. AndThen and OrElse switch to another observable depending on whether a result is Ok or
 * Err, while Map and MapErr change the Ok value or the error in place. An Err skips every Ok-side
 * step and keeps flowing as an Err, so a chain stops doing work at the first failure without
 * raising an exception. OnErrorExponentialRetry subscribes again to a failing source with doubling
 * delays.
 */
using System;
using BraroNia.Services.Core;
using UniRx;
using UnityEngine;

namespace BraroNia.Services.Accounts.Utils
{
    public static class ObservableResultExtension
    {
        /// <summary>
        /// 对IObservable 进行链式操作
        /// </summary>
        /// <returns></returns>
        public static IObservable<IResult<TR, TE>> AndThen<T, TE, TR>(this IObservable<IResult<T, TE>> source, Func<T, IObservable<IResult<TR, TE>>> selector)
        {
            // SelectMany flattens the observable that selector returns, so each Ok value becomes
            // the emissions of that inner stream.
            return source.SelectMany(r =>
            {
                // A null item becomes an ArgumentException, which ends the stream through OnError
                // instead of producing an Err result.
                if (r is null)
                {
                    Debug.Log($"AndThen: source is null + {typeof(T)}");
                    throw new ArgumentException("AndThen: source is null");
                }

                if (!r.IsOk())
                {
                    // The Err is rewrapped with the new Ok type TR but keeps the same error, and
                    // selector is not called.
                    return Observable.Return(Result<TR, TE>.Err(r.Error));
                }

                return selector(r.Unwrap());
            });
        }

        public static IObservable<IResult<TR, TE>> Map<T, TE, TR>(this IObservable<IResult<T, TE>> source, Func<T, TR> selector)
        {
            // Synchronous counterpart of AndThen: selector maps the Ok value directly, and Err
            // values keep their error under the new Ok type.
            return source.Select(r => r.IsOk() ? Result<TR, TE>.Ok(selector(r.Unwrap())) : Result<TR, TE>.Err(r.Error));
        }

        public static IObservable<IResult<T, TR>> OrElse<T, TE, TR>(this IObservable<IResult<T, TE>> source, Func<TE, IObservable<IResult<T, TR>>> selector)
        {
            return source.SelectMany(r =>
            {
                // Mirror of AndThen on the error side: Ok values pass through retyped to the new
                // error type TR, and only Err values reach selector.
                return r.IsOk() ? Observable.Return(Result<T, TR>.Ok(r.Unwrap())) : selector(r.Error);
            });
        }

        public static IObservable<IResult<T, TR>> MapErr<T, TE, TR>(this IObservable<IResult<T, TE>> source, Func<TE, TR> selector)
        {
            return source.Select(r =>
            {
                if (r is null)
                {
                    Debug.Log($"MapErr: source is null + {typeof(T)}");
                    throw new ArgumentException("MapErr: source is null");
                }

                // Only Err values reach selector; Ok values are rewrapped with the new error type.
                IResult<T, TR> result = r.IsOk() ? Result<T, TR>.Ok(r.Unwrap()) : Result<T, TR>.Err(selector(r.Error));
                Debug.Log($"MapErr: result is null? {result is null}");
                return result;
            });
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Extensions Unity
        /////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 可被Unity序列化的UniRx.ObservableRetryExtensions.RetryWithBackOff()
        /// 重试逻辑，每次指数级增长
        /// </summary>
        /// <typeparam name="TSource">Observableの型</typeparam>
        /// <typeparam name="TException">リトライ対象とする例外の型</typeparam>
        /// <param name="source">監視シーケンスオブジェクト</param>
        /// <param name="onError">例外発生時に発行する処理</param>
        /// <param name="retryCount">リトライ回数</param>
        /// <param name="initialDelay">次回リトライまでの初期待機時間 - 次回リトライまでの待機時間はinitialDelay * 2 ^ n となる. (n: 現在のリトライ回数).</param>
        /// <param name="delayScheduler">次回リトライまで待機するスケジューラ</param>
        /// <returns>リトライ可能SequenceのObservable</returns>
        public static IObservable<TSource> OnErrorExponentialRetry<TSource, TException>(
            this IObservable<TSource> source,
            Action<TException> onError,
            int retryCount,
            TimeSpan initialDelay,
            IScheduler delayScheduler) where TException : Exception
        {
            // Defer gives every subscription its own count and delay, so separate subscribers
            // don't share retry attempts.
            return Observable.Defer(() =>
            {
                var count = 0;
                // A negative initialDelay counts as zero.
                var delayTime = initialDelay.Ticks < 0 ? TimeSpan.Zero : initialDelay;
                IObservable<TSource> self = null;
                // self is the Catch-wrapped source, so each retry passes through this handler
                // again and keeps raising the same count.
                self = source.Catch((TException ex) =>
                {
                    onError(ex);
                    // onError runs for every caught failure, the last one included. With
                    // retryCount 3 the source is subscribed at most three times; a retryCount of 1
                    // or less means no retry.
                    if (++count < retryCount)
                    {
                        // The delay doubles per retry: with initialDelay 1s, the retries wait 1s,
                        // then 2s, then 4s.
                        var delay = TimeSpan.FromMilliseconds(delayTime.TotalMilliseconds * Math.Pow(2, count - 1));
                        // スケジューラーをCurrentThreadに戻しておく
                        return self.DelaySubscription(delay, delayScheduler).SubscribeOn(Scheduler.CurrentThread);
                    }

                    // Once the attempts are used up, the last exception reaches the subscriber.
                    return Observable.Throw<TSource>(ex);
                });
                return self;
            });
        }
    }
}

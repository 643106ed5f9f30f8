/*
 * Turns callback-based native one-key login calls into awaitable Tasks. Each public operation
 * calls CreateRequestInfo, which allocates an id, a TaskCompletionSource and an optional timeout
 * and stores them in the shared static _pendingRequests; the caller then passes that id and
 * OnOneKeyCallback to a native entry point. When native code calls back with the id and a JSON
 * result, OnOneKeyCallback deserializes it and either completes the Task or, when the request's
 * ShouldCompleteTask returns false, raises OnIntermediateCallback and keeps waiting. A request can
 * also end through its own timeout, the five-minute sweep timer, CompleteRequest or
 * CancelAllPendingRequests. Each of these paths completes the Task only after its own TryRemove
 * succeeds, so only the path that wins the removal sets the result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BraroNia.Services.Features.Accounts;
using Newtonsoft.Json;
using UnityEngine;

namespace BraroNia.Services.Accounts
{
    /// <summary>
    /// 请求信息类
    /// </summary>
    public class RequestInfo
    {
        /// <summary>
        /// 请求ID
        /// </summary>
        public int RequestId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public OneKeyOperationType OperationType { get; set; }

        /// <summary>
        /// 请求的TaskCompletionSource
        /// </summary>
        public TaskCompletionSource<TXAuthResult> TaskCompletionSource { get; set; }

        /// <summary>
        /// 请求创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 超时取消令牌源
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// 是否启用自动清理（默认true）
        /// </summary>
        public bool EnableTimeoutCleanup { get; set; } = true;

        /// <summary>
        /// 完成任务的条件判断回调（默认返回true，即第一次回调就完成）
        /// </summary>
        public ShouldCompleteTaskDelegate ShouldCompleteTask { get; set; }
    }

    /// <summary>
    /// All state is static, so every caller shares one pending-request table, one id counter and
    /// one sweep timer, and the static constructor starts that timer on first use of the class.
    /// </summary>
    public class OneKeyBridge
    {
        public const string Tag = "OneKeyBridgeiOS";

        /// <summary>
        /// 存储所有待处理的请求，通过ConcurrentDictionary保证线程安全
        /// </summary>
        private static readonly ConcurrentDictionary<int, RequestInfo> _pendingRequests = new ConcurrentDictionary<int, RequestInfo>();

        /// <summary>
        /// 请求ID生成器
        /// </summary>
        private static int _requestIdCounter = 0;

        /// <summary>
        /// 默认超时时间（秒）
        /// </summary>
        private const int DefaultTimeoutSeconds = 30;

        /// <summary>
        /// 超时清理定时器
        /// </summary>
        private static Timer _cleanupTimer;

        /// <summary>
        /// Signature native code uses to report back; the requestId it supplies is looked up in
        /// _pendingRequests to match the reply to its waiting entry.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OneKeyUnityCallback(int requestId, string resultJson);

        /// <summary>
        /// Each native entry point takes the request id and the callback and returns nothing, so
        /// every result arrives later through OnOneKeyCallback.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "OneKeySetAuthSDKInfo")]
        private static extern void OneKeySetAuthSDKInfo(int requestId, string info, OneKeyUnityCallback callback);

        [DllImport("__Internal", EntryPoint = "OneKeyAccelerateLoginPageWithTimeout")]
        private static extern void OneKeyAccelerateLoginPageWithTimeout(int requestId, double timeout, OneKeyUnityCallback callback);

        [DllImport("__Internal", EntryPoint = "OneKeyCheckEnvAvailableWithAuthType")]
        private static extern void OneKeyCheckEnvAvailableWithAuthType(int requestId, int authType, OneKeyUnityCallback callback);

        [DllImport("__Internal", EntryPoint = "OneKeyGetLoginTokenWithTimeout")]
        private static extern void OneKeyGetLoginTokenWithTimeout(int requestId, double timeout, string privacyJson, OneKeyUnityCallback callback);

        [DllImport("__Internal", EntryPoint = "OneKeyCancelLoginVCAnimatedWithComplete")]
        private static extern void OneKeyCancelLoginVCAnimatedWithComplete(int requestId, bool animated, OneKeyUnityCallback callback);


        /// <summary>
        /// 中间回调事件（用于ShouldCompleteTask返回false时的中间状态通知）
        /// </summary>
        public static event IntermediateCallbackDelegate OnIntermediateCallback;

        /// <summary>
        /// System.Threading.Timer runs the sweep on a thread-pool thread, first 30 seconds after
        /// the class is first used and then every 30 seconds.
        /// </summary>
        static OneKeyBridge()
        {
            // 启动超时清理定时器
            _cleanupTimer = new Timer(CleanupTimeoutRequests, null, TimeSpan.FromSeconds(DefaultTimeoutSeconds), TimeSpan.FromSeconds(DefaultTimeoutSeconds));
        }

        /// <summary>
        /// 一键登录回调处理方法（带PInvoke属性，供C++调用）
        /// </summary>
        /// <param name="requestId">请求ID</param>
        /// <param name="resultJson">结果JSON字符串</param>
        [AOT.MonoPInvokeCallback(typeof(OneKeyUnityCallback))]
        private static void OnOneKeyCallback(int requestId, string resultJson)
        {
            // Native code may call this several times for one id; only a result that passes
            // ShouldCompleteTask ends the request, or the first result when that delegate is null,
            // and the rest go to OnIntermediateCallback.
            Debug.Log($"{Tag} OnOneKeyCallback requestId:{requestId}, result:{resultJson}");

            // 根据requestId找到对应的请求
            if (_pendingRequests.TryGetValue(requestId, out RequestInfo requestInfo))
            {
                // Any exception in this block, from deserialization or from ShouldCompleteTask,
                // fails the request's Task with that exception instead of leaving it pending.
                try
                {
                    var result = JsonConvert.DeserializeObject<TXAuthResult>(resultJson);

                    // 判断是否应该完成任务
                    if (requestInfo.ShouldCompleteTask?.Invoke(result) ?? true)
                    {
                        // 完成任务
                        if (_pendingRequests.TryRemove(requestId, out var removedRequest))
                        {
                            // Removing before cancelling matters: Cancel runs the timeout
                            // registration synchronously, its own TryRemove then fails, and so the
                            // timeout result is not also set on this Task.
                            removedRequest.CancellationTokenSource?.Cancel();
                            removedRequest.CancellationTokenSource?.Dispose();
                            // SetResult may run the awaiting code's continuations inline, on this
                            // native callback thread.
                            removedRequest.TaskCompletionSource.SetResult(result);

                            Debug.Log($"{Tag} 请求完成: {removedRequest.OperationType}, requestId: {requestId}， resultCode: {result.ResultCode}");
                        }
                    }
                    else
                    {
                        // 中间回调，不完成任务
                        Debug.Log($"{Tag} 中间回调: {requestInfo.OperationType}, requestId: {requestId}, resultCode: {result.ResultCode}");
                        // The event carries only the result, not the request id, so subscribers
                        // cannot tell which pending request it belongs to.
                        OnIntermediateCallback?.Invoke(result);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("OneKeyBridgeiOS 解析结果JSON失败: " + ex.Message);

                    // TryRemove skips completion when another path has already removed and
                    // finished this request.
                    if (_pendingRequests.TryRemove(requestId, out var removedRequest))
                    {
                        removedRequest.CancellationTokenSource?.Cancel();
                        removedRequest.CancellationTokenSource?.Dispose();
                        removedRequest.TaskCompletionSource.SetException(ex);
                    }
                }
            }
            else
            {
                Debug.LogWarning($"{Tag} 未找到对应的请求信息, requestId: {requestId}");
            }
        }

        /// <summary>
        /// 生成唯一的请求ID
        /// </summary>
        private static int GenerateRequestId(OneKeyOperationType operationType)
        {
            // Interlocked.Increment keeps the counter distinct for threads that create requests at
            // the same moment.
            var counter = Interlocked.Increment(ref _requestIdCounter);
            // The operation type fills the high part and the counter's last five digits the low
            // part: with an enum value of 2 and counter 123456 the id is 200000 + 23456 = 223456,
            // so ids of one type cycle through 100000 values.
            return (int)operationType * 100000 + (counter % 100000);
        }

        /// <summary>
        /// 创建新的请求信息（公共逻辑）
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <param name="timeoutSeconds">超时时间（秒），-1表示不超时</param>
        /// <param name="enableTimeoutCleanup">是否启用自动清理，默认true</param>
        /// <param name="shouldCompleteTask">完成任务判断回调，默认返回true</param>
        /// <returns>请求信息</returns>
        private static RequestInfo CreateRequestInfo(OneKeyOperationType operationType, int timeoutSeconds = DefaultTimeoutSeconds, bool enableTimeoutCleanup = true, ShouldCompleteTaskDelegate shouldCompleteTask = null)
        {
            var requestId = GenerateRequestId(operationType);
            var taskCompletionSource = new TaskCompletionSource<TXAuthResult>();

            // 创建取消令牌
            var cancellationTokenSource = new CancellationTokenSource();

            // CreateTime is what the five-minute sweep in CleanupTimeoutRequests compares; both
            // places read DateTime.Now, so they use the same clock.
            var requestInfo = new RequestInfo
            {
                RequestId = requestId,
                OperationType = operationType,
                TaskCompletionSource = taskCompletionSource,
                CreateTime = DateTime.Now,
                CancellationTokenSource = cancellationTokenSource,
                EnableTimeoutCleanup = enableTimeoutCleanup,
                ShouldCompleteTask = shouldCompleteTask
            };

            // 如果设置了有效超时时间，注册超时取消
            if (timeoutSeconds > 0 && enableTimeoutCleanup)
            {
                // When the token fires, whichever of this callback and OnOneKeyCallback removes
                // the entry first completes the Task, so a late native reply is only logged as
                // unknown. The Task then completes normally with code 600015 rather than faulting
                // or being cancelled.
                cancellationTokenSource.Token.Register(() =>
                {
                    if (_pendingRequests.TryRemove(requestId, out var req))
                    {
                        Debug.LogWarning($"{Tag} 请求超时: {operationType}, requestId: {requestId}");

                        // 返回超时错误
                        var errorResult = new TXAuthResult
                        {
                            ResultCode = "600015",
                            Message = $"请求超时: {operationType}"
                        };

                        req.TaskCompletionSource.SetResult(errorResult);
                    }
                });

                // 设置超时时间
                cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            }

            // The entry is stored before the caller makes the native call, so a callback that
            // arrives immediately still finds it.
            _pendingRequests[requestId] = requestInfo;

            return requestInfo;
        }

        /// <summary>
        /// 清理超时的请求（定时器回调）
        /// </summary>
        private static void CleanupTimeoutRequests(object state)
        {
            var now = DateTime.Now;
            // Example: a request created 5 minutes 10 seconds before a sweep is older than the
            // threshold and is removed, while one created 4 minutes before waits for a later
            // sweep.
            var timeoutThreshold = now.AddMinutes(-5); // 5分钟超时清理

            var expiredKeys = new List<int>();

            // Keys are collected first and removed afterwards. Requests built with
            // enableTimeoutCleanup false, such as GetLoginToken, are never selected here.
            foreach (var kvp in _pendingRequests)
            {
                // 只清理启用了超时清理的请求
                if (kvp.Value.EnableTimeoutCleanup && kvp.Value.CreateTime < timeoutThreshold)
                {
                    expiredKeys.Add(kvp.Key);
                }
            }

            foreach (var key in expiredKeys)
            {
                if (_pendingRequests.TryRemove(key, out var requestInfo))
                {
                    Debug.LogWarning($"{Tag} 清理超时请求: {requestInfo.OperationType}, requestId: {key}");
                    // Cancel also fires any per-request timeout registration, but the entry is
                    // already removed, so that callback does nothing.
                    requestInfo.CancellationTokenSource?.Cancel();
                    requestInfo.CancellationTokenSource?.Dispose();

                    var timeoutResult = new TXAuthResult
                    {
                        ResultCode = "600015",
                        Message = "请求超时被清理"
                    };

                    // TrySetResult does not throw if the Task already has a result.
                    requestInfo.TaskCompletionSource.TrySetResult(timeoutResult);
                }
            }

            if (expiredKeys.Count > 0)
            {
                Debug.Log($"{Tag} 清理了 {expiredKeys.Count} 个超时请求");
            }
        }

        /// <summary>
        /// 获取当前待处理请求数量
        /// </summary>
        public static int GetPendingRequestCount()
        {
            // The count includes requests that are still receiving intermediate callbacks, such as
            // an open GetLoginToken.
            return _pendingRequests.Count;
        }

        /// <summary>
        /// 获取指定操作类型的待处理请求数量
        /// </summary>
        public static int GetPendingRequestCount(OneKeyOperationType operationType)
        {
            // Other threads keep adding and removing entries, so the count may already differ by
            // the time it is returned.
            var count = 0;
            foreach (var kvp in _pendingRequests)
            {
                if (kvp.Value.OperationType == operationType)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 设置AuthSDK信息
        /// </summary>
        /// <param name="info">认证信息</param>
        /// <param name="timeoutSeconds">超时时间（秒），-1表示不超时</param>
        /// <returns>Task包装的结果</returns>
        public static Task<TXAuthResult> SetAuthSDKInfo(string info, int timeoutSeconds = DefaultTimeoutSeconds)
        {
            Debug.Log($"{Tag} SetAuthSDKInfo Start, 当前待处理请求数: {_pendingRequests.Count}");

            // A timeoutSeconds of zero or less registers no per-request timeout, which leaves only
            // the five-minute sweep to end a request that never gets a callback.
            var requestInfo = CreateRequestInfo(OneKeyOperationType.SetAuthSDKInfo, timeoutSeconds);

            OneKeySetAuthSDKInfo(requestInfo.RequestId, info, OnOneKeyCallback);

            return requestInfo.TaskCompletionSource.Task;
        }

        /// <summary>
        /// 预加载页面
        /// </summary>
        /// <param name="timeout">超时时间</param>
        /// <param name="timeoutSeconds">超时时间（秒），-1表示不超时</param>
        /// <returns>Task包装的结果</returns>
        public static Task<TXAuthResult> AccelerateLoginPage(double timeout = 3, int timeoutSeconds = DefaultTimeoutSeconds)
        {
            Debug.Log($"{Tag} AccelerateLoginPage Start, 当前待处理请求数: {_pendingRequests.Count}");

            var requestInfo = CreateRequestInfo(OneKeyOperationType.AccelerateLoginPage, timeoutSeconds);

            // timeout goes to the native call unchanged, while timeoutSeconds only sets the
            // managed Task timeout.
            OneKeyAccelerateLoginPageWithTimeout(requestInfo.RequestId, timeout, OnOneKeyCallback);

            return requestInfo.TaskCompletionSource.Task;
        }

        /// <summary>
        /// 检查环境是否可用
        /// </summary>
        /// <param name="authType">认证类型</param>
        /// <param name="timeoutSeconds">超时时间（秒），-1表示不超时</param>
        /// <returns>Task包装的结果</returns>
        public static Task<TXAuthResult> CheckEnvAvailableWithAuthType(int authType, int timeoutSeconds = DefaultTimeoutSeconds)
        {
            Debug.Log($"{Tag} CheckEnvAvailableWithAuthType Start, 当前待处理请求数: {_pendingRequests.Count}");

            var requestInfo = CreateRequestInfo(OneKeyOperationType.CheckEnvAvailable, timeoutSeconds);

            OneKeyCheckEnvAvailableWithAuthType(requestInfo.RequestId, authType, OnOneKeyCallback);

            return requestInfo.TaskCompletionSource.Task;
        }

        /// <summary>
        /// 获取登录token
        /// </summary>
        /// <param name="timeout">超时时间</param>
        /// <param name="privacyJson">隐私协议配置JSON</param>
        /// <returns>Task包装的结果</returns>
        public static Task<TXAuthResult> GetLoginTokenWithTimeout(double timeout, string privacyJson)
        {
            Debug.Log($"{Tag} GetLoginTokenWithTimeout Start, 当前待处理请求数: {_pendingRequests.Count}");

            // The login page can stay open while the user acts, so neither the per-request timeout
            // nor the sweep applies. The Task ends only on a callback that
            // DefaultGetLoginTokenShouldComplete accepts, on CompleteRequest or on
            // CancelAllPendingRequests, and other codes are routed to OnIntermediateCallback.
            var requestInfo = CreateRequestInfo(
                OneKeyOperationType.GetLoginToken,
                timeoutSeconds: DefaultTimeoutSeconds,
                enableTimeoutCleanup: false, // 不超时取消
                shouldCompleteTask: DefaultGetLoginTokenShouldComplete
            );

            OneKeyGetLoginTokenWithTimeout(requestInfo.RequestId, timeout, privacyJson, OnOneKeyCallback);

            return requestInfo.TaskCompletionSource.Task;
        }

        /// <summary>
        /// 取消登录授权页面
        /// </summary>
        /// <param name="animated">是否显示动画</param>
        /// <returns>Task包装的结果</returns>
        public static Task<TXAuthResult> CancelLoginVCAnimatedWithComplete(bool animated)
        {
            Debug.Log($"{Tag} CancelLoginVCAnimatedWithComplete Start, 当前待处理请求数: {_pendingRequests.Count}");

            // Uses the default 30-second managed timeout.
            var requestInfo = CreateRequestInfo(OneKeyOperationType.CancelLoginVcAnimatedWithComplete, DefaultTimeoutSeconds);

            OneKeyCancelLoginVCAnimatedWithComplete(requestInfo.RequestId, animated, OnOneKeyCallback);

            return requestInfo.TaskCompletionSource.Task;
        }

        /// <summary>
        /// 手动完成请求（用于特殊情况）
        /// </summary>
        /// <param name="requestId">请求ID</param>
        /// <param name="result">结果</param>
        /// <returns>是否成功完成</returns>
        public static bool CompleteRequest(int requestId, TXAuthResult result)
        {
            // Returns false when the id is unknown or another path has already completed it; the
            // given result is set on the Task as is.
            if (_pendingRequests.TryRemove(requestId, out var requestInfo))
            {
                requestInfo.CancellationTokenSource?.Cancel();
                requestInfo.CancellationTokenSource?.Dispose();
                requestInfo.TaskCompletionSource.SetResult(result);

                Debug.Log($"{Tag} 手动完成请求: {requestInfo.OperationType}, requestId: {requestId}");
                return true;
            }

            return false;
        }

        /// <summary>
        /// 清理所有待处理的请求
        /// </summary>
        public static void CancelAllPendingRequests()
        {
            Debug.Log($"{Tag} 取消所有待处理请求，共 {_pendingRequests.Count} 个");

            // Cancel fires each registered timeout callback, so requests with a managed timeout
            // finish with code 600015. The others have no such callback and finish with the same
            // code here.
            foreach (var kvp in _pendingRequests)
            {
                // ConcurrentDictionary allows entries to be removed while it is being enumerated,
                // so removing inside this loop does not throw.
                kvp.Value.CancellationTokenSource?.Cancel();
                if (_pendingRequests.TryRemove(kvp.Key, out var requestInfo))
                {
                    requestInfo.TaskCompletionSource.TrySetResult(new TXAuthResult
                    {
                        ResultCode = "600015",
                        Message = $"请求被取消: {requestInfo.OperationType}"
                    });
                }
            }

            _pendingRequests.Clear();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public static void Dispose()
        {
            // Stops the sweep timer, then completes every pending request; only the static
            // constructor creates the timer, so sweeps do not resume after this.
            _cleanupTimer?.Dispose();
            CancelAllPendingRequests();
        }

        /// <summary>
        /// GetLoginToken默认完成条件
        /// </summary>
        private static bool DefaultGetLoginTokenShouldComplete(TXAuthResult result)
        {
            // Returning true completes the Task with this result, and returning false keeps the
            // request pending and sends the result to OnIntermediateCallback.
            var resultCode = result.ResultCode;

            switch (resultCode)
            {
                // 600000 is logged as a successful token and completes the request.
                case "600000":
                    Debug.Log($"{Tag} 获取LoginToken成功，完成Task");
                    return true;

                // 600001 is logged as the authorization page having opened, and waiting continues
                // for the user.
                case "600001":
                    Debug.Log($"{Tag} 授权页拉起成功，继续等待用户操作");
                    return false;

                // 处理用户交互的中间回调码
                case "700000":
                // These 7000xx codes are handled as user-interaction events and keep the request
                // waiting.
                case "700002":
                case "700003":
                case "700004":
                case "700006":
                case "700007":
                case "700008":
                case "700009":
                case "700020":
                    Debug.Log($"{Tag} 用户交互事件，不完成Task: {resultCode}");
                    return false;

                // Unlike the 7000xx codes listed above, 700010 and 700001 end the request.
                case "700010":
                case "700001":
                    return true;

                // Any other code, including a null ResultCode, completes the Task, so an
                // unexpected code never leaves the caller waiting.
                default:
                    Debug.Log($"{Tag} 获取LoginToken失败或环境异常，完成Task: {resultCode}");
                    return true;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BraroNia.Payment.V1;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using CoreKit.Agent;
using CoreKit.Config;
using CoreKit.External;
using CoreKit.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using static CoreKit.Agent.BasePayAgent;
using CacheOrderInfo = CoreKit.Agent.BasePayAgent.CacheOrderInfo;

namespace BraroNia.Services.Accounts.Features
{
    /// <summary>
    /// Every instance shares the static isReady flag. Each constructor call also subscribes to
    /// login results, so each instance starts a SKU fetch after a successful login.
    /// </summary>
    public class Payment
    {
        /// <summary>
        /// The shared in-flight ListSku request. While it is set, later ListSku calls return it
        /// instead of starting another. It is cleared when that request finishes or when its last
        /// subscriber disposes.
        /// </summary>
        private IObservable<IResult<List<SKU>, Failure<ListSkuErrorKind>>> waitObservable;
        private PayClient Client { get; set; }
        private AccountStateManager StateManager { get; set; }
        private PaymentState State { get; set; }

        /// <summary>
        /// Parent object for the loading window and message popups. Reading it throws when
        /// AccountSdkController has no parent set, so Purchase's Do and Finally steps need the
        /// accounts UI to be initialized first.
        /// </summary>
        private object ShowLoadingCloudSaveParent
        {
            get
            {
                if (AccountSdkController.ShowLoadingCloudSaveParent is null) throw new Exception("先初始化 AccountsUI");
                return AccountSdkController.ShowLoadingCloudSaveParent;
            }
        }

        /// <summary>
        /// Cache key for the list of Order objects that UpsertOrderInCache writes and that
        /// ConfirmOrder and ListOrder read.
        /// </summary>
        private const string CacheTag = "Orders";
        /// <summary>
        /// Cache key for the persisted list of third-party order ids that FilterOrders has seen
        /// bound to a server order. Nothing in this class removes ids from it.
        /// </summary>
        private const string CacheTagLegacy = "LegacyOrders";

        /// <summary>
        /// Holds the last successful SKU list. Failed results never replace it, so after a failure
        /// the older list stays in place.
        /// </summary>
        private ReactiveProperty<IResult<List<SKU>, Failure<ListSkuErrorKind>>> skuCache =
            new ReactiveProperty<IResult<List<SKU>, Failure<ListSkuErrorKind>>>();


        /// <summary>
        /// Set at the moment a successful SKU list is stored. ListSku compares it against
        /// refreshInterval.
        /// </summary>
        private ReactiveProperty<DateTime> lastCacheTime = new ReactiveProperty<DateTime>();
        /// <summary>
        /// Static, so it is shared by all instances. It becomes true once any ListSku request
        /// finishes, even a failed one. Purchase reads it to skip a new readiness run.
        /// </summary>
        private static bool isReady = false;
        /// <summary>
        /// How long a cached successful SKU list is served without a network call.
        /// </summary>
        private TimeSpan refreshInterval = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Guards ListSku's check-and-set of waitObservable, so two calls on different threads do
        /// not both start a request.
        /// </summary>
        private readonly object lockObject = new object();

        private AgentAdaptor _adaptor;

        /// <summary>
        /// Starts as a failed placeholder. Each product-info attempt started in
        /// InstallSkuListForNativeClient replaces it, and ListSku reads it afterwards to get native
        /// prices.
        /// </summary>
        private IObservable<BasePayAgent.IResult<List<MetaProductInfo>>> _WaitForGetMetaProductsInfoObservable =
            Observable.Return(new BasePayAgent.IResult<List<MetaProductInfo>>()
            {
                isOk = false, Data = null
            });

        /// <summary>
        /// Invoked with the claimed order after Purchase has written it to the order cache, just
        /// before Purchase emits its Ok result.
        /// </summary>
        public Action<Order> OnPurchaseResolved;
        /// <summary>
        /// Subscription of the current product-info retry loop. Each new loop disposes the previous
        /// one.
        /// </summary>
        private IDisposable LastWaitMetaInfo;
        // The callers of every product-info loop started since the last answer; a loop that is
        // disposed for a newer one leaves its caller here, and the newer loop answers them all.
        private Action<bool> m_waitMetaInfoObservers;
        /// <summary>
        /// Retry limit handed to Retry in the product-info loop.
        /// </summary>
        private int m_maxRetryCount = 3;
        /// <summary>
        /// Seconds a failed product-info attempt waits before its error reaches Retry.
        /// </summary>
        private int m_intervalTime = 15;
        /// <summary>
        /// Counts product-info attempts that returned a result since the last loop started. It is
        /// used only in log messages.
        /// </summary>
        private int m_retryCount;

        /// <summary>
        /// Plain SKU fetch with no readiness check, pricing or caching.
        /// InstallSkuListForNativeClient uses it when no SKU list was passed in, for example when
        /// Purchase starts a readiness run. Any exception becomes an UnknownError result instead of
        /// an error signal.
        /// </summary>
        private IObservable<IResult<List<SKU>, Failure<ListSkuErrorKind>>> ListSkuInitPayment()
        {
            return Client
                .ListSKUAsync(new ListSKURequest())
                .ToObservable()
                .ObserveOnMainThread()
                .Select(reply => Result<List<SKU>, Failure<ListSkuErrorKind>>
                    .Ok(reply.Skus.ToList()))
                .Catch((Exception ex) =>
                    Observable.Return(Result<List<SKU>, Failure<ListSkuErrorKind>>
                        .Err(new Failure<ListSkuErrorKind>
                        {
                            Error = ListSkuErrorKind.UnknownError,
                            Exception = ex
                        })));
        }

        /// <summary>
        /// Returns, in this order of checks: the request already in flight, the fresh cache, a
        /// throttled error, or a new shared request. The new request fetches SKUs, waits for native
        /// readiness, applies native prices, then caches the result. forceRefresh only skips the
        /// cache check; it does not skip joining an in-flight request or the throttle.
        /// </summary>
        public IObservable<IResult<List<SKU>, Failure<ListSkuErrorKind>>> ListSku(bool forceRefresh = false)
        {
            lock (lockObject)
            {
                Debug.Log("客户端开始拉取Sku");
                // Joining the in-flight request means every caller gets the same single result,
                // and forceRefresh cannot start a second request while one runs.
                if (waitObservable != null)
                {
                    Debug.Log("当前有ListSku任务在进行，需要等待统一返回的结果！");
                    return waitObservable;
                }

                if (skuCache.Value != null && skuCache.Value.IsOk() && !forceRefresh)
                {
                    // Duration() takes the absolute gap, so a clock moved backwards also counts.
                    // Example: with a 10-second interval, a list cached 4 seconds ago is returned,
                    // and one cached 12 seconds ago is fetched again.
                    if ((DateTime.Now - lastCacheTime.Value).Duration() <= refreshInterval)
                    {
                        Debug.Log("当前sku缓存有效，直接返回");
                        return Observable.Return(skuCache.Value);
                    }
                }

                // Uses the "Pay" throttle registered in AddThrottleMethod. When it refuses, the
                // caller gets ListSkutThrottled at once and no request starts.
                if (!ThrottleUtils.CanExecute("Pay"))
                {
                    Debug.Log("太频繁");
                    return Observable.Return(
                        Result<List<SKU>, Failure<ListSkuErrorKind>>.Err(new Failure<ListSkuErrorKind>()
                        {
                            Error = ListSkuErrorKind.ListSkutThrottled,
                            Exception = new Exception("调用接口太频繁！")
                        }));
                }

                // Publish().RefCount() shares one network call among all subscribers. The inner
                // chain starts at the first subscription and reports through the outer observer
                // only once, from the Do step below.
                var sharedRequest = Observable.Create<IResult<List<SKU>, Failure<ListSkuErrorKind>>>(observer =>
                    {
                        var disposable = Client
                            .ListSKUAsync(new ListSKURequest())
                            .ToObservable()
                            .ObserveOnMainThread()
                            .Select(reply => Result<List<SKU>, Failure<ListSkuErrorKind>>
                                .Ok(reply.Skus.ToList()))
                            .SelectMany(x => EnsurePaymentModuleReady(x), (result, ready) =>
                            {
                                if (ready)
                                {
                                    return result;
                                }

                                return Result<List<SKU>, Failure<ListSkuErrorKind>>
                                    .Err(new Failure<ListSkuErrorKind>()
                                    {
                                        Error = ListSkuErrorKind.PaymentModuleNotReady
                                    });
                            })
                            .AndThen(skus =>
                            {
                                // The field is read here, after readiness, so it holds the
                                // observable of the latest product-info attempt set in
                                // InstallSkuListForNativeClient, not the initial placeholder.
                                return _WaitForGetMetaProductsInfoObservable.Select(products =>
                                {
                                    if (!products.isOk)
                                    {
                                        return Result<List<SKU>, Failure<ListSkuErrorKind>>
                                            .Err(new Failure<ListSkuErrorKind>()
                                            {
                                                Error = ListSkuErrorKind.PaymentModuleNotReady
                                            });
                                    }

                                    // Successful native info with null data leaves the SKUs
                                    // unchanged, without localized prices.
                                    if (products.isOk && products.Data == null)
                                    {
                                        return Result<List<SKU>, Failure<ListSkuErrorKind>>
                                            .Ok(skus);
                                    }

                                    // For GlobalAggregationAgent, the list is narrowed to Google
                                    // Play SKUs when there are any, and those go on to pricing.
                                    // Otherwise it is narrowed to the other pay type and returned
                                    // straight away, without native prices.
                                    if (GetPayAgent() is GlobalAggregationAgent)
                                    {
                                        var googleSkus =
                                            skus?.Where(sku => sku.Pay_type == PayType.GooglePlay).ToList();
                                        if (googleSkus is { Count: > 0 })
                                        {
                                            skus = googleSkus;
                                        }
                                        else
                                        {
                                            var payermaxSkus =
                                                skus?.Where(sku => sku.Pay_type == PayType.PayerMax).ToList();
                                            skus = payermaxSkus;
                                            if (skus != null && skus.Count() >= 0)
                                            {
                                                return Result<List<SKU>, Failure<ListSkuErrorKind>>.Ok(skus);
                                            }
                                        }
                                    }

                                    // Each SKU's Item_config is parsed for its ProductId and
                                    // matched against the native product list. A SKU whose config
                                    // is null or has no product id is kept as it is.
                                    return Result<List<SKU>, Failure<ListSkuErrorKind>>.Ok(
                                        skus
                                            .Select(sku =>
                                            {
                                                GenericItemConfig itemConfig =
                                                    JsonConvert.DeserializeObject<GenericItemConfig>(sku.Item_config);
                                                if (itemConfig == null ||
                                                    string.IsNullOrEmpty(itemConfig.ProductId))
                                                {
                                                    Debug.LogError(
                                                        $"GM sku id{sku.Id}的itemConfig为null，或者其Item_config的ProductId为空，请检查");
                                                    return sku;
                                                }

                                                // FirstOrDefault picks the first native product with
                                                // the same id.
                                                var value = products.Data.FirstOrDefault(p =>
                                                    p.id == itemConfig.ProductId);

                                                // The native price is rounded to two decimals and
                                                // prefixed with the ISO currency code. Example:
                                                // price "1.234" with code "USD" gives Loc_price "USD
                                                // 1.23".
                                                if (!string.IsNullOrEmpty(value.price))
                                                {
                                                    decimal price = Math.Round(decimal.Parse(value.price), 2);
                                                    sku.Loc_price = $"{value.isoCurrencyCode} {price}";
                                                    LogUtils.ShowLog("Payment",
                                                        $"isoCurrencyCode:{value.isoCurrencyCode} nativeProduct:{sku.Loc_price}");
                                                }

                                                // A non-empty localized price string overrides the
                                                // code-and-price form set just above.
                                                if (!string.IsNullOrEmpty(value.localizedPrice))
                                                {
                                                    sku.Loc_price = value.localizedPrice;
                                                    LogUtils.ShowLog("Payment",
                                                        $"localizedPrice:{value.localizedPrice}");
                                                }

                                                return sku;
                                            })
                                            .ToList());
                                });
                            })
                            .Catch((Exception ex) => Observable.Return(Result<List<SKU>, Failure<ListSkuErrorKind>>
                                .Err(new Failure<ListSkuErrorKind>()
                                {
                                    Error = ListSkuErrorKind.UnknownError,
                                    Exception = ex
                                })))
                            .Do(ret =>
                            {
                                // Only successful results update the cache and timestamp, so a
                                // failure keeps the older list available to later calls.
                                if (ret.IsOk())
                                {
                                    skuCache.Value = ret;
                                    lastCacheTime.Value = DateTime.Now;
                                    Debug.Log("RealTime GetSku Success, Update Cache");
                                }

                                // Set even for failed results, so after the first finished
                                // ListSku, Purchase no longer starts its own readiness run.
                                isReady = true;
                                observer.OnNext(ret);
                                observer.OnCompleted();
                            })
                            .Finally(() => { waitObservable = null; })
                            .Subscribe();

                        // Disposing the last RefCount subscriber also clears waitObservable, so an
                        // abandoned request does not block later ListSku calls.
                        return new CompositeDisposable(disposable, Disposable.Create(() => { waitObservable = null; }));
                    })
                    .Publish()
                    .RefCount();

                // Stored before any subscription happens, so concurrent callers receive the same
                // shared observable.
                waitObservable = sharedRequest;
                return sharedRequest;
            }
        }

        /// <summary>
        /// Asks RealNameStateManager whether a purchase at this price is allowed. A refusal becomes
        /// AntiaddictionLimit carrying the refusal's localized message. Otherwise it continues with
        /// the two-argument Purchase overload.
        /// </summary>
        public IObservable<IResult<Order, Failure<PurchaseErrorKind>>> Purchase(Guid skuId, int quantity, double price)
        {
            Debug.Log($"[MT] Start Purchase: skuid:{skuId}, quantity:{quantity},price: {price}");
            return RealNameStateManager
                .Instance.CanPurchase(price).ObserveOnMainThread()
                .SelectMany(canPurchase =>
                {
                    Debug.Log("canPurchase:" + canPurchase.IsOk());
                    if (!canPurchase.IsOk())
                    {
                        return Observable.Return(
                            Result<Order, Failure<PurchaseErrorKind>>.Err(
                                new Failure<PurchaseErrorKind>
                                {
                                    Error = PurchaseErrorKind.AntiaddictionLimit,
                                    Description = canPurchase.Error.LocalizationMessage
                                }));
                    }

                    return Purchase(skuId, quantity);
                });
        }

        /// <summary>
        /// Handler for the agent hub's onQueryOrder callback, registered in NativePurchase. It
        /// answers true only when the server reports the order as Paid or Claimed. A failed query
        /// or any exception gives false.
        /// </summary>
        private async Task<bool> OnQueryOrder(long orderId)
        {
            Debug.Log("strart  QueryOrder" + orderId);
            try
            {
                var result = await QueryOrder(orderId);
                if (result.IsOk())
                {
                    Debug.Log("QueryOrder success,order status is: " + result.Data.Status);
                    return result.Data.Status == OrderStatus.Paid || result.Data.Status == OrderStatus.Claimed;
                }

                Debug.Log("QueryOrder failed: " + result.Error);
                return false;
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
                return false;
            }
        }

        /// <summary>
        /// Pipeline steps, in order: readiness, pre-pay info, loading UI, then either a direct
        /// claim of an order already carried by the pre-pay reply, or order creation plus native
        /// payment. After that comes a claim with retries, the cache update, and the
        /// OnPurchaseResolved callback. The loading window is hidden when the chain terminates,
        /// whether by success, error or disposal.
        /// </summary>
        public IObservable<IResult<Order, Failure<PurchaseErrorKind>>> Purchase(Guid skuId, int quantity)
        {
            IObservable<bool> waitReady;
            // isReady is static, so once any instance has finished a ListSku, no purchase waits
            // for native product info again.
            if (isReady)
            {
                waitReady = Observable.Return(true);
            }
            else
            {
                waitReady = EnsurePaymentModuleReady();
            }

            var preOder = waitReady
                .SelectMany(ready =>
                {
                    var skuString = (new PrePayExtraInfo
                    {
                        SkuId = skuId
                    });

                    // If readiness ends false, pre-pay is skipped and the chain carries
                    // PaymentModuleNotReady forward.
                    if (ready)
                    {
                        return GetPrePayInfo(skuString);
                    }
                    else
                    {
                        return Observable.Return(Result<string, Failure<PurchaseErrorKind>>
                            .Err(new Failure<PurchaseErrorKind>
                            {
                                Error = PurchaseErrorKind.PaymentModuleNotReady
                            }));
                    }
                })
                .Do(preResult =>
                {
                    // Runs for both successful and failed pre-pay results. With no network a
                    // 4-second message is shown, otherwise a 30-second loading window unless
                    // State.DisableLoadingScreen is set.
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        string message = AccountSdk.LoginErrorCode.InternalError.Localize();
                        CommonUiUtil.ShowMsg(ShowLoadingCloudSaveParent, message, 4);
                    }
                    else
                    {
                        if (!State.DisableLoadingScreen)
                        {
                            CommonUiUtil.ShowLoadingWindow(ShowLoadingCloudSaveParent, 30);
                        }
                    }
                })
                .SelectMany(preResult =>
                {
                    // The pre-pay data is parsed as JSON. A "sku_id" field replaces the requested
                    // SKU id, and a non-empty "ParamPay" field marks an order that can be claimed
                    // directly. Malformed JSON is logged and treated as a normal purchase.
                    string orderJson = preResult.Data;
                    bool isPrePayInClaimed = false;
                    string strParam;
                    if (!string.IsNullOrEmpty(orderJson))
                    {
                        try
                        {
                            var jsonObject = JObject.Parse(orderJson);
                            strParam = jsonObject?["sku_id"]?.ToString();
                            if (!string.IsNullOrEmpty(strParam))
                            {
                                skuId = Guid.Parse(strParam);
                            }

                            if (jsonObject?["ParamPay"]?.ToString() is { } paramPayJson &&
                                !string.IsNullOrEmpty(paramPayJson))
                            {
                                isPrePayInClaimed = true;
                            }
                        }
                        catch (JsonReaderException)
                        {
                            Debug.LogError(preResult.Data);
                            isPrePayInClaimed = false;
                        }
                    }

                    // Direct-claim path: order creation and native payment are skipped. A claim
                    // order is built from ParamPay.orderId. If deserializing or parsing that id
                    // throws, the result is NativePayFailure.
                    if (isPrePayInClaimed)
                    {
                        var claimJson = JObject.Parse(preResult.Data)?["ParamPay"]?.ToString();
                        var orderClaimed = new Order();
                        try
                        {
                            var paramPay = JsonConvert.DeserializeObject<ParamPay>(claimJson);
                            orderClaimed.Id = long.Parse(paramPay.orderId);
                            Debug.Log($"[中台] PrePay直接Claim：{claimJson}, orderid:{orderClaimed.Id}");
                            return Observable.Return(Result<(Order, ParamPay), Failure<PurchaseErrorKind>>
                                .Ok((orderClaimed, paramPay)));
                        }
                        catch (Exception exception)
                        {
                            Debug.Log($"[中台] PrePay直接Claim失败：{claimJson}, orderid:{orderClaimed.Id} Exception:{exception}");
                            return Observable.Return(Result<(Order, ParamPay), Failure<PurchaseErrorKind>>
                                .Err(new Failure<PurchaseErrorKind>
                                {
                                    Error = PurchaseErrorKind.NativePayFailure
                                }));
                        }
                    }
                    else
                    {
                        // Normal path: the pre-pay data becomes the Extra of a new server order,
                        // the order's UI notification is shown, and native payment runs with the
                        // default pay type.
                        return Observable.Return(preResult)
                            .AndThen(extra => CreateOrder(skuId, quantity, extra))
                            .Do(a =>
                            {
                                a.ShowUINotification();
                            })
                            .AndThen(order => NativePurchase(StateManager.Config.GetDefaultPayTypeKey(), order));
                    }
                })
                .AndThen(
                    result =>
                    {
                        // The order id may have been replaced by the agent's id in NativePurchase,
                        // and paramPay.extra goes to the server as the claim extra.
                        var order = result.Item1;
                        var paramPay = result.Item2;
                        // OnErrorRetry resubscribes the claim only on QueryOrderRetryError. It
                        // tries up to 15 times, 2 seconds apart, so a claim still not claimable
                        // after roughly 30 seconds ends in an error. Other exceptions, such as
                        // ArgumentOutOfRangeException from the status switch, are not retried.
                        return Observable.OnErrorRetry(
                            Observable.Create<IResult<Order, Failure<ClaimOrderErrorKind>>>(observer =>
                                {
                                    // Each retry subscribes to a fresh ClaimOrder call. The result
                                    // or exception is forwarded once to the retrying observer.
                                    ClaimOrder(order, paramPay.extra)
                                        .Do(r =>
                                        {
                                            observer.OnNext(r);
                                            observer.OnCompleted();
                                        })
                                        .Catch((Exception ex) =>
                                        {
                                            observer.OnError(ex);
                                            return Observable.Empty<IResult<Order, Failure<ClaimOrderErrorKind>>>();
                                        })
                                        .Subscribe();
                                    return Disposable.Empty;
                                })
                                .MapErr(e =>
                                {
                                    Debug.Log("ClaimOrder.MapErr: " + e);
                                    // Only OrderAlreadyClaimed and InvalidArguments end the claim
                                    // with a purchase error. Every other claim error kind,
                                    // including OrderNotFound and OrderClosed, is turned into a
                                    // retry.
                                    switch (e.Error)
                                    {
                                        case ClaimOrderErrorKind.OrderAlreadyClaimed:
                                            return new Failure<PurchaseErrorKind>()
                                            {
                                                Error = PurchaseErrorKind.OrderAlreadyClaimed,
                                                Exception = e.Exception,
                                                Details = e.Details,
                                            };
                                        case ClaimOrderErrorKind.InvalidArguments:
                                            return new Failure<PurchaseErrorKind>()
                                            {
                                                Error = PurchaseErrorKind.InvalidArguments,
                                                Exception = e.Exception,
                                                Details = e.Details,
                                            };
                                    }

                                    throw new QueryOrderRetryError(QueryOrderRetryConditionKind.OrderNotClaimable);
                                })
                                .AndThen(claimedOrder =>
                                {
                                    Debug.Log("ClaimOrder.AndThen: " + order?.Id);
                                    // A null claimed order ends with OrderNotFound and is not
                                    // retried.
                                    if (claimedOrder == null)
                                    {
                                        return Observable.Return(Result<Order, Failure<PurchaseErrorKind>>
                                            .Err(new Failure<PurchaseErrorKind>
                                            {
                                                Error = PurchaseErrorKind.OrderNotFound
                                            }));
                                    }

                                    switch (claimedOrder.Status)
                                    {
                                        // New, Placed and Paid mean the server has not finished
                                        // the order yet, so the claim is retried. Claimed ends in
                                        // success and Expired ends in OrderHasBeenExpired.
                                        case OrderStatus.New:
                                        case OrderStatus.Placed:
                                        case OrderStatus.Paid:
                                            throw new QueryOrderRetryError(QueryOrderRetryConditionKind.OrderNotClaimable);
                                        case OrderStatus.Claimed:
                                            return Observable.Return(Result<Order, Failure<PurchaseErrorKind>>
                                                .Ok(claimedOrder));
                                        case OrderStatus.Expired:
                                            return Observable.Return(Result<Order, Failure<PurchaseErrorKind>>
                                                .Err(new Failure<PurchaseErrorKind>
                                                {
                                                    Error = PurchaseErrorKind.OrderHasBeenExpired
                                                }));
                                        // Any other status throws an exception that OnErrorRetry
                                        // does not catch, so it reaches the subscriber as an
                                        // error.
                                        default:
                                            throw new ArgumentOutOfRangeException();
                                    }
                                }),
                            (QueryOrderRetryError ex) =>
                            {
                                Debug.LogWarning("claimOrder retrying... " + ex.Message);
                            },
                            15,
                            TimeSpan.FromSeconds(2));
                    })
                .AndThen(order =>
                {
                    Debug.Log("ClaimOrder.AndThen.AndThen: " + order.Id);
                    // The claimed order is written to the cache before OnPurchaseResolved runs, so
                    // handlers that read the cache see it.
                    UpsertOrderInCache(order);
                    Debug.Log("OnPurchaseResolved: " + order.Id);
                    OnPurchaseResolved?.Invoke(order);
                    Debug.Log("OnPurchaseResolved.Invoked: " + order.Id);
                    return Observable.Return(Result<Order, Failure<PurchaseErrorKind>>.Ok(order));
                })
                .Finally(() =>
                {
                    // Hides the window only when loading screens are enabled, matching the
                    // ShowLoadingWindow condition above.
                    if (!State.DisableLoadingScreen)
                    {
                        CommonUiUtil.HideLoadingWindow(ShowLoadingCloudSaveParent);
                    }
                });
            return preOder;
        }

        /// <summary>
        /// Asks the default pay agent for pre-pay information. A reply whose option type is Fail
        /// becomes Cancelled, after its Extra is logged. Any other reply passes Extra on as the
        /// string that Purchase parses.
        /// </summary>
        private IObservable<IResult<string, Failure<PurchaseErrorKind>>> GetPrePayInfo(PrePayExtraInfo payExtraInfo)
        {
            return GetPayAgent()
                .callPrePayInfo(payExtraInfo)
                .ToObservable()
                .ObserveOnMainThread()
                .Select(reply =>
                {
                    if (reply.PayWayOptionType == PayWayOptionType.Fail)
                    {
                        Debug.Log("[中台] 打印PrePay Fail Reason" + reply.Extra);
                        return Result<string, Failure<PurchaseErrorKind>>.Err(new Failure<PurchaseErrorKind>
                        {
                            Error = PurchaseErrorKind.Cancelled
                        });
                    }

                    return Result<string, Failure<PurchaseErrorKind>>.Ok(reply.Extra);
                });
        }

        /// <summary>
        /// Creates the server order for the SKU, quantity and pre-pay extra. API error codes are
        /// mapped to purchase errors: 1 InvalidArguments, 2 SkuNotFound, 3 OrderAlreadyClaimed,
        /// 20005 RegionNotSupported, and anything else UnKnowError.
        /// </summary>
        private IObservable<IResult<Order, Failure<PurchaseErrorKind>>> CreateOrder(Guid skuId, int quantity, string extra)
        {
            var purchaseReply = Client
                .PurchaseAsync(new PurchaseRequest { Sku_id = skuId, Qty = quantity, Extra = extra })
                .ToObservable()
                .ObserveOnMainThread();

            return purchaseReply
                .Select(reply => Result<Order, Failure<PurchaseErrorKind>>.Ok(reply.Order))
                .Catch((ApiException<ErrorResponse> ex) =>
                {
                    switch (ex.Result.Error)
                    {
                        case 2:
                            return ex.ToObservablePurchaseErr(PurchaseErrorKind.SkuNotFound);
                        case 1:
                            return ex.ToObservablePurchaseErr(PurchaseErrorKind.InvalidArguments);
                        case 3:
                            return ex.ToObservablePurchaseErr(PurchaseErrorKind.OrderAlreadyClaimed);
                        case 20005:
                            return ex.ToObservablePurchaseErr(PurchaseErrorKind.RegionNotSupported);
                        // The second Catch below handles non-API exceptions such as network
                        // failures, so a failed creation arrives as a result, not as an error
                        // signal.
                        default:
                            return ex.ToObservablePurchaseErr(PurchaseErrorKind.UnKnowError);
                    }
                })
                .Catch((Exception ex) => Observable.Return(Result<Order, Failure<PurchaseErrorKind>>
                    .Err(new Failure<PurchaseErrorKind>
                    {
                        Error = PurchaseErrorKind.UnKnowError,
                        Exception = ex
                    })));
        }

        /// <summary>
        /// Starts native payment for a server order and returns the agent's one payment callback as
        /// a result. Success returns the order, with the agent's order id if one was given, plus
        /// its ParamPay. Fail, Cancel and other states become purchase errors.
        /// </summary>
        private IObservable<IResult<(Order, ParamPay), Failure<PurchaseErrorKind>>> NativePurchase(
            UniversalSdkType type, Order order)
        {
            Debug.Log("CallNativePurchase");
            // The agent is looked up by the type passed in, not through GetPayAgent. A null agent
            // throws synchronously.
            var agent = _adaptor.AgentHub.GetPayAgent(type);
            var subject = new Subject<(ParamPay, PayState, SdkAgent)>();
            if (agent is null) throw new Exception("invalid agent");

            // Removing the handler before adding it keeps at most one OnQueryOrder registration,
            // however many purchases run.
            _adaptor.AgentHub.Callback.onQueryOrder -= OnQueryOrder;
            _adaptor.AgentHub.Callback.onQueryOrder += OnQueryOrder;

            // A one-shot handler: it forwards the first callback to the subject, then unsubscribes
            // itself and completes the subject. Declaring it as null first lets the lambda refer
            // to itself.
            Action<ParamPay, PayState, SdkAgent> onPay = null;
            onPay = (json, state, currentAgent) =>
            {
                Debug.Log("receive agent callback");
                Debug.Log($"agent onPayCallback receive: {json}");
                Debug.Log($"is the some agent: {currentAgent == agent}");
                if (state != PayState.Success)
                {
                    Debug.LogError($"agent onPayCallback receive: {state}");
                }

                subject.OnNext((json, state, currentAgent));
                Debug.Log("call on next");
                try
                {
                    _adaptor.AgentHub.Callback.onPay -= onPay;
                    subject.OnCompleted();
                }
                catch (Exception exception)
                {
                    Debug.Log("on completed exception");
                    Debug.LogException(exception);
                }

                Debug.Log("call on completed");
            };
            // Registered before callPay, so a callback raised during the pay call is not missed.
            _adaptor.AgentHub.Callback.onPay += onPay;

            GenericItemConfig itemConfig;
            try
            {
                // The order payload must deserialize to a GenericItemConfig. A parse failure is
                // rethrown with its own message, and callPay is never reached.
                itemConfig = JsonConvert.DeserializeObject<GenericItemConfig>(order.Payload);
            }
            catch (Exception)
            {
                throw new Exception("ProductId not found in payload");
            }

            Debug.Log($"call pay {order.Id}, payload: {order.Payload}");
            // Passes the server order id as a string, the native product id, the SKU name, the
            // charged amount and the order extra.
            agent.callPay(order.Id.ToString(), itemConfig.ProductId, order.Sku_name, order.Charged, order.Extra);
            Debug.Log($"call pay {order.Id} finished, payload: {order.Payload}");

            return subject
                .Where(tuple =>
                {
                    Debug.Log("receive subject");
                    Debug.Log(new
                    {
                        paramPay = tuple.Item1,
                        orderId = tuple.Item1.orderId,
                        state = tuple.Item2,
                        isSameAgent = tuple.Item3 == agent
                    });
                    return true;
                })
                .Select(tuple =>
                {
                    switch (tuple.Item2)
                    {
                        case PayState.Success:
                            // The agent can report its own order id. When it is present it
                            // replaces order.Id. A non-numeric id throws inside Select and is
                            // turned into UnKnowError by the Catch below.
                            if (!string.IsNullOrEmpty(tuple.Item1.orderId))
                            {
                                order.Id = long.Parse(tuple.Item1.orderId);
                            }

                            return Result<(Order, ParamPay), Failure<PurchaseErrorKind>>.Ok((order, tuple.Item1));
                        // The agent's extra text is kept under the "Reason" detail key.
                        case PayState.Fail:
                            return Result<(Order, ParamPay), Failure<PurchaseErrorKind>>.Err(
                                new Failure<PurchaseErrorKind>
                                {
                                    Error = PurchaseErrorKind.NativePayFailure,
                                    Details = new Dictionary<string, string>
                                    {
                                        { "Reason", tuple.Item1.extra }
                                    }
                                });
                        case PayState.Cancel:
                            return Result<(Order, ParamPay), Failure<PurchaseErrorKind>>.Err(
                                new Failure<PurchaseErrorKind>
                                {
                                    Error = PurchaseErrorKind.Cancelled
                                });
                        default:
                            return Result<(Order, ParamPay), Failure<PurchaseErrorKind>>.Err(
                                new Failure<PurchaseErrorKind>
                                {
                                    Error = PurchaseErrorKind.UnKnowError
                                });
                    }
                })
                .Catch((Exception ex) =>
                {
                    // Exceptions in the mapping above, such as a failed long.Parse, end as an
                    // UnKnowError result, not as an error signal.
                    Debug.LogException(ex);
                    Debug.LogError("call native purchase failed");
                    return Observable.Return(Result<(Order, ParamPay), Failure<PurchaseErrorKind>>
                        .Err(new Failure<PurchaseErrorKind>
                        {
                            Error = PurchaseErrorKind.UnKnowError
                        }));
                });
        }

        /// <summary>
        /// One native order from the agent's purchase history, copied from a ParamPay. OrderId is
        /// the server order id when the native order is linked to one, and it may be empty.
        /// </summary>
        public class LegacyOrder
        {
            public string ProductId { get; set; }
            public string ThirdPartyOrderId { get; set; }
            public string PurchaseToken { get; set; }
            public string OrderId { get; set; }
            public DateTimeOffset Created_at { get; set; }
            public string Extra { get; set; }
        }

        /// <summary>
        /// What RestoreOrders emits: server orders and native history orders, both after filtering.
        /// </summary>
        public struct RestoreOrdersResult
        {
            public List<ClientOrder> Orders { get; set; }
            public List<LegacyOrder> LegacyOrders { get; set; }
        }

        /// <summary>
        /// A server order plus whether it counts as received. ListOrder sets Received for Claimed
        /// orders that are missing from the local order cache.
        /// </summary>
        public struct ClientOrder
        {
            public Order Order { get; set; }
            public bool Received { get; set; }
        }

        /// <summary>
        /// Named result type for a restore outcome.
        /// </summary>
        public class RestoredOrderResult : Result<RestoreOrdersResult, Failure<ListOrderErrorKind>>
        {
        }

        /// <summary>
        /// Named result type for a list of client orders.
        /// </summary>
        public class ListOrderResult : Result<List<ClientOrder>, Failure<ListOrderErrorKind>>
        {
        }

        /// <summary>
        /// Combines ListOrder with the agent's native history for the current user, re-claims
        /// native purchases that still carry a purchase token, then filters both lists through
        /// FilterOrders. Native history is fetched once per user id and instance unless
        /// IfAlwaysGetHistoryOrder returns true.
        /// </summary>
        public IObservable<IResult<RestoreOrdersResult, Failure<ListOrderErrorKind>>> RestoreOrders()
        {
            var legacyOrderResult = new List<LegacyOrder>();

            // A history fetch that timed out or failed is not stored in LegacyOrdersCache, because
            // only the success Select adds to it. The next call therefore fetches again.
            var legacyOrdersObserver = IfAlwaysGetHistoryOrder() ||
                                       !State.LegacyOrdersCache.TryGetValue(StateManager.State.User.Id,
                                           out legacyOrderResult)
                ? AgentHub.Instance.Pay.callGetHistoryOrders(StateManager.State.User.Id.ToString())
                    .ToObservable()
                    .Timeout(TimeSpan.FromSeconds(40))
                    .Select((List<ParamPay> orders) =>
                    {
                        Debug.Log($"[中台] 获取原生订单信息成功！数量：{orders.Count}");
                        var res = orders.Select(order => new LegacyOrder()
                        {
                            ProductId = order.productId,
                            ThirdPartyOrderId = order.channelOrderId,
                            PurchaseToken = order.purchaseToken,
                            OrderId = order.orderId,
                            Created_at = order.dateTimeOffset
                            , Extra = order.extra,
                        }).ToList();
                        // Only reached when TryGetValue found no entry for this user, so Add does
                        // not meet an existing key on this path.
                        State.LegacyOrdersCache.Add(StateManager.State.User.Id, res);

                        return res;
                    })
                    .Catch((TimeoutException ex) =>
                    {
                        // A 40-second timeout gives an empty history instead of an error, so
                        // restore still goes on with server orders only.
                        Debug.Log("[中台] 获取原生订单信息超时！");
                        return Observable.Return(new List<LegacyOrder>());
                    })
                    .Catch((Exception ex) =>
                    {
                        Debug.LogError(ex);
                        return Observable.Return(new List<LegacyOrder>());
                    })
                : Observable.Return(legacyOrderResult);

            // Each side emits once, so CombineLatest produces a single combined result. Server
            // orders are sorted newest first by Created_at, and native orders by OrderId string in
            // descending order.
            return ListOrder()
                .CombineLatest(
                    legacyOrdersObserver,
                    (result, legacyOrders) =>
                    {
                        return result
                            .Map((List<ClientOrder> orders) => new RestoreOrdersResult()
                            {
                                Orders = orders.OrderByDescending(o => o.Order.Created_at).ToList(),
                                LegacyOrders = legacyOrders.OrderByDescending(o => o.OrderId).ToList()
                            });
                    })
                .ObserveOnMainThread()
                .AndThen(res =>
                {
                    // 如果原生订单存在PurchaseToken 就是伪装iap的历史订单 需要补发货
                    var ordersWithPurchaseToken = res.LegacyOrders.Where(order =>
                        !string.IsNullOrEmpty(order.PurchaseToken)).ToList();
                    Debug.Log($"ordersWithPurchaseToken.Count: {ordersWithPurchaseToken.Count}");
                    // Only native orders that have a purchase token go to IAPOrdersPatch. The
                    // token check works on a copied list, so removals inside the patch do not
                    // touch res.LegacyOrders.
                    if (ordersWithPurchaseToken.Count > 0)
                    {
                        // IAPOrdersPatch receives a new list of the same Order objects. Confirm,
                        // consume and claim calls happen there before filtering.
                        return IAPOrdersPatch(ordersWithPurchaseToken, res.Orders.Select(o => o.Order).ToList())
                            .ObserveOnMainThread()
                            .Select(restoredIAPOrders =>
                            {
                                Debug.Log($"restoredIAPOrders count: {restoredIAPOrders.Count}");
                                // Re-claimed orders are marked not received. They replace any
                                // server order with the same Id, so each id appears once in the
                                // final list.
                                if (restoredIAPOrders.Count > 0)
                                {
                                    var restoredOrders = restoredIAPOrders.Select(o => new ClientOrder()
                                    {
                                        Order = o, Received = false
                                    }).ToList();
                                    restoredOrders.ForEach(order =>
                                    {
                                        if (res.Orders.Any(existingOrder =>
                                                existingOrder.Order.Id == order.Order.Id))
                                        {
                                            res.Orders.RemoveAll(t => t.Order.Id == order.Order.Id);
                                        }
                                    });

                                    // The merged list is sorted again by Created_at inside
                                    // FilterOrders.
                                    var (orders, legacyOrders) = FilterOrders(
                                        res.Orders.Concat(restoredOrders).ToList(),
                                        res.LegacyOrders
                                    );
                                    Debug.Log($"LegacyOrders count: {legacyOrders.Count}");
                                    return Result<RestoreOrdersResult, Failure<ListOrderErrorKind>>
                                        .Ok(new RestoreOrdersResult()
                                        {
                                            Orders = orders,
                                            LegacyOrders = legacyOrders
                                        });
                                }
                                else
                                {
                                    // No order could be re-claimed, so the server orders are
                                    // filtered as listed.
                                    var (orders, legacyOrders) = FilterOrders(res.Orders, res.LegacyOrders);

                                    Debug.Log($"LegacyOrders count: {legacyOrders.Count}");
                                    return Result<RestoreOrdersResult, Failure<ListOrderErrorKind>>
                                        .Ok(new RestoreOrdersResult()
                                        {
                                            Orders = orders,
                                            LegacyOrders = legacyOrders
                                        });
                                }
                            });
                    }

                    Debug.Log($"[中台] 未过滤 LegacyOrders count: {res.LegacyOrders.Count}");
                    {
                        // Path for when no native order has a purchase token: the combined lists
                        // go to FilterOrders unchanged.
                        var (orders, legacyOrders) = FilterOrders(res.Orders, res.LegacyOrders);

                        Debug.Log($"LegacyOrders count: {legacyOrders.Count}");
                        return Observable.Return(Result<RestoreOrdersResult, Failure<ListOrderErrorKind>>
                            .Ok(new RestoreOrdersResult()
                            {
                                Orders = orders,
                                LegacyOrders = legacyOrders
                            }));
                    }
                });
        }

        /// <summary>
        /// Returns server orders newest first. For channel types where CheckIfFilterLegacyOrders is
        /// true, it also trims native orders to those that look unrestored. Otherwise the native
        /// list is returned as passed.
        /// </summary>
        private (List<ClientOrder> clientOrders, List<LegacyOrder> legacyOrders) FilterOrders(
            List<ClientOrder> clientOrders,
            List<LegacyOrder> legacyOrders)
        {
            var sortedClientOrders = clientOrders.OrderByDescending(o => o.Order.Created_at).ToList();
            var sortedLegacyOrders = legacyOrders;

            if (CheckIfFilterLegacyOrders())
            {
                // The set of third-party order ids that server orders already cover. Native orders
                // are matched against it through ThirdPartyOrderId.
                var clientOrderIds = new HashSet<string>(sortedClientOrders.Select(co => co.Order.Third_party_order_id));
                sortedLegacyOrders = legacyOrders.Where(lo =>
                {
                    //原生历史订单 有iap子订单的不需要补发货 其他看起来是新订单
                    if (!clientOrderIds.Contains(lo.ThirdPartyOrderId) && !string.IsNullOrEmpty(lo.OrderId))
                    {
                        LogUtils.ShowLog("非该凉屋账号下的新订单，已将其过滤 orderid: " + lo.OrderId);
                    }

                    // A native order is kept only if no server order has its third-party id and it
                    // has no server OrderId. Native orders linked to a server order are always
                    // dropped here.
                    return !clientOrderIds.Contains(lo.ThirdPartyOrderId) && string.IsNullOrEmpty(lo.OrderId);
                }).ToList();

                // The bind filter runs only for LocalChannel, TapdbChannel and PhoneNativeSDK, a
                // subset of the types checked by CheckIfFilterLegacyOrders.
                if (IsNeedFilterBindLegacyOrders())
                {
                    LogUtils.ShowLog("Filter Bind Legacy Orders Start");
                    // A missing cache entry starts an empty list, which is saved below, so the
                    // entry exists after the first run.
                    var bindOrdersCache = StateManager.Core.Cache.GetObject<List<string>>(CacheTagLegacy);
                    if (bindOrdersCache == null)
                    {
                        bindOrdersCache = new List<string>();
                    }

                    var shouldCacheOrders = new List<string>();
                    foreach (var order in legacyOrders)
                    {
                        // Records native orders with no server OrderId whose third-party id a
                        // server order has. Example: native order with third-party id "t1" and
                        // server order with Third_party_order_id "t1" puts "t1" in the persisted
                        // list.
                        if (string.IsNullOrEmpty(order.OrderId) &&
                            clientOrderIds.Contains(order.ThirdPartyOrderId) &&
                            !bindOrdersCache.Contains(order.ThirdPartyOrderId))
                        {
                            shouldCacheOrders.Add(order.ThirdPartyOrderId);
                            LogUtils.ShowLog("Find A Bind Order Need To Cache, ThirdPartyOrderId: " + order
                                .ThirdPartyOrderId);
                        }
                    }

                    // The list is saved every time, even when nothing new was added.
                    bindOrdersCache.AddRange(shouldCacheOrders);
                    StateManager.Core.Cache.SaveObject(CacheTagLegacy, bindOrdersCache);

                    // Drops native orders whose third-party id is in the persisted list. Following
                    // the example, "t1" stays filtered on later calls even if ListOrder no longer
                    // returns that server order.
                    sortedLegacyOrders = sortedLegacyOrders.Where(flo =>
                    {
                        if (bindOrdersCache.Contains(flo.ThirdPartyOrderId))
                        {
                            LogUtils.ShowLog("Find A Already Bind Order, ThirdPartyOrderId: " + flo
                                .ThirdPartyOrderId + " Filed");
                        }

                        return !bindOrdersCache.Contains(flo.ThirdPartyOrderId);
                    }).ToList();
                }
            }

            return (sortedClientOrders, sortedLegacyOrders);
        }

        /// <summary>
        /// True for LocalChannel, TapdbChannel, ThirdPartySDK, DevChannel and PhoneNativeSDK, which
        /// turns on native-order filtering. All other types return false. GetPayAgent throws when
        /// no agent is configured.
        /// </summary>
        private bool CheckIfFilterLegacyOrders()
        {
            var agentType = GetPayAgent().agentConfig.universalType;
            var isFair = false;
            switch (agentType)
            {
                case UniversalSdkType.LocalChannel:
                case UniversalSdkType.TapdbChannel:
                case UniversalSdkType.ThirdPartySDK:
                case UniversalSdkType.DevChannel:
                case UniversalSdkType.PhoneNativeSDK:
                    isFair = true;
                    break;
                default:
                    isFair = false;
                    break;
            }

            return isFair;
        }

        /// <summary>
        /// True only for LocalChannel, TapdbChannel and PhoneNativeSDK, which turns on the
        /// persisted bind filter.
        /// </summary>
        private bool IsNeedFilterBindLegacyOrders()
        {
            var agentType = GetPayAgent().agentConfig.universalType;
            var isFair = false;
            switch (agentType)
            {
                case UniversalSdkType.LocalChannel:
                case UniversalSdkType.TapdbChannel:
                case UniversalSdkType.PhoneNativeSDK:
                    isFair = true;
                    break;
                default:
                    isFair = false;
                    break;
            }

            return isFair;
        }

        /// <summary>
        /// Constant false, so RestoreOrders reuses LegacyOrdersCache after the first successful
        /// history fetch for a user.
        /// </summary>
        private bool IfAlwaysGetHistoryOrder()
        {
            return false;
        }

        //补发货 把包含发放失败的订单重新补发货，不能重新发货的 需要进行消费
        private IObservable<List<Order>> IAPOrdersPatch(List<LegacyOrder> nativeOrders, List<Order> orders)
        {
            // SubjoinConfirm and SubjoinConseme run first, and the consume step removes entries
            // from nativeOrders. Placed server orders are then claimed with the Extra of the
            // native order that has the same id and a purchase token.
            LogUtils.ShowLog("RestoreOrders: IAPOrdersPatch.BatchClaimOrders");
            SubjoinConfirm(nativeOrders, orders);
            SubjoinConseme(nativeOrders, orders);
            // Only Placed orders are claimed here. Paid orders are claimed by ListOrder, and
            // Claimed ones need no claim.
            var ordersToClaim = orders.Where(order => order.Status == OrderStatus.Placed);
            var claimed = ordersToClaim.Aggregate(
                new List<(Order, string)>(),
                (prev, order) =>
                {
                    // Matches the server order id, as a string, against the native OrderId. Server
                    // orders with no matching native order that has a token are skipped.
                    var foundNativeOrder = nativeOrders.Find(legacyOrder => legacyOrder.OrderId == order.Id.ToString() &&
                                                                            !string.IsNullOrEmpty(legacyOrder
                                                                                .PurchaseToken));

                    if (foundNativeOrder == null) return prev;
                    prev.Add((order, foundNativeOrder.Extra));
                    return prev;
                });
            // Emits only the claims that succeeded, as already cached orders. An empty input gives
            // an empty list.
            return BatchClaimOrders(claimed);
        }


        //补发过程中 有部分失败的 已经消耗的订单 被我们服务器漏单 。没法继续进行补单。 只能进行异常订单消耗
        private void SubjoinConseme(List<LegacyOrder> nativeOrders, List<Order> orders)
        {
            // For every server order already Claimed, the native order with the same third-party
            // id is consumed through the agent and removed from nativeOrders. This stops
            // IAPOrdersPatch from matching it again.
            var conseumes = new List<LegacyOrder>();
            foreach (Order order in orders)
            {
                // Find returns the first native order with this third-party id, so only that one
                // is consumed per server order.
                var findConseume = nativeOrders.Find(x => x.ThirdPartyOrderId == order.Third_party_order_id);
                if (findConseume != null && order.Status == OrderStatus.Claimed)
                {
                    GetPayAgent().callConsumeChannelOrder(findConseume.ThirdPartyOrderId);
                    conseumes.Add(findConseume);
                }
            }

            foreach (LegacyOrder legacyOrder in conseumes)
            {
                // Removal happens after the loop, once every server order has been checked.
                nativeOrders.Remove(legacyOrder);
                LogUtils.ShowLog("Remove Old Order" + legacyOrder.ThirdPartyOrderId);
            }
        }

        //找到当前中台有效的订单信息，没有的话 但是本地可以重试的 存起来 做后续处理
        private void SubjoinConfirm(List<LegacyOrder> nativeOrders, List<Order> orders)
        {
            // For each native order: if its linked server order is Claimed, payment is confirmed
            // to the agent. If it has a server OrderId but the server list has no such order, it
            // is confirmed and also saved through callSaveOrder2KeyChain. Linked orders that are
            // not yet claimed get no call here.
            var confirms = new List<CacheOrderInfo>();
            foreach (LegacyOrder nativeOrder in nativeOrders)
            {
                // An empty OrderId is only logged here. Such an order cannot match a server order
                // below, so it ends in the last branch.
                if (string.IsNullOrEmpty(nativeOrder.OrderId))
                {
                    LogUtils.ShowLog("old order ! native order id :" + nativeOrder.ThirdPartyOrderId);
                }

                // Matching uses the server order Id in its decimal string form.
                var findConfirm = orders.Find(order => order.Id.ToString() == nativeOrder.OrderId);
                if (findConfirm != null && findConfirm.Status == OrderStatus.Claimed)
                {
                    Debug.Log($"chilly order status is claimed, need to confirm");
                    GetPayAgent().callConfirmPaySuccess(nativeOrder.ThirdPartyOrderId);
                }
                else if (findConfirm == null && !string.IsNullOrEmpty(nativeOrder.OrderId))
                {
                    // Confirms to the agent and queues the native details for the keychain save
                    // below.
                    GetPayAgent().callConfirmPaySuccess(nativeOrder.ThirdPartyOrderId);

                    //因为按理来说 这种情况应该不存在，所以弄个本地订单管理缓存，做补单处理
                    confirms.Add(new CacheOrderInfo()
                    {
                        ProductId = nativeOrder.ProductId,
                        ThirdPartyOrderId = nativeOrder.ThirdPartyOrderId,
                        PurchaseToken = nativeOrder.PurchaseToken,
                        OrderId = nativeOrder.OrderId,
                        Created_at = nativeOrder.Created_at,
                        Extra = nativeOrder.Extra
                    });
                }
                else if (findConfirm == null || string.IsNullOrEmpty(nativeOrder.OrderId))
                {
                    // Reached for native orders with no server OrderId; only a log line is
                    // written.
                    LogUtils.ShowLog(" native order can not link braronia  :" + nativeOrder.OrderId);
                }
            }

            // The keychain save is called only when at least one order was queued.
            if (confirms.Count > 0)
            {
                GetPayAgent().callSaveOrder2KeyChain(confirms);
            }
        }

        /// <summary>
        /// Lists server orders, claims every Paid one concurrently with an empty extra, and returns
        /// all orders as ClientOrder values. Paid orders whose claim succeeded are replaced by
        /// their claimed version. Received is true for orders the server lists as Claimed that are
        /// absent from the order cache.
        /// </summary>
        public IObservable<IResult<List<ClientOrder>, Failure<ListOrderErrorKind>>> ListOrder()
        {
            var originOrders = StateManager.Core.Cache
                .GetObject<List<Order>>(CacheTag);
            // These cached ids are only logged. Received is checked against a fresh read of the
            // cache made after the claims.
            var orderIdsInCache = (originOrders ?? new List<Order>()).Select(order => order.Id).ToList();
            Debug.Log("RestoreOrder ListOrder  orderIdsInCache: " + orderIdsInCache.Count);
            return Client.ListOrderAsync(new ListOrderRequest())
                .ToObservable()
                .ObserveOnMainThread()
                .SelectMany(reply =>
                {
                    // ClaimOrder turns its own failures into Err results, so Task.WhenAll
                    // completes and the failed claims are just left out below.
                    return Task.WhenAll(reply.Orders
                            .Where(o => o.Status == OrderStatus.Paid)
                            .Select(order => ClaimOrder(order, "").ToTask())
                            .ToList())
                        .ToObservable()
                        .ObserveOnMainThread()
                        .Select(tasks =>
                            tasks.Where(r => r.IsOk())
                                .Select(r => UpsertOrderInCache(r.Data)).ToList())
                        .ObserveOnMainThread()
                        .SelectMany(unclaimedOrders => Observable.Return(
                            Result<List<ClientOrder>, Failure<ListOrderErrorKind>>.Ok(reply
                                .Orders
                                .Select(order =>
                                {
                                    // target is the claimed version of this order if its claim
                                    // succeeded.
                                    var target = unclaimedOrders.FirstOrDefault(o => o.Id == order.Id);
                                    // The cache is read again for each order, after the claims
                                    // above have written to it.
                                    var cachedOrderIds = (StateManager.Core.Cache
                                            .GetObject<List<Order>>(CacheTag) ?? new List<Order>())
                                        .Select(cacheOrder => cacheOrder.Id)
                                        .ToList();
                                    // Received uses the status from the listing, not the claim. An
                                    // order claimed in this call was Paid in the listing, so it
                                    // gets Received false. A Claimed order that ConfirmOrder
                                    // removed from the cache gets Received true.
                                    return new ClientOrder()
                                    {
                                        Order = order.Status == OrderStatus.Paid ? (target == null ? order : target) : order,
                                        Received = order.Status == OrderStatus.Claimed &&
                                                   !cachedOrderIds.Contains(order.Id)
                                    };
                                }).ToList())));
                })
                .Catch((Exception ex) => Observable.Return(Result<List<ClientOrder>, Failure<ListOrderErrorKind>>
                    .Err(new Failure<ListOrderErrorKind>()
                    {
                        Error = ListOrderErrorKind.UnknownError,
                        Exception = ex
                    })));
        }

        /// <summary>
        /// Lists the server's unshipped orders, writes each to the order cache, and returns them.
        /// Any exception becomes UnknownError.
        /// </summary>
        public IObservable<IResult<List<Order>, Failure<ListOrderErrorKind>>> ListUnclaimedOrder()
        {
            return Client.ListUnshippedOrdersAsync()
                .ToObservable()
                .ObserveOnMainThread()
                .Select((ListOrderReply reply) =>
                {
                    return Result<List<Order>, Failure<ListOrderErrorKind>>.Ok(
                        reply.Orders.Select(UpsertOrderInCache).ToList()
                    );
                })
                .Catch((Exception ex) =>
                    Observable.Return(Result<List<Order>, Failure<ListOrderErrorKind>>.Err(new Failure<ListOrderErrorKind>()
                    {
                        Error = ListOrderErrorKind.UnknownError,
                        Exception = ex
                    })));
        }

        /// <summary>
        /// Replaces any cached order with the same Id and appends this one, so an updated order
        /// moves to the end of the list. Orders with an empty Currency are returned without
        /// touching the cache.
        /// </summary>
        private Order UpsertOrderInCache(Order order)
        {
            Debug.Log("UpsertOrderInCache: " + order.Id);
            if (string.IsNullOrEmpty(order.Currency)) // 根据产品反馈，应特定要求
            {
                return order;
            }
            
            // A missing cache entry starts an empty list.
            var originOrders = StateManager.Core.Cache
                .GetObject<List<Order>>(CacheTag) ?? new List<Order>();
            Debug.Log("originOrders count: " + originOrders.Count);

            originOrders.RemoveAll(o => o.Id == order.Id);
            originOrders.Add(order);
            StateManager.Core.Cache
                .SaveObject(CacheTag, originOrders);
            Debug.Log("UpsertOrderInCache.SaveObject: " + order.Id);

            return order;
        }

        /// <summary>
        /// Removes a Claimed order from the order cache and also drops every cached order created
        /// more than 15 days ago. Example: an order created 20 days ago is removed even if it is
        /// not the one passed. Orders in any other status leave the cache untouched.
        /// </summary>
        public void ConfirmOrder(Order order)
        {
            if (order.Status == OrderStatus.Claimed)
            {
                var originOrders = StateManager.Core.Cache
                    .GetObject<List<Order>>(CacheTag) ?? new List<Order>();
                StateManager.Core.Cache
                    .SaveObject(CacheTag, originOrders
                        .Where(o => o.Id != order.Id && o.Created_at >= DateTimeOffset.Now.AddDays(-15))
                        .ToList());
            }
        }

        /// <summary>
        /// Queries one order by id. Any exception becomes an UnknownError result.
        /// </summary>
        public IObservable<IResult<Order, Failure<QueryOrderErrorKind>>> QueryOrder(long orderId)
        {
            var res = Client.QueryOrderAsync(new QueryOrderRequest { Order_id = orderId })
                .ToObservable()
                .ObserveOnMainThread();
            
            return res
                .Select(reply => Result<Order, Failure<QueryOrderErrorKind>>.Ok(reply.Order))
                .Catch((Exception ex) => Observable.Return(Result<Order, Failure<QueryOrderErrorKind>>
                    .Err(new Failure<QueryOrderErrorKind>
                    {
                        Error = QueryOrderErrorKind.UnknownError,
                        Exception = ex
                    })));
        }

        /// <summary>
        /// Writes the order to the cache before the call, claims it with the given extra, and on
        /// success caches the returned order and confirms the third-party order id to the pay
        /// agent. Server error codes map to claim errors, and any other exception becomes
        /// UnknownError.
        /// </summary>
        public IObservable<IResult<Order, Failure<ClaimOrderErrorKind>>> ClaimOrder(Order order, string extra = "")
        {
            Debug.Log($"[中台]ClaimOrder: orderId:{order.Id} extra:{extra}");
            Debug.Log("before callClaimAsync UpsertOrderInCache");
            // The pre-claim write puts the order in the cache even if the claim then fails, unless
            // its Currency is empty.
            UpsertOrderInCache(order);
            var claimReply = Client.ClaimAsync(new ClaimRequest { Order_id = order.Id, Claim_extra = extra})
                .ToObservable()
                .ObserveOnMainThread();
            var ret = claimReply
                .Select(claimed =>
                {
                    var res = Result<Order, Failure<ClaimOrderErrorKind>>.Ok(UpsertOrderInCache(claimed.Order));
                    Debug.Log("ClaimOrder.result: " + res.Unwrap() + "Third_party_order_id:" + claimed.Order.Third_party_order_id);
                    // Confirms payment to the agent only after the server reports the order as
                    // claimed.
                    GetPayAgent().callConfirmPaySuccess(claimed.Order.Third_party_order_id);
                    return res;
                })
                .Catch((ApiException<ErrorResponse> e) =>
                {
                    // 1 InvalidArguments, 2 OrderNotFound, 3 OrderAlreadyClaimed, 20001
                    // OrderClosed, 20002 OrderNotClaimable, 20003 OrderAlreadyClaimed, 20005
                    // RegionNotSupported, and anything else UnknownError.
                    switch (e.Result.Error)
                    {
                        case 1:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.InvalidArguments);
                        case 3:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.OrderAlreadyClaimed);
                        case 2:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.OrderNotFound);
                        case 20002:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.OrderNotClaimable);
                        case 20003:
                            // For 20003, the third-party id in the error details is confirmed to
                            // the agent when present, and the claim is then reported as already
                            // claimed.
                            if (e.Result.Errordetails.TryGetValue("third_party_order_id", out var third_party_order_id))
                            {
                                GetPayAgent().callConfirmPaySuccess(third_party_order_id);
                            }
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.OrderAlreadyClaimed);
                        case 20001:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.OrderClosed);
                        case 20005:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.RegionNotSupported);
                        default:
                            return e.ToObservableClaimOrderErr(ClaimOrderErrorKind.UnknownError);
                    }
                }
                );

            // This outer Catch turns exceptions not handled above, including non-API failures,
            // into UnknownError results.
            return ret
                .Catch((Exception ex) => Observable.Return(Result<Order, Failure<ClaimOrderErrorKind>>
                    .Err(new Failure<ClaimOrderErrorKind>
                    {
                        Error = ClaimOrderErrorKind.UnknownError,
                        Exception = ex
                    })));
        }
        

        /// <summary>
        /// Asks the server to claim all unshipped orders and caches each returned order. API error
        /// codes 1 and 3 map to InvalidArguments and OrderAlreadyClaimed. Any other failure,
        /// including other API codes, is logged and returned as UnknownError with its exception.
        /// </summary>
        public async Task<IResult<List<Order>, Failure<ClaimOrderErrorKind>>> ClaimUnShippedOrders()
        {
            var result = await Result.FromHttpRequest<ListOrderReply, Exception>(Client.ClaimUnshippedOrdersAsync());
            if (result.IsOk())
            {
                return Result<List<Order>, Failure<ClaimOrderErrorKind>>
                    .Ok(result.Data.Orders.Select(UpsertOrderInCache).ToList());
            }
            else if (result.Error is ApiException<ErrorResponse> ex)
            {
                switch (ex.Result.Error)
                {
                    case 1:
                        return Result<List<Order>, Failure<ClaimOrderErrorKind>>
                            .Err(new Failure<ClaimOrderErrorKind>
                            {
                                Error = ClaimOrderErrorKind.InvalidArguments,
                                Exception = ex
                            });
                    case 3:
                        return Result<List<Order>, Failure<ClaimOrderErrorKind>>
                            .Err(new Failure<ClaimOrderErrorKind>
                            {
                                Error = ClaimOrderErrorKind.OrderAlreadyClaimed,
                                Exception = ex
                            });
                }
            }

            Debug.LogError(result.Error);
            return Result<List<Order>, Failure<ClaimOrderErrorKind>>
                .Err(new Failure<ClaimOrderErrorKind>
                {
                    Error = ClaimOrderErrorKind.UnknownError,
                    Exception = result.Error,
                });
        }

        /// <summary>
        /// Claims each pair of order and extra concurrently and emits only the successful claims,
        /// written to the cache again. An empty input completes with an empty list.
        /// </summary>
        private IObservable<List<Order>> BatchClaimOrders(List<(Order, string)> claimParams)
        {
            return Task.WhenAll(claimParams.Select(param => ClaimOrder(param.Item1, param.Item2).ToTask()).ToList())
                .ToObservable()
                .ObserveOnMainThread()
                .Select((tasks) =>
                    tasks.Where(r => r.IsOk())
                        .Select((r => UpsertOrderInCache(r.Data))).ToList());
        }

        /// <summary>
        /// httpClient must have a BaseAddress, which becomes the pay client's base URL. Each
        /// instance gets its own state and agent adaptor, registers the "Pay" throttle, and
        /// subscribes InitializePayAgent to login results.
        /// </summary>
        public Payment(HttpClient httpClient, bool disableLoadingScreen = false)
        {
            Client = new PayClient(httpClient.BaseAddress.ToString(),httpClient);
            StateManager = AccountStateManager.Instance;
            _adaptor = new AgentAdaptor();
            State = new PaymentState()
            {
                DisableLoadingScreen = disableLoadingScreen,
                LegacyOrdersCache = new Dictionary<long, List<LegacyOrder>>()
            };
            // Registers the "Pay" throttle that ListSku checks before each network fetch.
            AddThrottleMethod();
            SdkEvents.LoginResultAction += InitializePayAgent;
        }

        private void AddThrottleMethod()
        {
            // The "Pay" tag must match the tag ListSku passes to ThrottleUtils.CanExecute.
            ThrottleUtils.AddThrottleMethod(new ThrottleConfig
            {
                Tag = "Pay",
                CurrentCounts = 0,
                DeltaTimes = 3000,
                DetectTimes = 1000,
                LimitCounts = 3,
                BaseLockTime = 3000
            });
        }

        /// <summary>
        /// Resolves the agent for the configured default pay type and throws when none exists.
        /// Every agent call in this class goes through it except NativePurchase.
        /// </summary>
        private BasePayAgent GetPayAgent()
        {
            var payAgent = _adaptor.AgentHub.GetPayAgent(StateManager.Config.GetDefaultPayTypeKey());
            if (payAgent == null) throw new Exception("PayAgent not found");
            return payAgent;
        }

        /// <summary>Answers, once, every caller waiting on a product-info loop.</summary>
        private void AnswerWaitMetaInfoObservers(bool ready)
        {
            // The observers are taken and the field is cleared before invoking, so callers added
            // while the answer runs wait for the next loop.
            var observers = m_waitMetaInfoObservers;
            m_waitMetaInfoObservers = null;
            observers?.Invoke(ready);
        }

        /// <summary>
        /// Emits once whether native product info is ready for the given SKU list. A null list
        /// fetches SKUs first. A failed list answers false. Otherwise product ids go to the agent
        /// and a retry loop fetches native product info, answering every waiting caller through
        /// m_waitMetaInfoObservers.
        /// </summary>
        private IObservable<bool> InstallSkuListForNativeClient(
            IResult<List<SKU>, Failure<ListSkuErrorKind>> listSkusResult)
        {
            return Observable.Create((IObserver<bool> observer) =>
            {
                System.Action<List<SKU>> UpdateMetaProductInfoIfNeeded = skus =>
                {
                    var agent = GetPayAgent();
                    // SKUs whose Item_config is not valid JSON still yield an empty
                    // ProductRequestInfo, so the array keeps one entry per SKU.
                    ProductRequestInfo[] metaPaySkus = skus.Select(sku =>
                    {
                        try
                        {
                            var genericItemConfig = JsonConvert.DeserializeObject<GenericItemConfig>(sku.Item_config);
                            var propId = genericItemConfig?.PropId;
                            var productId = genericItemConfig?.ProductId;
                            // Consumable and Subscription map directly. Every other SKU type is
                            // sent as NonConsumable.
                            var consumeType = sku.Type == SKUType.Consumable ? ConsumeType.Consumable :
                                sku.Type == SKUType.Subscription ? ConsumeType.Subscrib : ConsumeType.NonConsumable;
                            LogUtils.ShowLog("Payment",
                                $"sku:{sku.Id.ToString()} productId:{productId} consumeType:{consumeType},PayType:{sku.Pay_type}");

                            SkuPayType payType;
                            // The pay type is matched by enum name. On failure TryParse leaves
                            // payType at its default value, which is still sent.
                            if (Enum.TryParse(sku.Pay_type.ToString(), out payType))
                            {
                                LogUtils.ShowLog("Payment", $" payType:{payType}");
                            }

                            return new ProductRequestInfo()
                            {
                                skuId = sku.Id, id = productId, consumeType = consumeType, SkuPayType = payType,
                                PropId = propId, ItemConfig = sku.Item_config
                            };
                        }
                        catch (JsonException exception)
                        {
                            Debug.LogException(exception);
                            return new ProductRequestInfo();
                        }
                    }).ToArray();
                    
                    agent.callRequestProductInfo(metaPaySkus);
                };
                
                #region 获取商品信息

                // Reset to a failed placeholder on each subscription. ListSku then sees failure
                // unless a new attempt below replaces the field.
                _WaitForGetMetaProductsInfoObservable = Observable.Return(new BasePayAgent.IResult<List<MetaProductInfo>>()
                {
                    isOk = false, Data = null
                });

                #endregion

                #region 输出单个商品信息

                System.Action<BasePayAgent.IResult<List<MetaProductInfo>>> GetProductInfoAction = r =>
                {
                    if (r.isOk)
                    {
                        observer.OnNext(true);
                        observer.OnCompleted();
                    }
                    else
                    {
                        // Uses the SKU list passed in, or fetches one when it is null.
                        Observable.Return(listSkusResult)
                            .SelectMany(x => x == null
                                ? ListSkuInitPayment()
                                : Observable.Return(listSkusResult)
                            )
                            .Do(skusResult =>
                            {
                                if (skusResult.IsOk())
                                {
                                    UpdateMetaProductInfoIfNeeded(skusResult.Data);
                                    {
                                        // Disposing the previous loop keeps a single product-info
                                        // fetch running, and the attempt counter restarts with it.
                                        // The previous loop's caller waits for this loop's answer.
                                        LastWaitMetaInfo?.Dispose();
                                        m_retryCount = 0;
                                        // The caller is answered later, by whichever loop
                                        // finishes, not by this subscription directly.
                                        m_waitMetaInfoObservers += ready =>
                                        {
                                            observer.OnNext(ready);
                                            observer.OnCompleted();
                                        };
                                        // Defer calls the agent again on each retry and stores
                                        // that attempt's observable in the field ListSku reads. A
                                        // false result is turned into an exception, so it is
                                        // retried like a thrown error.
                                        LastWaitMetaInfo = Observable
                                            .Defer(() => _WaitForGetMetaProductsInfoObservable =
                                                GetPayAgent().callGetMetaProductsInfo().ToObservable())
                                            .SelectMany(result =>
                                            {
                                                // Counts attempts that returned a result. Exceptions
                                                // thrown by the agent call are retried without being
                                                // counted.
                                                this.m_retryCount++;
                                                if (result.isOk)
                                                    return Observable.Return(true);
                                                Debug.Log(
                                                    $"中台：获取原生商品信息失败，3秒后重试 当前第{this.m_retryCount}次，总计{this.m_maxRetryCount}次");
                                                // Each failure waits m_intervalTime seconds before
                                                // Retry resubscribes. With the defaults, an agent
                                                // that keeps failing is asked three times, and the
                                                // callers get false after about 45 seconds.
                                                return Observable.Throw<bool>(new("Result is false"));
                                            })
                                            .Catch((Exception error) =>
                                                Observable.Timer(TimeSpan.FromSeconds(this.m_intervalTime))
                                                    .SelectMany(_ => Observable.Throw<bool>(error))
                                            )
                                            .Retry(this.m_maxRetryCount)
                                            .Subscribe(result =>
                                                {
                                                    // The chain above emits only true or an error, so
                                                    // true answers every waiting caller.
                                                    if (result)
                                                    {
                                                        AnswerWaitMetaInfoObservers(true);
                                                        Debug.Log($"中台：获取原生商品信息成功 当前第{this.m_retryCount}次");
                                                    }
                                                },
                                                (Exception error) => // 异常 Observable终止 直接返回错误
                                                {
                                                    Debug.Log($"中台：获取原生商品信息异常 Observable终止 当前第{this.m_retryCount}");
                                                    // The error has passed the retry limit, so every
                                                    // waiting caller is answered false.
                                                    AnswerWaitMetaInfoObservers(false);
                                                });
                                    }
                                }
                                else
                                {
                                    // A failed SKU result answers only this caller, and no
                                    // product-info loop starts.
                                    observer.OnNext(false);
                                    observer.OnCompleted();
                                }
                            })
                            .Subscribe();
                    }
                };

                #endregion


                // Passes the failed placeholder set above into GetProductInfoAction, which starts
                // the fetch.
                _WaitForGetMetaProductsInfoObservable.Subscribe(GetProductInfoAction);
                // The returned disposable does nothing, so unsubscribing does not stop a running
                // product-info loop.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// With no list, readiness fetches SKUs itself through ListSkuInitPayment. ListSku passes
        /// its own result in.
        /// </summary>
        private IObservable<bool> EnsurePaymentModuleReady(
            IResult<List<SKU>, Failure<ListSkuErrorKind>> skus = null)
        {
            return InstallSkuListForNativeClient(skus);
        }

        /// <summary>
        /// After a successful login, a ListSku fetch warms the SKU cache and sets isReady. Failed
        /// logins do nothing.
        /// </summary>
        private void InitializePayAgent(IResult<AccountSuccessResult, Failure<AccountFailResult>> result)
        {
            if (result.IsOk())
            {
                ListSku().Subscribe();
            }
        }

        /// <summary>
        /// Sends the agent a product request for each SKU whose Item_config yields a ProductId,
        /// with its consume type mapped like in InstallSkuListForNativeClient. SKUs with invalid
        /// JSON or no product id are left out.
        /// </summary>
        private void SetProductCache(IResult<List<SKU>, Failure<ListSkuErrorKind>> res)
        {
            var products = res.Unwrap()
                .Select(sku =>
                {
                    try
                    {
                        var productId = JsonConvert.DeserializeObject<GenericItemConfig>(sku.Item_config)?.ProductId;
                        ConsumeType type;
                        switch (sku.Type)
                        {
                            case SKUType.Consumable:
                                type = ConsumeType.Consumable;
                                break;
                            case SKUType.Subscription:
                                type = ConsumeType.Subscrib;
                                break;
                            default:
                                type = ConsumeType.NonConsumable;
                                break;
                        }

                        LogUtils.ShowLog("Payment",
                            $"sku:{sku.Id.ToString()} productId:{productId} consumeType:{type}");

                        return new ProductRequestInfo()
                            { id = productId, consumeType = type };
                    }
                    catch (JsonException)
                    {
                        return new ProductRequestInfo();
                    }
                })
                .Where(product => !string.IsNullOrEmpty(product.id))
                .ToArray();

            Debug.Log($"callRequestProductInfo in accounts: {products.Length}");
            // The filtered array may be empty, and it is still passed to the agent.
            GetPayAgent().callRequestProductInfo(products);
        }
    }
}

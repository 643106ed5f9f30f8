/*
 * Defines the result and failure shapes of the payment flow. Concrete Result subclasses pair an
 * Order, an Order list, or an Order with ParamPay with a Failure of a specific error-kind enum.
 * Extensions turn an ApiException carrying an ErrorResponse into a one-item failed observable. The
 * file also holds a JSON item-config type and a struct of payment-screen state.
 */
using System;
using System.Collections.Generic;
using BraroNia.Payment.V1;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core.Errors;
using Newtonsoft.Json;
using UnityEngine.Scripting;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Libs;
using CoreKit.Agent;
using UniRx;

namespace BraroNia.Services.Accounts.Features
{
    public class PurchaseResult : Result<Order, Failure<PurchaseErrorKind>>
    {
    }

    public class QueryOrderResult : Result<Order, Failure<QueryOrderErrorKind>>
    {
    }

    /// <summary>
    /// ErrorResponse扩展
    /// 找对应的响应。
    /// </summary>
    public static class PaymentErrorResponseExtension
    {
        /// <summary>
        /// Wraps the exception in a Failure holding the given kind, the exception itself and the
        /// response's error details. It emits that as a single Err value and then completes, so a
        /// caller can substitute it for a failing stream. e.Result must be non-null, since its
        /// Errordetails is read while building the Failure.
        /// </summary>
        public static IObservable<IResult<Order, Failure<PurchaseErrorKind>>> ToObservablePurchaseErr(
            this ApiException<ErrorResponse> e, PurchaseErrorKind errorKind)
        {
            return Observable.Return(Result<Order, Failure<PurchaseErrorKind>>.Err(new Failure<PurchaseErrorKind>()
            {
                Error = errorKind,
                Exception = e,
                Details = e.Result.Errordetails
            }));
        }

        /// <summary>
        /// Same as ToObservablePurchaseErr, but typed for claim-order failures.
        /// </summary>
        public static IObservable<IResult<Order, Failure<ClaimOrderErrorKind>>> ToObservableClaimOrderErr(
            this ApiException<ErrorResponse> e, ClaimOrderErrorKind errorKind)
        {
            return Observable.Return(Result<Order, Failure<ClaimOrderErrorKind>>.Err(
                new Failure<ClaimOrderErrorKind>()
                {
                    Error = errorKind,
                    Exception = e,
                    Details = e.Result.Errordetails
                }));
        }
    }

    public class NativePurchaseResult : Result<(Order, ParamPay), Failure<PurchaseErrorKind>>
    {
    }

    public class ClaimOrderResult : Result<Order, Failure<ClaimOrderErrorKind>>
    {
    }

    /// <summary>
    /// query order的控制类型
    /// </summary>
    internal class QueryOrderRetryError : Exception
    {
        /// <summary>
        /// Uses the condition kind's enum member name as the exception message.
        /// </summary>
        public QueryOrderRetryError(QueryOrderRetryConditionKind type) : base(type.ToString())
        {
        }
    }

    public class ListUnclaimedOrderResult : Result<List<Order>, Failure<ListOrderErrorKind>>
    {
    }

    public class ClaimUnShippedOrdersResult : Result<List<Order>, Failure<ClaimOrderErrorKind>>
    {
    }

    [Serializable, Preserve]
    public class GenericItemConfig
    {
        [JsonProperty("productId"), Preserve]
        public string ProductId { get; set; }

        [JsonProperty("propId"), Preserve]
        public string PropId { get; set; }
    }
    
    
    public struct PaymentState
    {
        // 礼包在当前支付节点是否打开了opening，打开了关闭loading， 如果失败或者省略不调用对话框
        public bool DisableLoadingScreen { get; set; }

        /// <summary>
        /// Legacy Order的缓存
        /// 因为礼包的预览在商店列表，但是goodsid是在资源包的，为了提供给sdk另一个消费接口，缓存一下这个order
        /// </summary>
        public Dictionary<long, List<Payment.LegacyOrder>> LegacyOrdersCache { get; set; }


    }
}

// Stand-in for CoreKit.Agent.BasePayAgent (and SdkAgent, AgentConfig and the pay types it speaks): the
// native pay agent through which the game sells store products. No native side stands behind it: it
// keeps the products the game registers and hands payments, history and confirmations to the hub's
// BillingStore, which answers in the store's place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CoreKit.Config;

namespace CoreKit.Agent
{
    public class AgentConfig
    {
        public UniversalSdkType universalType;
    }

    public class SdkAgent
    {
        public AgentConfig agentConfig;
    }

    public enum PayState
    {
        Success,
        Fail,
        Cancel,
    }

    /// <summary>How the agent will take a payment: through the store, or not at all.</summary>
    public enum PayWayOptionType
    {
        Fail,
        Native,
    }

    /// <summary>The store a product is sold through; the names are those of the backend's pay types.</summary>
    public enum SkuPayType
    {
        Unknown,
        GooglePlay,
        AppStore,
        PayerMax,
    }

    /// <summary>A store payment as the agent reports it (and as its purchase history lists it).</summary>
    public class ParamPay
    {
        /// <summary>The game's order id the payment was made for.</summary>
        public string orderId;
        public string productId;
        /// <summary>The store's id of the payment.</summary>
        public string channelOrderId;
        public string purchaseToken;
        /// <summary>The store's receipt (JSON) on success; why it failed otherwise.</summary>
        public string extra;
        public DateTimeOffset dateTimeOffset;
    }

    /// <summary>A store product's details.</summary>
    public struct MetaProductInfo
    {
        public string id;
        /// <summary>The price as invariant decimal text, e.g. "4.99".</summary>
        public string price;
        public string isoCurrencyCode;
        /// <summary>The price as the store shows it, e.g. "US$4.99"; may be empty.</summary>
        public string localizedPrice;
    }

    /// <summary>A product the game asks the agent to look up.</summary>
    public class ProductRequestInfo
    {
        public Guid skuId;
        public string id;
        public BasePayAgent.ConsumeType consumeType;
        public SkuPayType SkuPayType;
        public string PropId;
        public string ItemConfig;
    }

    public class PrePayExtraInfo
    {
        public Guid SkuId { get; set; }
    }

    public class PrePayInfo
    {
        public PayWayOptionType PayWayOptionType;
        /// <summary>What the agent hands the order; empty for a plain store payment.</summary>
        public string Extra;
    }

    public class BasePayAgent : SdkAgent
    {
        public enum ConsumeType
        {
            Consumable,
            NonConsumable,
            Subscrib,
        }

        public class IResult<T>
        {
            public bool isOk { get; set; }
            public T Data { get; set; }
        }

        /// <summary>A store payment kept on the device's keychain for a later reissue.</summary>
        public class CacheOrderInfo
        {
            public string ProductId { get; set; }
            public string ThirdPartyOrderId { get; set; }
            public string PurchaseToken { get; set; }
            public string OrderId { get; set; }
            public DateTimeOffset Created_at { get; set; }
            public string Extra { get; set; }
        }

        readonly BillingStore store;
        ProductRequestInfo[] requested;

        public BasePayAgent(UniversalSdkType type, BillingStore store)
        {
            agentConfig = new AgentConfig { universalType = type };
            this.store = store;
        }

        /// <summary>Replaces the products to look up (and to take pre-pay for).</summary>
        public void callRequestProductInfo(ProductRequestInfo[] products)
        {
            requested = products ?? Array.Empty<ProductRequestInfo>();
        }

        /// <summary>
        /// The store's details of the requested products that it sells (the others are left out).
        /// Not ok before any products were requested.
        /// </summary>
        public Task<IResult<List<MetaProductInfo>>> callGetMetaProductsInfo()
        {
            var products = requested;
            return Task.FromResult(new IResult<List<MetaProductInfo>>
            {
                isOk = products != null,
                Data = products == null ? null : store.FindProducts(products.Select(p => p.id)),
            });
        }

        /// <summary>A SKU among the requested products is paid through the store; any other fails.</summary>
        public Task<PrePayInfo> callPrePayInfo(PrePayExtraInfo info)
        {
            var known = requested != null && requested.Any(p => p.skuId == info.SkuId);
            return Task.FromResult(new PrePayInfo
            {
                PayWayOptionType = known ? PayWayOptionType.Native : PayWayOptionType.Fail,
                Extra = known ? "" : "SKU " + info.SkuId + " was not requested from the store",
            });
        }

        /// <summary>Starts the store payment; the answer comes later through the hub's Callback.onPay.</summary>
        public void callPay(string orderId, string productId, string skuName, double charged, string extra)
        {
            store.Pay(this, orderId, productId);
        }

        /// <summary>The store's unfinished purchases (its history), whoever the player is.</summary>
        public Task<List<ParamPay>> callGetHistoryOrders(string userId)
        {
            return Task.FromResult(store.PendingPurchases());
        }

        public void callConsumeChannelOrder(string thirdPartyOrderId)
        {
            store.Finish(thirdPartyOrderId, store.Consumed);
        }

        public void callConfirmPaySuccess(string thirdPartyOrderId)
        {
            store.Finish(thirdPartyOrderId, store.Confirmed);
        }

        public void callSaveOrder2KeyChain(List<CacheOrderInfo> orders)
        {
            store.SaveToKeyChain(orders);
        }
    }
}

// Stand-in for the billing store behind the pay agents (Google Play Billing, the App Store, PayerMax).
// It answers every payment as not paid. Only a test's own call (PayThrough) makes it take payments; it
// then tells the game's backend that the order is paid, as the store's server notice would
// (POST {backend}/Billing/PaidNotice), asks the game through onQueryOrder whether its server has it,
// and reports the payment through the hub's Callback.onPay. Its products (prices) and purchase history
// are what a test or run hands it; both are empty by default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace CoreKit.Agent
{
    public sealed class BillingStore
    {
        public const string PaidNoticePath = "/Billing/PaidNotice";

        static readonly HttpClient http = new HttpClient();

        readonly AgentCallback callback;
        readonly object sync = new object();
        string backendUrl;

        public BillingStore(AgentCallback callback)
        {
            this.callback = callback;
        }

        /// <summary>The products the store sells, with their prices.</summary>
        public List<MetaProductInfo> Products { get; } = new List<MetaProductInfo>();

        /// <summary>The store's unfinished purchases: handed in, or made since, until confirmed or consumed.</summary>
        public List<ParamPay> History { get; } = new List<ParamPay>();

        /// <summary>The store ids of the purchases the game confirmed, in order.</summary>
        public List<string> Confirmed { get; } = new List<string>();

        /// <summary>The store ids of the purchases the game consumed, in order.</summary>
        public List<string> Consumed { get; } = new List<string>();

        /// <summary>What the game saved to the keychain.</summary>
        public List<BasePayAgent.CacheOrderInfo> KeyChain { get; } = new List<BasePayAgent.CacheOrderInfo>();

        /// <summary>From now on payments are taken, each told to the backend at backendBaseUrl.</summary>
        public void PayThrough(string backendBaseUrl)
        {
            backendUrl = backendBaseUrl.TrimEnd('/');
        }

        internal List<MetaProductInfo> FindProducts(IEnumerable<string> ids)
        {
            lock (sync) return Products.Where(p => ids.Contains(p.id)).ToList();
        }

        internal List<ParamPay> PendingPurchases()
        {
            lock (sync) return History.ToList();
        }

        /// <summary>Finishes the purchase with that store id: it leaves the history and is recorded. An empty id names none.</summary>
        internal void Finish(string thirdPartyOrderId, List<string> record)
        {
            if (string.IsNullOrEmpty(thirdPartyOrderId)) return;
            lock (sync)
            {
                record.Add(thirdPartyOrderId);
                History.RemoveAll(p => p.channelOrderId == thirdPartyOrderId);
            }
        }

        internal void SaveToKeyChain(List<BasePayAgent.CacheOrderInfo> orders)
        {
            lock (sync) KeyChain.AddRange(orders);
        }

        /// <summary>The store answers on a later frame, on the main thread, as the native side's message would.</summary>
        internal void Pay(BasePayAgent agent, string orderId, string productId)
        {
            var url = backendUrl;
            Engine.MainThreadContext.Post(_ => PayAsync(agent, orderId, productId, url), null);
        }

        async void PayAsync(BasePayAgent agent, string orderId, string productId, string url)
        {
            var answer = new ParamPay { orderId = orderId, productId = productId, extra = "The store did not take the payment" };
            var state = PayState.Fail;
            if (url != null)
            {
                try
                {
                    var purchase = new ParamPay
                    {
                        orderId = orderId,
                        productId = productId,
                        channelOrderId = "store-" + Guid.NewGuid().ToString("N"),
                        purchaseToken = Guid.NewGuid().ToString("N"),
                        dateTimeOffset = DateTimeOffset.UtcNow,
                    };
                    purchase.extra = JsonConvert.SerializeObject(new { purchase.productId, purchase.purchaseToken, purchase.orderId });
                    var notice = JsonConvert.SerializeObject(new
                    {
                        order_id = long.Parse(orderId),
                        product_id = productId,
                        third_party_order_id = purchase.channelOrderId,
                        purchase_token = purchase.purchaseToken,
                    });
                    using (var response = await http.PostAsync(url + PaidNoticePath,
                               new StringContent(notice, Encoding.UTF8, "application/json")))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            answer.extra = "The backend refused the paid notice: " + await response.Content.ReadAsStringAsync();
                        }
                        else
                        {
                            lock (sync) History.Add(purchase);
                            if (await callback.QueryOrder(long.Parse(orderId)))
                            {
                                answer = purchase;
                                state = PayState.Success;
                            }
                            else
                            {
                                answer.extra = "The game's server does not have the order as paid";
                            }
                        }
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is FormatException || e is OverflowException)
                {
                    answer.extra = "The payment could not be told to the backend: " + e.Message;
                }
            }

            callback.OnPay(answer, state, agent);
        }
    }
}

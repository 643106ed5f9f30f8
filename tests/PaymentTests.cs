/*
 * Tests the Payment client after a login, against the pay endpoints of a BackendServer and the
 * BillingStore held by AgentHub.Instance. The store records confirmed and consumed orders and can
 * be told to pay through the server. The constructor seeds one account and one consumable SKU
 * whose productId matches Product, and clears the cached Orders list. Dispose clears the purchase
 * check hook and destroys the hub object so the next test gets a new hub and store. The tests
 * cover SKU listing, purchases the store leaves unpaid or pays, the anti-addiction refusal, order
 * query and claim, store history restore, and the cached unclaimed orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Backend;
using BraroNia.Payment.V1;
using BraroNia.Services.Accounts.Features;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core;
using BraroNia.Services.UserAuthService;
using CoreKit.Agent;
using UniRx;
using UnityEngine;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// Payment as BraroNiaService's AddPaymentIntegration builds it, after a login, against the pay
    /// endpoints of the backend stand-in and the billing stand-in behind the hub's pay agent.
    /// </summary>
    public class PaymentTests : IDisposable
    {
        const string Product = "gems_100";
        readonly BackendServer server = BackendServer.Start();
        readonly BraroNiaServiceCore core;
        readonly AccountEntry account;
        readonly BillingStore store;
        readonly SkuEntry sku;

        public PaymentTests()
        {
            core = NewCore(server);
            // The hub's store is taken once per test; it is replaced when Dispose destroys the
            // hub.
            store = AgentHub.Instance.Store;
            account = server.State.Accounts.Add(phone: "+86 13800138001", password: "secret123");
            sku = server.State.Pay.AddSku(new SkuEntry
            {
                Name = "100 gems", Type = SkuKind.Consumable, PayType = PayKind.GooglePlay,
                ItemConfig = "{\"productId\":\"" + Product + "\"}", Price = 0.99m, Currency = "USD",
            });
            // Removing the cached Orders entry lets CachedOrders start empty, so its checks see
            // only this test's orders.
            core.Cache.Delete("Orders");
        }

        public void Dispose()
        {
            // Clears any purchase check hook a test set, since RealNameStateManager.Instance is
            // shared.
            RealNameStateManager.Instance.SetCanPurchaseFunc(null);
            // A fresh hub (and store) per test: each Payment leaves its handlers on the hub's callbacks.
            UnityEngine.Object.DestroyImmediate(AgentHub.Instance.gameObject);
            server.Dispose();
        }

        /// <summary>Logs in through the account SDK and builds Payment on the service's http client.</summary>
        Payment LogIn()
        {
            LogInThroughSdk(core, "+86 13800138001", "secret123");
            return new Payment(core.Context.PrepareHttpClient(core.Client.Client.AsHttpClient()), disableLoadingScreen: true);
        }

        /// <summary>Lists the SKUs first, as Payment does on the SDK's login event, so the store knows them.</summary>
        Payment LogInAndList()
        {
            var payment = LogIn();
            Assert.True(Await(payment.ListSku()).IsOk());
            return payment;
        }

        OrderEntry PaidOrder(string storeId)
        {
            // Places an order for one unit and marks it paid, with storeId as the channel order id
            // and token- plus storeId as the purchase token.
            var order = server.State.Pay.Place(account.Id, sku.Id, 1, "");
            return server.State.Pay.MarkPaid(order.Id, Product, storeId, "token-" + storeId);
        }

        /// <summary>
        /// A missing cache entry reads as an empty list.
        /// </summary>
        List<Order> CachedOrders() => core.Cache.GetObject<List<Order>>("Orders") ?? new List<Order>();

        [Fact]
        public void ListSkuMergesStorePricesCachesAndThrottles()
        {
            var payment = LogIn();
            // The store price 4.999 in EUR is shown in Loc_price rounded to two decimals, as EUR
            // 5.00.
            store.Products.Add(new MetaProductInfo { id = Product, price = "4.999", isoCurrencyCode = "EUR" });

            var skus = Await(payment.ListSku()).Data;
            Assert.Equal("EUR 5.00", skus.Single().Loc_price);

            // A SKU added later stays out of a plain ListSku, which returns the earlier list,
            // until forceRefresh fetches again and finds two.
            server.State.Pay.AddSku(new SkuEntry { Name = "other", ItemConfig = "{\"productId\":\"x\"}", Currency = "USD" });
            Assert.Single(Await(payment.ListSku()).Data);
            Assert.Equal(2, Await(payment.ListSku(forceRefresh: true)).Data.Count);

            // Forced refreshes are throttled: the second one in a row still succeeds, and the next
            // one is refused with the throttled error kind.
            Assert.True(Await(payment.ListSku(forceRefresh: true)).IsOk());
            Assert.Equal(ListSkuErrorKind.ListSkutThrottled, Await(payment.ListSku(forceRefresh: true)).Error.Error);
        }

        [Fact]
        public void PurchaseLeftUnpaidByTheStoreFailsWithoutAClaim()
        {
            var payment = LogInAndList();
            var resolved = 0;
            payment.OnPurchaseResolved += _ => resolved++;

            // Without PayThrough the store does not pay. The purchase fails as NativePayFailure,
            // the server's order stays Placed and OnPurchaseResolved never fires.
            var result = Await(payment.Purchase(sku.Id, 1));

            Assert.Equal(PurchaseErrorKind.NativePayFailure, result.Error.Error);
            Assert.Equal(OrderState.Placed, server.State.Pay.Orders(account.Id).Single().Status);
            Assert.Equal(0, resolved);
        }

        [Fact]
        public void PurchasePaidByTheStoreIsClaimedAndResolved()
        {
            var payment = LogInAndList();
            // Makes the store pay orders on this server, so the purchase goes on to claim the
            // order and the store confirms its third-party id.
            store.PayThrough(server.BaseUrl);
            Order resolved = null;
            payment.OnPurchaseResolved += o => resolved = o;

            var result = Await(payment.Purchase(sku.Id, 1));

            Assert.True(result.IsOk(), result.Error?.ToString());
            Assert.Equal(OrderStatus.Claimed, result.Data.Status);
            var order = server.State.Pay.Orders(account.Id).Single();
            Assert.Equal(OrderState.Claimed, order.Status);
            Assert.Equal(order.Id, resolved.Id);
            Assert.Contains(order.ThirdPartyOrderId, store.Confirmed);
            Assert.Contains(CachedOrders(), o => o.Id == order.Id);
        }

        [Fact]
        public void AntiAddictionCheckRefusesBeforeAnyOrder()
        {
            var payment = LogIn();
            // The hook returns an error built from the price it receives, so a price of 648
            // becomes the description limit 648. No order may be placed.
            RealNameStateManager.Instance.SetCanPurchaseFunc(price => Observable.Return<IResult<CanPurchaseResult, CanPurchaseError>>(
                Result<CanPurchaseResult, CanPurchaseError>.Err(new CanPurchaseError { LocalizationMessage = "limit " + price })));

            var result = Await(payment.Purchase(sku.Id, 1, 648));

            Assert.Equal(PurchaseErrorKind.AntiaddictionLimit, result.Error.Error);
            Assert.Equal("limit 648", result.Error.Description);
            Assert.Empty(server.State.Pay.Orders(account.Id));
        }

        [Fact]
        public void QueryAndClaimAnOrderOnce()
        {
            var payment = LogIn();
            var placed = server.State.Pay.Place(account.Id, sku.Id, 1, "");
            // A placed but unpaid order is not claimable, and querying an order id the server does
            // not know gives UnknownError.
            Assert.Equal(ClaimOrderErrorKind.OrderNotClaimable,
                Await(payment.ClaimOrder(Await(payment.QueryOrder(placed.Id)).Data)).Error.Error);
            Assert.Equal(QueryOrderErrorKind.UnknownError, Await(payment.QueryOrder(1)).Error.Error);

            server.State.Pay.MarkPaid(placed.Id, Product, "store-1", "token");
            var order = Await(payment.QueryOrder(placed.Id)).Data;
            Assert.Equal(OrderStatus.Paid, order.Status);

            Assert.Equal(OrderStatus.Claimed, Await(payment.ClaimOrder(order)).Data.Status);
            Assert.Equal(ClaimOrderErrorKind.OrderAlreadyClaimed, Await(payment.ClaimOrder(order)).Error.Error);
            // store-1 is confirmed twice: once for the successful claim and once for the second
            // claim that found the order already claimed.
            Assert.Equal(new[] { "store-1", "store-1" }, store.Confirmed);
        }

        [Fact]
        public void ListOrderClaimsWhatIsPaid()
        {
            var payment = LogIn();
            var placed = server.State.Pay.Place(account.Id, sku.Id, 1, "");
            // One unpaid and one paid order: ListOrder claims only the paid one. paid is the
            // server's entry, so its Status changes too.
            var paid = PaidOrder("store-1");

            var orders = Await(payment.ListOrder()).Data;

            Assert.Equal(OrderStatus.Claimed, orders.Single(o => o.Order.Id == paid.Id).Order.Status);
            Assert.Equal(OrderStatus.Placed, orders.Single(o => o.Order.Id == placed.Id).Order.Status);
            Assert.Equal(OrderState.Claimed, paid.Status);
        }

        [Fact]
        public void RestoreOrdersSettlesTheStoreHistory()
        {
            var payment = LogIn();
            var claimed = PaidOrder("store-a");
            server.State.Pay.Claim(account.Id, claimed.Id, "");
            // The history holds one order already claimed on the server and one whose id the
            // server does not know. Both get confirmed, only the claimed one is consumed, and the
            // unknown one is kept in KeyChain.
            store.History.Add(new ParamPay { orderId = claimed.Id.ToString(), productId = Product, channelOrderId = "store-a", purchaseToken = "t1" });
            store.History.Add(new ParamPay { orderId = "99", productId = Product, channelOrderId = "store-x", purchaseToken = "t2" });

            var result = Await(payment.RestoreOrders()).Data;

            var restored = result.Orders.Single();
            Assert.Equal(claimed.Id, restored.Order.Id);
            Assert.True(restored.Received);
            Assert.Equal(new[] { "store-a", "store-x" }, store.Confirmed.OrderBy(id => id));
            Assert.Equal(new[] { "store-a" }, store.Consumed);
            Assert.Equal("99", store.KeyChain.Single().OrderId);
        }

        [Fact]
        public void UnclaimedOrdersAreListedClaimedAndConfirmedOutOfTheCache()
        {
            var payment = LogIn();
            var paid = PaidOrder("store-1");

            Assert.Equal(paid.Id, Await(payment.ListUnclaimedOrder()).Data.Single().Id);
            // Claiming the unshipped order also adds it to the cached Orders list.
            var claimed = Await(payment.ClaimUnShippedOrders()).Data.Single();
            Assert.Equal(OrderStatus.Claimed, claimed.Status);
            Assert.Equal(OrderState.Claimed, paid.Status);
            Assert.Contains(CachedOrders(), o => o.Id == paid.Id);

            // ConfirmOrder takes the order back out of the cached Orders list that the claim added
            // it to.
            payment.ConfirmOrder(claimed);

            Assert.DoesNotContain(CachedOrders(), o => o.Id == paid.Id);
        }
    }
}

// Stand-in for the game backend's pay data: the SKUs on sale (from tests or the seed's "skus") and every
// player's orders, in memory. An order is Placed by /Pay/Purchase, becomes Paid only by the store's paid
// notice (/Billing/PaidNotice, which the billing stand-in sends), and Claimed by a claim; a test may set
// an order Expired.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BraroNia.Backend
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum SkuKind { Consumable, NonConsumable, Subscription }

    /// <summary>The client's PayType names.</summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum PayKind { Unknown, GooglePlay, AppStore, PayerMax }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum OrderState { New, Placed, Paid, Claimed, Expired }

    /// <summary>A SKU on sale; the JSON names are the seed's and the client's.</summary>
    public sealed class SkuEntry
    {
        /// <summary>Empty: a new id is given when the SKU is added.</summary>
        [JsonPropertyName("id")] public Guid Id { get; set; }
        [JsonPropertyName("name")] public string Name { get; set; }
        [JsonPropertyName("type")] public SkuKind Type { get; set; }
        [JsonPropertyName("pay_type")] public PayKind PayType { get; set; }
        /// <summary>The game's item settings as JSON text, e.g. "{\"productId\":\"gems_100\"}".</summary>
        [JsonPropertyName("item_config")] public string ItemConfig { get; set; }
        [JsonPropertyName("price")] public decimal Price { get; set; }
        [JsonPropertyName("currency")] public string Currency { get; set; }
        /// <summary>Unset: "{currency} {price}" with two decimals.</summary>
        [JsonPropertyName("loc_price")] public string LocPrice { get; set; }
    }

    /// <summary>An order as the client's Order model reads it.</summary>
    public sealed class OrderEntry
    {
        [JsonPropertyName("id")] public long Id { get; set; }
        [JsonIgnore] public long Player { get; set; }
        [JsonPropertyName("status")] public OrderState Status { get; set; }
        [JsonPropertyName("payload")] public string Payload { get; set; }
        [JsonPropertyName("sku_name")] public string SkuName { get; set; }
        [JsonPropertyName("charged")] public double Charged { get; set; }
        [JsonPropertyName("currency")] public string Currency { get; set; }
        [JsonPropertyName("extra")] public string Extra { get; set; }
        [JsonPropertyName("third_party_order_id")] public string ThirdPartyOrderId { get; set; }
        [JsonPropertyName("created_at")] public DateTimeOffset CreatedAt { get; set; }
        /// <summary>The store's token from the paid notice.</summary>
        [JsonIgnore] public string PurchaseToken { get; set; }
        /// <summary>What the claim carried (the store's receipt, or empty).</summary>
        [JsonIgnore] public string ClaimExtra { get; set; }
    }

    /// <summary>The SKUs and orders. Safe to call from tests while the server runs.</summary>
    public sealed class PayStore
    {
        readonly object sync = new object();
        readonly List<SkuEntry> skus = new List<SkuEntry>();
        readonly List<OrderEntry> orders = new List<OrderEntry>();
        long nextOrderId = 70000001;

        public IReadOnlyList<SkuEntry> Skus
        {
            get { lock (sync) return skus.ToList(); }
        }

        /// <summary>Puts a SKU on sale (filling an empty id and an unset shown price) and returns it.</summary>
        public SkuEntry AddSku(SkuEntry sku)
        {
            if (sku.Id == Guid.Empty) sku.Id = Guid.NewGuid();
            sku.LocPrice ??= sku.Currency + " " + sku.Price.ToString("0.00", CultureInfo.InvariantCulture);
            lock (sync) skus.Add(sku);
            return sku;
        }

        /// <summary>The player's orders, newest first (the stored entries: a test may change them).</summary>
        public IReadOnlyList<OrderEntry> Orders(long player)
        {
            lock (sync) return orders.Where(o => o.Player == player).OrderByDescending(o => o.CreatedAt).ThenByDescending(o => o.Id).ToList();
        }

        /// <summary>/Pay/Purchase: a Placed order for qty of the SKU.</summary>
        public OrderEntry Place(long player, Guid skuId, int qty, string extra)
        {
            if (qty < 1) throw new BackendError(PayErrors.InvalidArguments, "qty must be at least 1");
            lock (sync)
            {
                var sku = skus.FirstOrDefault(s => s.Id == skuId) ?? throw new BackendError(PayErrors.NotFound, "No such SKU: " + skuId);
                var order = new OrderEntry
                {
                    Id = nextOrderId++,
                    Player = player,
                    Status = OrderState.Placed,
                    Payload = sku.ItemConfig,
                    SkuName = sku.Name,
                    Charged = (double)(sku.Price * qty),
                    Currency = sku.Currency,
                    Extra = extra,
                    CreatedAt = DateTimeOffset.UtcNow,
                };
                orders.Add(order);
                return order;
            }
        }

        /// <summary>/Pay/QueryOrder: one of the player's orders.</summary>
        public OrderEntry Find(long player, long id)
        {
            lock (sync) return Get(player, id);
        }

        /// <summary>
        /// /Pay/Claim: a Paid order becomes Claimed. Claimed before: 20003 with its third_party_order_id
        /// (3 when the store never named it); Expired: 20001; not paid yet: 20002.
        /// </summary>
        public OrderEntry Claim(long player, long id, string claimExtra)
        {
            lock (sync)
            {
                var order = Get(player, id);
                switch (order.Status)
                {
                    case OrderState.Paid:
                        order.Status = OrderState.Claimed;
                        order.ClaimExtra = claimExtra;
                        return order;
                    case OrderState.Claimed when string.IsNullOrEmpty(order.ThirdPartyOrderId):
                        throw new BackendError(PayErrors.AlreadyClaimed, "The order was claimed before");
                    case OrderState.Claimed:
                        throw new BackendError(PayErrors.AlreadyClaimedPaid, "The order was claimed before", details:
                            new Dictionary<string, string> { ["third_party_order_id"] = order.ThirdPartyOrderId });
                    case OrderState.Expired:
                        throw new BackendError(PayErrors.OrderClosed, "The order has expired");
                    default:
                        throw new BackendError(PayErrors.NotClaimable, "The order is not paid");
                }
            }
        }

        /// <summary>/Pay/ClaimUnshippedOrders: claims every Paid order of the player and returns them.</summary>
        public IReadOnlyList<OrderEntry> ClaimUnshipped(long player)
        {
            lock (sync)
                return Orders(player).Where(o => o.Status == OrderState.Paid).Select(o => Claim(player, o.Id, "")).ToList();
        }

        /// <summary>
        /// /Billing/PaidNotice: the store took the payment for a Placed order of that product. A repeat
        /// of the same payment's notice answers the order as it is; any other order not Placed is 20001.
        /// </summary>
        public OrderEntry MarkPaid(long id, string productId, string thirdPartyOrderId, string purchaseToken)
        {
            if (string.IsNullOrEmpty(thirdPartyOrderId))
                throw new BackendError(PayErrors.InvalidArguments, "third_party_order_id is required");
            lock (sync)
            {
                var order = orders.FirstOrDefault(o => o.Id == id) ?? throw new BackendError(PayErrors.NotFound, "No such order: " + id);
                if (order.ThirdPartyOrderId == thirdPartyOrderId) return order;
                if (order.Status != OrderState.Placed)
                    throw new BackendError(PayErrors.OrderClosed, "The order is " + order.Status);
                if (ProductId(order.Payload) != productId)
                    throw new BackendError(PayErrors.InvalidArguments, "The order is not for product " + productId);
                order.Status = OrderState.Paid;
                order.ThirdPartyOrderId = thirdPartyOrderId;
                order.PurchaseToken = purchaseToken;
                return order;
            }
        }

        OrderEntry Get(long player, long id) =>
            orders.FirstOrDefault(o => o.Id == id && o.Player == player) ?? throw new BackendError(PayErrors.NotFound, "No such order: " + id);

        static string ProductId(string itemConfig)
        {
            try
            {
                using var doc = JsonDocument.Parse(itemConfig ?? "");
                return doc.RootElement.TryGetProperty("productId", out var id) && id.ValueKind == JsonValueKind.String ? id.GetString() : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

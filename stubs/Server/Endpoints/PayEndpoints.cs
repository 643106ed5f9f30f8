// Stand-in for the game backend's Pay service, as PayClient calls it: the SKUs on sale
// (BackendState.Pay), and the signed-in player's orders: place, query, claim, list, list and claim the
// paid but unclaimed ones. Every order call needs the bearer token of a live session (401 with
// LoginErrors.Unauthenticated); errors are PayErrors. Also the store's paid notice
// (POST /Billing/PaidNotice), which no game client calls: only the billing stand-in, as a store's
// server would.
using System;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class PayEndpoints
    {
        sealed class PurchaseBody
        {
            [JsonPropertyName("sku_id")] public Guid SkuId { get; set; }
            [JsonPropertyName("qty")] public int Qty { get; set; }
            [JsonPropertyName("extra")] public string Extra { get; set; }
        }

        sealed class OrderBody
        {
            [JsonPropertyName("order_id")] public long OrderId { get; set; }
            [JsonPropertyName("claim_extra")] public string ClaimExtra { get; set; }
        }

        sealed class PaidNoticeBody
        {
            [JsonPropertyName("order_id")] public long OrderId { get; set; }
            [JsonPropertyName("product_id")] public string ProductId { get; set; }
            [JsonPropertyName("third_party_order_id")] public string ThirdPartyOrderId { get; set; }
            [JsonPropertyName("purchase_token")] public string PurchaseToken { get; set; }
        }

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            app.MapPost("/Pay/ListSKU", () => Api.Run(() => new
            {
                skus = state.Pay.Skus.Select(s => new
                {
                    id = s.Id,
                    type = s.Type,
                    pay_type = s.PayType,
                    item_config = s.ItemConfig,
                    loc_price = s.LocPrice,
                }).ToList(),
            }));

            app.MapPost("/Pay/Purchase", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<PurchaseBody>(request);
                return error ?? Api.Run(() => new { order = state.Pay.Place(Player(request, state), body.SkuId, body.Qty, body.Extra) });
            });

            app.MapPost("/Pay/QueryOrder", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<OrderBody>(request);
                return error ?? Api.Run(() => new { order = state.Pay.Find(Player(request, state), body.OrderId) });
            });

            app.MapPost("/Pay/Claim", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<OrderBody>(request);
                return error ?? Api.Run(() => new { order = state.Pay.Claim(Player(request, state), body.OrderId, body.ClaimExtra) });
            });

            app.MapPost("/Pay/ListOrder", (HttpRequest request) =>
                Api.Run(() => new { orders = state.Pay.Orders(Player(request, state)) }));

            app.MapPost("/Pay/ListUnshippedOrders", (HttpRequest request) =>
                Api.Run(() => new { orders = state.Pay.Orders(Player(request, state)).Where(o => o.Status == OrderState.Paid).ToList() }));

            app.MapPost("/Pay/ClaimUnshippedOrders", (HttpRequest request) =>
                Api.Run(() => new { orders = state.Pay.ClaimUnshipped(Player(request, state)) }));

            app.MapPost("/Billing/PaidNotice", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<PaidNoticeBody>(request);
                return error ?? Api.Run(() => new
                {
                    order = state.Pay.MarkPaid(body.OrderId, body.ProductId, body.ThirdPartyOrderId, body.PurchaseToken),
                });
            });
        }

        static long Player(HttpRequest request, BackendState state) => Api.Session(request, state).Account.Id;
    }
}

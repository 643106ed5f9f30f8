using System.Net.Http;
using System.Threading.Tasks;
using BraroNia.Services.Core.Errors;

namespace BraroNia.Payment.V1
{
    /// <summary>
    /// Client of the backend's Pay service: the SKUs on sale, placing, querying and claiming the
    /// signed-in player's orders. Every call is authorised by the bearer token that the HttpClient
    /// carries. Errors come as ApiException&lt;ErrorResponse&gt; whose Result.Error is the server's
    /// number (PayErrors on the backend).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PayClient : ApiClient
    {
        public PayClient(string baseUrl, HttpClient httpClient) : base(baseUrl, httpClient)
        {
        }

        /// <summary>POST /Pay/ListSKU: the SKUs on sale, with their server prices.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ListSKUReply> ListSKUAsync(ListSKURequest body)
        {
            return PostAsync<ListSKUReply>("/Pay/ListSKU", body);
        }

        /// <summary>POST /Pay/Purchase: places an order for a SKU, to be paid through the store.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<PurchaseReply> PurchaseAsync(PurchaseRequest body)
        {
            return PostAsync<PurchaseReply>("/Pay/Purchase", body);
        }

        /// <summary>POST /Pay/Claim: claims a paid order (delivers it); answers the claimed order.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ClaimReply> ClaimAsync(ClaimRequest body)
        {
            return PostAsync<ClaimReply>("/Pay/Claim", body);
        }

        /// <summary>POST /Pay/QueryOrder: one of the player's orders as the server holds it.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<QueryOrderReply> QueryOrderAsync(QueryOrderRequest body)
        {
            return PostAsync<QueryOrderReply>("/Pay/QueryOrder", body);
        }

        /// <summary>POST /Pay/ListOrder: all of the player's orders.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ListOrderReply> ListOrderAsync(ListOrderRequest body)
        {
            return PostAsync<ListOrderReply>("/Pay/ListOrder", body);
        }

        /// <summary>POST /Pay/ListUnshippedOrders: the player's orders that are paid but not claimed.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ListOrderReply> ListUnshippedOrdersAsync()
        {
            return PostAsync<ListOrderReply>("/Pay/ListUnshippedOrders", null);
        }

        /// <summary>POST /Pay/ClaimUnshippedOrders: claims every paid, unclaimed order; answers them claimed.</summary>
        /// <exception cref="ApiException{ErrorResponse}">The request failed or the server answered with an error.</exception>
        public virtual Task<ListOrderReply> ClaimUnshippedOrdersAsync()
        {
            return PostAsync<ListOrderReply>("/Pay/ClaimUnshippedOrders", null);
        }
    }
}

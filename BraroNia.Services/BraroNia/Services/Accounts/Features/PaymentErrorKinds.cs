namespace BraroNia.Services.Accounts.Features
{
    /// <summary>Why Payment.ListSku failed.</summary>
    public enum ListSkuErrorKind
    {
        UnknownError,
        /// <summary>The "Pay" throttle refused a new request.</summary>
        ListSkutThrottled,
        /// <summary>The pay agent did not answer the store's product info.</summary>
        PaymentModuleNotReady,
    }

    /// <summary>Why Payment.Purchase failed.</summary>
    public enum PurchaseErrorKind
    {
        UnKnowError,
        PaymentModuleNotReady,
        /// <summary>The anti-addiction check refused the price.</summary>
        AntiaddictionLimit,
        /// <summary>The store reported the payment failed.</summary>
        NativePayFailure,
        Cancelled,
        InvalidArguments,
        SkuNotFound,
        OrderNotFound,
        OrderAlreadyClaimed,
        OrderHasBeenExpired,
        RegionNotSupported,
    }

    /// <summary>Why claiming an order failed.</summary>
    public enum ClaimOrderErrorKind
    {
        UnknownError,
        InvalidArguments,
        OrderNotFound,
        OrderAlreadyClaimed,
        /// <summary>The order is not paid (yet).</summary>
        OrderNotClaimable,
        OrderClosed,
        RegionNotSupported,
    }

    public enum QueryOrderErrorKind
    {
        UnknownError,
    }

    public enum ListOrderErrorKind
    {
        UnknownError,
    }

    /// <summary>Why Purchase asks the server again for its claim; the name is QueryOrderRetryError's message.</summary>
    public enum QueryOrderRetryConditionKind
    {
        OrderNotClaimable,
    }
}

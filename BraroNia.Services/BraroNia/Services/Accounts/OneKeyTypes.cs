using BraroNia.Services.Features.Accounts;

namespace BraroNia.Services.Accounts
{
    /// <summary>
    /// The native one-key call a request belongs to. OneKeyBridge puts the number above the
    /// request counter in every request id (type x 100000 + counter).
    /// </summary>
    public enum OneKeyOperationType
    {
        SetAuthSDKInfo = 1,
        AccelerateLoginPage = 2,
        CheckEnvAvailable = 3,
        GetLoginToken = 4,
        CancelLoginVcAnimatedWithComplete = 5
    }

    /// <summary>
    /// Whether a native callback's result ends its request; false keeps the request waiting.
    /// </summary>
    public delegate bool ShouldCompleteTaskDelegate(TXAuthResult result);

    /// <summary>
    /// A native callback's result that did not end its request.
    /// </summary>
    public delegate void IntermediateCallbackDelegate(TXAuthResult result);
}

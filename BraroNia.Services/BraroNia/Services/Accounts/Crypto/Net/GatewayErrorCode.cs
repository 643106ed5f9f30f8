namespace BraroNia.Services.Accounts.Crypto.Net
{
    /// <summary>
    /// The gateway's "errorCode" in an error answer (GatewayException), as the gateway numbers it.
    /// </summary>
    public enum GatewayErrorCode
    {
    }
}

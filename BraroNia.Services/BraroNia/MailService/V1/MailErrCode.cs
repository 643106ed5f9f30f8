namespace BraroNia.MailService.V1
{
    /// <summary>
    /// The "errCode" of a batch answer (read, accept, delete, tag, untag), as the server numbers it.
    /// Travels as its number.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public enum MailErrCode
    {
    }
}

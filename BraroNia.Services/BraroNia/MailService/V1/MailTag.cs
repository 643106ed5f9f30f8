namespace BraroNia.MailService.V1
{
    /// <summary>
    /// A mail's tag (ApiMailResponse.Tag, TagMailsRequest.Tag), as the server numbers it. Travels as
    /// its number.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public enum MailTag
    {
    }
}

namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    /// The account window's events on EventSystem, which keys them by number: no other enum is
    /// broadcast there.
    /// </summary>
    public enum NewUIEventEnum
    {
        CloseCloudSaveView,
        CloseLoginView,
        OpenLoginView,
        OpenPhoneRegisteView,
        OpenEmailRegisteView,
        OpenChangeAccountPasswordView,
        OpenChangeEmailView,
        AddUseAccount
    }
}

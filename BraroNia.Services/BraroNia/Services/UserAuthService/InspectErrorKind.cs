namespace BraroNia.Services.UserAuthService {

    /// <summary>
    /// Why AccountSdk.Inspect failed. Server errors come back as an InspectResult that is not Ok,
    /// so the only failure is the native sign-in's.
    /// </summary>
    public enum InspectErrorKind
    {
        NativeClientError
    }
}

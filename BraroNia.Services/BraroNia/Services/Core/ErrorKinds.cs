/*
 * Lists the ways announcement, configuration and UTC time fetches can fail; only configuration
 * adds a JSON serialization case.
 */
namespace BraroNia.Services.Core
{
    public enum FetchAnnouncementsErrorKind
    {
        InternalError,
        UnknownError
    }

    public enum FetchConfigurationsErrorKind
    {
        JsonSerializationError,
        InternalError,
        UnknownError
    }

    public enum GetUtcDateTimeErrorKind
    {
        InternalError,
        UnknownError
    }
}

/*
 * Names closed Result types for announcement and configuration fetches, pairing the data with a
 * Failure of the matching error kind.
 */
namespace BraroNia.Services.Core
{
    using BraroNia.Announcement.V1;

    internal class FetchAnnouncementsResult : Result<System.Collections.Generic.List<AnnouncementOpenAPIModel>, Failure<FetchAnnouncementsErrorKind>>
    {
    }

    internal class FetchConfigurationsResult<T> : Result<T, Failure<FetchConfigurationsErrorKind>>
    {
    }
}

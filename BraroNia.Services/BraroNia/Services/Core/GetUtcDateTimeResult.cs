/*
 * Names the Result type for fetching UTC time, failing with a GetUtcDateTimeErrorKind.
 */
namespace BraroNia.Services.Core
{
    using System;

    public class GetUtcDateTimeResult : Result<DateTimeOffset, Failure<GetUtcDateTimeErrorKind>>
    { 
    }
}   

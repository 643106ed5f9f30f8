/*
 * Carries failure details and turns awaited HTTP calls into results. Failure<T> holds an error
 * value of any type plus an optional description, details and exception. Result.FromHttpRequest
 * awaits a request and returns Ok with its value, or Err when it throws HttpRequestException.
 */
namespace BraroNia.Services.Core
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using UnityEngine;

    public class Failure<T>
    {
        public T Error { get; set; }
        public string Description { get; set; }
        public Dictionary<string, string> Details { get; set; }
        public Exception Exception { get; set; }

        public override string ToString()
        {
            string errorToString = Error != null ? Error.ToString() : "unknown error";
            // With an exception, its message and stack trace follow on a new line; without one,
            // the text ends in a trailing line break.
            string exceptionToString = Exception != null ? Exception?.Message + "\r\n" + Exception?.StackTrace : string.Empty;
            return $"{this.GetType().Name}: {errorToString}" + "\r\n" + $"{exceptionToString}";
        }
    }

    public class Result
    {
        public static async Task<IResult<T, TE>> FromHttpRequest<T, TE>(Task<T> request)
            where T : new() where TE : Exception
        {
            try
            {
                return Result<T, TE>.Ok(await request);
            }
            catch (Exception e)
            {
                if (e is HttpRequestException)
                {
                    // This cast works only when TE is HttpRequestException or one of its base
                    // types; any other exception is rethrown unchanged.
                    return Result<T, TE>.Err((TE) e);
                }

                throw;
            }
        }
    }
}

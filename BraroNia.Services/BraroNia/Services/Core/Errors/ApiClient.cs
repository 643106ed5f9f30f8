using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraroNia.Services.Core.Errors
{
    /// <summary>
    /// What the generated backend clients share: the base URL, the HTTP client and serializer
    /// settings, and the send routine.
    /// </summary>
    public abstract class ApiClient
    {
        private readonly HttpClient _httpClient;
        private readonly Lazy<JsonSerializerSettings> _settings;

        protected ApiClient(string baseUrl, HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
            _settings = new Lazy<JsonSerializerSettings>(CreateSerializerSettings);
        }

        /// <summary>Stored as given; trailing slashes are trimmed per request.</summary>
        public string BaseUrl { get; set; }

        /// <summary>Built once per client, on first use.</summary>
        protected virtual JsonSerializerSettings CreateSerializerSettings()
        {
            return new JsonSerializerSettings();
        }

        /// <summary>
        /// Posts body as JSON to {BaseUrl}{path} and returns the parsed reply on status 200. Every
        /// other outcome throws ApiException&lt;ErrorResponse&gt;: -1 for a transport failure or
        /// cancellation, otherwise the HTTP status, with the error body as Result when it is an
        /// ErrorResponse.
        /// </summary>
        protected virtual Task<T> PostAsync<T>(string path, object body)
        {
            return SendAsync<T>(HttpMethod.Post, path, body ?? new object());
        }

        /// <summary>As PostAsync, with a GET and no body.</summary>
        protected Task<T> GetAsync<T>(string path)
        {
            return SendAsync<T>(HttpMethod.Get, path, null);
        }

        private async Task<T> SendAsync<T>(HttpMethod method, string path, object body)
        {
            // An empty BaseUrl leaves a relative URI, resolved against the HttpClient's BaseAddress.
            var url_ = (BaseUrl != null ? BaseUrl.TrimEnd('/') : "") + path;
            using (var request_ = new HttpRequestMessage(method, new Uri(url_, UriKind.RelativeOrAbsolute)))
            {
                if (body != null)
                {
                    request_.Content = new StringContent(JsonConvert.SerializeObject(body, _settings.Value));
                    request_.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json");
                }
                request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

                HttpResponseMessage response_;
                try
                {
                    response_ = await _httpClient.SendAsync(request_, HttpCompletionOption.ResponseContentRead, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception ex_) when (ex_ is HttpRequestException || ex_ is WebException || ex_ is TaskCanceledException)
                {
                    throw new ApiException<ErrorResponse>("Error making api request", -1, null, null, ex_);
                }

                using (response_)
                {
                    var headers_ = Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    foreach (var item_ in response_.Content.Headers)
                        headers_[item_.Key] = item_.Value;
                    var status_ = (int)response_.StatusCode;
                    var text_ = await response_.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (status_ == 200)
                    {
                        T result_;
                        try
                        {
                            result_ = JsonConvert.DeserializeObject<T>(text_, _settings.Value);
                        }
                        catch (JsonException exception)
                        {
                            throw new ApiException<ErrorResponse>("Could not deserialize the response body as " + typeof(T).FullName + ".", status_, text_, headers_, exception);
                        }
                        if (result_ == null)
                        {
                            throw new ApiException<ErrorResponse>("Response was null which was not expected.", status_, text_, headers_, null);
                        }
                        return result_;
                    }

                    var message_ = status_ == 400 ? "Bad Request"
                        : status_ == 401 ? "Unauthorized"
                        : status_ == 500 ? "Server Error"
                        : "The HTTP status code of the response was not expected (" + status_ + ").";
                    throw new ApiException<ErrorResponse>(message_, status_, text_, headers_, ReadError(text_), null);
                }
            }
        }

        /// <summary>The body as an ErrorResponse when it is a JSON object with "error" or "msg", else null.</summary>
        private ErrorResponse ReadError(string text)
        {
            try
            {
                var token_ = string.IsNullOrEmpty(text) ? null : JToken.Parse(text) as JObject;
                if (token_ == null || (token_["error"] == null && token_["msg"] == null))
                    return null;
                return token_.ToObject<ErrorResponse>(JsonSerializer.Create(_settings.Value));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

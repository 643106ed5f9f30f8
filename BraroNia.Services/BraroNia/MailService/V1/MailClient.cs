/*
 * Wraps a JSON-over-HTTP mail service in typed async calls. Each of the six operations serializes
 * its request body and POSTs it to a fixed path under BaseUrl through the injected HttpClient. The
 * reply becomes either the typed response object or an ApiException carrying the status code,
 * headers and, where read, the body text. When EnableRequestCompression is on and the JSON is at
 * least 800 characters, Compress gzips the request body; ReadObjectResponseAsync inflates replies
 * when ContentIsGzipEncoded finds a gzip Content-Encoding header. Unity's reported network
 * reachability decides when a failure is reported as code -100 instead of -1, or whether a call is
 * refused before sending. Serializer settings are built once, lazily, and shared by serialization
 * and deserialization.
 */
namespace BraroNia.MailService.V1 {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
	public class MailClient {
		/// <summary>
		/// Starts as an empty string, but the constructor always assigns BaseUrl, so a null
		/// argument leaves it null. URL building treats null the same as empty, which yields a bare
		/// path such as /Mail/GetMails.
		/// </summary>
		private string? _baseUrl = ""  ;

		/// <summary>
		/// Supplied by the caller and kept for every request. No request method disposes it,
		/// because each one sets disposeClient_ to false. It must be non-null before a request
		/// method runs, since SendAsync is called on it without a check.
		/// </summary>
		private global::System.Net.Http.HttpClient? _httpClient;
		/// <summary>
		/// Holds the serializer settings behind a Lazy, so they are built on first use and then
		/// reused for all request serialization and response deserialization.
		/// </summary>
		private global::System.Lazy<global::Newtonsoft.Json.JsonSerializerSettings> _settings  ;
		/// <summary>
		/// Stores both arguments without checking them. The serializer settings are not created
		/// here but on the first request or the first read of JsonSerializerSettings.
		/// </summary>
		public MailClient(string? baseUrl, global::System.Net.Http.HttpClient?  httpClient) {
			BaseUrl = baseUrl;
			_httpClient = httpClient;
			// With Lazy's default thread-safe mode, CreateSerializerSettings runs at most once,
			// even if the first two requests start at the same time.
			_settings = new global::System.Lazy<global::Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
		}

		/// <summary>
		/// Returns Newtonsoft.Json's default settings unchanged. Anything set here affects both the
		/// JSON sent in request bodies and the parsing of replies, since both go through this one
		/// instance.
		/// </summary>
		private  global::Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings() {
			var settings = new global::Newtonsoft.Json.JsonSerializerSettings();
			return settings;
		}


		/// <summary>
		/// Every request method reads this fresh when it builds its URL, so a change affects only
		/// calls that start afterwards.
		/// </summary>
		public string? BaseUrl {
			get { return _baseUrl; }
			set { _baseUrl = value; }
		}



		/// <summary>
		/// Gives subclasses the same lazily built instance. ReadObjectResponseAsync reads it
		/// through this property while the request methods use _settings.Value directly, so both
		/// sides share one settings object.
		/// </summary>
		protected global::Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings { get { return _settings.Value; } }


        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual global::System.Threading.Tasks.Task<GetMailsResponse> GetMailsAsync(GetMailsRequest body ) {
			// Passes CancellationToken.None, so the caller cannot cancel this call. It ends only
			// when the server answers, the transport fails or the HttpClient's own timeout fires.
			return GetMailsAsync(body, global::System.Threading.CancellationToken.None);
		}




        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual async global::System.Threading.Tasks.Task<GetMailsResponse> GetMailsAsync(GetMailsRequest body , global::System.Threading.CancellationToken cancellationToken ) {
			// Trailing slashes are trimmed before the fixed path is added. A BaseUrl of api/ or
			// api// both give api/Mail/GetMails, never a double slash, and a null BaseUrl gives
			// just /Mail/GetMails.
			var urlBuilder_ = new global::System.Text.StringBuilder();
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/Mail/GetMails");

			var client_ = _httpClient;
			// Stays false on every path, so the finally block at the end never disposes the shared
			// client and the caller keeps ownership of it.
			var disposeClient_ = false;
			try {
				// Disposing the request at the end of this block also disposes its content, and
				// this happens only after the response has been fully handled.
				using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
						// The body is serialized as given, with no null check, so a null body
						// becomes the JSON text null.
						var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);

						global::System.Net.Http.HttpContent content_ = null;
						// The 800 threshold counts string characters, not encoded bytes. A
						// 799-character body goes out as plain text and an 800-character one is
						// gzipped, but only when EnableRequestCompression has been turned on,
						// which it is not by default.
						if (EnableRequestCompression && json_.Length >= 800 ) {
							content_ = new global::System.Net.Http.ByteArrayContent(Compress(json_));

							// Content-Encoding tells the server that the bytes are gzip data, so
							// it can inflate them before reading the JSON.
							content_.Headers.ContentEncoding.Add("gzip");
						} else {
							// StringContent encodes the text as UTF-8 unless told otherwise.
							content_ = new global::System.Net.Http.StringContent(json_);
						}
						// Set after either branch so both carry application/json. In the
						// StringContent case this replaces the text/plain type that StringContent
						// sets on its own.
						content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
						request_.Content = content_;
					// Every operation in this client is a POST with a JSON body, including the
					// ones that only read data.
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
						request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
						// Invites the server to gzip its reply. ReadObjectResponseAsync checks the
						// Content-Encoding header and inflates the stream when it says gzip.
						request_.Headers.AcceptEncoding.Add(global::System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));

					var url_ = urlBuilder_.ToString();
					// RelativeOrAbsolute lets a relative string such as /Mail/GetMails through.
					// Such a URI then has to be resolved against the HttpClient's BaseAddress for
					// the send to work.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

#pragma warning disable CS0618 // Type or member is obsolete
					// Reachability is sampled before sending but consulted only if SendAsync
					// throws. Unlike the other operations, this one still attempts the request
					// when Unity reports no network.
					var isNotReachable = UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable;
#pragma warning restore CS0618 // Type or member is obsolete
					
					// Never set to false, so the finally block below always disposes the response
					// once its body has been read or an exception has been built.
					var disposeResponse_ = true;
					global::System.Net.Http.HttpResponseMessage response_;
					try {
						// ResponseHeadersRead returns as soon as the headers arrive and leaves the
						// body on the connection. The response must therefore stay undisposed
						// until ReadObjectResponseAsync or ReadAsStringAsync has consumed it.
						response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					}
					catch (System.Exception ex_)
					{
						// When the network looked unreachable before sending, any failure from
						// SendAsync, even a cancellation, is reported as code -100 with no inner
						// exception, so the original error is not kept.
						if (isNotReachable)
						{
							// If we know the network status is unreachable, do not waste time retrying the request.
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>( "Network Unreachable", -100, null, null, null);
						}

						// Transport failures, and cancellations or timeouts that surface as
						// TaskCanceledException, become code -1 with the original exception kept
						// as the inner exception.
						if (ex_ is global::System.Net.Http.HttpRequestException
						    || ex_ is global::System.Net.WebException
						    || ex_ is global::System.Threading.Tasks.TaskCanceledException)
						{
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, ex_);
						}
						
						// Any other exception, such as the NullReferenceException from a null
						// client, is rethrown unchanged with its stack trace.
						throw;
					}
					try {
						// Response headers and content headers are merged into one dictionary.
						// Content headers are copied second, so they win on a shared name. This
						// merged map is what ContentIsGzipEncoded searches and what every
						// ApiException below carries.
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						// The status is compared as text against the few listed codes. Any other
						// code, including success codes such as 201 or 204, falls into the final
						// unexpected-status branch, and int.Parse turns it back into a number for
						// the exception.
						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") {
							// A 200 reply is deserialized straight from the response stream into
							// GetMailsResponse.
							var objectResponse_ = await ReadObjectResponseAsync<GetMailsResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							// Null here means the reply had no content, or its JSON was empty or
							// the literal null. The exception then carries status 200 but empty
							// text, because ReadObjectResponseAsync never fills Text.
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							// Returning from inside the try still runs the finally, which disposes
							// the response after the object has been fully built.
							return objectResponse_.Object;
						}
						else
						if (status_ == "400") {
							// A 400 body is expected to be an ErrorResponse. The parsed object is
							// attached to the thrown exception, so callers can inspect the
							// server's error details.
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							// This constructor overload takes the parsed ErrorResponse as an extra
							// argument, unlike the overloads used for the other failures.
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "401") {
							// A 401 is handled exactly like a 400 and differs only in the message.
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") {
							// A 500 body is not parsed as JSON. Its raw text goes into the
							// exception, or an empty string when there is no content.
							var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", int.Parse(status_), responseData_, headers_, null);
						}
						else
						{
							// Here a missing body gives null text, not the empty string used for
							// 500. For example, a 404 reply throws with status 404 and a message
							// ending in (404).
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", int.Parse(status_), responseData_, headers_, null);
						}
					}
					finally {
						// Runs after the return and after every throw above, which releases the
						// connection held open by ResponseHeadersRead.
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally {
				// Never true here, so the injected client outlives the call.
				if (disposeClient_)
					client_.Dispose();
			}
		}


        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual global::System.Threading.Tasks.Task<ReadMailsResponse> ReadMailsAsync(ReadMailsRequest body ) {
			// Convenience overload without cancellation; it delegates to the overload below.
			return ReadMailsAsync(body, global::System.Threading.CancellationToken.None);
		}




        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual async global::System.Threading.Tasks.Task<ReadMailsResponse> ReadMailsAsync(ReadMailsRequest body , global::System.Threading.CancellationToken cancellationToken ) {
			var urlBuilder_ = new global::System.Text.StringBuilder();
			// Same URL rule as the other operations, ending in /Mail/ReadMails.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/Mail/ReadMails");

			var client_ = _httpClient;
			var disposeClient_ = false;
			try {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
						// Uses the same lazy settings instance, so the first call of any operation
						// is the one that creates it.
						var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);

						global::System.Net.Http.HttpContent content_ = null;
						if (EnableRequestCompression && json_.Length >= 800 ) {
							content_ = new global::System.Net.Http.ByteArrayContent(Compress(json_));

							content_.Headers.ContentEncoding.Add("gzip");
						} else {
							content_ = new global::System.Net.Http.StringContent(json_);
						}
						content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
						request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
						request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
						request_.Headers.AcceptEncoding.Add(global::System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));

					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

					// Unlike GetMailsAsync, this checks reachability before sending and refuses
					// the call with code -100 without contacting the server. By this point the
					// body has already been serialized and possibly compressed, and the enclosing
					// using still disposes the request.
					if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
					{
						// If we know the network status is unreachable, do not waste time retrying the request.
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>( "Network Unreachable", -100, null, null, null);
					}

					var disposeResponse_ = true;
					global::System.Net.Http.HttpResponseMessage response_;
					try {
						// A reachable result above does not keep SendAsync from failing. Such
						// failures are handled by the catch blocks below.
						response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					}
					catch (global::System.Net.Http.HttpRequestException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Net.WebException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Threading.Tasks.TaskCanceledException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception );
					}
					try {
						// Headers are collected before the status is examined, so error responses
						// carry them too.
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						// Casting the status enum to int keeps codes that HttpStatusCode does not
						// name, so an unusual code such as 299 still becomes the text 299.
						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") {
							// Deserialized into ReadMailsResponse. Whether the stream is inflated
							// first depends on ContentIsGzipEncoded.
							var objectResponse_ = await ReadObjectResponseAsync<ReadMailsResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							return objectResponse_.Object;
						}
						else
						if (status_ == "400") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "401") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") {
							// The body is read here as one string, at the point that
							// ResponseHeadersRead left it for.
							var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", int.Parse(status_), responseData_, headers_, null);
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", int.Parse(status_), responseData_, headers_, null);
						}
					}
					finally {
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally {
				if (disposeClient_)
					client_.Dispose();
			}
		}


        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual global::System.Threading.Tasks.Task<AcceptAttachmentsResponse> AcceptAttachmentsAsync(AcceptAttachmentsRequest body ) {
			// Same no-cancellation shortcut; it passes CancellationToken.None to the overload
			// below.
			return AcceptAttachmentsAsync(body, global::System.Threading.CancellationToken.None);
		}




        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual async global::System.Threading.Tasks.Task<AcceptAttachmentsResponse> AcceptAttachmentsAsync(AcceptAttachmentsRequest body , global::System.Threading.CancellationToken cancellationToken ) {
			var urlBuilder_ = new global::System.Text.StringBuilder();
			// Posts to /Mail/AcceptAttachments under the same BaseUrl rule.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/Mail/AcceptAttachments");

			var client_ = _httpClient;
			var disposeClient_ = false;
			try {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
						var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);

						global::System.Net.Http.HttpContent content_ = null;
						// The number compared with 800 is the character count of the JSON. What is
						// actually sent is the gzip output of its UTF-8 bytes, so the two sizes
						// differ.
						if (EnableRequestCompression && json_.Length >= 800 ) {
							content_ = new global::System.Net.Http.ByteArrayContent(Compress(json_));

							content_.Headers.ContentEncoding.Add("gzip");
						} else {
							content_ = new global::System.Net.Http.StringContent(json_);
						}
						content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
						request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
						request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
						request_.Headers.AcceptEncoding.Add(global::System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));

					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

					// The same precheck refuses the call offline with code -100 before any network
					// activity.
					if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
					{
						// If we know the network status is unreachable, do not waste time retrying the request.
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>( "Network Unreachable", -100, null, null, null);
					}

					var disposeResponse_ = true;
					global::System.Net.Http.HttpResponseMessage response_;
					try {
						// The token reaches SendAsync, but ReadObjectResponseAsync does not pass
						// it to its stream reads, so once the headers arrive, cancelling the token
						// does not interrupt reading the body.
						response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					}
					catch (global::System.Net.Http.HttpRequestException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Net.WebException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Threading.Tasks.TaskCanceledException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception );
					}
					try {
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") {
							// Deserialized into AcceptAttachmentsResponse; a null result is turned
							// into an exception just below rather than returned.
							var objectResponse_ = await ReadObjectResponseAsync<AcceptAttachmentsResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							return objectResponse_.Object;
						}
						else
						if (status_ == "400") {
							// The error body goes through the same ReadObjectResponseAsync, so a
							// gzip-encoded error reply is inflated as well.
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "401") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") {
							var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", int.Parse(status_), responseData_, headers_, null);
						}
						else
						{
							// Any code not listed above, for example a 403, ends here with its raw
							// body text attached.
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", int.Parse(status_), responseData_, headers_, null);
						}
					}
					finally {
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally {
				if (disposeClient_)
					client_.Dispose();
			}
		}


        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual global::System.Threading.Tasks.Task<DeleteMailsResponse> DeleteMailsAsync(DeleteMailsRequest body ) {
			// Shortcut that cannot be cancelled; it forwards to the overload below.
			return DeleteMailsAsync(body, global::System.Threading.CancellationToken.None);
		}




        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual async global::System.Threading.Tasks.Task<DeleteMailsResponse> DeleteMailsAsync(DeleteMailsRequest body , global::System.Threading.CancellationToken cancellationToken ) {
			var urlBuilder_ = new global::System.Text.StringBuilder();
			// Posts to /Mail/DeleteMails; a BaseUrl of null gives the relative /Mail/DeleteMails.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/Mail/DeleteMails");

			var client_ = _httpClient;
			var disposeClient_ = false;
			try {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
						var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);

						global::System.Net.Http.HttpContent content_ = null;
						if (EnableRequestCompression && json_.Length >= 800 ) {
							content_ = new global::System.Net.Http.ByteArrayContent(Compress(json_));

							content_.Headers.ContentEncoding.Add("gzip");
						} else {
							content_ = new global::System.Net.Http.StringContent(json_);
						}
						content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
						request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
						request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
						request_.Headers.AcceptEncoding.Add(global::System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));

					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

					// Checked after the request is fully built, so serialization errors in the
					// body surface even when offline.
					if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
					{
						// If we know the network status is unreachable, do not waste time retrying the request.
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>( "Network Unreachable", -100, null, null, null);
					}

					var disposeResponse_ = true;
					global::System.Net.Http.HttpResponseMessage response_;
					try {
						// Exceptions from SendAsync are translated by the three catch blocks
						// below; the reachability precheck above does not run again.
						response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					}
					catch (global::System.Net.Http.HttpRequestException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Net.WebException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Threading.Tasks.TaskCanceledException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception );
					}
					try {
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") {
							// Deserialized into DeleteMailsResponse from the possibly inflated
							// stream.
							var objectResponse_ = await ReadObjectResponseAsync<DeleteMailsResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							return objectResponse_.Object;
						}
						else
						if (status_ == "400") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "401") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") {
							// Empty text when the 500 reply has no content at all.
							var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", int.Parse(status_), responseData_, headers_, null);
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", int.Parse(status_), responseData_, headers_, null);
						}
					}
					finally {
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally {
				if (disposeClient_)
					client_.Dispose();
			}
		}


        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual global::System.Threading.Tasks.Task<TagMailsResponse> TagMailsAsync(TagMailsRequest body ) {
			// Shortcut without cancellation for TagMailsAsync.
			return TagMailsAsync(body, global::System.Threading.CancellationToken.None);
		}




        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual async global::System.Threading.Tasks.Task<TagMailsResponse> TagMailsAsync(TagMailsRequest body , global::System.Threading.CancellationToken cancellationToken ) {
			var urlBuilder_ = new global::System.Text.StringBuilder();
			// Posts to /Mail/TagMails.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/Mail/TagMails");

			var client_ = _httpClient;
			var disposeClient_ = false;
			try {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
						var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);

						global::System.Net.Http.HttpContent content_ = null;
						if (EnableRequestCompression && json_.Length >= 800 ) {
							content_ = new global::System.Net.Http.ByteArrayContent(Compress(json_));

							content_.Headers.ContentEncoding.Add("gzip");
						} else {
							content_ = new global::System.Net.Http.StringContent(json_);
						}
						content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
						request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
						request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
						request_.Headers.AcceptEncoding.Add(global::System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));

					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

					// Refused with -100 when Unity reports no network; no ApiException here
					// carries headers or text.
					if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
					{
						// If we know the network status is unreachable, do not waste time retrying the request.
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>( "Network Unreachable", -100, null, null, null);
					}

					var disposeResponse_ = true;
					global::System.Net.Http.HttpResponseMessage response_;
					try {
						// Headers-only completion again, so the body stays on the connection until
						// the status branch below reads it.
						response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					}
					catch (global::System.Net.Http.HttpRequestException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Net.WebException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Threading.Tasks.TaskCanceledException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception );
					}
					try {
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") {
							// Deserialized into TagMailsResponse.
							var objectResponse_ = await ReadObjectResponseAsync<TagMailsResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							return objectResponse_.Object;
						}
						else
						if (status_ == "400") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							// The 400 exception carries both the raw text field and the parsed
							// ErrorResponse.
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "401") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") {
							var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", int.Parse(status_), responseData_, headers_, null);
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", int.Parse(status_), responseData_, headers_, null);
						}
					}
					finally {
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally {
				if (disposeClient_)
					client_.Dispose();
			}
		}


        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual global::System.Threading.Tasks.Task<UnTagMailsResponse> UnTagMailsAsync(UnTagMailsRequest body ) {
			// Shortcut without cancellation for UnTagMailsAsync.
			return UnTagMailsAsync(body, global::System.Threading.CancellationToken.None);
		}




        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>

		public virtual async global::System.Threading.Tasks.Task<UnTagMailsResponse> UnTagMailsAsync(UnTagMailsRequest body , global::System.Threading.CancellationToken cancellationToken ) {
			var urlBuilder_ = new global::System.Text.StringBuilder();
			// Posts to /Mail/UnTagMails.
			urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/Mail/UnTagMails");

			var client_ = _httpClient;
			var disposeClient_ = false;
			try {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
						var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);

						global::System.Net.Http.HttpContent content_ = null;
						if (EnableRequestCompression && json_.Length >= 800 ) {
							content_ = new global::System.Net.Http.ByteArrayContent(Compress(json_));

							content_.Headers.ContentEncoding.Add("gzip");
						} else {
							content_ = new global::System.Net.Http.StringContent(json_);
						}
						content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
						request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
						request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
						request_.Headers.AcceptEncoding.Add(global::System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));

					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

					// Offline check before sending, with the same -100 code as the other
					// operations.
					if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
					{
						// If we know the network status is unreachable, do not waste time retrying the request.
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>( "Network Unreachable", -100, null, null, null);
					}

					var disposeResponse_ = true;
					global::System.Net.Http.HttpResponseMessage response_;
					try {
						// The catch blocks below turn transport failures into code -1.
						response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					}
					catch (global::System.Net.Http.HttpRequestException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Net.WebException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception);
					}
					catch (global::System.Threading.Tasks.TaskCanceledException exception)
					{
						throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request",  -1, null, null, exception );
					}
					try {
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}

						var status_ = ((int)response_.StatusCode).ToString();
						if (status_ == "200") {
							// Deserialized into UnTagMailsResponse.
							var objectResponse_ = await ReadObjectResponseAsync<UnTagMailsResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							return objectResponse_.Object;
						}
						else
						if (status_ == "400") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "401") {
							var objectResponse_ = await ReadObjectResponseAsync<global::BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false); 
							if (objectResponse_.Object == null) {
								throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", int.Parse(status_), objectResponse_.Text, headers_, null);
							}
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", int.Parse(status_), objectResponse_.Text, headers_, objectResponse_.Object, null);
						}
						else
						if (status_ == "500") {
							var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", int.Parse(status_), responseData_, headers_, null);
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false); 
							// The status text appears both in the message and, parsed, as the
							// numeric status.
							throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", int.Parse(status_), responseData_, headers_, null);
						}
					}
					finally {
						if (disposeResponse_)
							response_.Dispose();
					}
				}
			}
			finally {
				// Left undisposed as in every operation, because disposeClient_ is false.
				if (disposeClient_)
					client_.Dispose();
			}
		}

        /// <summary>
        /// Pairs a deserialized body with its raw text. Object is default(T) when nothing was read.
        /// </summary>
        protected struct ObjectResponseResult<T>
        {
            /// <summary>
            /// Both values are fixed at construction, since the properties are get-only.
            /// </summary>
            public ObjectResponseResult(T responseObject, string responseText)
            {
                this.Object = responseObject;
                this.Text = responseText;
            }

            public T Object { get; }

            /// <summary>
            /// ReadObjectResponseAsync fills this with an empty string on both of its return paths,
            /// so exceptions built from it carry no body text.
            /// </summary>
            public string Text { get; }
        }

        /// <returns>The deserialized response object.</returns>
        /// <exception cref="global::BraroNia.Services.Core.Errors.ApiException">A server side error occurred.</exception>
        protected virtual async global::System.Threading.Tasks.Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(global::System.Net.Http.HttpResponseMessage response, global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>> headers, global::System.Threading.CancellationToken cancellationToken)
        {
            // No response or no content gives default(T) with empty text, and each caller turns
            // that into a Response was null exception.
            if (response == null || response.Content == null)
            {
                return new ObjectResponseResult<T>(default(T), string.Empty);
            }

            try
            {
                // The stream is opened without the cancellation token and disposed when this block
                // ends, after deserialization.
                using (var responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    global::System.IO.Stream responseOutputStream = responseStream;
                    // Decides from the merged headers alone; only an exact gzip value causes the
                    // stream to be inflated.
                    if(ContentIsGzipEncoded(headers))
                    {
                        // leaveOpen is true, so closing the GZipStream through the StreamReader
                        // leaves responseStream for the outer using to dispose.
                        responseOutputStream = new global::System.IO.Compression.GZipStream(responseStream, global::System.IO.Compression.CompressionMode.Decompress, true);
                    }
                    // StreamReader honours a byte-order mark and otherwise reads UTF-8.
                    using (var streamReader = new global::System.IO.StreamReader(responseOutputStream))
                    using (var jsonTextReader = new global::Newtonsoft.Json.JsonTextReader(streamReader))
                    {
                        // A new serializer is built for each call from the shared settings; the
                        // settings object itself is not changed.
                        var serializer = global::Newtonsoft.Json.JsonSerializer.Create(JsonSerializerSettings);
                        // Parses directly from the stream without first buffering the whole body
                        // as a string. An empty body yields the default value, which callers treat
                        // as null.
                        var typedBody = serializer.Deserialize<T>(jsonTextReader);
                        return new ObjectResponseResult<T>(typedBody, string.Empty);
                    }
                }
            }
            catch (global::Newtonsoft.Json.JsonException exception)
            {
                var message = "Could not deserialize the response body stream as " + typeof(T).FullName + ".";
                // Only JSON errors are wrapped, tagged with the real status, for example 200 for a
                // malformed success body. Stream or gzip errors such as InvalidDataException pass
                // through unwrapped.
                throw new global::BraroNia.Services.Core.Errors.ApiException<global::BraroNia.Services.Core.Errors.ErrorResponse>(message, (int)response.StatusCode, string.Empty, headers, exception);
            }
        }
        /// <summary>
        /// Turns a value into text. Null gives an empty string, enums give their EnumMember value,
        /// name or number, booleans give lower-case true or false, byte arrays give Base64, and
        /// other arrays give a comma-joined list. Anything else goes through Convert.ToString with
        /// the given culture.
        /// </summary>
        private string ConvertToString(object? value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return "";
            }

            // An enum member with EnumMember and a Value gives that Value; with the attribute but
            // no Value, the member name. Without the attribute it gives the underlying number, so
            // a member declared as 3 gives 3.
            if (value is System.Enum)
            {
                // GetName returns null for a value that matches no single member, such as a
                // combination of flags. The whole branch is then skipped and the general
                // conversion at the end handles it.
                string? name = System.Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    var field = System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                        var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(global::System.Runtime.Serialization.EnumMemberAttribute))
                            as global::System.Runtime.Serialization.EnumMemberAttribute;
                        if (attribute != null)
                        {
                            if (attribute.Value == null)
                                return name;

                            return attribute.Value;
                        }
                    }

                    // Converts to the enum's underlying integer type first, so Convert.ToString
                    // yields digits rather than the member name.
                    var converted = System.Convert.ToString(System.Convert.ChangeType(value, System.Enum.GetUnderlyingType(value.GetType()), cultureInfo));
                    if (converted != null)
                        return converted;
                    return string.Empty;
                }
            }
            else if (value is bool)
            {
                // Convert.ToString gives True or False, and lower-casing turns these into true or
                // false.
                string? converted = System.Convert.ToString((bool)value, cultureInfo)?.ToLowerInvariant();
                if(converted != null)
                    return converted;
            }
            else if (value is byte[])
            {
                // Byte arrays are checked before the general array case, so they become one Base64
                // string instead of a list of numbers.
                return System.Convert.ToBase64String((byte[])value);
            }
            else if (value.GetType().IsArray)
            {
                // OfType<object> drops null elements and each remaining element is converted with
                // these same rules, so an object array holding 1, null and 2 gives 1,2.
                var array = global::System.Linq.Enumerable.OfType<object>((System.Array)value);
                var sValue = string.Join(",", global::System.Linq.Enumerable.Select(array, o => ConvertToString(o, cultureInfo)));
                return sValue;
            }

            // Fallback for all other values, and for enums and booleans whose earlier branch
            // returned nothing.
            var _converted = System.Convert.ToString(value, cultureInfo);
            if(_converted != null)
                return _converted;
            return "";
        }
        /// <summary>
        /// Gzips the UTF-8 bytes of a string in memory and returns the compressed bytes.
        /// </summary>
        private byte[] Compress(string uncompressedString)
        {
            byte[] compressedBytes;

            // The source bytes are UTF-8 whatever the culture is.
            using (var uncompressedStream = new global::System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(uncompressedString)))
            {
                using (var compressedStream = new global::System.IO.MemoryStream())
                {
                    // leaveOpen is true, so compressedStream is still usable after the GZipStream
                    // is disposed.
                    using (var compressorStream = new global::System.IO.Compression.GZipStream(compressedStream,
                        global::System.IO.Compression.CompressionMode.Compress, true))
                    {
                        // Copies the whole input into the compressor in one pass.
                        uncompressedStream.CopyTo(compressorStream);
                    }

                    // ToArray runs only after the inner using has disposed the GZipStream.
                    // Disposing flushes the last block and writes the gzip trailer, so reading any
                    // earlier would give incomplete data.
                    compressedBytes = compressedStream.ToArray();
                }
            }

            return compressedBytes;
        }
        /// <summary>
        /// Reports whether the merged headers mark the body as gzip.
        /// </summary>
        private bool ContentIsGzipEncoded(global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>> headers)
        {
            bool gzipEncoded = false;
            // The merged dictionary has case-sensitive keys, so the two common spellings are
            // tried. Any other capitalization is not found and the result is false.
            if (headers.TryGetValue("Content-Encoding", out var encodings) ||
                headers.TryGetValue("content-encoding", out encodings))
            {
                // Each value overwrites the flag, so only the last listed encoding counts: gzip
                // then br gives false, while br then gzip gives true.
                foreach (var encodingValue in encodings)
                {
                    // The comparison is exact and case-sensitive, so GZIP does not match.
                    gzipEncoded = (encodingValue == "gzip");
                }
            }
            return gzipEncoded; 
        }
        /// <summary>
        /// Off by default. When on, request bodies of 800 or more characters are gzipped before
        /// sending, and it can be switched between calls because each request reads it while
        /// building its content.
        /// </summary>
        public bool EnableRequestCompression { get; set; } = false;
    }
}

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore  612
#pragma warning restore  1573
#pragma warning restore  1591
#pragma warning restore  8073
#pragma warning restore 3016
#pragma warning restore 8603

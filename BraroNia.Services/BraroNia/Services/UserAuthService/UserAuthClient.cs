using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.IO;
using System.IO.Compression;
using System.Reflection;


// UnityEngine
using UnityEngine;

namespace BraroNia.Services.UserAuthService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class UserAuthClient 
    {
#pragma warning disable 8618
        private System.Net.Http.HttpClient _httpClient;
        private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings;
        private string _baseUrl = "";
#pragma warning restore 8618

        public UserAuthClient(string baseUrl, System.Net.Http.HttpClient httpClient) 
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
        }

        private Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            UpdateJsonSerializerSettings(settings);
            return settings;
        }

        public string BaseUrl 
        { 
            get { return _baseUrl; } 
            set { _baseUrl = value; } 
        }

        protected Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings 
        { 
            get { return _settings.Value; } 
        }

        private void UpdateJsonSerializerSettings(Newtonsoft.Json.JsonSerializerSettings settings)
        {
            settings.Converters.Add(new LongToStringConverter());
            settings.Converters.Add(new NumericDictionaryConverter());
        }


        private void PrepareRequest(System.Net.Http.HttpClient client, System.Net.Http.HttpRequestMessage request, string url)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                throw new ApiException<Core.Errors.ErrorResponse>("Bad Request", 400, null, null, 
                    new BraroNia.Services.Core.Errors.ErrorResponse {
                        Error = 10005,
                        Msg = "Network unavailable",
                    },
                    null);
            }
        }


        private void ProcessResponse(System.Net.Http.HttpClient client, System.Net.Http.HttpResponseMessage response)
        {
            Debug.Log("[UserAuthClient] received response: " + response.StatusCode);
        }


        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LoginReply> LoginAsync(LoginArgs body)
        {
            return LoginAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<LoginReply> LoginAsync(LoginArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/Login");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<LoginReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to register by phone</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LoginReply> RegisterByPhoneAsync(RegisterByPhoneArgs body)
        {
            return RegisterByPhoneAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to register by phone</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<LoginReply> RegisterByPhoneAsync(RegisterByPhoneArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/RegisterByPhone");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<LoginReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to register by email</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task RegisterByEmailAsync(RegisterByEmailArgs body)
        {
            return RegisterByEmailAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to register by email</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task RegisterByEmailAsync(RegisterByEmailArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/RegisterByEmail");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            return;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to send verification code</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task SendVerificationCodeAsync(SendVerificationCodeArgs body)
        {
            return SendVerificationCodeAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to send verification code</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task SendVerificationCodeAsync(SendVerificationCodeArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/SendVerificationCode");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            return;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to validate verification code</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task ValidateVerificationCodeAsync(VerifyCodeArgs body)
        {
            return ValidateVerificationCodeAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to validate verification code</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task ValidateVerificationCodeAsync(VerifyCodeArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/ValidateVerificationCode");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
    
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            return;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to reset password by email</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task ResetPasswordByEmailAsync(ResetPasswordByEmailArgs body)
        {
            return ResetPasswordByEmailAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to reset password by email</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task ResetPasswordByEmailAsync(ResetPasswordByEmailArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/ResetPasswordByEmail");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
    
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            return;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to reset password by phone</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task ResetPasswordByPhoneAsync(ResetPasswordByPhoneArgs body)
        {
            return ResetPasswordByPhoneAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to reset password by phone</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task ResetPasswordByPhoneAsync(ResetPasswordByPhoneArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/ResetPasswordByPhone");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
    
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            return;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to login with a password</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LoginReply> PasswordAsync(PasswordLogin body)
        {
            return PasswordAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to login with a password</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<LoginReply> PasswordAsync(PasswordLogin body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/Password");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
    
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<LoginReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LoginReply> GooglePlayLoginAsync(GooglePlayLoginArgs body)
        {
            return GooglePlayLoginAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<LoginReply> GooglePlayLoginAsync(GooglePlayLoginArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/GooglePlayLogin");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<LoginReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LoginReply> GooglePlayAsync(GooglePlayLoginArgs body)
        {
            return GooglePlayAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<LoginReply> GooglePlayAsync(GooglePlayLoginArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/GooglePlay");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<LoginReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to cancel deactivation</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task CancelDeactivationRequestAsync(CancelDeactivationRequestArgs body)
        {
            return CancelDeactivationRequestAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to cancel deactivation</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task CancelDeactivationRequestAsync(CancelDeactivationRequestArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/CancelDeactivationRequest");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
    
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            return;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LoginReply> PNVSLoginAsync(LoginArgs body)
        {
            return PNVSLoginAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to login</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<LoginReply> PNVSLoginAsync(LoginArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/PNVSLogin");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<LoginReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="body">Parameters needed to get FusionAuth token</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<GetFusionAuthTokenReply> GetFusionAuthTokenAsync(GetFusionAuthTokenArgs body)
        {
            return GetFusionAuthTokenAsync(body, System.Threading.CancellationToken.None);
        }

        /// <param name="body">Parameters needed to get FusionAuth token</param>
        /// <returns>Success</returns>
        /// <exception cref="Core.Errors.ApiException<Core.Errors.ErrorResponse>">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<GetFusionAuthTokenReply> GetFusionAuthTokenAsync(GetFusionAuthTokenArgs body, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/UserAuth/GetFusionAuthToken");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, _settings.Value);
                    System.Net.Http.HttpContent content_;
                    if (!EnableRequestCompression || json_.Length < 800)
                    {
                        content_ = new System.Net.Http.StringContent(json_);
                    }
                    else
                    {
                        content_ = new System.Net.Http.ByteArrayContent(Compress(json_));
                        content_.Headers.ContentEncoding.Add("gzip");
                    }
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    request_.Headers.AcceptEncoding.Add(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse("gzip"));
            
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
            
                    PrepareRequest(client_, request_, url_);
            
                    var isNotReachable = Application.internetReachability == NetworkReachability.NotReachable;
                    var disposeResponse_ = true;
                    System.Net.Http.HttpResponseMessage response_;
                    try
                    {
                        response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (isNotReachable)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Network Unreachable", -100, null, null, null);
                        }
                        if (e is HttpRequestException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is WebException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }else if (e is TaskCanceledException)
                        {
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Error making api request", -1, null, null, e);
                        }
                        throw e;
                    }
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
            
                        ProcessResponse(client_, response_);
            
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<GetFusionAuthTokenReply>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        if (status_ == 400)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Bad Request", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BraroNia.Services.Core.Errors.ErrorResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Unauthorized", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var responseText_ = ( response_.Content == null ) ? System.String.Empty :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Server Error", status_, responseText_, headers_, null);
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null :  await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    catch (ApiException<BraroNia.Services.Core.Errors.ErrorResponse>)
                    {
                        throw;
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        protected struct ObjectResponseResult<T>
        {
            public ObjectResponseResult(T responseObject, string responseText)
            {
                this.Object = responseObject;
                this.Text = responseText;
            }

            public T Object { get; }

            public string Text { get; }
        }

        protected virtual async Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(HttpResponseMessage response, IReadOnlyDictionary<string, IEnumerable<string>> headers, System.Threading.CancellationToken cancellationToken)
        {
            if (response == null || response.Content == null)
            {
                return new ObjectResponseResult<T>(default(T), string.Empty);
            }

            try
            {
                using (var responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    var responseDataStream = responseStream;
                    if (ContentIsGzipEncoded(headers))
                    {
                        responseDataStream = new GZipStream(responseStream, CompressionMode.Decompress, true);
                    }

                    using (var streamReader = new System.IO.StreamReader(responseDataStream))
                    using (Newtonsoft.Json.JsonTextReader jsonTextReader = new Newtonsoft.Json.JsonTextReader(streamReader))
                    {
                        var result = Newtonsoft.Json.JsonSerializer.Create(JsonSerializerSettings).Deserialize<T>(jsonTextReader);
                        return new ObjectResponseResult<T>(result, string.Empty);
                    }
                }
            }
            catch (Newtonsoft.Json.JsonException exception)
            {
                throw new ApiException<BraroNia.Services.Core.Errors.ErrorResponse>("Could not deserialize the response body stream as " + typeof(T).FullName + ".", (int)response.StatusCode, string.Empty, headers, exception);
            }
        }

        private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return "";
            }

            if (value is Enum)
            {
                var name = System.Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    var field = IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                        var attribute = CustomAttributeExtensions.GetCustomAttribute(field, typeof(EnumMemberAttribute))
                            as EnumMemberAttribute;
                        if (attribute != null)
                        {
                            return attribute.Value != null ? attribute.Value : name;
                        }
                    }

                    var converted = System.Convert.ToString(System.Convert.ChangeType(value, System.Enum.GetUnderlyingType(value.GetType()), cultureInfo));
                    return converted == null ? string.Empty : converted;
                }
            }
            else if (value is bool)
            {
                return System.Convert.ToString((bool)value, cultureInfo).ToLowerInvariant();
            }
            else if (value is byte[])
            {
                return System.Convert.ToBase64String((byte[])value);
            }
            else if (value.GetType().IsArray)
            {
                var array = System.Linq.Enumerable.OfType<object>((System.Array)value);
                return string.Join(",", System.Linq.Enumerable.Select(array, o => ConvertToString(o, cultureInfo)));
            }

            var result = System.Convert.ToString(value, cultureInfo);
            return result == null ? "" : result;
        }

        private byte[] Compress(string uncompressedString)
        {
            using (var uncompressedStream = new MemoryStream(Encoding.UTF8.GetBytes(uncompressedString)))
            {
                using (var compressedStream = new MemoryStream())
                {
                    using (var compressorStream = new GZipStream(compressedStream, CompressionMode.Compress))
                    {
                        uncompressedStream.CopyTo(compressorStream);
                    }
                    return compressedStream.ToArray();
                }
            }
        }

        private bool ContentIsGzipEncoded(IReadOnlyDictionary<string, IEnumerable<string>> headers) {
            var isGzip = false;
            IEnumerable<string> contentEncodingHeader;
            if (headers.TryGetValue("Content-Encoding", out contentEncodingHeader) || headers.TryGetValue("content-encoding", out contentEncodingHeader))
            {
                foreach (var encoding in contentEncodingHeader)
                {
                    isGzip = encoding == "gzip";
                }
            }
            return isGzip;
        }

        public bool EnableRequestCompression { get; set; }
    }

    
}

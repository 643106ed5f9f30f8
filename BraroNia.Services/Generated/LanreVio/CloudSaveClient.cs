/*
 * Talks to the cloud-save server through one binary RPC entry point, Rpc_game_base. Each public
 * call writes a sub-command id, the uid and its own fields into a request pack, then turns the
 * reply into an Ok or Err result with a localized message. Replies start with a UInt16 error code,
 * followed on failure by an Int32 wait in seconds. SetOverrideUrl must run first because it
 * creates the client that SetToken and every request use, and the uid must be a decimal number.
 * CheckSaveMacAndGetGameData chains the device check, an automatic unbind and the download.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using BraroNia.RPC;
using ByteBuffer;
using BraroNia.Services.Core;
using CoreKit.Utils;
using Newtonsoft.Json;
using UniRx;
using UniRx.Operators;
using Debug = UnityEngine.Debug;

namespace Generated.LanreVio
{
	public class CloudSaveClient
	{
        /// <summary>
        /// Picks which wait-time message GetBindDescribe builds; only UnBindOldDeviceFail,
        /// BindNewDevicesFrequent and BindMax are ever passed to it in this class.
        /// </summary>
        public enum BindResult
        {
	        Exp = 0, // 异常
	        Success = 1, // 请求成功
	        UnBindOldDeviceFail = 2, // 解绑旧设备失败
	        BindNewDevicesFrequent = 3, // 绑定新设备频繁
	        BindMax = 4, // 绑定达到上限
        }

        /// <summary>
        /// Null until SetOverrideUrl builds it; every request goes through it, and so does
        /// SetToken, which writes its header onto it.
        /// </summary>
        private RPCClient _rpcClient;
        /// <summary>
        /// Sent as the channel field, used as pf_id in GetSign, and used as the prefix of the
        /// channel_device key that names this device.
        /// </summary>
        private string _channelName;

        /// <summary>
        /// ClearState clears it, and GetCloudSaveAsync refuses to run while it is empty; the other
        /// calls do not check it.
        /// </summary>
        public string CloudSaveUrl;
        /// <summary>
        /// Kept so GetCloudSaveAsync can check that a token was set; the Authorization header
        /// itself lives on the RPC client.
        /// </summary>
        private string _authToken;
        private string _uid;
        /// <summary>
        /// Holds this default string until SetDeviceId is called; requests join it to the channel
        /// name as channel_device.
        /// </summary>
        private object _deviceId = "default_device_id";
        private string _gameVersion;

        private string _pfID;
        
        private const byte BANPACKETTYPE = 254;
        private const byte OFFLINEPACKETTYPE = 255;

        public CloudSaveClient(string baseUrl, BraroNia.Services.Core.BraroNiaServiceCore core)
        {
        }

        /// <summary>
        /// Reads the reply's leading UInt16 as an Err code, so it must be the first read on every
        /// coded reply. A code outside Err is only logged and is still returned; it never equals a
        /// named code, so callers send it to their generic error branch.
        /// </summary>
        Err GetErrCode(NetPack recvBuf)
        {
	        var code = (Err)recvBuf.ReadUInt16();
	        if (!Enum.IsDefined(typeof(Err), code))
	        {
		        UnityEngine.Debug.LogError("Unknown error code: " + code);
	        }

	        return code;
        }

        /// <summary>
        /// Builds a new RPC client for the given server and replaces the previous one. SetToken
        /// must come after this, because it sets its header on whichever client exists at that
        /// moment.
        /// </summary>
        internal void SetOverrideUrl(string url)
        {
            CloudSaveUrl = url;
            if (!CloudSaveUrl.StartsWith("http://") && !CloudSaveUrl.StartsWith("https://"))
            {
                CloudSaveUrl = "https://" + CloudSaveUrl;
            }

            // If the prefixed url is still not a valid absolute URI, new Uri throws here, before
            // the current client is replaced.
            Uri uri = new Uri(CloudSaveUrl);
            bool useHttps = uri.Scheme == "https";
            // Only the authority (host and optional port) reaches the builder, so any path in the
            // url is dropped.
            var builder = new RPCClient.Builder()
                .WithServerOverride(uri.Authority);
                
            // Only https urls get the HTTPS transport; an http url uses the builder's default
            // transport.
            if (useHttps)
            {
                builder.WithHttpsTransport();
            }
            
            builder.WithCertificateValidationPolicy(RPCClient.CertificateValidationPolicy.Custom);

            // The game's build config decides this: when its usePDns flag is on, the client
            // resolves the host through the resolver that WithSafeDNSResolver selects.
            if (CoreKit.Config.SdkConfigManager.gameConfig.Distro.BuildConfig.usePDns)
            {
                builder.WithSafeDNSResolver(true);
            }
                
            _rpcClient = builder.Build();
            // Adds gzip to the Accept-Encoding header sent with every request from this client.
            _rpcClient.AsHttpClient().DefaultRequestHeaders.AcceptEncoding.Add(StringWithQualityHeaderValue.Parse("gzip"));
            UnityEngine.Debug.Log("[MT] CloudSaveClient: override baseUrl, Based on the input baseUrl: " + CloudSaveUrl);
        }

        /// <summary>
        /// 设置请求的用户凭据
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        internal CloudSaveClient SetToken(string token)
        {
            // A null or empty token removes the Authorization header instead of sending an empty
            // Bearer value. This line dereferences the RPC client, so it throws if SetOverrideUrl
            // has not run.
            _authToken = token;
            _rpcClient.AsHttpClient().DefaultRequestHeaders.Authorization =
	            string.IsNullOrEmpty(_authToken) ? null : new AuthenticationHeaderValue("Bearer", _authToken);
            return this;
        }

        /// <summary>
        /// 游戏版本
        /// </summary>
        /// <param name="version"></param>
        public void SetGameVersion(string version)
        {
	        // Sent as a string with every upload and download request.
	        _gameVersion = version;
        }

        public string GetSign()
        {
	        // Builds the signature string "uid=<uid>&pf_id=<channel name>", adds "&" and the
	        // lowercase MD5 of a fixed string, then returns the MD5 of the whole. pf_id is taken
	        // from the channel name, not from the value SetPfId stores.
	        string str = "uid=" + _uid + "&pf_id=" + _channelName;
	        str = str + "&" + MD5.GetHashFromString("SIGN_SALT_PLACEHOLDER", 1).ToLower();
	        return MD5.GetHashFromString(str, 1);
        }

        internal CloudSaveClient SetPfId(string pfId)
        {
	        _pfID = pfId;
	        return this;
        }

        internal CloudSaveClient SetChannelName(string channelName)
        {
	        _channelName = channelName;
	        return this;
        }

        public string GetChannelName()
        {
	        return _channelName;
        }

        /// <summary>
        /// Resets login state but keeps the RPC client. The token is dropped through SetToken,
        /// which needs that client, so this throws if SetOverrideUrl never ran.
        /// </summary>
        internal void ClearState()
        {
	        CloudSaveUrl = null;
	        SetToken(null);
	        _uid = null;
        }

        /// <summary>
        /// 设置uid
        /// </summary>
        internal CloudSaveClient SetUid(string uid)
        {
	        // Every request parses this with uint.Parse and also sends it as a string, so it must
	        // be a decimal number that fits a uint.
	        _uid = uid;
	        return this;
        }

        internal void SetDeviceId(string deviceId)
        {
            // Replaces the default device id used in the channel_device key of later requests.
            _deviceId = deviceId;
        }

        public class CheckForbidError
        {
            public string LocalizeMessage { set; get; }
            public string Message { set; get; }
            public int ErrorCode { set; get; }
        }

        /// <summary>
        /// 检查是否被禁封
        /// </summary>
        /// <returns></returns>
        public IObservable<IResult<bool, CheckForbidError>> CheckForbid(string data, int gemCount = 0, int itemCount = 0)
        {
            // Observable.Create is cold, so each subscription sends its own request. Because it
            // returns Disposable.Empty, unsubscribing does not stop a request already sent.
            return Observable.Create<IResult<bool, CheckForbidError>>(
	            observer =>
	            {
		            try
		            {
			            _rpcClient.CallRpc<RpcEnum>(RpcEnum.Rpc_game_base, requestNetPack =>
				            {
					            // The sub-command id follows the outer Rpc_game_base id as a
					            // UInt16. The fields carry no names or tags, so only their order
					            // tells uid, gem count, item count and data apart.
					            requestNetPack.WriteUInt16((ushort)RpcEnum.Rpc_game_check_forbid.GetHashCode());
					            // uint.Parse throws FormatException for a non-numeric uid,
					            // OverflowException above uint.MaxValue, and ArgumentNullException
					            // for null.
					            requestNetPack.WriteUInt32(uint.Parse(_uid));
					            requestNetPack.WriteInt32(gemCount);
					            requestNetPack.WriteInt32(itemCount);
					            requestNetPack.WriteString(data);
					            Debug.Log($"start CheckForbid {gemCount},{itemCount},{data}");
				            }
				            , respNetPack =>
				            {
					            // This reply is a single bool with no leading error code, so
					            // GetErrCode is not used here.
					            var isForbid = respNetPack.ReadBool();
					            observer.OnNext(Result<bool, CheckForbidError>.Ok(isForbid));
					            observer.OnCompleted();
					            Debug.Log($"CheckForbid: {isForbid}");
				            });
		            }
		            catch (Exception e)
		            {
			            // Unlike the other calls, a failure here arrives as OnError rather than an
			            // Err value; this method only ever builds Ok results.
			            observer.OnError(e);
			            observer.OnCompleted();
			            Debug.LogException(e);
		            }

		            return Disposable.Empty;
	            });
        }

        public class CheckMac : Result<CheckSaveMacResult, CheckSaveMacError>
        {
        }

        /// <summary>
        /// Seconds is always 0 in practice, because CheckSaveMac reads the wait only after a
        /// failure code.
        /// </summary>
        public class CheckSaveMacResult
        {
            public int Seconds { get; set; }
        }

        /// <summary>
        /// Seconds is the server's wait before a retry, and CheckSaveMacAndGetGameData uses it to
        /// build its wait messages.
        /// </summary>
        public class CheckSaveMacError
        {
            public string Message { get; set; }
            public int ErrorCode { get; set; }
            public int Seconds { get; set; }
        }

        /// <summary>
        /// 检查绑定
        /// </summary>
        /// <returns></returns>
        public IObservable<IResult<CheckSaveMacResult, CheckSaveMacError>> CheckSaveMac()
        {
            return Observable.Create<IResult<CheckSaveMacResult, CheckSaveMacError>>(
	            observer =>
	            {
		            try
		            {
			            _rpcClient.CallRpc<RpcEnum>(RpcEnum.Rpc_game_base, requestNetPack =>
				            {
					            // Layout: sub-command, uid as UInt32, uid again as a string,
					            // channel name, then the channel_device key.
					            requestNetPack.WriteUInt16((ushort)RpcEnum.Rpc_save_check_mac.GetHashCode());
					            requestNetPack.WriteUInt32(uint.Parse(_uid));
					            requestNetPack.WriteString(_uid);
					            requestNetPack.WriteString(_channelName);
					            requestNetPack.WriteString(_channelName + "_" + _deviceId?.ToString());
				            }
				            , respNetPack =>
				            {
					            // The Int32 wait is present only after a failure code, so reading
					            // it on success would consume bytes that are not there.
					            var code = GetErrCode(respNetPack);
					            var seconds = 0;
					            if (code != Err.Success)
					            {
						            seconds = respNetPack.ReadInt32();
					            }

					            Debug.Log("CheckSaveMac: " + code + "," + seconds);

					            if (code == Err.Success)
					            {
						            observer.OnNext(Result<CheckSaveMacResult, CheckSaveMacError>.Ok(
							            new CheckSaveMacResult
							            {
								            Seconds = seconds
							            }));
						            observer.OnCompleted();
					            }
					            else
					            {
						            // Every failure code, named or not, becomes the same Err
						            // shape; the caller switches on ErrorCode to tell them apart.
						            observer.OnNext(Result<CheckSaveMacResult, CheckSaveMacError>.Err(
							            new CheckSaveMacError()
							            {
								            ErrorCode = (ushort)code,
								            Message = "CheckSaveMac Error",
								            Seconds = seconds
							            }));
						            observer.OnCompleted();
					            }
				            });
		            }
		            catch (Exception)
		            {
			            // An exception thrown out of CallRpc becomes an UnExpectedException result
			            // with Seconds 0, so subscribers get an Err value rather than OnError.
			            observer.OnNext(Result<CheckSaveMacResult, CheckSaveMacError>.Err(
				            new CheckSaveMacError()
				            {
					            ErrorCode = (ushort)Err.UnExpectedException,
					            Message = "CheckSaveMac UnExpectedException"
				            }));
			            observer.OnCompleted();
		            }

		            return Disposable.Empty;
	            }
            );
        }

        public class UnBindMac : Result<UnBindMacResult, UnBindMacError>
        {
        }

        public class UnBindMacResult
        {
            public string LocalizeMessage { set; get; }
            public string Message { get; set; }
            public int Seconds { get; set; }
        }

        public class UnBindMacError
        {
            public string LocalizeMessage { set; get; }
            public string Message { set; get; }
            public int ErrorCode { set; get; }
            public int Seconds { get; set; }
        }

        /// <summary>
        /// 解绑mac
        /// </summary>
        /// <returns></returns>
        public IObservable<IResult<UnBindMacResult, UnBindMacError>> UnBindMac2()
        {
            return Observable.Create<IResult<UnBindMacResult, UnBindMacError>>(
	            observer =>
	            {
		            try
		            {
			            _rpcClient.CallRpc<RpcEnum>(RpcEnum.Rpc_game_base, requestNetPack =>
				            {
					            // Carries the same fields as CheckSaveMac, but the device key
					            // comes before the uid string and channel name; fields are
					            // untagged, so swapping them changes which value lands in which
					            // field.
					            requestNetPack.WriteUInt16((ushort)RpcEnum.Rpc_save_unbind_mac2.GetHashCode());
					            requestNetPack.WriteUInt32(uint.Parse(_uid));
					            requestNetPack.WriteString(_channelName + "_" + _deviceId?.ToString());
					            requestNetPack.WriteString(_uid);
					            requestNetPack.WriteString(_channelName);
					            Debug.Log("UnbindMac start: uid:" + _uid + ", mac:" + _channelName + "_" +
					                      _deviceId?.ToString() + ",channelName:" + _channelName);
				            }
				            , respNetPack =>
				            {
					            // The wait is read only on failure, just as in CheckSaveMac.
					            var code = GetErrCode(respNetPack);
					            var seconds = 0;
					            if (code != Err.Success)
					            {
						            seconds = respNetPack.ReadInt32();
					            }

					            Debug.Log("UnbindMac: " + code + "," + seconds);

					            if (code == Err.Success)
					            {
						            observer.OnNext(Result<UnBindMacResult, UnBindMacError>.Ok(
							            new UnBindMacResult
							            {
								            Message = "UnbindMac Success",
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/unbind_success", "解绑成功"),
								            Seconds = seconds
							            }));
						            observer.OnCompleted();
					            }
					            else if (code == Err.Operate_too_often)
					            {
						            // Operate_too_often is worded to the user as the old device
						            // failing to unbind.
						            observer.OnNext(Result<UnBindMacResult, UnBindMacError>.Err(
							            new UnBindMacError()
							            {
								            Message = "UnbindMac Operate_too_often",
								            ErrorCode = (ushort)code,
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/unbind_error", "解绑失败") + ":" + GetBindDescribe(BindResult.UnBindOldDeviceFail, seconds)
							            }));
						            observer.OnCompleted();
					            }
					            else if (code == Err.Record_bind_limit)
					            {
						            observer.OnNext(Result<UnBindMacResult, UnBindMacError>.Err(
							            new UnBindMacError()
							            {
								            Message = "UnbindMac Record_bind_limit",
								            ErrorCode = (ushort)code,
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/unbind_error", "解绑失败") + ":" + GetBindDescribe(BindResult.BindNewDevicesFrequent, seconds)
							            }));
						            observer.OnCompleted();
					            }
					            else if (code == Err.Record_bind_max)
					            {
						            observer.OnNext(Result<UnBindMacResult, UnBindMacError>.Err(
							            new UnBindMacError()
							            {
								            Message = "UnbindMac Record_bind_max",
								            ErrorCode = (ushort)code,
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/unbind_error", "解绑失败") + ":" + GetBindDescribe(BindResult.BindMax, seconds)
							            }));
						            observer.OnCompleted();
					            }
					            else
					            {
						            // Codes without their own branch are described through
						            // GetErrorCodeLocalization.
						            observer.OnNext(Result<UnBindMacResult, UnBindMacError>.Err(
							            new UnBindMacError()
							            {
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/unbind_error", "解绑失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetErrorCodeLocalization(code),
								            ErrorCode = (ushort)code,
								            Message = "UnbindMac Error",
								            Seconds = seconds
							            }));
						            observer.OnCompleted();
					            }
				            });
		            }
		            catch (Exception)
		            {
			            // Exceptions thrown out of CallRpc give an UnExpectedException result with
			            // no localized message.
			            observer.OnNext(Result<UnBindMacResult, UnBindMacError>.Err(
				            new UnBindMacError()
				            {
					            ErrorCode = (ushort)Err.UnExpectedException,
					            Message = "UnBindMac UnExpectedException"
				            }));
			            observer.OnCompleted();
		            }

		            return Disposable.Empty;
	            }
            );
        }

        public class GetCloudSave : Result<GetCloudSaveResult, GetCloudSaveError>
        {
        }

        /// <summary>
        /// GameData is the decompressed UTF-8 save. The two merge flags come from the reply after
        /// the hash; Seconds is never set on success.
        /// </summary>
        public class GetCloudSaveResult
        {
            public string LocalizeMessage { set; get; }
            public string Message { get; set; }
            public string GameData { get; set; }
            public int Seconds { get; set; }
            public bool UpLoadMerge { get; set; }
            public bool DownLoadMerge { get; set; }
        }

        /// <summary>
        /// Only the generic failure branch of GetCloudSaveAsync fills the merge flags; Seconds is
        /// set there, in the early chain errors and when copied from an unbind error.
        /// </summary>
        public class GetCloudSaveError
        {
            public string LocalizeMessage { set; get; }

            public string Message { get; set; }
            public int ErrorCode { get; set; }
            public int Seconds { get; set; }
            public bool UpLoadMerge { get; set; }
            public bool DownLoadMerge { get; set; }
        }

        public IObservable<IResult<GetCloudSaveResult, GetCloudSaveError>> CheckSaveMacAndGetGameData()
        {
            // Fails at once with ErrorCode 1000, without sending a request, when the account state
            // says nobody is logged in. This check runs when the method is called, not when the
            // result is subscribed to.
            if (!BraroNia.Services.Accounts.Sdk.AccountStateManager.Instance.HasLoggedIn)
            {
	            return Observable.Return(Result<GetCloudSaveResult,GetCloudSaveError>.Err(new GetCloudSaveError
	            {
		            ErrorCode = 1000,
		            Message = "Not Login", 
		            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/not_login", "您尚未登录，请先登录")
	            }));
            }

            // Runs CheckSaveMac and, on success, GetCloudSaveAsync. When the account is bound to
            // another device, it tries UnBindMac2 once and downloads only if that succeeds. Every
            // other failure ends the chain with an Err that carries CheckSaveMac's code and wait.
            return CheckSaveMac().SelectMany(checkMacResult =>
            {
                try
                {
                    // IsOk decides the branch; the Err side is read only after IsOk returns false.
                    if (checkMacResult.IsOk())
                    {
                        Debug.Log("CheckSaveMacAndGetGameData: checkMacResult.IsOk():" + checkMacResult.IsOk());
                        return GetCloudSaveAsync();
                    }
                    else
                    {
                        // ErrorCode holds an Err value as a number, so casting it back recovers
                        // the code that the switch tests.
                        var err = (Err)checkMacResult.Error.ErrorCode;
                        Debug.Log("CheckSaveMacAndGetGameData: checkMacResult.IsOk():" + checkMacResult.IsOk() + " err:" +
                                  err);
                        
                        switch (err)
                        {
                            case Err.Record_cannot_find: //125
                                Debug.Log("CheckSaveMacAndGetGameData: err:" + err);
                                return Observable.Return(
                                    Result<GetCloudSaveResult, GetCloudSaveError>.Err(new GetCloudSaveError
                                    {
                                        Message = "CheckMac Record_cannot_find",
                                        LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/cloudsave_undetected", "未检测到云端存档"),
                                        ErrorCode = checkMacResult.Error.ErrorCode,
                                        Seconds = checkMacResult.Error.Seconds
                                    }));
                            // On a device mismatch the client tries one automatic unbind and then
                            // a single download; it does not loop back to CheckSaveMac.
                            case Err.Record_different_device: //mac地址不同。002.240 code 126, ErrorCode = 126
                                Debug.Log("CheckSaveMacAndGetGameData: checkMacResult.IsOk():" + checkMacResult.IsOk() + " err:" +
                                          err + "  Try to auto unbind device");
// ************** 尝试自动解绑 **************
                                return UnBindMac2().SelectMany(unbindMacResult =>
                                {
                                    if (unbindMacResult.IsOk())
                                    {
                                        Debug.Log("CheckSaveMacAndGetGameData: unbindMacResult.IsOk():" +
                                                  unbindMacResult.IsOk());
                                        return GetCloudSaveAsync();
                                    }
                                    else
                                    {
                                        Debug.Log("CheckSaveMacAndGetGameData: unbindMacResult.IsOk():" +
                                                  unbindMacResult.IsOk() + " err:" +
                                                  unbindMacResult.Error.ErrorCode);
                                        // The unbind's error fields are copied as they are, so for
                                        // the too-often, limit and max codes Seconds is 0 and the
                                        // wait appears only in LocalizeMessage.
                                        return Observable.Return(
                                            Result<GetCloudSaveResult, GetCloudSaveError>.Err(
                                                new GetCloudSaveError()
                                                {
                                                    Message = unbindMacResult.Error.Message,
                                                    LocalizeMessage = unbindMacResult.Error.LocalizeMessage,
                                                    ErrorCode = unbindMacResult.Error.ErrorCode,
                                                    Seconds = unbindMacResult.Error.Seconds
                                                }));
                                    }
                                });
                // ************** 尝试自动解绑 end ************** 
                            case Err.Record_bind_limit: //绑定频繁
                                Debug.Log("CheckSaveMacAndGetGameData: err:" + err);
                                return Observable.Return(
                                    Result<GetCloudSaveResult, GetCloudSaveError>.Err(new GetCloudSaveError
                                    {
                                        Message = "CheckMac Record_bind_limit",
                                        LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + GetBindDescribe(BindResult.BindNewDevicesFrequent, checkMacResult.Error.Seconds),
                                        ErrorCode = checkMacResult.Error.ErrorCode,
                                        Seconds = checkMacResult.Error.Seconds
                                    }));
                            case Err.Record_bind_max: //绑定到达上限
                                Debug.Log("CheckSaveMacAndGetGameData: err:" + err);
                                return Observable.Return(
                                    Result<GetCloudSaveResult, GetCloudSaveError>.Err(new GetCloudSaveError
                                    {
                                        Message = "CheckMac Record_bind_max",
                                        LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + GetBindDescribe(BindResult.BindMax, checkMacResult.Error.Seconds),
                                        ErrorCode = checkMacResult.Error.ErrorCode,
                                        Seconds = checkMacResult.Error.Seconds
                                    }));
                        }
                        // Every case above returns, so only codes without a case reach this
                        // generic error.
                        Debug.Log("CheckSaveMacAndGetGameData: unknown err:" + err);
                        return Observable.Return(
                            Result<GetCloudSaveResult, GetCloudSaveError>.Err(new GetCloudSaveError
                            {
                                Message = "CheckMac Unknown Error",
                                LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetErrorCodeLocalization(err),
                                ErrorCode = checkMacResult.Error.ErrorCode,
                                Seconds = checkMacResult.Error.Seconds
                            }));
                    }
                }
                catch (Exception e)
                {
                    // Catches exceptions thrown while choosing the next step, such as a failing
                    // localization lookup. Failures inside the chained requests arrive through
                    // their own observables.
                    return Observable.Return(
                        Result<GetCloudSaveResult, GetCloudSaveError>.Err(new GetCloudSaveError
                        {
                            Message = e.Message,
                            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + Err.UnExpectedException.ToString(),
                            ErrorCode = (ushort)Err.UnExpectedException,
                            Seconds = 0
                        }));
                }
            });
        }

        public class UpCloudSave : Result<UpCloudSaveResult, UpCloudSaveError>
        {
        }

        public class UpCloudSaveResult
        {
            public string LocalizeMessage { set; get; }
            public string Message { get; set; }
            public int StatusCode { get; set; }
        }

        public class UpCloudSaveError
        {
            public string LocalizeMessage { set; get; }
            public string Message { get; set; }
            public int ErrorCode { get; set; }
            public int Seconds { get; set; }
        }


        /// <summary>
        /// 上传存档
        /// </summary>
        /// <param name="gameData"></param>
        /// <returns></returns>
        public IObservable<IResult<UpCloudSaveResult, UpCloudSaveError>> UploadCloudSaveAsync(string gameData, string extraData)
        {
	        // Encoding runs when the method is called, so a null gameData throws
	        // ArgumentNullException to the caller instead of becoming an Err result.
	        var rawBytes = Encoding.UTF8.GetBytes(gameData);
	        return Observable.Create<IResult<UpCloudSaveResult, UpCloudSaveError>>(
		        observer =>
		        {
			        try
			        {
				        // Compression and hashing run again on each subscription. The hash covers
				        // the compressed bytes, the same bytes GetCloudSaveAsync hashes when it
				        // downloads.
				        var compressedBytes = ByteBuffer.ZipHelper.Compress(rawBytes, 0, rawBytes.Length);
				        var hash = StringHash.Hash(compressedBytes);

				        // Layout: sub-command, uid as UInt32, uid, channel, channel_device,
				        // signature, extra data, compressed length as UInt32, the bytes, game
				        // version, then the hash. The fields are untagged, so only this order
				        // tells them apart.
				        _rpcClient.CallRpc<RpcEnum>(RpcEnum.Rpc_game_base, requestNetPack =>
					        {
						        requestNetPack.WriteUInt16((ushort)RpcEnum.Rpc_save_upload_binary.GetHashCode());
						        requestNetPack.WriteUInt32(uint.Parse(_uid));
						        requestNetPack.WriteString(_uid);
						        requestNetPack.WriteString(_channelName);
						        requestNetPack.WriteString(_channelName + "_" + _deviceId?.ToString());
						        // The signature is built from the uid and channel name at the
						        // moment the request is written; see GetSign.
						        var hashStr = GetSign();
						        Debug.Log("UpCloudSaveAsync Sgin:" + hashStr);
						        requestNetPack.WriteString(hashStr);
						        // A null extraData is written as an empty string.
						        extraData = string.IsNullOrEmpty(extraData) ? string.Empty : extraData;
						        Debug.Log(extraData);
						        requestNetPack.WriteString(extraData);

						        requestNetPack.WriteUInt32((uint)compressedBytes.Length);
						        requestNetPack.WriteBuf(compressedBytes);
						        requestNetPack.WriteString(_gameVersion);
						        requestNetPack.WriteUInt32(hash);
					        }
				            , respNetPack =>
				            {
					            // The wait is read on every failure to keep the read position in
					            // step. Only the bind-limit and bind-max messages use it, and no
					            // upload error sets Seconds.
					            var code = GetErrCode(respNetPack);
					            var seconds = 0;
					            if (code != Err.Success)
					            {
						            seconds = respNetPack.ReadInt32();
					            }

					            Debug.Log($"UploadCloudSaveAsync StatusCode: {code} ,seconds{seconds}");

					            if (code == Err.Success)
					            {
						            // StatusCode on success always holds the numeric value of
						            // Err.Success.
						            observer.OnNext(Result<UpCloudSaveResult, UpCloudSaveError>.Ok(
							            new UpCloudSaveResult
							            {
								            Message = "UploadCloudSaveAsync Success",
								            StatusCode = (ushort)code,
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/upload_success","上传成功")
							            }));
						            observer.OnCompleted();
					            }
					            else if (code == Err.Invalid)
					            {
						            observer.OnNext(Result<UpCloudSaveResult, UpCloudSaveError>.Err(
							            new UpCloudSaveError()
							            {
								            ErrorCode = (ushort)code,
								            Message = "UploadCloudSaveAsync Invalid",
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/upload_fail","上传失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/hash_invalid","存档完整性校验异常，请稍后重试")
							            }));
						            observer.OnCompleted();
					            }
					            else if (code == Err.Record_bind_limit)
					            {
						            observer.OnNext(Result<UpCloudSaveResult, UpCloudSaveError>.Err(
							            new UpCloudSaveError()
							            {
								            ErrorCode = (ushort)code,
								            Message = "UploadCloudSaveAsync Record_bind_limit",
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/upload_fail", "上传失败") + ":" + GetBindDescribe(BindResult.BindNewDevicesFrequent, seconds)
							            }));
						            observer.OnCompleted();
					            }
					            else if (code == Err.Record_bind_max)
					            {
						            observer.OnNext(Result<UpCloudSaveResult, UpCloudSaveError>.Err(
							            new UpCloudSaveError()
							            {
								            ErrorCode = (ushort)code,
								            Message = "UploadCloudSaveAsync Record_bind_max",
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/upload_fail", "上传失败") + ":" + GetBindDescribe(BindResult.BindMax, seconds)
							            }));
						            observer.OnCompleted();
					            }
					            else
					            {
						            // Codes without their own branch are described through
						            // GetErrorCodeLocalization.
						            observer.OnNext(Result<UpCloudSaveResult, UpCloudSaveError>.Err(
							            new UpCloudSaveError()
							            {
								            ErrorCode = (ushort)code,
								            Message = "UploadCloudSaveAsync Unknown",
								            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/upload_fail", "上传失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetErrorCodeLocalization(code)
							            }));
						            observer.OnCompleted();
					            }
				            });
			        }
			        catch (Exception e)
			        {
				        // Exceptions while compressing or starting the request become an
				        // UnExpectedException result with a "cannot reach the server" message, and
				        // are also logged as errors.
				        observer.OnNext(Result<UpCloudSaveResult, UpCloudSaveError>.Err(
					        new UpCloudSaveError()
					        {
						        ErrorCode = (ushort)Err.UnExpectedException,
						        Message = "UploadCloudSaveAsync UnExpectedException",
						        LocalizeMessage =  BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/upload_fail", "上传失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/server_error","无法连接到服务器，请稍后重试")
					        }));
				        observer.OnCompleted();
				        UnityEngine.Debug.LogError("上传存档报错:" + e);
			        }

			        return Disposable.Empty;
		        }
	        );
        }

        /// <summary>
        /// 绑定、解绑相关提示
        /// </summary>
        /// <param name="bindResult"></param>
        /// <param name="resetSeconds"></param>
        /// <returns></returns>
        private string GetBindDescribe(BindResult bindResult, int resetSeconds)
        {
	        // TimeUtil returns a largest time unit and a count. The day, hour and minute templates
	        // put that count into {0}; any other unit falls back to the raw TimeSpan, which, for
	        // example, prints 90 seconds as 00:01:30.
	        var (maxLimitTimeUnit, maxLimitTimeGap) = BraroNia.Services.Core.Libs.TimeUtil.GetTimeMaxUnitFromDay2Minute(resetSeconds);

	        var s = string.Empty;
	        // A BindResult without a case here, such as Success or Exp, returns an empty string.
	        switch (bindResult)
	        {
		        case BindResult.BindMax:
			        if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Day)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_limit_day", "更换设备绑定已达上限，请在{0}天后重试"), maxLimitTimeGap);
			        }
			        else if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Hour)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_limit_hour", "更换设备绑定已达上限，请在{0}小时后重试"), maxLimitTimeGap);
			        }
			        else if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Minute)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_limit_minute", "更换设备绑定已达上限，请在{0}分钟后重试"), maxLimitTimeGap);
			        }
			        else
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/wait_time_invalid", "等待时间异常：{0}"), TimeSpan.FromSeconds(resetSeconds));
			        }

			        break;
		        case BindResult.BindNewDevicesFrequent:
			        if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Day)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_bind_device_limit_day", "绑定新设备频率过高，请{0}天后重试"), maxLimitTimeGap);
			        }
			        else if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Hour)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_bind_device_limit_hour", "绑定新设备频率过高，请{0}小时后重试"), maxLimitTimeGap);
			        }
			        else if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Minute)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_bind_device_limit_minute", "绑定新设备频率过高，请{0}分钟后重试"), maxLimitTimeGap);
			        }
			        else
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/wait_time_invalid", "等待时间异常：{0}"), TimeSpan.FromSeconds(resetSeconds));
			        }

			        break;
		        case BindResult.UnBindOldDeviceFail:
			        if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Day)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_unbind_device_limit_day", "该设备已绑定其他账号且解绑失败，请在{0}天后重试"), maxLimitTimeGap);
			        }
			        else if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Hour)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_unbind_device_limit_hour", "该设备已绑定其他账号且解绑失败，请在{0}小时后重试"), maxLimitTimeGap);
			        }
			        else if (maxLimitTimeUnit == BraroNia.Services.Core.Libs.TimeUnit.Minute)
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/record_unbind_device_limit_minute", "该设备已绑定其他账号且解绑失败，请在{0}分钟后重试"), maxLimitTimeGap);
			        }
			        else
			        {
				        s = string.Format(BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/wait_time_invalid", "等待时间异常：{0}"), TimeSpan.FromSeconds(resetSeconds));
			        }

			        break;
	        }

	        return s;
        }

        /// <summary>
        /// 下载存档
        /// </summary>
        /// <returns></returns>
        public IObservable<IResult<GetCloudSaveResult, GetCloudSaveError>> GetCloudSaveAsync()
        {
            // This check runs when the method is called: if the URL, token, uid or RPC client is
            // missing, it returns ErrorCode 1000 and sends nothing. The log shows only whether a
            // token is set, not the token itself.
            if (string.IsNullOrEmpty(CloudSaveUrl) || string.IsNullOrEmpty(_authToken) || string.IsNullOrEmpty(_uid) || _rpcClient == null)
            {
                Debug.LogError($"_rpcClient:{_rpcClient}, CloudSaveUrl:{CloudSaveUrl}, _authToken set:{!string.IsNullOrEmpty(_authToken)}, _uid:{_uid}");
                return Observable.Return(Result<GetCloudSaveResult, GetCloudSaveError>.Err(new GetCloudSaveError()
                {
                    Message = "CloudSaveUrl or _authToken or _uid or _rpcClient is null",
                    ErrorCode = 1000
                }));
            }
            
            // Like the other calls, each subscription sends a new request, and unsubscribing does
            // not cancel one already sent.
            return Observable.Create<IResult<GetCloudSaveResult, GetCloudSaveError>>(
	            observer =>
	            {
		            try
		            {
			            _rpcClient.CallRpc<RpcEnum>(RpcEnum.Rpc_game_base, requestNetPack =>
				            {
					            // Layout: sub-command, uid as UInt32, uid, channel, channel_device
					            // and game version. Version_not_match is the reply code handled
					            // further down.
					            requestNetPack.WriteUInt16((ushort)RpcEnum.Rpc_save_download_binary2.GetHashCode());
					            requestNetPack.WriteUInt32(uint.Parse(_uid));
					            requestNetPack.WriteString(_uid);
					            requestNetPack.WriteString(_channelName);
					            requestNetPack.WriteString(_channelName + "_" + _deviceId?.ToString());
					            requestNetPack.WriteString(_gameVersion);
				            },
				            respNetPack =>
				            {
					            // Failure replies carry the Int32 wait right after the code;
					            // success replies go straight on to the payload.
					            var code = GetErrCode(respNetPack);
					            var seconds = 0;
					            if (code != Err.Success)
					            {
						            seconds = respNetPack.ReadInt32();
					            }

					            Debug.Log($"GetCloudSaveAsync StatusCode: {code}");

					            if (code == Err.Success)
					            {
						            // Success payload: a UInt32 length, that many compressed
						            // bytes, a UInt32 hash of those bytes, then the upload-merge
						            // and download-merge flags.
						            var len = respNetPack.ReadUInt32();
						            var compressedGameData = respNetPack.ReadBytes(len);
						            var hash = respNetPack.ReadUInt32();
						            var mergeUpload = respNetPack.ReadBool(); //本地和线上合并后上传
						            var mergeDnload = respNetPack.ReadBool(); //线上和本地合并后下载

						            // The hash is checked on the compressed bytes before
						            // decompressing. A mismatch ends as DataHashChanged; data that
						            // matches but will not decompress or decode ends as
						            // remoteCloudSaveDataBroke.
						            var actualHash = StringHash.Hash(compressedGameData);

						            Debug.Log(
							            $"GetCloudSaveData Length: {compressedGameData.Length},Expected hash::{hash},actual hash:{actualHash}, is Same:{actualHash == hash}, mergeUpload:{mergeUpload}, mergeDnload:{mergeDnload}");

						            if (actualHash == hash)
						            {
							            try
							            {
								            // Errors from decompressing or UTF-8 decoding are
								            // caught here and reported as a broken remote save
								            // instead of being rethrown.
								            var gameData = ByteBuffer.ZipHelper.Decompress(compressedGameData, 0, compressedGameData.Length);
								            var gameDataStr = System.Text.Encoding.UTF8.GetString(gameData);

								            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Ok(
									            new GetCloudSaveResult
									            {
										            Message = "GetCloudSaveAsync Success",
										            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_success", "获取存档成功"),
										            GameData = gameDataStr,
										            DownLoadMerge = mergeDnload, //线上和本地合并后下载
										            UpLoadMerge = mergeUpload //本地和线上合并后上传
									            }));
								            observer.OnCompleted();
								            return;
							            }
							            catch (Exception e)
							            {
								            Debug.Log("DownloadSava parse bytes:" + e);
								            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
									            new GetCloudSaveError
									            {
										            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/cloudsave_broke", "云端存档损坏"),
										            Message = Err.remoteCloudSaveDataBroke.ToString(),
										            ErrorCode = (ushort)Err.remoteCloudSaveDataBroke
									            }));
								            observer.OnCompleted();
								            return;
							            }
						            }
						            else
						            {
							            // 校验码出了问题,应该下载失败
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/hash_invalid", "存档完整性校验异常，请稍后重试"),
									            Message = Err.DataHashChanged.ToString(),
									            ErrorCode = (ushort)Err.DataHashChanged
								            }));
							            observer.OnCompleted();
							            Debug.Log($"DownloadSava data has changed: get{actualHash},origin{hash}");
						            }
					            }
					            else
					            {
						            // The named failure codes read nothing after the wait. Only
						            // the generic branch below reads the two merge flags, so the
						            // reply layout depends on the code.
						            if (code == Err.Record_cannot_find)
						            {
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/cloudsave_undetected", "未检测到云端存档"),
									            Message = "GetCloudSaveAsync Record_cannot_find",
									            ErrorCode = (ushort)code
								            }));
							            observer.OnCompleted();
							            Debug.Log("DownloadSava Record_cannot_find");
						            }
						            else if (code == Err.Version_not_match)
						            {
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/version_not_match", "线上云存档版本高于本机，请更新客户端"),
									            Message = "GetCloudSaveAsync Version_not_match",
									            ErrorCode = (ushort)code
								            }));
							            observer.OnCompleted();
							            Debug.Log("DownloadSava Version_not_match");
						            }
						            else if (code == Err.remoteCloudSaveDataBroke)
						            {
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/cloudsave_broke", "云端存档损坏"),
									            Message = "GetCloudSaveAsync RemotCloudSaveDataBroke",
									            ErrorCode = (ushort)code
								            }));
							            observer.OnCompleted();
							            Debug.Log("DownloadSava RemotCloudSaveDataBroke");
						            }
						            else if (code == Err.DataHashChanged)
						            {
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/hash_invalid", "存档完整性校验异常，请稍后重试"),
									            Message = "GetCloudSaveAsync DataHashChanged",
									            ErrorCode = (ushort)code
								            }));
							            observer.OnCompleted();
							            Debug.Log("DownloadSava DataHashChanged");
						            }
						            else if (code == Err.Record_bind_limit) //绑定频繁
						            {
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + GetBindDescribe(BindResult.BindNewDevicesFrequent, seconds),
									            Message = "GetCloudSaveAsync Record_bind_limit",
									            ErrorCode = (ushort)code
								            }));
							            observer.OnCompleted();
							            Debug.Log("DownloadSava Record_bind_limit");
						            }
						            else if (code == Err.Record_bind_max) //绑定频到达上限
						            {
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + GetBindDescribe(BindResult.BindMax, seconds),
									            Message = "GetCloudSaveAsync Record_bind_max",
									            ErrorCode = (ushort)code
								            }));
							            observer.OnCompleted();
							            Debug.Log("DownloadSava Record_bind_max");
						            }
						            else
						            {
							            // For codes without their own branch, the reply carries
							            // both merge flags after the wait; they are passed on
							            // together with Seconds.
							            var mergeUpload = respNetPack.ReadBool(); //本地和线上合并后上传
							            var mergeDnload = respNetPack.ReadBool(); //线上和本地合并后下载
							            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
								            new GetCloudSaveError
								            {
									            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + BraroNia.Services.Accounts.Localize.Localization.Instance.GetErrorCodeLocalization(code),
									            Message = code.ToString(),
									            ErrorCode = (ushort)code,
									            DownLoadMerge = mergeDnload, //线上和本地合并后下载
									            UpLoadMerge = mergeUpload,       //本地和线上合并后上传
									            Seconds = seconds
								            }));
							            observer.OnCompleted();
						            }
					            }
				            });
		            }
		            catch (Exception e)
		            {
			            // Exceptions thrown out of CallRpc become an UnExpectedException result
			            // that carries the exception's message.
			            observer.OnNext(Result<GetCloudSaveResult, GetCloudSaveError>.Err(
				            new GetCloudSaveError()
				            {
					            Message = e.Message,
					            LocalizeMessage = BraroNia.Services.Accounts.Localize.Localization.Instance.GetNetLocalization("cloudsave/fetch_fail", "获取存档失败") + ":" + Err.UnExpectedException.ToString(),
					            ErrorCode = (ushort)Err.UnExpectedException
				            }));
			            observer.OnCompleted();
		            }

		            return Disposable.Empty;
	            }
            );
        }
	}
}

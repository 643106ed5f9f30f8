/*
 * Holds the account state for the whole process. The constructor derives the login and register
 * view settings from the distribution's password grant and puts a cached session token back into
 * the core context. Login fills State from a login reply, copies the token into Core.Context and
 * saves user and session to the cache, while Logout and ExternalLogout reset all three. Renew
 * checks a cached session again by fetching the user profile and reports the outcome through
 * Events. The Accept methods answer which login and register types the configured grant types
 * allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Services.Accounts.Sdk.UI;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Errors;
using CoreKit.Config;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;

using BraroNia.Services.UserAuthService;

using Cache = BraroNia.Services.Accounts.Utils.Cache;

namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Passed to Login, which copies LoginBy into both the session and State.CurrentLoginType.
    /// </summary>
    public struct GrantInfo
    {
        /// <summary>
        ///     登录类型（由此判定openid所需类型）
        /// </summary>
        public UniversalSdkType LoginBy { get; set; }

        /// <summary>
        ///     OAuth登录方式时的openId
        /// </summary>
        public string OpenId { get; set; }
    }

    public class AccountStateManager : Core.Libs.Singleton<AccountStateManager>
    {
        /// <summary>
        /// Built in the constructor from the core's HTTP client; Renew uses its UserProfile client.
        /// </summary>
        public APIsClient Client;

        public BraroNiaServiceCore Core;

        /// <summary>
        /// 通过Uplugin得到游戏基础配置形成运行上下文
        /// </summary>
        public readonly GameConfig Config;

        public SdkState State = new SdkState();

        public SdkEvents Events = new SdkEvents();

        /// <summary>
        /// Read by User.From and inside Renew's success handler, so it must point at the live
        /// manager before either runs.
        /// </summary>
        public static AccountStateManager Instance;

        public AccountStateManager(BraroNiaServiceCore core, GameConfig config)
        {
            Core = core;
            Config = config;
            // Core is assigned first because APIsClient takes its base address from the core's
            // HTTP client.
            Client = new APIsClient(core);

            // Without a password grant the view keeps its defaults. Email-only login maps to the
            // EmailOnly plane and any other setting to PhoneOrEmail. Phone-only sign-up maps to
            // Phone and anything else to Email.
            var passwordType = Config.Distro.GrantTypes.GetPasswordAuth();
            if (passwordType != null)
            {
                State.View.LoginPlaneType = passwordType.AllowLogin == PasswordAuthAccountType.Email
                    ? LoginPlaneType.EmailOnly
                    : LoginPlaneType.PhoneOrEmail;

                State.View.RegisterPlaneType = passwordType.AllowRegister.AccountType ==
                                               PasswordAuthAccountType.Phone
                    ? RegisterPlaneType.Phone
                    : RegisterPlaneType.Email;

                if (passwordType.ForceLogin)
                {
                    State.View.Closable = false;
                }
            }

            // 本地恢复SDK会话信息
            State.UniqueId = Core.Context.UniqueId;
            // Only the session is restored here; State.User and Status are left as they are until
            // Login or Renew succeeds.
            var sdkStateCache = Cache.GetSdkStateCache(Core.Cache);
            if (sdkStateCache != null && sdkStateCache.Session != null)
            {
                State.Session = sdkStateCache.Session;

                // An empty cached token leaves Core.Context.Token untouched.
                if (!string.IsNullOrEmpty(sdkStateCache.Session.Token))
                {
                    // resume gameSDK env token
                    Core.Context.Token = State.Session.Token;
                }

                
            }

            Debug.Log("AccountStateManager initialized");
        }

        public bool HasLoggedIn => State.Status == LoginStatus.LoggedIn;

        public void Login(UniversalSdkType loginBy, UserAuthService.LoginReply reply)
        {
            UnityEngine.Debug.Log($"call AccountStateManager.Login reply.NativeUser is null: {reply.NativeUser == null}");
            Login(reply, new GrantInfo { LoginBy = loginBy });
        }

        /// <summary>
        /// The token is copied into Core.Context so later requests carry it. The user and session
        /// are then saved so that the constructor and Renew can restore them on the next start.
        /// </summary>
        public void Login(UserAuthService.LoginReply reply, GrantInfo grantInfo)
        {
            UnityEngine.Debug.Log(
                $"call AccountStateManager.Login reply.NativeUser is null: {reply.NativeUser == null}");
			
            State.Status = LoginStatus.LoggedIn;

            State.User = User.From(reply);

            State.Session = Session.From(reply.Session);
            // Session.From leaves LoginBy unset, so it is filled from grantInfo here; Renew later
            // compares against this stored value.
            State.Session.LoginBy = grantInfo.LoginBy;

            State.CurrentLoginType = grantInfo.LoginBy;

            Core.Context.Token = State.Session.Token;

            // 本地保存用户和会话信息
            Cache.SaveSdkStateCache(Core.Cache, new SdkStateCache
            {
                User = State.User,
                Session = State.Session
            });

            #region Local Save

            PlayerPrefs.Save();

            #endregion
        }

        /// <summary>
        /// ExternalLogout是因为上报时candy字段要在清楚用户信息前发送登出上报
        /// 所以CloudSave将会触发上报，外部调用登出必须调用Logout
        /// </summary>
        public void Logout()
        {
            State.User = new User();
            State.Session = new Session();
            State.Session.LoginBy = UniversalSdkType.Empty;
            State.Status = LoginStatus.UnLogin;
            Core.Context.Token = "";

            Cache.ClearSdkStateCache(Core.Cache);

            // 清空水印信息
            EnvironmentDisplay.ClearUserInfoWatermark();

            // Unlike ExternalLogout, this also clears the watermark and raises the logout event
            // with true.
            Events.OnLogoutAction(true);
        }

        /// <summary>
        /// Performs the same state, token and cache reset as Logout, but leaves the watermark alone
        /// and raises no event.
        /// </summary>
        public void ExternalLogout()
        {
            State.User = new User();
            State.Session = new Session();
            State.Session.LoginBy = UniversalSdkType.Empty;
            State.Status = LoginStatus.UnLogin;
            Core.Context.Token = "";

            Cache.ClearSdkStateCache(Core.Cache);
        }

        /// <summary>
        /// Passes the cached LoginBy, so the type check in the overload passes whenever the cache
        /// is unchanged between the two reads.
        /// </summary>
        public IObservable<bool> Renew()
        {
            var sdkStateCache = Cache.GetSdkStateCache(Core.Cache);

            // A missing cache, missing session or empty token yields false without any request.
            if (string.IsNullOrEmpty(sdkStateCache?.Session?.Token))
            {
                return Observable.Return(false);
            }

            return Renew(sdkStateCache.Session.LoginBy);
        }

        public IObservable<bool> Renew(UniversalSdkType loginType)
        {
            var session = Cache.GetSdkStateCache(Core.Cache)?.Session;
            if (session == null)
            {
                return Observable.Return(false);
            }

            var guessTypes = new List<UniversalSdkType>
            {
                UniversalSdkType.UsernamePassword,
                UniversalSdkType.Phone,
            };
            // UsernamePassword and Phone count as the same type. A session cached as Phone renews
            // when UsernamePassword is asked for, but not for any other type unless it is an exact
            // match.
            var hasSameType = (session.LoginBy == loginType) || (guessTypes.Contains(loginType) && guessTypes.Contains(session.LoginBy));
            
            if (string.IsNullOrEmpty(session?.Token) || !hasSameType)
            {
                return Observable.Return(false);
            }

            return Client.UserProfile.GetUserProfileAsync(new GetUserProfileWhereInput
            {
                GrantTypes = Config.GetAllGrantTypeKey(),
            })
                .ToObservable()
                .ObserveOnMainThread()
                .Select(reply =>
                {
                    // Only the user is refreshed; the session and token stay as cached.
                    State.User = User.From(reply);
                    State.Status = LoginStatus.LoggedIn;
                    // Both the renew and the login success events fire, so login listeners also
                    // react to a successful renewal.
                    Events.OnRenewResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(
                        new AccountSuccessResult(State.Session.LoginBy, true)));
                    Events.OnLoginResultAction(Result<AccountSuccessResult, Failure<AccountFailResult>>.Ok(
                        new AccountSuccessResult(State.Session.LoginBy, true)));
                    State.CurrentLoginType = loginType;
                    Instance.Core.AgentAdaptor.AgentHub.userInfo.SetUserId(reply.User.Id.ToString());
                    return true;
                }).Timeout(TimeSpan.FromSeconds(10))
                .Catch<bool, ApiException<ErrorResponse>>(ex =>
                {
                    // Error 10004 marks the user as banned. For example, details holding timeLeft
                    // "3600" give RemainingBanTime 3600, and missing details give -1. A uid detail
                    // replaces State.User.Id.
                    if (ex.Result.Error == 10004)
                    {
                        State.User.Banned = true;
                        State.User.RemainingBanTime = ex.Result.Errordetails != null && ex.Result.Errordetails.TryGetValue("timeLeft", out var banTime) ? long.Parse(banTime) : -1;
                        if (ex.Result.Errordetails != null && ex.Result.Errordetails.TryGetValue("uid", out var uid))
                        {
                            State.User.Id = long.Parse(uid);
                        } 
                    }
                    // Only the renew event reports failure; no login event is raised.
                    Events.OnRenewResultAction(
                        Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                            new Failure<AccountFailResult>
                            {
                                Error = new AccountFailResult(State.Session.LoginBy, true, ex.Result.Error,
                                    ex.Result.Msg),
                                Exception = ex
                            }));
                    // Failures are turned into a false value instead of an error, so subscribers
                    // always get a result.
                    return Observable.Return(false);
                })
                .Catch<bool, Exception>(ex =>
                {
                    Debug.LogError(ex);
                    Events.OnRenewResultAction(
                        Result<AccountSuccessResult, Failure<AccountFailResult>>.Err(
                            new Failure<AccountFailResult>
                            {
                                Error = new AccountFailResult(State.Session.LoginBy, true, 0, string.Empty),
                                Exception = ex
                            }));
                    return Observable.Return(false);
                });
        }

        /// <summary>
        ///     判断是否接受某种账号方式
        /// </summary>
        /// <param name="accountType"></param>
        /// <returns></returns>
        public bool AcceptLoginType(UniversalSdkType accountType)
        {
			if (accountType == UniversalSdkType.UsernamePassword || accountType == UniversalSdkType.Phone)
			{
				// Uses the first grant whose Type is "Password"; without one, neither
				// password-style type is accepted.
				var passwordGrantType = (PasswordAuthGrantType)Config.Distro.GrantTypes.Find(grantType => grantType.Type == "Password");
				if (passwordGrantType == null)
				{
					return false;
				}
				// AllowLogin decides the result: All accepts both types, Email accepts only
				// UsernamePassword, Phone accepts only Phone, and any other value accepts neither.
				switch (passwordGrantType?.AllowLogin)
				{
					case PasswordAuthAccountType.All:
						return true;
					case PasswordAuthAccountType.Email:
						return accountType == UniversalSdkType.UsernamePassword;
					case PasswordAuthAccountType.Phone:
						return accountType == UniversalSdkType.Phone;
					default:
						return false;
				}
			}

			// Other types are accepted when some grant's Type string equals the enum member's
			// name.
			return Config.Distro.GrantTypes.Any(a => a.Type == accountType.ToString());
        }

        /// <summary>
        ///     判断是否接受一键登录
        /// </summary>
        /// <param name="accountType"></param>
        /// <returns></returns>
        public bool AcceptOneKeyLoginType(UniversalSdkType accountType)
        {
            // The type must first pass AcceptLoginType. The answer then comes from the Password
            // grant's EnableOneKeyLogin flag, and is false without a Password grant.
            if (AcceptLoginType(accountType))
            {
                return ((PasswordAuthGrantType)Config.Distro.GrantTypes.Find(grantType => grantType.Type == "Password"))
                    ?.EnableOneKeyLogin == true;
            }

            return false;
        }

        /// <summary>
        ///     判断是否接受注册账号类型
        /// </summary>
        /// <param name="accountType"></param>
        /// <returns></returns>
        public bool AcceptRegisterType(UniversalSdkType accountType)
        {
			if (accountType == UniversalSdkType.UsernamePassword || accountType == UniversalSdkType.Phone)
			{
				var passwordGrantType = (PasswordAuthGrantType)Config.Distro.GrantTypes.Find(grantType => grantType.Type == "Password");
				if(passwordGrantType == null)
				{
                    return false;
				}
				// Uses AllowRegister.AccountType rather than AllowLogin, so an account type can be
				// allowed for login but not for registration, or the other way round.
				switch (passwordGrantType.AllowRegister.AccountType)
                {
					case PasswordAuthAccountType.All:
						return true;
					case PasswordAuthAccountType.Email:
						return accountType == UniversalSdkType.UsernamePassword;
					case PasswordAuthAccountType.Phone:
						return accountType == UniversalSdkType.Phone;							
					default:
						return false;
				}
			}

			return Config.Distro.GrantTypes.Any(a => a.Type == accountType.ToString());
        }

        /// <summary>
        ///     只允许OAuth登录, 无账号体系.  等效于没有账号相关界面
        /// </summary>
        /// <returns></returns>
        public bool OnlyLoginByOAuth()
        {
            // Also returns true when no grant types are configured at all, because All holds on an
            // empty list.
            return Config.Distro.GrantTypes.All(grantType => grantType.Type != "Password");
        }

        public UniversalSdkType MatchAccountTypeByAccount(string account)
        {
            if (string.IsNullOrEmpty(account))
                return UniversalSdkType.Empty;

            // Email is tested before phone, so an account that both checks would match is classed
            // as UsernamePassword; an account matching neither check gives Empty.
            if (RegexUtil.IsEmail(account))
                return UniversalSdkType.UsernamePassword;

            if (RegexUtil.IsValidNationalPhoneNumber(account))
                return UniversalSdkType.Phone;

            return UniversalSdkType.Empty;
        }
    }

    public class APIsClient
    {
        public UserAuthClient UserAuth;

        public UserProfileClient UserProfile;

        private BraroNiaServiceCore Core;

        public BraroNiaSdkHttpClient Client => Core.Client;

        public APIsClient(BraroNiaServiceCore core)
        {
            Core = core;
            // Both generated clients use the base address of the core's HTTP client and are handed
            // its HttpClient.
            var httpClient = Client.Client.AsHttpClient();

            UserAuth = new UserAuthClient(httpClient.BaseAddress.ToString(), Client.Client.AsHttpClient());
            UserProfile = new UserProfileClient(httpClient.BaseAddress.ToString(), Client.Client.AsHttpClient());
        }
    }
}

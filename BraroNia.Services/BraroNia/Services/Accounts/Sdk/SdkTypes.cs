/*
 * Defines the account data the SDK keeps after login: a user record, a session, and the state
 * object that holds them with the login-view settings. User.From builds a user from a login reply.
 * It marks the user as new either from the reply's flag or when a cached list of new users holds
 * the profile's email or phone, and then it drops that entry from the cache. Session.From turns a
 * Unix-seconds expiry into a DateTime. The Preserve attributes keep these members from being
 * removed by Unity's code stripping.
 */
using System;
using CoreKit.Config;
using UnityEngine.Scripting;
using BraroNia.Services.UserAuthService;

namespace BraroNia.Services.Accounts.Sdk
{
	[Preserve]
	public class User
	{
		[Preserve] public long Id;

		[Preserve] public DateTimeOffset CreatedAt;

		[Preserve] public bool IsNewUser { get; set; }

		[Preserve] public string AccountName;

		[Preserve] public string Email;

		[Preserve] public string Phone;

		[Preserve] public bool IsEmailValidated;
		
		[Preserve] public GooglePlayProfile GooglePlay;

		[Preserve] public AppleProfile Apple;

		[Preserve] public AppleGameCenterProfile AppleGameCenter;

		[Preserve] public NativeUserInfo NativeUserInfo;

		[Preserve] public LegacyGateway LegacyGateway;

		[Preserve] public long PlayerId;

		[Preserve] public bool BetaAccess;

		[Preserve] public bool Banned;

		[Preserve] public long RemainingBanTime;

		/// <summary>
		/// Both shorter overloads wrap their arguments in a LoginReply that has no NativeUser, so
		/// the cached new-user check in the full overload always runs for them.
		/// </summary>
		public static User From(UserProfile userProfile, Player player)
		{
			UnityEngine.Debug.Log("[nativeUserInfo] call StateManager.Login from login reply, nativeUserInfo is null");
			return From(userProfile, player, null);
		}

		public static User From(UserProfile userProfile, Player player, LegacyGateway legacyGateway)
		{
			UnityEngine.Debug.Log("[nativeUserInfo] call StateManager.Login from login reply, nativeUserInfo is null");
			return From(new UserAuthService.LoginReply
			{ User = userProfile, Player = player, LegacyGateway = legacyGateway });
		}

		public static User From(UserAuthService.LoginReply loginReply)
		{
			var userProfile = loginReply.User;
			var legacyGateway = loginReply.LegacyGateway;
			var player = loginReply.Player;
			var isNewUser = loginReply.IsNewUser;
			// User.From reads the cache through AccountStateManager.Instance, so Instance must be
			// set before any reply is converted.
			var newUsers = Accounts.Utils.Cache.GetNewUsers(AccountStateManager.Instance.Core.Cache);

			if (newUsers != null && newUsers.Count > 0)
			{
				// Only logins without a native user id consult the cached list. A matching email
				// or phone sets isNewUser and is removed, so a later login of the same account is
				// not reported as new again.
				if (loginReply.NativeUser?.Id == null)
				{
					if (newUsers.Contains(userProfile.Email))
					{
						isNewUser = true;
						Accounts.Utils.Cache.RemoveUser(AccountStateManager.Instance.Core.Cache, userProfile.Email);
					}

					if (newUsers.Contains(userProfile.Phone))
					{
						isNewUser = true;
						Accounts.Utils.Cache.RemoveUser(AccountStateManager.Instance.Core.Cache, userProfile.Phone);
					}
				}
			}

			UnityEngine.Debug.Log($"is new user: {isNewUser}");

			// Banned and RemainingBanTime are left at their defaults here;
			// AccountStateManager.Renew sets them when the server answers with a ban error.
			return new User
			{
				Id = userProfile.Id,
				CreatedAt = DateTimeOffset.FromUnixTimeSeconds(userProfile.CreatedAt),
				IsNewUser = isNewUser,
				AccountName = userProfile.AccountName,
				Email = userProfile.Email,
				Phone = userProfile.Phone,
				IsEmailValidated = userProfile.IsEmailValidated,
				LegacyGateway = legacyGateway,
				PlayerId = player.Id,
				BetaAccess = player.BetaAccess,
				NativeUserInfo = loginReply.NativeUser,
				GooglePlay = userProfile.GooglePlay,
				AppleGameCenter = userProfile.AppleGameCenter,
				Apple = userProfile.Apple
			};
		}
	}

	[Preserve]
	public class Session
	{
		[Preserve] public string Token;

		[Preserve] public DateTime Expire;

		[Preserve] public UniversalSdkType LoginBy;

		/// <summary>
		/// LoginBy is not filled here; callers set it after conversion.
		/// </summary>
		public static Session From(SessionInfoLite sessionInfo)
		{
			return new Session
			{
				Token = sessionInfo.Token,
				Expire = DateTimeOffset.FromUnixTimeSeconds(sessionInfo.Expire).DateTime
			};
		}
	}

	public class SdkState
	{
		/// <summary>
		///     SDK生成的用来辨识游戏进程的唯一ID, 不存在失效的情况, 能够在初始化后直接放心使用
		/// </summary>
		// ReSharper disable once InconsistentNaming
		public string UniqueId;

		public LoginStatus Status;

		/// <summary>
		///    当前登录账号的登录类型
		/// </summary>
		public UniversalSdkType CurrentLoginType = UniversalSdkType.Empty;
		
		/// <summary>
		/// User, Session and View start as empty objects, so readers need no null checks before the
		/// first login; logout puts fresh empty objects back.
		/// </summary>
		public User User = new User();

		public Session Session = new Session();

		public SdkLoginView View = new SdkLoginView();
	}

	public class SdkLoginView
	{
		public LoginPlaneType LoginPlaneType;
		public RegisterPlaneType RegisterPlaneType;

		public string LastLoginAccount;

		/// <summary>
		/// Left true unless the password grant's ForceLogin flag makes the AccountStateManager
		/// constructor set it to false.
		/// </summary>
		public bool Closable = true;
	}
}

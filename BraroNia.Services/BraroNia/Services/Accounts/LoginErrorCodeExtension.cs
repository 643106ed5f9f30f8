/*
 * Maps each login error code to a user-facing message string, and all of the logic is the switch
 * in the Localize extension method. Most codes resolve through the Localization singleton, either
 * by a network localization key passed with Chinese text or by a legacy error code. The
 * beta-access and service-closed codes return fixed Chinese strings, and any unlisted code gets
 * the legacy unknown-error message. The file also declares AutoRenewRetryError, an internal
 * exception type with no message or data of its own.
 */
using System;
using static BraroNia.Services.Accounts.AccountSdk;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core.Libs;

namespace BraroNia.Services.Accounts
{
    public static class LoginErrorCodeExtension
    {


        /// <summary>
        /// 将登录错误码转换为可本地化的错误信息字符串
        /// </summary>
        /// <param name="code">登录错误码</param>
        /// <returns>根据当前语言设置返回对应的错误信息</returns>
        public static string Localize(this LoginErrorCode code)
        {
            switch (code)
            {
                case LoginErrorCode.UserNotExists:
                    {
                        return Singleton<Localization>.Instance.GetNetLocalization("cloudsave/not_fount_account", "该账号未注册，请注册后重新登录");
                    }
                // An invalid argument and a failed authentication both show the same
                // account-or-password message, so the user is not told which of the two happened.
                case LoginErrorCode.InvalidArgument:
                case LoginErrorCode.Unauthenticated:
                    {
                        return Singleton<Localization>.Instance.GetNetLocalization("cloudsave/password_err", "账号或密码错误");
                    }
                case LoginErrorCode.PlayerHasBeenBanned:
                    {
                        return Singleton<Localization>.Instance.GetErrorCodeLocalization(LegacyErrCode.Account_forbidden);
                    }
                // Both throttling codes share the legacy too-often message.
                case LoginErrorCode.PNVSLoginThrottled:
                case LoginErrorCode.LoginAttemptThrottled:
                    {
                        return Singleton<Localization>.Instance.GetErrorCodeLocalization(LegacyErrCode.Operate_too_often);
                    }
                case LoginErrorCode.NetworkUnavailable:
                    {
                        return Singleton<Localization>.Instance.GetErrorCodeLocalization(LegacyErrCode.ConnectError);
                    }
                case LoginErrorCode.InternalError:
                    {
                        return Singleton<Localization>.Instance.GetErrorCodeLocalization(LegacyErrCode.Net_err_try_again);
                    }
                // These four cases return fixed Chinese strings that never pass through
                // Localization, so they read the same whatever the current language setting is.
                case LoginErrorCode.PlayerBetaAccessNotAvailable:
                    {
                        return "该账号无测试资格";
                    }
                case LoginErrorCode.PlayerBetaAccessNotStarted:
                    {
                        return "游戏暂未开启";
                    }
                case LoginErrorCode.PlayerBetaAccessExpired:
                    {
                        return "测试已结束";
                    }
                case LoginErrorCode.CloseServices:
                {
                    return "服务已停止";
                }
                // Any enum value not handled by a case above falls back to the legacy
                // unknown-error message instead of throwing.
                default:
                    {
                        return Singleton<Localization>.Instance.GetErrorCodeLocalization(LegacyErrCode.Unknow_error);
                    }
            }
        }
    }


    /// <summary>
    /// Carries no message; its only constructor just calls the base Exception constructor.
    /// </summary>
    class AutoRenewRetryError : Exception
    {
        public AutoRenewRetryError() : base()
        { }
    }
}

/*
 * Turns a login result into feedback for the user and a (success, message) pair. A failed result
 * takes one of four paths based on its error code. A ban shows a dialog built from the failure
 * details. A pending deactivation offers a dialog whose reactivate button starts
 * CancelDeactivationRequestAsync with the token from the details. An unregistered user with a
 * known account gets a warning and the account is passed on for registration, and any other
 * failure shows a short message; a successful result shows a success message.
 */
using System;
using System.Collections.Generic;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Libs;
using BraroNia.Services.UserAuthService;

namespace BraroNia.Services.Accounts
{
    public static class GenericLoginResultExtensions
    {
        /// <summary>
        /// Returns (true, success text) on success; on failure the flag is false and the string is
        /// either the failure description or the message that was shown.
        /// </summary>
        public static (bool, string) ShowUINotification(this IResult<SdkState, Failure<AccountSdk.LoginErrorCode>> result,
            string account = null)
        {
            if (!result.IsOk())
            {
                if (result.Error.Error == AccountSdk.LoginErrorCode.PlayerHasBeenBanned)
                {
                    // 账号被封禁不执行搜索账号
                    var failure = result.Error;
                    var title = failure.Error.Localize();
                    // The failure's own description becomes the dialog body when there are no
                    // details or SetupBanContent finds no "reason" key; otherwise the body comes
                    // from SetupBanContent.
                    if (failure.Details is null || !SetupBanContent(failure.Details, out var content))
                    {
                        title = Localization.Instance.GetNetLocalization("cloudsave/login_error", "登录失败");
                        content = failure.Description;
                    }
                    else
                    {
                        title = Localization.Instance.GetNetLocalization("cloudsave/login_error", "登录失败");
                    }

                    CommonUiUtil.ShowDialogWindow<object>(AccountSdkController.ShowLoadingTransformParent, title,
                        content, null, null,
                        CommonUiUtil.DialogOption.OnlyAgreeBtn);
                    // The caller gets the raw failure description, not the dialog body shown
                    // above.
                    return (false, failure.Description);
                }
                else if (result.Error.Error == AccountSdk.LoginErrorCode.AccountDeactivating)
                {
                    // If the key is absent, token is left null and is still passed to the
                    // reactivate action.
                    result.Error.Details.TryGetValue("cancelDeactivationToken", out var token);
                    CommonUiUtil.ShowDialogWindow<object>(AccountSdkController.ShowLoadingTransformParent,
                        Localization.Instance.GetNetLocalization("account/account_deactivating_title",
                            "警告"),
                        Localization.Instance.GetNetLocalization("account/account_deactivating_content",
                            "该账号处于注销确认期，账号数据将在一段时间后被删除，您是否想要撤销注销申请并重新激活您的账户进行登录？\n\n注：自您提交注销申请之日起15天为注销确认期"),
                        (Localization.Instance.GetNetLocalization("account/account_deactivating_reactivate", "重新激活账号"),
                            () => { CancelDeactivationRequestAsync(token); }),
                        (Localization.Instance.GetNetLocalization("cloudsave/cancel", "取消"), null));
                    return (false, Localization.Instance.GetNetLocalization("cloudsave/login_error", "登录失败"));
                }
                else if (result.Error.Error == AccountSdk.LoginErrorCode.UserNotExists &&
                         !string.IsNullOrEmpty(account))
                {
                    // Reached only when the caller passed a non-empty account; without one,
                    // UserNotExists falls through to the generic message below.
                    CommonUiUtil.ShowDialogWindow<object>(AccountSdkController.ShowLoadingCloudSaveParent,
                        Localization.Instance.GetNetLocalization("cloudsave/I_mul_tip6", "警告"),
                        Localization.Instance.GetNetLocalization("cloudsave/not_fount_account",
                            "该账号未注册，请注册后重新登录"), null, null,
                        CommonUiUtil.DialogOption.OnlyAgreeBtn);
                    // The account that failed is passed on so the registration view can use it.
                    CloudSaveUiUtil.OnSetRegisteViewAccountAction(account);
                    return (false, result.Error.Description);
                }

                var loginFailText = Localization.Instance.GetNetLocalization("cloudsave/login_error", "登录失败");
                // Example: a description of "timeout" gives "<login failure text>: timeout", while
                // an empty or null description gives the login failure text alone.
                var showMsg = string.IsNullOrEmpty(result.Error.Description)
                    ? loginFailText
                    : $"{loginFailText}: {result.Error.Description}";
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, showMsg);
                return (false, showMsg);
            }
            else
            {
                var loginSuccText = Localization.Instance.GetNetLocalization("cloudsave/login_success", "登录成功");
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, loginSuccText);
                return (true, loginSuccText);
            }
        }

        /// <summary>
        /// Writes the default ban description into content first, so content is set on every
        /// return. Returns false only when details has no "reason" key, and the reason value itself
        /// is not read. Otherwise it returns true, and content is replaced by a non-empty
        /// "localizedDetail" value if there is one. Example: {"reason": "x"} gives true with the
        /// default text; {"reason": "x", "localizedDetail": "y"} gives true with "y".
        /// </summary>
        internal static bool SetupBanContent(Dictionary<string, string> details, out string content)
        {
            content = Localization.Instance.GetNetLocalization("player_banned/account_desc_0", "检测到该账号有异常行为");
            if (!details.TryGetValue("reason", out var reason))
            {
                return false;
            }

            if (details.TryGetValue("localizedDetail", out var localizedDetail) &&
                !string.IsNullOrEmpty(localizedDetail))
            {
                content = localizedDetail;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Async void, so callers such as the reactivate button cannot await it. It shows a loading
        /// window, waits for the cancel request with the given token, hides the window and then
        /// shows a success message.
        /// </summary>
        internal static async void CancelDeactivationRequestAsync(string token)
        {
            CommonUiUtil.ShowLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent);
            await AccountStateManager.Instance.Client.UserAuth.CancelDeactivationRequestAsync(
                new CancelDeactivationRequestArgs()
                {
                    DeactivationToken = token
                });
            CommonUiUtil.HideLoadingWindow<object>(AccountSdkController.ShowLoadingTransformParent);
            CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent,
                Localization.Instance.GetNetLocalization("account/account_deactivating_reactivated_success",
                    "您的账号已激活成功"));
        }
    }
}

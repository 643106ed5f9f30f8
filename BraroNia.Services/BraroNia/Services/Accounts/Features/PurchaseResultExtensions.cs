using BraroNia.Payment.V1;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core;

namespace BraroNia.Services.Accounts.Features
{
    public static class PurchaseResultExtensions
    {
        /// <summary>
        /// A failed order is told to the player as a toast on the accounts' cloud-save layer: "purchase
        /// failed", followed by the failure's description when it has one. A placed order shows nothing, as the
        /// store's own payment screen follows. Returns (success, message shown).
        /// </summary>
        public static (bool, string) ShowUINotification(this IResult<Order, Failure<PurchaseErrorKind>> result)
        {
            if (result.IsOk())
            {
                return (true, null);
            }

            var failText = Localization.Instance.GetNetLocalization("pay/purchase_failed", "购买失败");
            var showMsg = string.IsNullOrEmpty(result.Error.Description)
                ? failText
                : $"{failText}: {result.Error.Description}";
            CommonUiUtil.ShowMsg(AccountSdkController.ShowLoadingCloudSaveParent, showMsg);
            return (false, showMsg);
        }
    }
}

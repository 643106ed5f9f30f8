using System.Threading.Tasks;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Utils;

namespace BraroNia.Services.Accounts.Sdk
{
    public static partial class AccountSdkController
    {
        /// <summary>
        /// Registration of an account that is neither an e-mail nor a phone. Channel accounts come
        /// from the channel's own sign-in, so the account system refuses it as it refuses a type
        /// that the config does not take for registration.
        /// </summary>
        private static Task<(bool, string)> ChannelUidRegiste()
        {
            var msg = Localization.Instance.GetNetLocalization("cloudsave/config_not_support_registeType", "当前配置不支持此账号类型进行注册");
            CommonUiUtil.ShowMsg(ShowLoadingTransformParent, msg, 4);
            return Task.FromResult((false, msg));
        }
    }
}

/*
 * Defines the values that account SDK operations report back: a success record, a failure record,
 * and a named result type that pairs them. Each record carries the SDK type that produced it. Both
 * records are plain structs. Their shorter constructors chain into the longest one and fill the
 * omitted fields with fixed defaults.
 */
using BraroNia.RPC;
using BraroNia.Services.Core;
using BraroNia.Services.Core.Libs;
using Newtonsoft.Json;
using UnityEngine;

namespace BraroNia.Services.Accounts.Sdk
{
    /// <summary>
    /// Closes the generic Result over the success struct and a Failure wrapping the failure struct,
    /// so callers can name this pairing with one type. It adds no members of its own.
    /// </summary>
    public class AccountGenericResult : Result<AccountSuccessResult, Failure<AccountFailResult>>
    {

    }

    /// <summary>
    /// Account中调用此类时需要调用方自己检查Error的类型是否为Failure，用于处理内部误操作
    /// 如果Error类型不是Failure则进行简单的Toast弹窗、还有记录日志，然后return
    /// 相应的工具箭在Core.Libs.Helper，这些Helper名称都是Static结尾
    /// </summary>
    public struct AccountSuccessResult
    {
        public CoreKit.Config.UniversalSdkType SdkType;
        public bool IsRenew;
        public bool IsOneKeyLogin;

        /// <summary>
        /// Chains to the two-argument form, so IsRenew and IsOneKeyLogin both default to false.
        /// </summary>
        public AccountSuccessResult (CoreKit.Config.UniversalSdkType sdkType) : this(sdkType, false) { }

        public AccountSuccessResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew) : this(sdkType, isRenew, false) { }
        public AccountSuccessResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew, bool isOneKeyLogin)
        {
            this.SdkType = sdkType;
            this.IsRenew = isRenew;
            this.IsOneKeyLogin = isOneKeyLogin;
        }
    }

    /// <summary>
    ///  Account中调用此类时需要调用方自己检查Error的类型是否为Failure，用于处理内部误操作
    ///  如果Error类型不是Failure则进行简单的Toast弹窗、还有记录日志，然后return
    ///  相应的工具箭在Core.Libs.Helper，这些Helper名称都是Static结尾
    ///  </summary>
    public struct AccountFailResult
    {
        public CoreKit.Config.UniversalSdkType SdkType;
        public bool IsRenew;
        public int ErrCode;
        public string ErrMsg;
        /// <summary>
        /// Held as a string, unlike the int ErrCode. The shorter constructors set it to "0", not to
        /// an empty string.
        /// </summary>
        public string OriginErrCode;
        public string OriginErrMsg;
        public string Extra;

        /// <summary>
        /// Each shorter constructor forwards to the seven-argument one. An omitted IsRenew becomes
        /// false, ErrCode becomes 0, OriginErrCode becomes "0", and ErrMsg, OriginErrMsg and Extra
        /// become empty strings. A struct made with default or new AccountFailResult() skips all of
        /// these and leaves every string field null.
        /// </summary>
        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, string errMsg) : this(sdkType, false, 0, errMsg, "0", string.Empty, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType) : this(sdkType, false, 0, string.Empty, "0", string.Empty, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew) : this(sdkType, isRenew, 0, string.Empty, "0", string.Empty, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew, int errCode) : this(sdkType, isRenew, errCode, string.Empty, "0", string.Empty, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew, int errCode, string errMsg) : this(sdkType, isRenew, errCode, errMsg, "0", string.Empty, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew, int errCode, string errMsg, string originErrCode) : this(sdkType, isRenew, errCode, errMsg, originErrCode, string.Empty, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew, int errCode, string errMsg, string originErrCode, string originErrMsg) : this(sdkType, isRenew, errCode, errMsg, originErrCode, originErrMsg, string.Empty) { }

        public AccountFailResult (CoreKit.Config.UniversalSdkType sdkType, bool isRenew, int errCode, string errMsg, string originErrCode, string originErrMsg, string extra)
        {
            this.SdkType = sdkType;
            this.IsRenew = isRenew;
            this.ErrCode = errCode;
            this.ErrMsg = errMsg;
            this.OriginErrCode = originErrCode;
            this.OriginErrMsg = originErrMsg;
            this.Extra = extra;
        }
    }
}

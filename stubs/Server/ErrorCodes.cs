// Stand-in for the game backend's error numbers: the "error" of the ErrorResponse bodies that the
// accounts, mail and pay endpoints answer with, and the mail batch "errCode"s. Each table is read the
// way the client code reads that endpoint's errors, so the numbers must equal the client's.
using System;
using System.Collections.Generic;

namespace BraroNia.Backend
{
    /// <summary>
    /// /UserAuth/Login, /UserAuth/PNVSLogin and the session check of every authorised endpoint.
    /// the client's UserAuthExtensions.ToLoginFailure turns these into AccountSdk.LoginErrorCode.
    /// </summary>
    public static class LoginErrors
    {
        /// <summary>→ UserNotExists: "not registered, register first" (the login view offers registration).</summary>
        public const int UserNotExists = 2;
        /// <summary>→ InvalidArgument: a malformed request or a login type the stand-in does not take.</summary>
        public const int InvalidArgument = 10000;
        /// <summary>
        /// → Unauthenticated ("账号或密码错误"): a wrong password, and a missing, unknown, revoked or
        /// expired bearer token. A password login failing with it clears the cached credentials.
        /// </summary>
        public const int Unauthenticated = 10001;
        /// <summary>→ AccountDeactivating: errordetails carry "cancelDeactivationToken".</summary>
        public const int AccountDeactivating = 10018;
    }

    /// <summary>/UserAuth/RegisterByPhone and /UserAuth/RegisterByEmail: the client's RegisterErrorCode (cast by number).</summary>
    public static class RegisterErrors
    {
        public const int UserAlreadyExists = 0;
        public const int UnExpectError = 1;
        /// <summary>A missing field or a wrong verification code ("验证码错误" on the phone path).</summary>
        public const int InvalidArgument = 2;
    }

    /// <summary>/UserAuth/ResetPasswordByPhone and /UserAuth/ResetPasswordByEmail: the client's ResetPasswordErrCode (cast by number).</summary>
    public static class ResetPasswordErrors
    {
        public const int UserNotExists = 0;
        public const int InvalidArgument = 1;
        /// <summary>A wrong verification code ("重置密码失败：验证码错误").</summary>
        public const int Unauthenticated = 2;
    }

    /// <summary>/UserProfile/UpdatePasswordAuthInfo: the client's UpdatePasswordAuthInfoErrorKind (cast by number).</summary>
    public static class UpdatePasswordAuthInfoErrors
    {
        /// <summary>The new phone or e-mail belongs to another account.</summary>
        public const int ValidateFailedAccountAlreadyTaken = 0;
        public const int VerificationCodeNotValid = 1;
        public const int MissingPassword = 2;
        public const int MissingVerificationCode = 3;
        /// <summary>Nothing to update: no phone, e-mail or password in updateInput.</summary>
        public const int InvalidAccountType = 4;
        public const int ValidateFailedPasswordNotCorrect = 5;
        /// <summary>The account already has exactly that phone or e-mail.</summary>
        public const int ValidateFailedAlreadySet = 7;
    }

    /// <summary>/UserProfile/BindingWith*: the client's AccountSdk.BindErrorKind (cast by number).</summary>
    public static class BindErrors
    {
        /// <summary>The identity is bound to another account.</summary>
        public const int AlreadyExists = 0;
        public const int Unauthenticated = 2;
        /// <summary>The credential names no identity.</summary>
        public const int InvalidArgument = 3;
    }

    /// <summary>
    /// The mail batch answers' "errCode" and the per-mail "errorCode" (the client's MailErrCode, a number
    /// on the wire): 0 when every mail of the batch succeeded, else the first failure's number.
    /// </summary>
    public static class MailErrors
    {
        public const int Ok = 0;
        /// <summary>No such mail in the caller's box.</summary>
        public const int NotFound = 1;
        /// <summary>The mail's attachments were accepted before.</summary>
        public const int AlreadyAccepted = 2;
        /// <summary>The mail carries no attachments.</summary>
        public const int NoAttachments = 3;
        /// <summary>The mail's expiredAt has passed.</summary>
        public const int Expired = 4;
    }

    /// <summary>
    /// The Pay endpoints' and the paid notice's "error", as the client's Payment maps them: /Pay/Purchase
    /// 1 → InvalidArguments, 2 → SkuNotFound; /Pay/Claim 1 → InvalidArguments, 2 → OrderNotFound,
    /// 3 and 20003 → OrderAlreadyClaimed, 20001 → OrderClosed, 20002 → OrderNotClaimable.
    /// </summary>
    public static class PayErrors
    {
        /// <summary>A malformed request: qty below 1, or a paid notice for another product.</summary>
        public const int InvalidArguments = 1;
        /// <summary>No such SKU, or no such order of the caller.</summary>
        public const int NotFound = 2;
        /// <summary>The order was claimed before and the store never named its payment.</summary>
        public const int AlreadyClaimed = 3;
        /// <summary>The order has expired (or, for a paid notice, is no longer Placed).</summary>
        public const int OrderClosed = 20001;
        /// <summary>The order is not paid yet.</summary>
        public const int NotClaimable = 20002;
        /// <summary>The order was claimed before; errordetails carry its "third_party_order_id".</summary>
        public const int AlreadyClaimedPaid = 20003;
    }

    /// <summary>A domain error: answered as Status with the ErrorResponse {"error": Error, "msg": Message, "errordetails": Details}.</summary>
    public sealed class BackendError : Exception
    {
        public BackendError(int error, string message, int status = 400, Dictionary<string, string> details = null) : base(message)
        {
            Error = error;
            Status = status;
            Details = details;
        }

        public int Error { get; }
        public int Status { get; }
        public Dictionary<string, string> Details { get; }
    }
}

// Stand-in for the game backend's account data: accounts (password accounts by phone and by e-mail,
// guests, one-key phone accounts), their bindings, sessions and bearer tokens, the verification and
// confirmation codes it "sends" by SMS or e-mail, and deactivation. All in memory; every operation
// works from what the requests sent or what a test or seed put here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace BraroNia.Backend
{
    /// <summary>What a code is for (SentCode.Purpose).</summary>
    public static class CodePurposes
    {
        /// <summary>/UserAuth/SendVerificationCode: checked by registration, phone reset, ValidateVerificationCode and UpdatePasswordAuthInfo.</summary>
        public const string Verification = "Verification";
        /// <summary>The link of the mail that /UserAuth/RegisterByEmail sends: confirming it creates the account.</summary>
        public const string ConfirmRegistration = "ConfirmRegistration";
        /// <summary>The link of the mail that /UserAuth/ResetPasswordByEmail sends: confirming it sets the new password.</summary>
        public const string ConfirmPasswordReset = "ConfirmPasswordReset";
    }

    /// <summary>A code the server "sent": kept so that a test can read it (a run also logs it).</summary>
    public sealed class SentCode
    {
        /// <summary>"sms" or "email".</summary>
        public string Channel { get; internal set; }
        /// <summary>The phone or e-mail as the request named it.</summary>
        public string Target { get; internal set; }
        /// <summary>One of CodePurposes.</summary>
        public string Purpose { get; internal set; }
        /// <summary>Six random digits.</summary>
        public string Code { get; internal set; }
        /// <summary>The request's "type" (the client's VerificationKind number), when it sent one.</summary>
        public int? Kind { get; internal set; }
        public DateTimeOffset SentAt { get; internal set; }
        public DateTimeOffset ExpiresAt { get; internal set; }
        /// <summary>True once an operation consumed it (ValidateVerificationCode does not).</summary>
        public bool Used { get; internal set; }

        internal string Key { get; set; }
        /// <summary>What a confirmed mail link applies: the password of the registration or reset.</summary>
        internal string Password { get; set; }
    }

    public sealed class AccountEntry
    {
        public long Id { get; internal set; }
        public DateTimeOffset CreatedAt { get; internal set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public bool IsEmailValidated { get; set; }
        /// <summary>Null for accounts without one (guests, one-key accounts).</summary>
        public string Password { get; set; }
        /// <summary>Set for guest accounts: the id the client keeps and sends back as BraroNiaGuestId.</summary>
        public string GuestId { get; internal set; }
        public string GooglePlayOpenId { get; set; }
        public string AppleSub { get; set; }
        /// <summary>When the account asked to be deactivated ("log off"); null while active.</summary>
        public DateTimeOffset? DeactivatedAt { get; internal set; }
        /// <summary>The token that /UserAuth/CancelDeactivationRequest takes while deactivating.</summary>
        public string CancelDeactivationToken { get; internal set; }
        /// <summary>False until its first sign-in (which the login answers as isNewUser).</summary>
        public bool HasSignedIn { get; internal set; }

        /// <summary>The player key that Api.Player gives for this account's sessions (and its player id).</summary>
        public string Player => Id.ToString(CultureInfo.InvariantCulture);
    }

    public sealed class SessionEntry
    {
        public string Token { get; internal set; }
        public AccountEntry Account { get; internal set; }
        /// <summary>The loginType name the session was opened with (e.g. "UsernamePassword", "Phone", "Guest", "PNVS").</summary>
        public string LoginType { get; internal set; }
        public DateTimeOffset ExpiresAt { get; internal set; }
        public bool Revoked { get; internal set; }
        /// <summary>The cloud-save gateway the login reply names (legacyGateway.host, with this token).</summary>
        public string LegacyGatewayHost { get; internal set; }
    }

    /// <summary>What a login hands back.</summary>
    public sealed class SignIn
    {
        public AccountEntry Account { get; internal set; }
        public SessionEntry Session { get; internal set; }
        public bool IsNewUser { get; internal set; }
    }

    /// <summary>
    /// The accounts. Phones are matched without blanks or dashes ("+86 138-0013" = "+861380013"), e-mails
    /// without case. Every member is safe to call from tests while the server runs.
    /// </summary>
    public sealed class AccountStore
    {
        static readonly HashSet<string> PasswordLoginTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "UsernamePassword", "Email", "AccountEmail", "BraroNiaMail", "Phone", "PhoneNumber", "BraroNiaPhone", "BraroNia",
        };

        /// <summary>The channel sign-in login types (/UserAuth/Login with a credential) → whether the identity is an Apple one (else Google).</summary>
        public static readonly Dictionary<string, bool> ChannelLoginTypes = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
        {
            ["Google"] = false, ["GoogleSignIn"] = false, ["Apple"] = true,
        };

        readonly object sync = new object();
        readonly List<AccountEntry> accounts = new List<AccountEntry>();
        readonly Dictionary<string, SessionEntry> sessions = new Dictionary<string, SessionEntry>();
        readonly List<SentCode> sentCodes = new List<SentCode>();
        long nextId = 100001;

        /// <summary>How long a login's token lasts (LoginReply.session.expire). 30 days unless set.</summary>
        public TimeSpan SessionLifetime { get; set; } = TimeSpan.FromDays(30);

        /// <summary>How long a sent code can be used. 10 minutes unless set.</summary>
        public TimeSpan CodeLifetime { get; set; } = TimeSpan.FromMinutes(10);

        /// <summary>Where login replies send the client for cloud save (POST /client_rpc); BackendServer sets its own address.</summary>
        public string LegacyGatewayHost { get; set; }

        /// <summary>
        /// The carrier's side of one-key login (/UserAuth/PNVSLogin): the token the device got → the
        /// phone number it stands for. Configured by tests or the seed; an unknown token is refused.
        /// </summary>
        public ConcurrentDictionary<string, string> OneKeyNumbers { get; } = new ConcurrentDictionary<string, string>();

        public IReadOnlyList<AccountEntry> All
        {
            get { lock (sync) return accounts.ToList(); }
        }

        /// <summary>Every code sent so far, oldest first.</summary>
        public IReadOnlyList<SentCode> SentCodes
        {
            get { lock (sync) return sentCodes.ToList(); }
        }

        /// <summary>The last code sent to this phone or e-mail (for a purpose, or any), or null.</summary>
        public string LastCode(string target, string purpose = null)
        {
            var key = Key(target);
            lock (sync)
                return sentCodes.LastOrDefault(c => c.Key == key && (purpose == null || c.Purpose == purpose))?.Code;
        }

        // ---- configuration (tests, seed) ----

        /// <summary>Adds an active account (a password account when a password is given). A given e-mail counts as validated.</summary>
        public AccountEntry Add(string phone = null, string email = null, string password = null)
        {
            lock (sync)
            {
                if (phone != null && FindByPhoneLocked(phone) != null) throw new ArgumentException("Phone already taken: " + phone);
                if (email != null && FindByEmailLocked(email) != null) throw new ArgumentException("E-mail already taken: " + email);
                return NewAccountLocked(phone, email, password, emailValidated: email != null);
            }
        }

        public AccountEntry FindById(long id)
        {
            lock (sync) return accounts.FirstOrDefault(a => a.Id == id);
        }

        public AccountEntry FindByPhone(string phone)
        {
            lock (sync) return FindByPhoneLocked(phone);
        }

        public AccountEntry FindByEmail(string email)
        {
            lock (sync) return FindByEmailLocked(email);
        }

        /// <summary>Opens a session for the account as a login would, without a request.</summary>
        public SessionEntry SignIn(AccountEntry account, string loginType = "UsernamePassword")
        {
            lock (sync) return OpenSessionLocked(account, loginType).Session;
        }

        /// <summary>The live session of a token (not revoked, not expired, account not deactivating), or null.</summary>
        public SessionEntry FindSession(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            lock (sync)
            {
                return sessions.TryGetValue(token, out var session) && !session.Revoked &&
                       session.ExpiresAt > DateTimeOffset.UtcNow && session.Account.DeactivatedAt == null
                    ? session
                    : null;
            }
        }

        /// <summary>Starts deactivation ("log off"): the account's sessions end and logins answer AccountDeactivating. Returns the cancel token.</summary>
        public string Deactivate(AccountEntry account)
        {
            lock (sync)
            {
                if (account.DeactivatedAt == null)
                {
                    account.DeactivatedAt = DateTimeOffset.UtcNow;
                    account.CancelDeactivationToken = NewToken();
                }
                foreach (var session in sessions.Values.Where(s => s.Account == account)) session.Revoked = true;
                return account.CancelDeactivationToken;
            }
        }

        // ---- codes ----

        /// <summary>/UserAuth/SendVerificationCode: a new code for the phone or e-mail (by its form).</summary>
        public SentCode SendVerificationCode(string account, int? kind)
        {
            if (string.IsNullOrWhiteSpace(account)) throw new BackendError(LoginErrors.InvalidArgument, "Missing account");
            lock (sync) return SendLocked(account.Trim(), CodePurposes.Verification, kind, null);
        }

        /// <summary>/UserAuth/ValidateVerificationCode: whether the code is the live one sent to the account (it stays usable).</summary>
        public void ValidateVerificationCode(string account, string code)
        {
            lock (sync)
            {
                if (FindCodeLocked(account, CodePurposes.Verification, code) == null)
                    throw new BackendError(LoginErrors.InvalidArgument, "Verification code not valid");
            }
        }

        /// <summary>The mail link's side: applies the registration or password reset that the code was mailed for.</summary>
        public AccountEntry ConfirmEmail(string email, string code)
        {
            lock (sync)
            {
                var sent = FindCodeLocked(email, CodePurposes.ConfirmRegistration, code) ?? FindCodeLocked(email, CodePurposes.ConfirmPasswordReset, code);
                if (sent == null) throw new BackendError(LoginErrors.InvalidArgument, "Confirmation code not valid");
                AccountEntry account;
                if (sent.Purpose == CodePurposes.ConfirmRegistration)
                {
                    if (FindByEmailLocked(email) != null) throw new BackendError(RegisterErrors.UserAlreadyExists, "E-mail already registered");
                    account = NewAccountLocked(null, sent.Target, sent.Password, emailValidated: true);
                }
                else
                {
                    account = FindByEmailLocked(email) ?? throw new BackendError(ResetPasswordErrors.UserNotExists, "No account with this e-mail");
                    account.Password = sent.Password;
                }
                sent.Used = true;
                return account;
            }
        }

        // ---- registration and password ----

        /// <summary>/UserAuth/RegisterByPhone: a password account, with the code sent to that phone.</summary>
        public AccountEntry RegisterByPhone(string phone, string password, string code)
        {
            if (string.IsNullOrWhiteSpace(phone) || string.IsNullOrEmpty(password))
                throw new BackendError(RegisterErrors.InvalidArgument, "Missing phone or password");
            lock (sync)
            {
                if (FindByPhoneLocked(phone) != null) throw new BackendError(RegisterErrors.UserAlreadyExists, "Phone already registered");
                var sent = FindCodeLocked(phone, CodePurposes.Verification, code) ?? throw new BackendError(RegisterErrors.InvalidArgument, "Verification code not valid");
                sent.Used = true;
                return NewAccountLocked(phone.Trim(), null, password, emailValidated: false);
            }
        }

        /// <summary>/UserAuth/RegisterByEmail: mails a confirmation code; the account exists once it is confirmed (ConfirmEmail).</summary>
        public SentCode RegisterByEmail(string email, string password)
        {
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@') || string.IsNullOrEmpty(password))
                throw new BackendError(RegisterErrors.InvalidArgument, "Missing e-mail or password");
            lock (sync)
            {
                if (FindByEmailLocked(email) != null) throw new BackendError(RegisterErrors.UserAlreadyExists, "E-mail already registered");
                return SendLocked(email.Trim(), CodePurposes.ConfirmRegistration, null, password);
            }
        }

        /// <summary>/UserAuth/ResetPasswordByPhone: the new password, with the code sent to that phone.</summary>
        public void ResetPasswordByPhone(string phone, string password, string code)
        {
            if (string.IsNullOrWhiteSpace(phone) || string.IsNullOrEmpty(password))
                throw new BackendError(ResetPasswordErrors.InvalidArgument, "Missing phone or password");
            lock (sync)
            {
                var account = FindByPhoneLocked(phone) ?? throw new BackendError(ResetPasswordErrors.UserNotExists, "No account with this phone");
                var sent = FindCodeLocked(phone, CodePurposes.Verification, code) ?? throw new BackendError(ResetPasswordErrors.Unauthenticated, "Verification code not valid");
                sent.Used = true;
                account.Password = password;
            }
        }

        /// <summary>/UserAuth/ResetPasswordByEmail: mails a confirmation code; the password changes once it is confirmed (ConfirmEmail).</summary>
        public SentCode ResetPasswordByEmail(string email, string password)
        {
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password))
                throw new BackendError(ResetPasswordErrors.InvalidArgument, "Missing e-mail or password");
            lock (sync)
            {
                if (FindByEmailLocked(email) == null) throw new BackendError(ResetPasswordErrors.UserNotExists, "No account with this e-mail");
                return SendLocked(email.Trim(), CodePurposes.ConfirmPasswordReset, null, password);
            }
        }

        /// <summary>/UserAuth/CancelDeactivationRequest: the account is active again.</summary>
        public AccountEntry CancelDeactivation(string deactivationToken)
        {
            lock (sync)
            {
                var account = string.IsNullOrEmpty(deactivationToken) ? null : accounts.FirstOrDefault(a => a.CancelDeactivationToken == deactivationToken);
                if (account == null) throw new BackendError(LoginErrors.InvalidArgument, "Unknown deactivation token");
                account.DeactivatedAt = null;
                account.CancelDeactivationToken = null;
                return account;
            }
        }

        // ---- sign-in ----

        /// <summary>
        /// /UserAuth/Login. Password types (UsernamePassword, Email, Phone, BraroNia, BraroNiaMail,
        /// BraroNiaPhone, ...) find the account by the account's form (e-mail or phone) and check
        /// the password; Guest takes the credential {"UniqueId", "BraroNiaGuestId"} and makes a new
        /// guest when the id names none. Other types are not served.
        /// </summary>
        public SignIn Login(string loginType, string account, string password, string credential)
        {
            if (string.Equals(loginType, "Guest", StringComparison.OrdinalIgnoreCase))
                return GuestLogin(credential);
            if (loginType == null || !PasswordLoginTypes.Contains(loginType))
                throw new BackendError(LoginErrors.InvalidArgument, "Login type not served: " + loginType);
            if (string.IsNullOrWhiteSpace(account) || string.IsNullOrEmpty(password))
                throw new BackendError(LoginErrors.InvalidArgument, "Missing account or password");
            lock (sync)
            {
                var found = account.Contains('@') ? FindByEmailLocked(account) : FindByPhoneLocked(account);
                if (found == null) throw new BackendError(LoginErrors.UserNotExists, "Account not registered");
                CheckActiveLocked(found);
                if (found.Password == null || found.Password != password)
                    throw new BackendError(LoginErrors.Unauthenticated, "Wrong account or password");
                return OpenSessionLocked(found, loginType);
            }
        }

        /// <summary>
        /// /UserAuth/Login by a channel sign-in (ChannelLoginTypes): the account the Google or Apple
        /// identity is bound to, else a new account bound to it. No identity → Unauthenticated.
        /// </summary>
        public SignIn ChannelLogin(string loginType, string identity)
        {
            if (string.IsNullOrEmpty(identity)) throw new BackendError(LoginErrors.Unauthenticated, "The credential names no " + loginType + " identity");
            var apple = ChannelLoginTypes[loginType];
            lock (sync)
            {
                var found = accounts.FirstOrDefault(a => (apple ? a.AppleSub : a.GooglePlayOpenId) == identity);
                if (found == null)
                {
                    found = NewAccountLocked(null, null, null, emailValidated: false);
                    if (apple) found.AppleSub = identity;
                    else found.GooglePlayOpenId = identity;
                }
                CheckActiveLocked(found);
                return OpenSessionLocked(found, loginType);
            }
        }

        /// <summary>/UserAuth/PNVSLogin: the phone that OneKeyNumbers gives for the token; a new phone account when none has it.</summary>
        public SignIn OneKeyLogin(string loginType, string credential)
        {
            if (string.IsNullOrEmpty(credential) || !OneKeyNumbers.TryGetValue(credential, out var phone))
                throw new BackendError(LoginErrors.Unauthenticated, "One-key token not valid");
            lock (sync)
            {
                var found = FindByPhoneLocked(phone) ?? NewAccountLocked(phone, null, null, emailValidated: false);
                CheckActiveLocked(found);
                return OpenSessionLocked(found, string.IsNullOrEmpty(loginType) ? "PNVS" : loginType);
            }
        }

        SignIn GuestLogin(string credential)
        {
            string guestId = null;
            try
            {
                if (!string.IsNullOrEmpty(credential))
                {
                    using var doc = JsonDocument.Parse(credential);
                    if (doc.RootElement.ValueKind == JsonValueKind.Object &&
                        doc.RootElement.TryGetProperty("BraroNiaGuestId", out var id) && id.ValueKind == JsonValueKind.String)
                        guestId = id.GetString();
                }
            }
            catch (JsonException)
            {
                throw new BackendError(LoginErrors.InvalidArgument, "Guest credential is not JSON");
            }

            lock (sync)
            {
                var found = string.IsNullOrEmpty(guestId) ? null : accounts.FirstOrDefault(a => a.GuestId == guestId);
                if (found == null)
                {
                    found = NewAccountLocked(null, null, null, emailValidated: false);
                    found.GuestId = Guid.NewGuid().ToString("N");
                }
                CheckActiveLocked(found);
                return OpenSessionLocked(found, "Guest");
            }
        }

        /// <summary>/UserProfile/Logout: ends the session.</summary>
        public void Revoke(SessionEntry session)
        {
            lock (sync) session.Revoked = true;
        }

        // ---- the signed-in account's password identity and bindings ----

        /// <summary>
        /// /UserProfile/UpdatePasswordAuthInfo: a new phone, e-mail and/or password for the account,
        /// double-checked by its password (an account without one takes the given one) and, for a new
        /// phone or e-mail, by the live code sent to it.
        /// </summary>
        public AccountEntry UpdatePasswordAuthInfo(AccountEntry account, string phone, string email, string newPassword,
            string checkPassword, string code)
        {
            phone = string.IsNullOrWhiteSpace(phone) ? null : phone.Trim();
            email = string.IsNullOrWhiteSpace(email) ? null : email.Trim();
            newPassword = string.IsNullOrEmpty(newPassword) ? null : newPassword;
            if (phone == null && email == null && newPassword == null)
                throw new BackendError(UpdatePasswordAuthInfoErrors.InvalidAccountType, "Nothing to update");
            if (string.IsNullOrEmpty(checkPassword))
                throw new BackendError(UpdatePasswordAuthInfoErrors.MissingPassword, "Missing password");
            lock (sync)
            {
                if (account.Password != null && account.Password != checkPassword)
                    throw new BackendError(UpdatePasswordAuthInfoErrors.ValidateFailedPasswordNotCorrect, "Wrong password");
                SentCode sent = null;
                if (phone != null || email != null)
                {
                    if (string.IsNullOrEmpty(code))
                        throw new BackendError(UpdatePasswordAuthInfoErrors.MissingVerificationCode, "Missing verification code");
                    if ((phone == null || Key(phone) == Key(account.Phone)) && (email == null || Key(email) == Key(account.Email)))
                        throw new BackendError(UpdatePasswordAuthInfoErrors.ValidateFailedAlreadySet, "Already set on this account");
                    var other = (phone != null ? FindByPhoneLocked(phone) : null) ?? (email != null ? FindByEmailLocked(email) : null);
                    if (other != null && other != account)
                        throw new BackendError(UpdatePasswordAuthInfoErrors.ValidateFailedAccountAlreadyTaken, "Taken by another account");
                    sent = (phone != null ? FindCodeLocked(phone, CodePurposes.Verification, code) : null) ??
                           (email != null ? FindCodeLocked(email, CodePurposes.Verification, code) : null) ??
                           throw new BackendError(UpdatePasswordAuthInfoErrors.VerificationCodeNotValid, "Verification code not valid");
                }

                if (sent != null) sent.Used = true;
                if (phone != null) account.Phone = phone;
                if (email != null)
                {
                    account.Email = email;
                    account.IsEmailValidated = true;
                }
                account.Password = newPassword ?? account.Password ?? checkPassword;
                return account;
            }
        }

        /// <summary>Binds a Google Play (or Apple, when apple) identity; BindErrors when it is missing or taken.</summary>
        public void Bind(AccountEntry account, string identity, bool apple)
        {
            if (string.IsNullOrEmpty(identity)) throw new BackendError(BindErrors.InvalidArgument, "The credential names no identity");
            lock (sync)
            {
                var owner = accounts.FirstOrDefault(a => (apple ? a.AppleSub : a.GooglePlayOpenId) == identity);
                if (owner != null && owner != account) throw new BackendError(BindErrors.AlreadyExists, "Bound to another account");
                if (apple) account.AppleSub = identity;
                else account.GooglePlayOpenId = identity;
            }
        }

        /// <summary>True when the identity is present and free or already the account's own.</summary>
        public bool Inspect(AccountEntry account, string identity, bool apple)
        {
            if (string.IsNullOrEmpty(identity)) return false;
            lock (sync)
            {
                var owner = accounts.FirstOrDefault(a => (apple ? a.AppleSub : a.GooglePlayOpenId) == identity);
                return owner == null || owner == account;
            }
        }

        // ---- helpers (callers hold sync) ----

        /// <summary>The matching key of a phone (no blanks or dashes) or an e-mail (lower case).</summary>
        internal static string Key(string target)
        {
            if (string.IsNullOrWhiteSpace(target)) return null;
            target = target.Trim();
            if (target.Contains('@')) return target.ToLowerInvariant();
            var key = new StringBuilder();
            foreach (var c in target)
                if (!char.IsWhiteSpace(c) && c != '-') key.Append(c);
            return key.ToString();
        }

        AccountEntry FindByPhoneLocked(string phone)
        {
            var key = Key(phone);
            return key == null ? null : accounts.FirstOrDefault(a => Key(a.Phone) == key);
        }

        AccountEntry FindByEmailLocked(string email)
        {
            var key = Key(email);
            return key == null ? null : accounts.FirstOrDefault(a => Key(a.Email) == key);
        }

        AccountEntry NewAccountLocked(string phone, string email, string password, bool emailValidated)
        {
            var account = new AccountEntry
            {
                Id = nextId++,
                CreatedAt = DateTimeOffset.UtcNow,
                Phone = phone,
                Email = email,
                IsEmailValidated = emailValidated,
                Password = password,
            };
            accounts.Add(account);
            return account;
        }

        static void CheckActiveLocked(AccountEntry account)
        {
            if (account.DeactivatedAt != null)
                throw new BackendError(LoginErrors.AccountDeactivating, "The account is being deactivated", 400,
                    new Dictionary<string, string> { ["cancelDeactivationToken"] = account.CancelDeactivationToken });
        }

        SignIn OpenSessionLocked(AccountEntry account, string loginType)
        {
            var session = new SessionEntry
            {
                Token = NewToken(),
                Account = account,
                LoginType = loginType,
                ExpiresAt = DateTimeOffset.UtcNow + SessionLifetime,
                LegacyGatewayHost = LegacyGatewayHost,
            };
            sessions[session.Token] = session;
            var isNew = !account.HasSignedIn;
            account.HasSignedIn = true;
            return new SignIn { Account = account, Session = session, IsNewUser = isNew };
        }

        SentCode SendLocked(string target, string purpose, int? kind, string password)
        {
            var now = DateTimeOffset.UtcNow;
            var sent = new SentCode
            {
                Channel = target.Contains('@') ? "email" : "sms",
                Target = target,
                Purpose = purpose,
                Code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6", CultureInfo.InvariantCulture),
                Kind = kind,
                SentAt = now,
                ExpiresAt = now + CodeLifetime,
                Key = Key(target),
                Password = password,
            };
            sentCodes.Add(sent);
            return sent;
        }

        /// <summary>The last code sent to the target for the purpose, when it equals code and is still usable.</summary>
        SentCode FindCodeLocked(string target, string purpose, string code)
        {
            var key = Key(target);
            if (key == null || string.IsNullOrEmpty(code)) return null;
            var last = sentCodes.LastOrDefault(c => c.Key == key && c.Purpose == purpose);
            return last != null && !last.Used && last.ExpiresAt > DateTimeOffset.UtcNow && last.Code == code.Trim() ? last : null;
        }

        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    }
}

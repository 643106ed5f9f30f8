#pragma warning disable 1591

#region ReSharper warnings
// ReSharper disable PartialMethodWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace
// ReSharper disable UnusedParameter.Local
// ReSharper disable RedundantUsingDirective
#endregion

namespace BraroNia.Services.UserAuthService
{
    /// <summary>
    /// Mixes value-type members, which are always written even at their default of 0 or false, with
    /// reference members that are left out when null. When read, absent keys keep the defaults, so
    /// a missing key and a real zero look the same to callers.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class UserProfile
    {
        /// <summary>
        /// DisallowNull lets the key be missing but makes an explicit JSON null throw a
        /// JsonSerializationException on read; NullValueHandling.Ignore has no effect on a long,
        /// which can never be null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public long Id { get; set; }

        /// <summary>
        /// Same rule as Id: a missing key leaves 0 and an explicit null throws. Its unit is not
        /// fixed by this class.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("createdAt", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public long CreatedAt { get; set; }

        /// <summary>
        /// Because zero is both the absent default and a value that gets written, a round trip
        /// turns a missing key into "deactivatedAt":0.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("deactivatedAt", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public long DeactivatedAt { get; set; }

        /// <summary>
        /// Required.Default with NullValueHandling.Ignore makes the key optional both ways: a null
        /// string is left out of written JSON, and a JSON null or a missing key leaves the property
        /// null after reading.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("accountName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string AccountName { get; set; }

        /// <summary>
        /// Same optional rule as AccountName; no format check happens here, so any string in the
        /// reply is kept as is.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("email", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Email { get; set; }

        /// <summary>
        /// Held as a string, so a leading plus sign or leading zeros survive a round trip
        /// unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("phone", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Phone { get; set; }

        /// <summary>
        /// A reply that omits this key reads as false, the bool default, which cannot be told apart
        /// from an explicit false; an explicit null throws because of DisallowNull.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("isEmailValidated", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public bool IsEmailValidated { get; set; }

        /// <summary>
        /// A public field rather than a property, with no Required setting, which means
        /// Required.Default; Newtonsoft.Json still maps it because JsonProperty names it. Null is
        /// skipped on write and a missing key leaves it null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("appleGameCenter", NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public AppleGameCenterProfile AppleGameCenter;

        /// <summary>
        /// Each nested platform profile stays null unless the reply carries that key, so callers
        /// must check for null before reading OpenId or any other member.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("googlePlay", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public GooglePlayProfile GooglePlay { get; set; }

        /// <summary>
        /// Only set when the reply has an "apple" object; a null value is omitted on write.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("apple", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public AppleProfile Apple { get; set; }

        /// <summary>
        /// A present object may still hold null OpenId or Username, since both of BilibiliProfile's
        /// members are optional.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("bilibili", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public BilibiliProfile Bilibili { get; set; }

        /// <summary>
        /// Only the key and the optional, null-skipping rule are set at this level; the nested
        /// members follow ShangYouProfile's own attributes.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("shangYou", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public ShangYouProfile ShangYou { get; set; }
    }

    /// <summary>
    /// With a null IdentityToken the class serializes to an empty object {}, not to a null field.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class AppleLogin
    {
        /// <summary>
        /// Passed through as an opaque string; nothing here parses or validates it.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("identityToken", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string IdentityToken { get; set; }
    }

    /// <summary>
    /// Reading {"sub":"x"} sets Sub to "x"; any other keys in that object are ignored under the
    /// serializer's default missing-member handling.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class AppleProfile
    {
        /// <summary>
        /// Optional; a JSON null leaves it null and a null value is not written.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("sub", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Sub { get; set; }
    }

    /// <summary>
    /// Its two members are independent optional strings, so either can be present without the
    /// other.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class BilibiliProfile
    {
        [global::Newtonsoft.Json.JsonProperty("openId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string OpenId { get; set; }

        /// <summary>
        /// Null when the key is absent, even if OpenId is set.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("username", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Username { get; set; }
    }

    /// <summary>
    /// The SDK type is a value type and so is always written, while a null Credential is dropped,
    /// so a body can carry a type with no credential; nothing here checks that both are set.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class BindArgs
    {
        /// <summary>
        /// StringEnumConverter writes the enum member's name as a JSON string instead of its
        /// integer, and a string matching no UniversalSdkType member makes the read throw; renaming
        /// an enum member therefore changes the wire format.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("bindType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public global::CoreKit.Config.UniversalSdkType BindType { get; set; }

        /// <summary>
        /// Opaque string sent as is; nothing here checks it against BindType.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("credential", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Credential { get; set; }
    }

    /// <summary>
    /// A null DeactivationToken produces {} rather than a null field.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class CancelDeactivationRequestArgs
    {
        [global::Newtonsoft.Json.JsonProperty("deactivationToken", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string DeactivationToken { get; set; }
    }

    /// <summary>
    /// Carries both a password and a verification code as optional strings; nothing here enforces
    /// that the one matching VerificationBy is set.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class DoubleCheckOption
    {
        /// <summary>
        /// Unlike the UniversalSdkType members, this has no StringEnumConverter attribute, so its
        /// JSON form follows LoginType's own handling; DisallowNull still rejects an explicit null
        /// on read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("verificationBy", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public LoginType VerificationBy { get; set; }

        /// <summary>
        /// A null value is omitted, so the body simply lacks the key when only a code is supplied.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }

        /// <summary>
        /// A string, so codes with leading zeros keep them.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("verificationCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string VerificationCode { get; set; }
    }

    /// <summary>
    /// Nests two optional objects; with both null the body is {}. With UpdateInput holding only
    /// Email = "a@b" and DoubleCheck null, the output is {"updateInput":{"email":"a@b"}}.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class EditUserProfileArgs
    {
        /// <summary>
        /// Null members of PasswordAuthUpdateInput are dropped as well, so only the fields actually
        /// set appear in the nested object.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("updateInput", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public PasswordAuthUpdateInput UpdateInput { get; set; }

        /// <summary>
        /// When null the key is absent from the body.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("doubleCheck", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public DoubleCheckOption DoubleCheck { get; set; }
    }

    /// <summary>
    /// The only class here with a Required.Always member, so it is the one whose serialization
    /// itself can fail on a missing value.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GetFusionAuthTokenArgs
    {
        /// <summary>
        /// Optional alongside BundleId; both can be null at once since neither carries a stricter
        /// Required rule.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("packageName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string PackageName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("bundleId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string BundleId { get; set; }

        /// <summary>
        /// Required.Always applies both ways: serializing with Platform null throws a
        /// JsonSerializationException, and reading JSON that lacks "platform" or sets it to null
        /// also throws. Any non-null string passes.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("platform", Required = global::Newtonsoft.Json.Required.Always)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Platform { get; set; }
    }

    /// <summary>
    /// Both strings are optional; a reply missing either leaves it null, so check before use.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GetFusionAuthTokenReply
    {
        [global::Newtonsoft.Json.JsonProperty("schemeCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string SchemeCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("model", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Model { get; set; }
    }

    /// <summary>
    /// A null GrantTypes is omitted, giving {}, while an empty list is written as "grantTypes":[],
    /// so null and empty reach the other side differently.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GetUserProfileWhereInput
    {
        /// <summary>
        /// ItemConverterType applies StringEnumConverter to each element, so a list of two
        /// UniversalSdkType values is written as an array of two name strings, and an unknown name
        /// in the array fails the read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("grantTypes", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore, ItemConverterType =typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public System.Collections.Generic.List<global::CoreKit.Config.UniversalSdkType> GrantTypes { get; set; }
    }

    /// <summary>
    /// Three independent optional strings; any null one is left out, so a body may carry only
    /// Token.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GooglePlayLoginArgs
    {
        [global::Newtonsoft.Json.JsonProperty("token", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Token { get; set; }

        /// <summary>
        /// A string rather than a number, so long identifiers or ones with leading zeros pass
        /// through unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("uid", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Uid { get; set; }

        [global::Newtonsoft.Json.JsonProperty("email", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Email { get; set; }
    }

    /// <summary>
    /// Used as the value of UserProfile.GooglePlay; reading an object without "openId" gives a
    /// non-null profile whose OpenId is null.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class GooglePlayProfile
    {
        [global::Newtonsoft.Json.JsonProperty("openId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string OpenId { get; set; }
    }

    /// <summary>
    /// Same shape and rules as BindArgs under the keys "inspectType" and "credential".
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class InspectArgs
    {
        /// <summary>
        /// Written as the enum member's name; a missing key on read leaves the enum's default
        /// value.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("inspectType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public global::CoreKit.Config.UniversalSdkType InspectType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("credential", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Credential { get; set; }
    }

    /// <summary>
    /// A reply missing "ok" reads as Ok = false, the same as an explicit false, while "ok":null
    /// throws.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class InspectResult
    {
        [global::Newtonsoft.Json.JsonProperty("ok", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public bool Ok { get; set; }
    }

    /// <summary>
    /// Both strings optional and independent; either can be null while the other is set.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class LegacyGateway
    {
        /// <summary>
        /// Stored as given; nothing here checks that it is a valid host name or adds a scheme or
        /// port.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("host", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Host { get; set; }

        [global::Newtonsoft.Json.JsonProperty("token", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Token { get; set; }
    }

    /// <summary>
    /// Inside this class the simple name LoginType refers to the UniversalSdkType property, not to
    /// the LoginType type used by PasswordLogin, so any new member here needing that type must
    /// qualify its name.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class LoginArgs
    {
        /// <summary>
        /// Account, Password and Credential are all optional and omitted when null, so a body holds
        /// only what the caller set; nothing here checks which ones a given LoginType needs.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("account", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Account { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }

        /// <summary>
        /// Always written, as a name string; leaving it unset sends the enum's default member.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("loginType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public global::CoreKit.Config.UniversalSdkType LoginType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("credential", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Credential { get; set; }
    }

    /// <summary>
    /// Each nested object may be null after reading if its key is absent; only IsNewUser always has
    /// a value.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class LoginReply
    {
        /// <summary>
        /// Filled as a whole UserProfile, including its nested platform profiles, in the same
        /// deserialize call.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("user", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public UserProfile User { get; set; }

        [global::Newtonsoft.Json.JsonProperty("nativeUser", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public NativeUserInfo NativeUser { get; set; }

        /// <summary>
        /// Player.Id is DisallowNull, so a "player" object with "id":null makes the whole
        /// LoginReply read throw, not just this member.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("player", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public Player Player { get; set; }

        /// <summary>
        /// Only the optional, null-skipping rule is set here; SessionInfoLite's own attributes
        /// govern its members.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("session", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public SessionInfoLite Session { get; set; }

        /// <summary>
        /// Missing reads as false; an explicit null throws.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("isNewUser", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public bool IsNewUser { get; set; }

        /// <summary>
        /// Null when absent; callers must check before reading Host or Token.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("legacyGateway", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public LegacyGateway LegacyGateway { get; set; }
    }

    /// <summary>
    /// Has no members, so reading any reply into it discards every key under default settings, and
    /// writing it produces {}.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class LogoutReply
    {

    }

    /// <summary>
    /// Extra is a plain string, so any structured data inside it stays unparsed by this class.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class NativeUserInfo
    {
        /// <summary>
        /// Written and read as a UniversalSdkType name string; an unrecognised name fails the whole
        /// read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("type", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::Newtonsoft.Json.JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public global::CoreKit.Config.UniversalSdkType Type { get; set; }

        /// <summary>
        /// A string, unlike the long Id on UserProfile and Player, so it is never parsed as a
        /// number.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Id { get; set; }

        [global::Newtonsoft.Json.JsonProperty("name", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Name { get; set; }

        [global::Newtonsoft.Json.JsonProperty("extra", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Extra { get; set; }
    }

    /// <summary>
    /// All three members are optional and skipped when null, so the written JSON contains only the
    /// ones set; setting Phone alone yields {"phone":"..."}.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PasswordAuthUpdateInput
    {
        [global::Newtonsoft.Json.JsonProperty("phone", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Phone { get; set; }

        [global::Newtonsoft.Json.JsonProperty("email", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Email { get; set; }

        /// <summary>
        /// A null value is not sent as null; the key is simply absent from the output.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }
    }

    /// <summary>
    /// Compare LoginArgs: there the login selector is a UniversalSdkType written as a name string,
    /// here it is the LoginType type with no converter attribute.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class PasswordLogin
    {
        /// <summary>
        /// Property and type share the name LoginType, which C# allows; with no converter set, its
        /// JSON form follows LoginType's own handling.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("loginType", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public LoginType LoginType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("account", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Account { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }
    }

    /// <summary>
    /// Id is always written and must be non-null on read; Status is a free string with no fixed set
    /// of values here.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class Player
    {
        [global::Newtonsoft.Json.JsonProperty("id", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public long Id { get; set; }

        [global::Newtonsoft.Json.JsonProperty("status", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Status { get; set; }

        /// <summary>
        /// Absent reads as false, the same as an explicit false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("betaAccess", Required = global::Newtonsoft.Json.Required.DisallowNull, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public bool BetaAccess { get; set; }
    }

    /// <summary>
    /// Two optional strings; nothing here checks that either is set before sending.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class RegisterByEmailArgs
    {
        [global::Newtonsoft.Json.JsonProperty("email", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Email { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }
    }

    /// <summary>
    /// The code member uses the snake_case key "verification_code", while ResetPasswordByPhoneArgs
    /// uses "code" and DoubleCheckOption "verificationCode"; the JSON name, not the C# name, is
    /// what the other side reads, so keep each key as written.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class RegisterByPhoneArgs
    {
        [global::Newtonsoft.Json.JsonProperty("phone", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Phone { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }

        /// <summary>
        /// The C# name mirrors the key; renaming the property is safe for the wire format only if
        /// the JsonProperty string stays the same.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("verification_code", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Verification_code { get; set; }
    }

    /// <summary>
    /// Same keys and rules as RegisterByEmailArgs, so both produce identical JSON for identical
    /// values; only the class type tells them apart.
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ResetPasswordByEmailArgs
    {
        [global::Newtonsoft.Json.JsonProperty("email", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Email { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }
    }

    /// <summary>
    /// Matches RegisterByPhoneArgs except that the code key is "code" rather than
    /// "verification_code".
    /// </summary>
    [global::UnityEngine.Scripting.PreserveAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public class ResetPasswordByPhoneArgs
    {
        [global::Newtonsoft.Json.JsonProperty("phone", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Phone { get; set; }

        [global::Newtonsoft.Json.JsonProperty("password", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Password { get; set; }

        /// <summary>
        /// A string, so leading zeros in a code survive; a null Code is left out of the body.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("code", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        [global::UnityEngine.Scripting.PreserveAttribute]
        public string Code { get; set; }
    }

}

#pragma warning restore 1591

/*
 * Defines the JSON message shapes for a mail service: one request/response pair each for fetching,
 * reading, deleting, accepting attachments from, tagging and untagging mails. Each request names
 * its targets by a list of mailbox Guids. Read, delete and accept responses report a service-wide
 * error code plus the Guids that failed, while tag and untag responses return a per-mail update
 * result that wraps the full mail. A fetched mail nests an ApiMailBoxResponse with its Attachment
 * list, and the plain PlatformGameItem classes at the end repeat the Attachment fields without any
 * JSON attributes. Every attributed property is a nullable reference or an optional/DisallowNull
 * value whose null is skipped both ways by Newtonsoft.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraroNia.MailService.V1
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AcceptAttachmentsRequest
    {
        /// <summary>
        /// A null list is left out of the serialized body entirely rather than sent as JSON null,
        /// because NullValueHandling.Ignore applies on write; an empty list is still sent as [].
        /// </summary>
        [JsonProperty("mailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> MailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AcceptAttachmentsResponse
    {
        /// <summary>
        /// DisallowNull lets the field be missing but makes Newtonsoft throw if the JSON holds an
        /// explicit null; when missing, the property keeps its default value.
        /// </summary>
        [JsonProperty("errCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailErrCode ErrCode { get; set; }
    
        /// <summary>
        /// Only the ids that could not be accepted come back here; a null or absent list, unlike an
        /// empty one, cannot be told apart from "none failed" after deserialization, since both
        /// leave or set nothing.
        /// </summary>
        [JsonProperty("failedMailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> FailedMailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ApiMailBoxResponse
    {
        /// <summary>
        /// As a struct with DisallowNull, an absent mailBoxId leaves the default Guid in place
        /// instead of failing, so callers cannot use this value alone to tell a missing id from a
        /// real one.
        /// </summary>
        [JsonProperty("mailBoxId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Guid MailBoxId { get; set; }
    
        /// <summary>
        /// Title, content and sender are free strings; any of them may be null when the server
        /// omits or nulls the field.
        /// </summary>
        [JsonProperty("title", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Title { get; set; }
    
        [JsonProperty("content", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Content { get; set; }
    
        [JsonProperty("sender", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Sender { get; set; }
    
        /// <summary>
        /// SendTime must not be null when present, whereas ExpiredAt below is nullable and stays
        /// null when the mail has no expiry in the JSON.
        /// </summary>
        [JsonProperty("sendTime", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.DateTimeOffset SendTime { get; set; }
    
        /// <summary>
        /// Each entry is an Attachment; the list itself may be null, so iterate only after a null
        /// check.
        /// </summary>
        [JsonProperty("attachments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<Attachment> Attachments { get; set; }
    
        /// <summary>
        /// Newtonsoft reads an ISO 8601 string with its offset into this DateTimeOffset; null or
        /// absent leaves HasValue false.
        /// </summary>
        [JsonProperty("expiredAt", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.DateTimeOffset? ExpiredAt { get; set; }
    
        /// <summary>
        /// Both Code and CustomFields are plain string lists with no structure imposed here; their
        /// meaning is left to the code that reads them.
        /// </summary>
        [JsonProperty("code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<string> Code { get; set; }
    
        [JsonProperty("customFields", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<string> CustomFields { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ApiMailResponse
    {
        /// <summary>
        /// The mailbox content is nested rather than flattened, so the read/accepted/tag state
        /// below belongs to this user's copy of the mail while MailBox holds the shared content.
        /// </summary>
        [JsonProperty("mailBox", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public ApiMailBoxResponse MailBox { get; set; }
    
        /// <summary>
        /// IsRead and IsAccepted default to false if the server leaves them out, because
        /// DisallowNull only rejects explicit nulls.
        /// </summary>
        [JsonProperty("isRead", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public bool IsRead { get; set; }
    
        [JsonProperty("isAccepted", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public bool IsAccepted { get; set; }
    
        /// <summary>
        /// Tag uses its own type; the same type is what TagMailsRequest sends, so a successful tag
        /// call should show up here on the returned mail.
        /// </summary>
        [JsonProperty("tag", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailTag Tag { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ApiMailUpdateResult
    {
        /// <summary>
        /// Per-mail outcome of a tag or untag call; Mail may be null, for example when the update
        /// for that id did not succeed.
        /// </summary>
        [JsonProperty("mail", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public ApiMailResponse Mail { get; set; }
    
        /// <summary>
        /// ErrorCode is a plain int, separate from the MailErrCode carried on the outer response,
        /// so a call can report overall success while single entries carry their own non-zero
        /// codes.
        /// </summary>
        [JsonProperty("errorCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public int ErrorCode { get; set; }
    
        [JsonProperty("errorMessage", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string ErrorMessage { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class Attachment
    {
        /// <summary>
        /// Id is a string identifier for the item granted, not a Guid like the mailbox ids.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Id { get; set; }
    
        /// <summary>
        /// Count is a 64-bit long; a missing count deserializes as 0 rather than failing.
        /// </summary>
        [JsonProperty("count", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public long Count { get; set; }
    
        /// <summary>
        /// Optional key/value pairs attached to the item, each an AttachmentProperties with string
        /// Id and Value.
        /// </summary>
        [JsonProperty("properties", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<AttachmentProperties> Properties { get; set; }
    
        [JsonProperty("extra", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Extra { get; set; }
    
        /// <summary>
        /// MinVersion is kept as a raw string; nothing here parses or compares it.
        /// </summary>
        [JsonProperty("minVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string MinVersion { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class AttachmentProperties
    {
        /// <summary>
        /// Both fields are strings, so numeric or boolean values arrive as text and must be
        /// converted by the reader.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Id { get; set; }
    
        [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public string Value { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class DeleteMailsRequest
    {
        /// <summary>
        /// Same shape as the accept and read requests: just the list of mailbox ids to act on.
        /// </summary>
        [JsonProperty("mailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> MailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class DeleteMailsResponse
    {
        /// <summary>
        /// Delete reports like accept and read: an overall code plus the ids that failed.
        /// </summary>
        [JsonProperty("errCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailErrCode ErrCode { get; set; }
    
        [JsonProperty("failedMailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> FailedMailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class GetMailsRequest
    {
        /// <summary>
        /// Filter or context values go to the server as a JSON object of string keys to string
        /// values; a null dictionary is omitted, leaving an empty request object.
        /// </summary>
        [JsonProperty("customArgs", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.Dictionary<string, string> CustomArgs { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class GetMailsResponse
    {
        /// <summary>
        /// The list of the user's mails, each with its nested mailbox content and per-user state;
        /// null if the server sends none.
        /// </summary>
        [JsonProperty("mails", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<ApiMailResponse> Mails { get; set; }
    
    
    }

    /// <summary>
    /// Unlike the classes above, these three carry no JsonProperty or Preserve attributes, so their
    /// JSON names follow the serializer's default rules rather than the fixed camelCase names used
    /// elsewhere in this file.
    /// </summary>
    public class ClaimedPlatformGameItems {
        public string Id { get; set; }
        
        /// <summary>
        /// Holds the items claimed under the given Id, each laid out with the same fields as an
        /// Attachment.
        /// </summary>
        public List<PlatformGameItem> PlatformGameItems { get; set; }
    }

    /// <summary>
    /// Field-for-field copy of Attachment (Id, Count, Properties, Extra, MinVersion), with
    /// properties typed as PlatformGameItemProperty instead of AttachmentProperties, so values must
    /// be copied across by hand.
    /// </summary>
    public class PlatformGameItem {
        public string Id { get; set; }
        
        /// <summary>
        /// Same 64-bit range as Attachment.Count, so copying between them needs no narrowing.
        /// </summary>
        public long Count { get; set; }
        
        /// <summary>
        /// Mirrors Attachment.Properties; may be null when nothing set it.
        /// </summary>
        public List<PlatformGameItemProperty> Properties { get; set; }
        
        public string Extra { get; set; }
        
        public string MinVersion { get; set; }
    }

    /// <summary>
    /// Mirrors AttachmentProperties: a string id with a string value.
    /// </summary>
    public class PlatformGameItemProperty {
        
        public string Id { get; set; }
        
        public string Value { get; set; }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ReadMailsRequest
    {
        /// <summary>
        /// Marks the listed mails as read; the response mirrors the accept and delete ones.
        /// </summary>
        [JsonProperty("mailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> MailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class ReadMailsResponse
    {
        /// <summary>
        /// Overall result of the read call; check FailedMailBoxIds too, since the code alone does
        /// not list which ids failed.
        /// </summary>
        [JsonProperty("errCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailErrCode ErrCode { get; set; }
    
        [JsonProperty("failedMailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> FailedMailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class TagMailsRequest
    {
        /// <summary>
        /// Every listed mailbox gets the one Tag below; tagging different mails with different tags
        /// needs separate requests.
        /// </summary>
        [JsonProperty("mailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> MailBoxIds { get; set; }
    
        /// <summary>
        /// Tag is DisallowNull and a value type, so it is always written; leaving it unset sends
        /// the type's default value.
        /// </summary>
        [JsonProperty("tag", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailTag Tag { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class TagMailsResponse
    {
        /// <summary>
        /// Overall result for the tag call; per-mail detail lives in UpdateResults.
        /// </summary>
        [JsonProperty("errCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailErrCode ErrCode { get; set; }
        
        /// <summary>
        /// One ApiMailUpdateResult per updated mail, each carrying its own int error code and, when
        /// present, the updated mail.
        /// </summary>
        [JsonProperty("updateResults", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<ApiMailUpdateResult> UpdateResults { get; set; }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class UnTagMailsRequest
    {
        /// <summary>
        /// Untagging takes only the ids, with no Tag field, so whatever tag each listed mail has is
        /// the one affected.
        /// </summary>
        [JsonProperty("mailBoxIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<System.Guid> MailBoxIds { get; set; }
    
    
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.15.10.0 (NJsonSchema v10.6.10.0 (Newtonsoft.Json v13.0.0.0))")]
    [UnityEngine.Scripting.Preserve]
    public partial class UnTagMailsResponse
    {
        /// <summary>
        /// Same reporting shape as TagMailsResponse: an overall MailErrCode plus per-mail results.
        /// </summary>
        [JsonProperty("errCode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public MailErrCode ErrCode { get; set; }
    
        /// <summary>
        /// Each result may carry the mail as it stands after untagging, letting the caller refresh
        /// local state without another fetch.
        /// </summary>
        [JsonProperty("updateResults", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [UnityEngine.Scripting.Preserve]
        public System.Collections.Generic.List<ApiMailUpdateResult> UpdateResults { get; set; }
    }
    

}

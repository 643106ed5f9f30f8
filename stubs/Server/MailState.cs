// Stand-in for the game backend's mail data: one mailbox per player (account id) in memory, filled
// by tests or the seed, and what the player did with each mail (read, attachments accepted, tag,
// deleted).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace BraroNia.Backend
{
    /// <summary>A mail in a player's box. The JSON names are the seed's (and the client's mailBox fields).</summary>
    public sealed class MailEntry
    {
        /// <summary>Empty: a new id is given when the mail is added.</summary>
        [JsonPropertyName("mailBoxId")] public Guid MailBoxId { get; set; }
        [JsonPropertyName("title")] public string Title { get; set; }
        [JsonPropertyName("content")] public string Content { get; set; }
        [JsonPropertyName("sender")] public string Sender { get; set; }
        /// <summary>Unset: the time it is added.</summary>
        [JsonPropertyName("sendTime")] public DateTimeOffset SendTime { get; set; }
        [JsonPropertyName("attachments")] public List<MailAttachment> Attachments { get; set; }
        /// <summary>Null: never expires. An expired mail is no longer listed and cannot be accepted.</summary>
        [JsonPropertyName("expiredAt")] public DateTimeOffset? ExpiredAt { get; set; }
        [JsonPropertyName("code")] public List<string> Code { get; set; }
        [JsonPropertyName("customFields")] public List<string> CustomFields { get; set; }

        [JsonPropertyName("isRead")] public bool IsRead { get; set; }
        [JsonPropertyName("isAccepted")] public bool IsAccepted { get; set; }
        /// <summary>The client's MailTag number; 0 is untagged.</summary>
        [JsonPropertyName("tag")] public int Tag { get; set; }
    }

    public sealed class MailAttachment
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("count")] public long Count { get; set; }
        [JsonPropertyName("properties")] public List<MailAttachmentProperty> Properties { get; set; }
        [JsonPropertyName("extra")] public string Extra { get; set; }
        [JsonPropertyName("minVersion")] public string MinVersion { get; set; }
    }

    public sealed class MailAttachmentProperty
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("value")] public string Value { get; set; }
    }

    /// <summary>The outcome for one mail of a batch: MailErrors.Ok or why it failed.</summary>
    public readonly struct MailOutcome
    {
        public MailOutcome(Guid id, MailEntry mail, int error)
        {
            Id = id;
            Mail = mail;
            Error = error;
        }

        public Guid Id { get; }
        /// <summary>The mail after the change; null when it was not found.</summary>
        public MailEntry Mail { get; }
        public int Error { get; }
    }

    /// <summary>The mailboxes, by player (account id). Safe to call from tests while the server runs.</summary>
    public sealed class MailStore
    {
        readonly object sync = new object();
        readonly Dictionary<long, List<MailEntry>> boxes = new Dictionary<long, List<MailEntry>>();

        /// <summary>Puts a mail in the player's box (filling an empty id and an unset send time) and returns it.</summary>
        public MailEntry Add(long player, MailEntry mail)
        {
            if (mail.MailBoxId == Guid.Empty) mail.MailBoxId = Guid.NewGuid();
            if (mail.SendTime == default) mail.SendTime = DateTimeOffset.UtcNow;
            lock (sync)
            {
                if (!boxes.TryGetValue(player, out var box)) boxes[player] = box = new List<MailEntry>();
                box.Add(mail);
            }
            return mail;
        }

        /// <summary>What the player's box holds now (deleted mails are gone), as stored.</summary>
        public IReadOnlyList<MailEntry> Box(long player)
        {
            lock (sync) return boxes.TryGetValue(player, out var box) ? box.ToList() : new List<MailEntry>();
        }

        /// <summary>/Mail/GetMails: the unexpired mails, newest first.</summary>
        public IReadOnlyList<MailEntry> List(long player)
        {
            var now = DateTimeOffset.UtcNow;
            return Box(player).Where(m => m.ExpiredAt == null || m.ExpiredAt > now).OrderByDescending(m => m.SendTime).ToList();
        }

        /// <summary>/Mail/ReadMails.</summary>
        public IReadOnlyList<MailOutcome> Read(long player, IEnumerable<Guid> ids) =>
            Apply(player, ids, (box, mail) =>
            {
                mail.IsRead = true;
                return MailErrors.Ok;
            });

        /// <summary>/Mail/AcceptAttachments: once per mail; accepting also reads it.</summary>
        public IReadOnlyList<MailOutcome> Accept(long player, IEnumerable<Guid> ids) =>
            Apply(player, ids, (box, mail) =>
            {
                if (mail.IsAccepted) return MailErrors.AlreadyAccepted;
                if (mail.ExpiredAt != null && mail.ExpiredAt <= DateTimeOffset.UtcNow) return MailErrors.Expired;
                if (mail.Attachments == null || mail.Attachments.Count == 0) return MailErrors.NoAttachments;
                mail.IsAccepted = true;
                mail.IsRead = true;
                return MailErrors.Ok;
            });

        /// <summary>/Mail/DeleteMails.</summary>
        public IReadOnlyList<MailOutcome> Delete(long player, IEnumerable<Guid> ids) =>
            Apply(player, ids, (box, mail) =>
            {
                box.Remove(mail);
                return MailErrors.Ok;
            });

        /// <summary>/Mail/TagMails (a tag) and /Mail/UnTagMails (0).</summary>
        public IReadOnlyList<MailOutcome> Tag(long player, IEnumerable<Guid> ids, int tag) =>
            Apply(player, ids, (box, mail) =>
            {
                mail.Tag = tag;
                return MailErrors.Ok;
            });

        IReadOnlyList<MailOutcome> Apply(long player, IEnumerable<Guid> ids, Func<List<MailEntry>, MailEntry, int> change)
        {
            var outcomes = new List<MailOutcome>();
            lock (sync)
            {
                boxes.TryGetValue(player, out var box);
                foreach (var id in ids ?? Enumerable.Empty<Guid>())
                {
                    var mail = box?.FirstOrDefault(m => m.MailBoxId == id);
                    outcomes.Add(mail == null
                        ? new MailOutcome(id, null, MailErrors.NotFound)
                        : new MailOutcome(id, mail, change(box, mail)));
                }
            }
            return outcomes;
        }
    }
}

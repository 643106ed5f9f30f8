// Stand-in for the game backend's Mail service, as MailClient calls it: the signed-in
// player's mailbox (BackendState.Mail, by account id), read, accept attachments (once per mail),
// delete, tag and untag. Every call needs the bearer token of a live session (401 with
// LoginErrors.Unauthenticated). Batch answers carry errCode 0 when every mail succeeded, else the
// first failure's MailErrors number, with the failed ids.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class MailEndpoints
    {
        sealed class GetMailsBody
        {
            /// <summary>The game's filter arguments; the stand-in lists the whole box.</summary>
            [JsonPropertyName("customArgs")] public Dictionary<string, string> CustomArgs { get; set; }
        }

        sealed class IdsBody
        {
            [JsonPropertyName("mailBoxIds")] public List<Guid> MailBoxIds { get; set; }
        }

        sealed class TagBody
        {
            [JsonPropertyName("mailBoxIds")] public List<Guid> MailBoxIds { get; set; }
            /// <summary>The client's MailTag number.</summary>
            [JsonPropertyName("tag")] public int Tag { get; set; }
        }

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            app.MapPost("/Mail/GetMails", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<GetMailsBody>(request);
                return error ?? Api.Run(() =>
                    new { mails = state.Mail.List(Player(request, state)).Select(Mail).ToList() });
            });

            app.MapPost("/Mail/ReadMails", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<IdsBody>(request);
                return error ?? Api.Run(() => Batch(state.Mail.Read(Player(request, state), body.MailBoxIds)));
            });

            app.MapPost("/Mail/AcceptAttachments", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<IdsBody>(request);
                return error ?? Api.Run(() => Batch(state.Mail.Accept(Player(request, state), body.MailBoxIds)));
            });

            app.MapPost("/Mail/DeleteMails", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<IdsBody>(request);
                return error ?? Api.Run(() => Batch(state.Mail.Delete(Player(request, state), body.MailBoxIds)));
            });

            app.MapPost("/Mail/TagMails", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<TagBody>(request);
                return error ?? Api.Run(() => Updates(state.Mail.Tag(Player(request, state), body.MailBoxIds, body.Tag)));
            });

            app.MapPost("/Mail/UnTagMails", async (HttpRequest request) =>
            {
                var (body, error) = await Api.ReadBody<IdsBody>(request);
                return error ?? Api.Run(() => Updates(state.Mail.Tag(Player(request, state), body.MailBoxIds, 0)));
            });
        }

        static long Player(HttpRequest request, BackendState state) => Api.Session(request, state).Account.Id;

        /// <summary>ReadMails, AcceptAttachments, DeleteMails: {errCode, failedMailBoxIds}.</summary>
        static object Batch(IReadOnlyList<MailOutcome> outcomes) => new
        {
            errCode = FirstError(outcomes),
            failedMailBoxIds = outcomes.Where(o => o.Error != MailErrors.Ok).Select(o => o.Id).ToList(),
        };

        /// <summary>TagMails, UnTagMails: {errCode, updateResults: [{mail, errorCode, errorMessage}]}.</summary>
        static object Updates(IReadOnlyList<MailOutcome> outcomes) => new
        {
            errCode = FirstError(outcomes),
            updateResults = outcomes.Select(o => new
            {
                mail = o.Mail == null ? null : Mail(o.Mail),
                errorCode = o.Error,
                errorMessage = o.Error == MailErrors.Ok ? null : "No such mail: " + o.Id,
            }).ToList(),
        };

        static int FirstError(IReadOnlyList<MailOutcome> outcomes) =>
            outcomes.Select(o => o.Error).FirstOrDefault(e => e != MailErrors.Ok);

        /// <summary>ApiMailResponse: {mailBox: {...}, isRead, isAccepted, tag}.</summary>
        static object Mail(MailEntry m) => new
        {
            mailBox = new
            {
                mailBoxId = m.MailBoxId,
                title = m.Title,
                content = m.Content,
                sender = m.Sender,
                sendTime = m.SendTime,
                attachments = m.Attachments,
                expiredAt = m.ExpiredAt,
                code = m.Code,
                customFields = m.CustomFields,
            },
            isRead = m.IsRead,
            isAccepted = m.IsAccepted,
            tag = m.Tag,
        };
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BraroNia.MailService.V1;
using BraroNia.Services.Accounts.Sdk;

namespace BraroNia.Services.Accounts.Features
{
    /// <summary>
    /// The mail integration: the mail operations on the SDK's shared HTTP client. Accepting
    /// attachments raises SdkEvents.OnMialClaim with the items of the mails that were accepted.
    /// </summary>
    public class Mail : MailClient
    {
        private readonly ConcurrentDictionary<Guid, ApiMailBoxResponse> _mailBoxes = new ConcurrentDictionary<Guid, ApiMailBoxResponse>();

        public Mail(HttpClient httpClient) : base("", httpClient)
        {
        }

        /// <summary>Also keeps the listed mails, to know what their attachments hold.</summary>
        public override async Task<GetMailsResponse> GetMailsAsync(GetMailsRequest body, CancellationToken cancellationToken)
        {
            var response = await base.GetMailsAsync(body, cancellationToken);
            foreach (var mail in response.Mails ?? new List<ApiMailResponse>())
            {
                if (mail.MailBox != null)
                    _mailBoxes[mail.MailBox.MailBoxId] = mail.MailBox;
            }
            return response;
        }

        /// <summary>
        /// The mails asked for, less those that failed, are claimed: their attachments go out
        /// through SdkEvents.OnMialClaim. Mails not listed before are listed first.
        /// </summary>
        public override async Task<AcceptAttachmentsResponse> AcceptAttachmentsAsync(AcceptAttachmentsRequest body, CancellationToken cancellationToken)
        {
            var response = await base.AcceptAttachmentsAsync(body, cancellationToken);
            var failed = response.FailedMailBoxIds ?? new List<Guid>();
            var accepted = (body.MailBoxIds ?? new List<Guid>()).Except(failed).ToList();
            if (accepted.Any(id => !_mailBoxes.ContainsKey(id)))
                await GetMailsAsync(new GetMailsRequest(), cancellationToken);

            var claimed = accepted.Where(id => _mailBoxes.ContainsKey(id)).Select(id => new ClaimedPlatformGameItems
            {
                Id = id.ToString(),
                PlatformGameItems = (_mailBoxes[id].Attachments ?? new List<Attachment>()).Select(a => new PlatformGameItem
                {
                    Id = a.Id,
                    Count = a.Count,
                    Properties = a.Properties?.Select(p => new PlatformGameItemProperty { Id = p.Id, Value = p.Value }).ToList(),
                    Extra = a.Extra,
                    MinVersion = a.MinVersion,
                }).ToList(),
            }).ToList();
            if (claimed.Count > 0)
                SdkEvents.OnMialClaim(claimed);
            return response;
        }
    }
}

/*
 * Tests the Mail client built on the core's shared HttpClient after a login through the account
 * SDK, against a BackendServer seeded with mail for one account. Each instance subscribes OnClaim
 * to the static SdkEvents.OnMailClaim in its constructor and unsubscribes in Dispose. OnClaim
 * records each claim's items and whether it fired on the main thread. The tests check listing,
 * reading, accepting twice, tagging, untagging and deleting. They also check that the claim event
 * reports only attachments that were actually accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Backend;
using BraroNia.MailService.V1;
using BraroNia.Services.Accounts.Features;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core;
using BraroNia.Services.UserAuthService;
using CoreKit.Config;
using UnityEngine;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// The mail job through Mail as BraroNiaService's AddMailIntegration builds it, on the core's
    /// shared HTTP client, after a login, with the claim event that the game listens to.
    /// </summary>
    public class MailTests : IDisposable
    {
        const string Phone = "+86 13800138000";
        readonly BackendServer server = BackendServer.Start();
        readonly BraroNiaServiceCore core;
        readonly AccountEntry account;
        /// <summary>
        /// One entry per claim event, in firing order, with the thread flag captured at the moment
        /// it fired.
        /// </summary>
        readonly List<(List<ClaimedPlatformGameItems> Items, bool OnMainThread)> claims = new List<(List<ClaimedPlatformGameItems>, bool)>();

        public MailTests()
        {
            core = NewCore(server);
            account = server.State.Accounts.Add(phone: Phone, password: "secret123");
            // Subscribing before any mail call catches every claim a test triggers. Dispose must
            // unsubscribe because the event is static and outlives this instance.
            SdkEvents.OnMailClaim += OnClaim;
        }

        public void Dispose()
        {
            SdkEvents.OnMailClaim -= OnClaim;
            server.Dispose();
        }

        void OnClaim(List<ClaimedPlatformGameItems> items) => claims.Add((items, Engine.IsMainThread));

        Mail LogIn()
        {
            LogInThroughSdk(core, Phone, "secret123");
            // Built after LogInThroughSdk, so it uses the core client in its logged-in state.
            return new Mail(core.Client.Client.AsHttpClient());
        }

        /// <summary>
        /// Adds a mail with one attachment to the account and returns the server's entry object,
        /// whose state later assertions read directly.
        /// </summary>
        MailEntry Gift(string item, long count) => server.State.Mail.Add(account.Id, new MailEntry
        {
            Title = "Gift",
            Attachments = new List<MailAttachment> { new MailAttachment { Id = item, Count = count } }
        });

        [Fact]
        public void ListReadAcceptTwiceTagUntagAndDelete()
        {
            // Engine.Attach comes before the calls whose claim event is expected on the main
            // thread.
            Engine.Attach();
            var gift = Gift("gem", 50);
            var plain = server.State.Mail.Add(account.Id, new MailEntry { Title = "News" });
            var mail = LogIn();
            var ids = new List<Guid> { gift.MailBoxId };

            var box = Await(mail.GetMailsAsync(new GetMailsRequest()));
            Await(mail.ReadMailsAsync(new ReadMailsRequest { MailBoxIds = new List<Guid> { plain.MailBoxId } }));
            var first = Await(mail.AcceptAttachmentsAsync(new AcceptAttachmentsRequest { MailBoxIds = ids }));
            // Accepting the same mail again reports it in FailedMailBoxIds, and no second claim
            // event fires, as the Single check below shows.
            var second = Await(mail.AcceptAttachmentsAsync(new AcceptAttachmentsRequest { MailBoxIds = ids }));
            var tagged = Await(mail.TagMailsAsync(new TagMailsRequest { MailBoxIds = ids, Tag = (MailTag)1 }));
            Await(mail.UnTagMailsAsync(new UnTagMailsRequest { MailBoxIds = ids }));
            Await(mail.DeleteMailsAsync(new DeleteMailsRequest { MailBoxIds = new List<Guid> { plain.MailBoxId } }));
            var after = Await(mail.GetMailsAsync(new GetMailsRequest()));

            Assert.Equal(2, box.Mails.Count);
            // plain is the server's own entry, so IsRead shows the server state after
            // ReadMailsAsync.
            Assert.True(plain.IsRead);
            Assert.Equal(0, (int)first.ErrCode);
            Assert.Equal(ids, second.FailedMailBoxIds);
            var claim = Assert.Single(claims);
            Assert.True(claim.OnMainThread);
            var items = Assert.Single(claim.Items);
            Assert.Equal(gift.MailBoxId.ToString(), items.Id);
            var item = Assert.Single(items.PlatformGameItems);
            Assert.Equal(("gem", 50L), (item.Id, (long)item.Count));
            Assert.Equal(1, (int)tagged.UpdateResults.Single().Mail.Tag);
            // After plain is deleted only the gift is left, accepted and with its tag cleared by
            // UnTagMailsAsync.
            var left = Assert.Single(after.Mails);
            Assert.True(left.IsAccepted);
            Assert.Equal(0, (int)left.Tag);
        }

        [Fact]
        public void AcceptingUnlistedMailsListsFirstAndClaimsOnlyWhatWasAccepted()
        {
            Engine.Attach();
            var gift = Gift("coin", 300);
            var taken = Gift("gem", 5);
            // Marked accepted on the server before the request, so it fails and the claim holds
            // only the coin gift.
            taken.IsAccepted = true;
            var mail = LogIn();

            var reply = Await(mail.AcceptAttachmentsAsync(new AcceptAttachmentsRequest { MailBoxIds = new List<Guid> { gift.MailBoxId, taken.MailBoxId } }));

            Assert.Equal(new List<Guid> { taken.MailBoxId }, reply.FailedMailBoxIds);
            var items = Assert.Single(Assert.Single(claims).Items);
            Assert.Equal(gift.MailBoxId.ToString(), items.Id);
            Assert.Equal(("coin", 300L), (items.PlatformGameItems.Single().Id, (long)items.PlatformGameItems.Single().Count));
        }
    }
}

/*
 * Checks the standalone rules the account jobs use, each test independent of the others: event
 * keys, phone, email and password formats, click grouping and freeze locks, the mailbox link, the
 * ciphers and the legacy error texts. Only the password test depends on configuration; it swaps
 * SdkConfigManager.gameConfig for a new GameConfig and restores it in finally. The freeze test is
 * the only one that builds a core and server, and it uses a fresh tag per run because lock state
 * is persisted under that tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using BraroNia.Backend;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Core.Libs;
using CoreKit.Config;
using static Program.Tests.TestHost;

namespace Program.Tests
{
    /// <summary>
    /// The pure rules the account jobs rest on: format checks, click throttling, the mailbox link,
    /// the ciphers, the legacy error texts and the UI's event table.
    /// </summary>
    public class AccountsGroundworkTests
    {
        /// <summary>
        /// Two enums share the number 1000, and their listeners take different delegate types. A
        /// dispatcher keyed only by number would mix them up.
        /// </summary>
        enum PanelEvent { Opened = 1000 }
        enum DialogEvent { Opened = 1000 }

        [Fact]
        public void EventsOfTwoEnumsWithTheSameNumberStayApart()
        {
            int panels = 0, dialogs = 0;
            Action panel = () => panels++;
            Action<string> dialog = _ => dialogs++;
            EventSystem.AddListener(PanelEvent.Opened, panel);
            EventSystem.AddListener(DialogEvent.Opened, dialog);
            try
            {
                EventSystem.Broadcast(PanelEvent.Opened);
                EventSystem.Broadcast(DialogEvent.Opened, "confirm");
                // Each listener ran once, so the two events were kept apart.
                Assert.Equal((1, 1), (panels, dialogs));
            }
            finally
            {
                EventSystem.RemoveListener(PanelEvent.Opened, panel);
                EventSystem.RemoveListener(DialogEvent.Opened, dialog);
            }
        }

        [Fact]
        public void PhoneAndEmailFormats()
        {
            Assert.True(RegexUtil.IsChinaPhoneNumber("13800138000"));
            // Only a bare 11-digit number starting with 1 passes; a prefix or a leading 2 fails.
            Assert.False(RegexUtil.IsChinaPhoneNumber("+86 13800138000"));
            Assert.False(RegexUtil.IsChinaPhoneNumber("23800138000"));

            Assert.True(RegexUtil.IsValidNationalPhoneNumber("+86 13800138000"));
            // The national check needs "+code space number"; under +86 a 10-digit number fails.
            Assert.False(RegexUtil.IsValidNationalPhoneNumber("+86 1380013800"));
            Assert.True(RegexUtil.IsValidNationalPhoneNumber("+84 912345678"));
            // Under +84 the number passes with or without a leading 0.
            Assert.True(RegexUtil.IsValidNationalPhoneNumber("+84 0912345678"));
            Assert.True(RegexUtil.IsValidNationalPhoneNumber("+44 7911123456"));
            Assert.False(RegexUtil.IsValidNationalPhoneNumber("+44 791112"));
            // Without the "+code " prefix a number fails even though the China check accepts it.
            Assert.False(RegexUtil.IsValidNationalPhoneNumber("13800138000"));

            // The code comes back without its plus sign; a missing number or missing prefix gives
            // two empty strings rather than a partial split.
            Assert.Equal(("44", "7911123456"), RegexUtil.GetPhoneNumberAndPhoneCode("+44 7911123456"));
            Assert.Equal(("", ""), RegexUtil.GetPhoneNumberAndPhoneCode("+44 "));
            Assert.Equal(("", ""), RegexUtil.GetPhoneNumberAndPhoneCode("7911123456"));

            // Seven digits pass; 6 and 12 digits fail.
            Assert.True(RegexUtil.IsNationalPhoneNumber("1234567"));
            Assert.False(RegexUtil.IsNationalPhoneNumber("123456"));
            Assert.False(RegexUtil.IsNationalPhoneNumber("123456789012"));

            Assert.True(RegexUtil.IsEmail("a.b-c@mail.example.com"));
            // A bracketed address literal is accepted; the six-letter top-level domain is refused.
            Assert.True(RegexUtil.IsEmail("a@[1.2.3.4]"));
            Assert.False(RegexUtil.IsEmail("a@example.museum"));
            Assert.False(RegexUtil.IsEmail("a.example.com"));

            // Exactly six digits; a leading zero counts, a letter fails.
            Assert.True(RegexUtil.IsSixNumber("012345"));
            Assert.False(RegexUtil.IsSixNumber("12345"));
            Assert.False(RegexUtil.IsSixNumber("12345a"));

            // Only the domain is lowercased; the local part keeps its case.
            Assert.Equal("Foo.Bar@example.com", RegexUtil.EmailToLowerCase("Foo.Bar@Example.COM"));
        }

        [Fact]
        public void PasswordRules()
        {
            // The password rules read the static game config, so it is replaced for this test and
            // put back in finally.
            var saved = SdkConfigManager.gameConfig;
            try
            {
                var config = SdkConfigManager.gameConfig = new GameConfig();

                // Asserts a refusal with a message and returns the message, so the tests can check
                // which rule reported.
                string Message(string password)
                {
                    Assert.False(RegexUtil.ValidatePassword(password, out var message));
                    Assert.False(string.IsNullOrEmpty(message));
                    return message;
                }

                // Letters and digits, 8 to 32 characters, no blanks.
                Assert.True(RegexUtil.ValidatePassword("abcd1234", out var ok));
                // Success reports an empty string, not null.
                Assert.Equal(string.Empty, ok);
                // 32 characters is the upper limit that still passes.
                Assert.True(RegexUtil.ValidatePassword(new string('a', 31) + "1", out _));
                var format = Message("abcdefgh");
                // Seven characters with a digit give the same message as no digit, so too short is
                // reported as the format error.
                Assert.Equal(format, Message("abc1234"));
                // 33 characters give their own too-long message.
                var tooLong = Message(new string('a', 32) + "1");
                Assert.NotEqual(format, tooLong);
                // The last failing check wins: 40 lowercase letters report the format, not the length.
                Assert.Equal(format, Message(new string('a', 40)));
                // A blank with letters and digits gives its own message; with no digit (next
                // check) the format message wins again.
                var blank = Message("abcd 1234");
                Assert.NotEqual(format, blank);
                Assert.Equal(format, Message("abcd efgh"));

                // The complex rule: both letter cases, and a digit or a listed symbol.
                config.Distro.AdditionalRules.UseComplexPasswordCheck = true;
                Assert.True(RegexUtil.ValidatePassword("Abcdefg1", out _));
                Assert.True(RegexUtil.ValidatePassword("Abcdefg!", out _));
                // With the complex rule, a missing uppercase letter or a missing digit or symbol
                // gives the complex message.
                var complex = Message("abcdefg1");
                Assert.NotEqual(format, complex);
                Assert.Equal(complex, Message("Abcdefgh"));
                // Too short under the complex rule reports the complex message, but 33 characters
                // still report too long.
                Assert.Equal(complex, Message("Abc1"));
                Assert.Equal(tooLong, Message("Abcdefg1" + new string('a', 25)));
            }
            finally
            {
                SdkConfigManager.gameConfig = saved;
            }
        }

        [Fact]
        public void ThrottleGroupsFromEachGroupsFirstClick()
        {
            var start = new DateTime(2024, 1, 1, 12, 0, 0);
            // Clicks at 0, 400, 800 and 1300 ms.
            var clicks = new List<DateTime> { start, start.AddMilliseconds(400), start.AddMilliseconds(800), start.AddMilliseconds(1300) };

            // Groups are measured from each group's first click: 400 is within 500 of 0, 800 is
            // not and opens a group, and 1300 is exactly 500 after 800 and stays in it. Grouping
            // from the previous click would have kept 800 with 400.
            var groups = clicks.Throttle(500);

            Assert.Equal(new[] { 2, 2 }, groups.Select(g => g.Count));
            Assert.Equal(new[] { start.AddMilliseconds(800), start.AddMilliseconds(1300) }, groups[1]);
            // An empty list still yields one group, which is empty.
            Assert.Single(new List<DateTime>().Throttle(500));
            Assert.Empty(new List<DateTime>().Throttle(500)[0]);

            var unix = clicks.Select(c => c.Unix()).ToList();
            // The long overload gives the same 2 and 2 split, which holds only if Unix counts
            // milliseconds.
            Assert.Equal(new List<List<long>> { unix.Take(2).ToList(), unix.Skip(2).ToList() }, unix.Throttle(500));

            Assert.Equal(new[] { 3, 4 }, FrequentCheckUtil.TakeLast(new[] { 1, 2, 3, 4 }, 2));
            // Asking for more items than exist returns them all, in order.
            Assert.Equal(new[] { 1, 2 }, FrequentCheckUtil.TakeLast(new[] { 1, 2 }, 5));
        }

        [Fact]
        public void ClicksLockWithGrowingFreezes()
        {
            using var server = BackendServer.Start();
            NewCore(server);
            // A unique tag per run, because lock state is persisted under the tag.
            var tag = "test-" + Guid.NewGuid().ToString("N");

            // A tag that was never registered throws instead of reporting unlocked.
            Assert.Throws<KeyNotFoundException>(() => FrequentCheckUtil.CheckFrequent(tag));

            // 30 s first lockout, +30 s each time, more than 2 clicks within 5 s locks.
            FrequentCheckUtil.FreshFreezeTime(tag, 30, 30, 5000, 2, 6);
            // The click history is cleared, so only this test's clicks count.
            FrequentCheckUtil.GetDateCache(tag).Clear();

            Assert.Equal((false, 0f), FrequentCheckUtil.CheckFrequent(tag));
            var (found, unfreeze) = FrequentCheckUtil.GetUnFreezeTime(tag);
            Assert.True(found);
            // The range allows for time passing between setup and the check.
            Assert.InRange((unfreeze - DateTime.Now).TotalSeconds, 25, 31);
            Assert.Equal((false, 0f), FrequentCheckUtil.CheckFrequent(tag));
            // The third click within 5 s locks with the first freeze of 30 s.
            Assert.Equal((true, 30f), FrequentCheckUtil.CheckFrequent(tag));
            // The history keeps the last 2 clicks, so the next one locks again, for longer.
            Assert.Equal(2, FrequentCheckUtil.GetDateCache(tag).Count);
            Assert.Equal((true, 60f), FrequentCheckUtil.CheckFrequent(tag));
            // Each lock adds 30 s, so after locks of 30 and 60 the next freeze would be 90.
            Assert.Equal(90f, FrequentCheckUtil.GetFreezeTime(tag));
            // The lock state is stored in DataHelper under this key.
            Assert.False(string.IsNullOrEmpty(DataHelper.Instance.GetString("FrequentCheckCache_" + tag, "")));

            // Registering again resets the freeze length and keeps the history.
            FrequentCheckUtil.FreshFreezeTime(tag, 30, 30, 5000, 2, 6);
            Assert.Equal(30f, FrequentCheckUtil.GetFreezeTime(tag));
            Assert.Equal(2, FrequentCheckUtil.GetDateCache(tag).Count);

            // An unknown tag is not found, unlike CheckFrequent, which throws for it.
            Assert.Equal((false, default(DateTime)), FrequentCheckUtil.GetUnFreezeTime("never-" + tag));
        }

        [Fact]
        public void MailboxLinkFollowsTheMailDomain()
        {
            Assert.Equal("https://mail.qq.com/", EmailUtil.GetEmailMainUrl("player@qq.com"));
            // A subdomain maps to its provider's mailbox and the domain is matched
            // case-insensitively; the Gmail link has no trailing slash.
            Assert.Equal("https://mail.163.com/", EmailUtil.GetEmailMainUrl("player@vip.163.com"));
            Assert.Equal("https://mail.google.com", EmailUtil.GetEmailMainUrl("player@GMail.com"));
            Assert.Equal("https://outlook.live.com/", EmailUtil.GetEmailMainUrl("player@hotmail.co.uk"));
            Assert.Equal("https://outlook.live.com/", EmailUtil.GetEmailMainUrl("player@outlook.com"));
            // Unknown domains give a search link for the domain with its last dot-part removed
            // ("example"), or the whole name when it has no dot.
            Assert.Equal("https://www.baidu.com/s?wd=example", EmailUtil.GetEmailMainUrl("player@example.org"));
            Assert.Equal("https://www.baidu.com/s?wd=localhost", EmailUtil.GetEmailMainUrl("first.last@localhost"));
        }

        [Fact]
        public void CiphersRoundTrip()
        {
            // Mixes JSON quotes, a blank and non-ASCII text to check the round trip keeps them.
            const string text = "{\"account\":\"player@example.com\",\"password\":\"Secret 123\"} 密码";

            var des = DESCrypt.Instance.Encrypt(text, "password-longer-than-8", "vector-too");
            Assert.NotEqual(text, des);
            // Decrypting with only the first 8 characters of key and vector works, so longer
            // values are cut to 8.
            Assert.Equal(text, DESCrypt.Instance.Decrypt(des, "password", "vector-t"));
            Assert.Equal(string.Empty, DESCrypt.Instance.Encrypt(null, "password"));
            // Assert.Throws matches the exact type, so a wrong key must raise SystemException
            // itself.
            Assert.Throws<SystemException>(() => DESCrypt.Instance.Decrypt(des, "another!", "vector-t"));

            string publicKey, privateKey;
            // A new 1024-bit key pair per run; the public XML encrypts and the private XML
            // decrypts.
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                publicKey = rsa.ToXmlString(false);
                privateKey = rsa.ToXmlString(true);
            }
            var sealedText = new RSACrypt().Encrypt(text, publicKey);
            Assert.NotEqual(text, sealedText);
            Assert.Equal(text, new RSACrypt().Decrypt(sealedText, privateKey));

            const string ascii = "{\"token\":\"abc.DEF-123\"}";
            var xor = XORCrypt.Instance.Encrypt(ascii, "key");
            Assert.NotEqual(ascii, xor);
            Assert.Equal(ascii, XORCrypt.Instance.Decrypt(xor, "key"));
            // Byte 0 meets no mask, so it is the key's first character applied alone.
            Assert.Equal((char)('{' ^ 'k'), xor[0]);
        }

        [Fact]
        public void LegacyErrorTexts()
        {
            // The legacy code maps to its Chinese error text.
            Assert.Equal("登录服务器出了问题，待会儿再来试试吧", ErrCodeLocalize.GetMessage(LegacyErrCode.ServerLogin));
            // A member without an entry gives its name.
            Assert.Equal("Unknow_error", ErrCodeLocalize.GetMessage(LegacyErrCode.Unknow_error));
        }
    }
}

/*
 * Maps an email address to the web address of its mail host. It matches the domain label against
 * known keys and falls back to a search query for that label when none matches.
 */
using System;
using System.Collections.Generic;


namespace BraroNia.Services.Accounts.Utils
{
    public static class EmailUtil
    {
        public static string searchUrl = "https://www.baidu.com";
        /// <summary>
        /// Keys are matched as case-insensitive substrings of the domain label, so the capital
        /// letter in one key has no effect; two keys lead to the same value.
        /// </summary>
        public static Dictionary<string, string> emailUrlData = new Dictionary<string, string>()
        {
            {
                "qq", "https://mail.qq.com/"
            },
            {
                "163", "https://mail.163.com/"
            },
            {
                "gmail", "https://mail.google.com"
            },
            {
                "126", "https://www.126.com/"
            },
            {
                "sina", "https://mail.sina.com.cn/"
            },
            {
                "sohu", "https://mail.sohu.com/"
            },
            {
                "hotmail", "https://outlook.live.com/"
            },
            {
                "Outlook", "https://outlook.live.com/"
            }
        };
    
        public static string GetEmailMainUrl(string confirmEmail)
        {
            var emailNameStrIndex = confirmEmail.LastIndexOf('@') + 1;
            var emailNameStrEndIndex = confirmEmail.LastIndexOf('.');
            string email;
            if (emailNameStrEndIndex - emailNameStrIndex > 0)
            {
                email = confirmEmail.Substring(emailNameStrIndex, emailNameStrEndIndex - emailNameStrIndex);
            }
            else
            {
                email = confirmEmail.Substring(emailNameStrIndex);
            }

            foreach (var emailItemKv in emailUrlData)
            {
                if (email.IndexOf(emailItemKv.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return emailItemKv.Value;
                }
            }
            
            // A label that matches no key is put into the search query unchanged.
            return $"{searchUrl}/s?wd={email}";

        }
    }
}

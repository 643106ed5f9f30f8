/*
 * Rewrites <a href=...> and <crlink...> markup into TextMeshPro <link> tags that carry generated
 * ids and a color, and records each id's target so a click can be mapped back to a URL.
 * PreprocessText first warns when link ids written into the text already use the reserved crlink_
 * prefix, then does the rewrite. Each rewrite clears the id table, so lookups only match ids from
 * the latest processed text.
 */
using TMPro;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

namespace BraroNia.Utils.TMPExtension
{
    public class BraroNiaTMPTextPreprocessor : ITextPreprocessor
    {
        private int count;
        public string LinkColorHtml { get; set; } = "4376E2";
        public const string PreFix = "crlink_";
        /// <summary>
        /// Groups 1 and 2 hold the href target and text, and groups 4 and 5 hold the crlink target
        /// and text. Link text runs lazily up to the next opening or closing tag of the same kind,
        /// or to the end of the input.
        /// </summary>
        private const string LinkPattern = "<a href\\s*=\\s*(.*?)\\s*>(.*?)(?=<a|</a|$)|<crlink\\s*(=\\s*)?(.*?)\\s*>(.*?)(?=<crlink|</crlink|$)";
        public bool isIgnoreEqualSign = true;

        public string PreprocessText(string text)
        {
            if (IsStartWithPrefix(text))
            {
                Debug.LogError("[中台] TMP拓展，linkid不可以crlink_开头，如<link=crlink_xx>！可能会造成超链接异常！");
            }
            return RemoveTagsAndReturnContent(text);
        }

        private bool IsStartWithPrefix(string text)
        {
            string pattern = "<link\\s*=\\s*(.*?)\\s*>(.*?)(?=<link|</link|$)";
            foreach(Match matchItem in Regex.Matches(text, pattern, RegexOptions.Singleline))
            {
                var linkId = matchItem.Groups[1].Value != "" ? matchItem.Groups[1].Value : matchItem.Groups[3].Value;
                linkId = RemoveQuotationmarks(linkId);
                if (linkId.StartsWith(PreFix))
                {
                    return true;
                }
            }
            return false;
        }
        
        public string GetLinkInfoByLinkId(string linkId)
        {
            if (string.IsNullOrEmpty(linkId))
            {
                return string.Empty;
            }
            // An unknown id leaves LinkUrl null, so this returns null rather than an empty string.
            linkDict.TryGetValue(linkId, out var LinkUrl);
            return LinkUrl;
        }

        private Dictionary<string, string> linkDict = new Dictionary<string, string>();
        
        public string RemoveTagsAndReturnContent(string html)
        { 
            linkDict.Clear();
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            var matches = Regex.Matches(html, LinkPattern, RegexOptions.Singleline);
            count = 0;
            foreach (Match match in matches)
            {
                // The pattern always holds the "=" group, so the crlink target and text sit in
                // groups 4 and 5 whatever isIgnoreEqualSign says.
                var crlinkTargetGroup = 4;
                var crlinkTextGroup = 5;
                var linkUrl = match.Groups[1].Value != "" ? match.Groups[1].Value : match.Groups[crlinkTargetGroup].Value;
                
                if (!string.IsNullOrEmpty(linkUrl))
                {
                    linkUrl = RemoveQuotationmarks(linkUrl);
                    Debug.Log("移除双引号的:" + linkUrl);
                }
              
                var linkText = match.Groups[2].Value != "" ? match.Groups[2].Value : match.Groups[crlinkTextGroup].Value;
                // Ids run crlink_0, crlink_1 and so on in match order, and count restarts on each
                // call, so Add never sees a duplicate key after the Clear above.
                string linkId = PreFix + count;
                linkDict.Add(linkId, linkUrl);
                // Example: <a href="x">Go</a> yields target x and text Go and becomes
                // <link="crlink_0"><color=#4376E2>Go</color></link></a>. RemoveCloseTag then drops
                // the leftover </a>.
                html = html.Replace(match.Value, "<link=\"" + linkId + "\">" + $"<color=#{LinkColorHtml}>"  + linkText + "</color></link>");
                count++;
            }
            html = RemoveCloseTag(html);
            return html;
        }
        
        private string RemoveCloseTag(string input)
        {
            string pattern = "</a[^>]*>|</crlink[^>]*>";
            return Regex.Replace(input, pattern, "", RegexOptions.Singleline);
        }

        //比如<a href="xxx"> 这里的双引号去掉
        private string RemoveQuotationmarks(string input)
        {
            // Strips at most one quote character, straight or curly, from each end, and treats the
            // two ends independently.
            string pattern = "^[\"'“‘]|[\"'”’]$";
            return  Regex.Replace(input, pattern, "");
        }
    }
}

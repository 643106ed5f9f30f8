/*
 * A TextMeshProUGUI whose text passes through BraroNiaTMPTextPreprocessor and which reports clicks
 * on links to registered listeners. On a click it finds the link under the pointer. An id with the
 * crlink_ prefix is mapped back to its URL through the preprocessor's table, and any other id is
 * passed on as the URL itself.
 */
using System;
using BraroNia.Privacy;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace BraroNia.Utils.TMPExtension
{
    /// <summary>
    /// TMP的超连接扩展类
    /// </summary>
    public class HyperLinkTMP : TextMeshProUGUI, IPointerClickHandler
    {
        public class HyperlinkInfoTMP
        {
            public string linkText;
            public string linkUrl;
        }

        private Action<HyperlinkInfoTMP> onHyperLinkClick;

        public HyperLinkTMP()
        {
            // Installed here so that text given to this component is rewritten by the
            // preprocessor.
            textPreprocessor = new BraroNiaTMPTextPreprocessor();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var pos = new Vector3(eventData.position.x, eventData.position.y, 0);
            var linkIndex = TMP_TextUtilities.FindIntersectingLink(this, pos, rederCamera);
            // FindIntersectingLink returns -1 when the point hits no link. The camera is the one
            // last passed to AddHyperLinkClickListener, and null suits an overlay canvas.
            if (linkIndex > -1)
            {
                var linkInfo = textInfo.linkInfo[linkIndex];

                BraroNiaTMPTextPreprocessor tmptextPrepross =  textPreprocessor as BraroNiaTMPTextPreprocessor;

                if (!string.IsNullOrEmpty(linkInfo.GetLinkID()) && linkInfo.GetLinkID().StartsWith(BraroNiaTMPTextPreprocessor.PreFix))
                {
                    if (tmptextPrepross != null)
                    {
                        string url = tmptextPrepross.GetLinkInfoByLinkId(linkInfo.GetLinkID());
                        var linkText = linkInfo.GetLinkText();
                        var hyperlink = new HyperlinkInfoTMP() { linkText = linkText, linkUrl = url };
                        Debug.Log("[中台]parse hyper linkUrl :" + url + " linkText:" + linkText);
                        onHyperLinkClick?.Invoke(hyperlink);
                        return;
                    }
                    // A prefixed id under a preprocessor of another type only produces this log,
                    // and no listener is called.
                    Debug.Log("[中台]Cast to  BraroNiaTMPTextPreprocessor Fail!");
                  
                }
                else
                {
                    Debug.Log("[中台]parse hyper linkUrl :" + linkInfo.GetLinkID() + " linkText:" +
                              linkInfo.GetLinkText());
                    onHyperLinkClick?.Invoke(new HyperlinkInfoTMP() { linkText = linkInfo.GetLinkText(), linkUrl = linkInfo.GetLinkID() });
                }
            }
        }
        
        private Camera rederCamera;
        public void AddHyperLinkClickListener(Action<HyperlinkInfoTMP> action,Camera camera = null)
        { 
            // Removing first keeps one subscription per delegate when the same action is added
            // again. Each call also replaces the camera used for hit testing.
            onHyperLinkClick -= action;
            onHyperLinkClick += action;
            rederCamera = camera;
        }

        public void RemoveHyperLinkClickListener(Action<HyperlinkInfoTMP> action)
        {
            onHyperLinkClick -= action;
        }

        /// <summary>
        /// 设置超链接颜色HTML
        /// </summary>
        public void SetHyperLinkColorHtml(Color color)
        {
            var tmptextPrepross = textPreprocessor as BraroNiaTMPTextPreprocessor;
            if (tmptextPrepross != null)
            {
                // ToHtmlStringRGB gives six hex digits without '#', and the preprocessor adds the
                // '#' when it writes the color tag.
                tmptextPrepross.LinkColorHtml =  ColorUtility.ToHtmlStringRGB(color);
                SetAllDirty();
            }
        }
    }
}

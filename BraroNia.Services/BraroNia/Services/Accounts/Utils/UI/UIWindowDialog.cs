/*
 * Builds a dialog with a title, body text and up to two buttons from a prefab, and destroys it
 * once either button is clicked. The two static builders load the prefab, attach or reuse this
 * component, fill in the texts and callbacks, and choose which buttons appear; Awake finds the
 * child widgets by fixed paths. The instance setters restyle the dialog and return it, so calls
 * can be chained. ShowDialog uses localized button labels and a DialogOption to hide one button,
 * while ShowNewDialog takes each label together with its callback and hides any button whose label
 * is empty.
 */
using System;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Core.Libs;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class UIWindowDialog : MonoBehaviour
    {
        public Image titleImage;
        public TMP_Text titleText;
        public TMP_Text contentText;
        /// <summary>
        /// Each is run by its matching button before the dialog is destroyed; either may be null.
        /// </summary>
        public Action onConfirm;
        public Action onCancel;
        public Button AgreeBtn;
        public Button DisAgreeBtn;
        
        public Image Background;// 可以通过此对话框的外在实现 变更样式
        
        public Sprite ErrSprite;
        public Sprite NormalSprite;
        /// <summary>
        /// Maps a UGUI TextAnchor to the TextMeshPro option with the same corner or edge; any
        /// unlisted value falls back to Center.
        /// </summary>
        static TextAlignmentOptions ConvertAlignment(TextAnchor anchor)
        {
            switch (anchor)
            {
                case TextAnchor.UpperLeft:
                    return TextAlignmentOptions.TopLeft;
                case TextAnchor.UpperCenter:
                    return TextAlignmentOptions.Top;
                case TextAnchor.UpperRight:
                    return TextAlignmentOptions.TopRight;
                case TextAnchor.MiddleLeft:
                    return TextAlignmentOptions.Left;
                case TextAnchor.MiddleCenter:
                    return TextAlignmentOptions.Center;
                
                case TextAnchor.MiddleRight:
                    return TextAlignmentOptions.Right;
                case TextAnchor.LowerLeft:
                    return TextAlignmentOptions.BottomLeft;
                case TextAnchor.LowerCenter:
                    return TextAlignmentOptions.Bottom;
                case TextAnchor.LowerRight:
                    return TextAlignmentOptions.BottomRight;
                default:
                    return TextAlignmentOptions.Center;
            }
        }

        private void Awake()
        {
            // These lookups overwrite any references set in the inspector, so the prefab must have
            // exactly these child paths; if one is missing, Find returns null and the GetComponent
            // call throws.
            Background = transform.Find("DialogContent").GetComponent<Image>();
            titleText = transform.Find("DialogContent/Title").GetComponent<TMP_Text>();
            titleImage = titleText.transform.Find("Image").GetComponent<Image>();
            contentText = transform.Find("DialogContent/Content").GetComponent<TMP_Text>();
            AgreeBtn = transform.Find("DialogContent/Btns/AgreeBtn").GetComponent<Button>();
            DisAgreeBtn = transform.Find("DialogContent/Btns/DisAgreeBtn").GetComponent<Button>();
            AgreeBtn.onClick.AddListener(OnClickConfirm);
            DisAgreeBtn.onClick.AddListener(OnClickCancel);
        }

        private void OnClickConfirm()
        {
            // The callback runs first, while the dialog still exists; Destroy itself takes effect
            // at the end of the frame.
            onConfirm?.Invoke();
            
            Destroy(gameObject);
        }

        private void OnClickCancel()
        {
            onCancel?.Invoke();
            Destroy(gameObject);
        }

        public UIWindowDialog SetTitleImage(Sprite sprite, bool imageActive)
        {
            titleImage.sprite = sprite;
            titleImage.gameObject.SetActive(imageActive);
            return this;
        }

        public UIWindowDialog SetBackground(Sprite sprite)
        {
            Background.sprite = sprite;
            return this;
        }

        public UIWindowDialog SetTitleActive(bool imageActive)
        {
            titleText.gameObject.SetActive(imageActive);
            return this;
        }

        public UIWindowDialog SetTitleText(string text, float lineSpace = 1)
        {
            titleText.text = text;
            titleText.lineSpacing = lineSpace;
            return this;
        }

        public UIWindowDialog SetContentText(string text, float lineSpace = 1)
        {
            contentText.text = text;
            contentText.lineSpacing = lineSpace;
            return this;
        }
        
        public UIWindowDialog SetContentAnchor(TextAnchor anchor)
        {
            contentText.alignment = ConvertAlignment(anchor);
            return this;
        }

        /// <summary>
        /// Changes only the width of the DialogContent rect and keeps its current height; the
        /// default width is 800.
        /// </summary>
        public UIWindowDialog SetBgWidth(float width=800)
        {
            Background.GetComponent<RectTransform>().sizeDelta = new Vector2(width, Background.GetComponent<RectTransform>().sizeDelta.y);
            return this;
        }

        public static UIWindowDialog ShowNewDialog(Transform parent, string title, string content,
            (string, Action) onConfirm, (string, Action) onCancel)
        {
            var dialogWindow = UnityEngine.Object.Instantiate(
                Singleton<ResourcesHelper>.Instance.Load<GameObject>("AccountSdkPrefabs/window_dialog"),
                parent);
            // Awake runs during Instantiate or AddComponent when the object is active, so the
            // widget fields are set before they are used below.
            var uiWindowDialog = dialogWindow.transform.GetOrAddComponent<UIWindowDialog>();
            // The two-character sequence backslash-n becomes a real line break.
            uiWindowDialog.titleText.text = title.Replace("\\n", "\n");
            uiWindowDialog.contentText.text = content.Replace("\\n", "\n");
            // The length is counted after that replacement: a 20-character message is centered,
            // while a 40-character one is left-aligned.
            if (uiWindowDialog.contentText.text.Length > 28)
            {
                uiWindowDialog.contentText.alignment = ConvertAlignment(TextAnchor.MiddleLeft);
            }
            else
            {
                uiWindowDialog.contentText.alignment = ConvertAlignment(TextAnchor.MiddleCenter);
            }

            uiWindowDialog.onConfirm = onConfirm.Item2;
            uiWindowDialog.onCancel = onCancel.Item2;
            // Puts the dialog at its parent's origin at unit scale, whatever the prefab's own
            // transform held.
            dialogWindow.transform.localPosition = Vector3.zero;
            dialogWindow.transform.localScale = Vector3.one;

            uiWindowDialog.AgreeBtn.GetComponentInChildren<TMP_Text>().text = onConfirm.Item1;
            uiWindowDialog.DisAgreeBtn.GetComponentInChildren<TMP_Text>().text = onCancel.Item1;
            // A null or empty label hides its button, so that callback can't be reached by
            // clicking.
            uiWindowDialog.AgreeBtn.gameObject.SetActive(!string.IsNullOrEmpty(onConfirm.Item1));
            uiWindowDialog.DisAgreeBtn.gameObject.SetActive(!string.IsNullOrEmpty(onCancel.Item1));
            
            return uiWindowDialog;
        }

        public static UIWindowDialog ShowDialog(Transform parent, string title, string content, Action onConfirm,
            Action onCancel, CommonUiUtil.DialogOption hideConfirmOrCancel = CommonUiUtil.DialogOption.Both)
        {
            var dialogWindow = UnityEngine.Object.Instantiate(
                Singleton<ResourcesHelper>.Instance.Load<GameObject>("AccountSdkPrefabs/window_dialog"),
                parent);
            // Moved to the last sibling so it draws above the parent's other children.
            dialogWindow.transform.SetAsLastSibling();
            var uiWindowDialog = dialogWindow.transform.GetOrAddComponent<UIWindowDialog>();
            uiWindowDialog.titleText.text = title.Replace("\\n", "\n");
            uiWindowDialog.contentText.text = content.Replace("\\n", "\n");
            if (uiWindowDialog.contentText.text.Length > 28)
            {
                uiWindowDialog.contentText.alignment = ConvertAlignment(TextAnchor.MiddleLeft);
            }
            else
            {
                uiWindowDialog.contentText.alignment = ConvertAlignment(TextAnchor.MiddleCenter);
            }
        
            uiWindowDialog.onConfirm = onConfirm;
            uiWindowDialog.onCancel = onCancel;
            dialogWindow.transform.localPosition = Vector3.zero;
            dialogWindow.transform.localScale = Vector3.one;
        
            // Button labels are looked up by these keys; ShowNewDialog instead takes them from the
            // caller.
            string confirm = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/confirm", "确定");
            uiWindowDialog.AgreeBtn.GetComponentInChildren<TMP_Text>().text = confirm;
            string cancel = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/cancel", "取消");
            uiWindowDialog.DisAgreeBtn.GetComponentInChildren<TMP_Text>().text = cancel;
            // Both, or any other option, leaves both buttons shown.
            if (hideConfirmOrCancel == CommonUiUtil.DialogOption.OnlyDisAgreeBtn)
            {
                uiWindowDialog.AgreeBtn.gameObject.SetActive(false);
            }
            else if (hideConfirmOrCancel == CommonUiUtil.DialogOption.OnlyAgreeBtn)
            {
                uiWindowDialog.DisAgreeBtn.gameObject.SetActive(false);
            }

            return uiWindowDialog;
        }
    }
}

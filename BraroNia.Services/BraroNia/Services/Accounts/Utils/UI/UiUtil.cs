/*
 * Helpers for the account screens: a looping loading indicator kept as one child named ui_loading
 * per parent, thin wrappers over the two dialog builders, password masking toggles for TextMeshPro
 * input fields, a get-or-add component lookup and an input length cap. ShowLoadingWindow and
 * HideLoadingWindow find the indicator only by that child name, so the name set on creation ties
 * the two together. Each show re-runs the auto-destroy setup with the new destroyTime.
 */
using System;
using BraroNia.Services.Core.Libs;
using TMPro;
using UnityEngine;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public static class UiUtil
    {
        private const string uiLoadingPath = "AccountSdkPrefabs/ui_loading";

        public static void ShowLoadingWindow(Transform parent, float destroyTime = 3)
        {
            // Transform.Find with a plain name searches only direct children, so an indicator
            // deeper in the hierarchy isn't reused.
            Transform existingWindow = parent.Find("ui_loading");
            if (!existingWindow)
            {
                var loadingWindow = UnityEngine.Object.Instantiate(Singleton<ResourcesHelper>.Instance.Load<GameObject>(uiLoadingPath),
                                                parent);
                var autoDestroy = loadingWindow.transform.GetOrAddComponent<AccountServiceAutoDestroy>();
            
                //处理自动销毁
                autoDestroy.CancelDestroy();
                autoDestroy.d_time = destroyTime;
                autoDestroy.OnTaken();
                // Instantiate names the copy with a (Clone) suffix; renaming it is what lets later
                // Find calls locate it.
                loadingWindow.name = "ui_loading";
                loadingWindow.transform.SetParent(parent, false);
                loadingWindow.transform.SetAsLastSibling();
                var anim = loadingWindow.transform.GetOrAddComponent<SimpleAnimator>();
                // The animator stays disabled while its image, frames and interval are replaced,
                // and is enabled again only once all of them are set.
                anim.enabled = false;
                anim.image = loadingWindow.transform.Find("Image")?.GetComponent<UnityEngine.UI.Image>();
                // Frames pet00_s0_8 to pet00_s0_15, eight sprites in this order; a name that isn't
                // found leaves a null entry, since Array.Find returns default.
                var sprites = Resources.LoadAll<Sprite>("AccountSdkPrefabs/RGTexture/UI/pet00_s0");
                anim.sprites = new[]
                {
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_8"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_9"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_10"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_11"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_12"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_13"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_14"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_15"),
                };
                anim.isRepeat = true;
                anim.interval = 0.05f;
                anim.enabled = true;

                return;
            }
            else
            {
                // An existing window keeps its object and gets the same timer and animation setup,
                // so repeated calls leave one indicator per parent that holds the latest
                // destroyTime.
                var autoDestroy = existingWindow.transform.GetOrAddComponent<AccountServiceAutoDestroy>();
                autoDestroy.CancelDestroy();
                autoDestroy.d_time = destroyTime;
                autoDestroy.OnTaken();
                
                var anim = autoDestroy.transform.GetOrAddComponent<SimpleAnimator>();
                anim.enabled = false;
                anim.image = autoDestroy.transform.Find("Image")?.GetComponent<UnityEngine.UI.Image>();
                var sprites = Resources.LoadAll<Sprite>("AccountSdkPrefabs/RGTexture/UI/pet00_s0");
                anim.sprites = new[]
                {
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_8"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_9"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_10"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_11"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_12"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_13"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_14"),
                    Array.Find(sprites, sprite => sprite.name == "pet00_s0_15"),
                };
                anim.isRepeat = true;
                anim.interval = 0.05f;
                anim.enabled = true;
            }
        }


        public static void HideLoadingWindow(Transform parent)
        {
            // Only a direct child named "ui_loading" is removed; with none it does nothing. It is
            // renamed first, so a show in the same frame makes a new one instead of reusing it.
            Transform existingWindow = parent.Find("ui_loading");
            if (existingWindow)
            {
                existingWindow.name += "(destroyed)";
                GameObject.Destroy(existingWindow.gameObject);
                
            }
        }

        /// <summary>
        /// Both overloads only forward to the UIWindowDialog builders: the callback-only form gets
        /// localized labels, and the tuple form uses the caller's labels.
        /// </summary>
        public static UIWindowDialog ShowDialogWindow(Transform parent, string title, string content, Action onConfirm,
            Action onCancel, CommonUiUtil.DialogOption hideConfirmOrCancel = CommonUiUtil.DialogOption.Both)
        {
            return UIWindowDialog.ShowDialog(parent, title, content, onConfirm, onCancel, hideConfirmOrCancel);
        }
        
        public static UIWindowDialog ShowDialogWindow(Transform parent, string title, string content, (string, Action) onConfirm,
            (string, Action) onCancel)
        {
            return UIWindowDialog.ShowNewDialog(parent, title, content, onConfirm, onCancel);
        }
        
        /// <summary>
        /// Clearing and restoring the text makes the field take a changed value twice, so its label
        /// is rebuilt under the new content type, and ForceLabelUpdate then redraws it; the text
        /// itself ends unchanged.
        /// </summary>
        public static void SetInputFieldInvisible(this TMP_InputField inputField)
        {
            inputField.inputType = TMP_InputField.InputType.Password; //此处为了隐藏文字
            inputField.contentType = TMP_InputField.ContentType.Password;
            string tmpStr = inputField.text;
            inputField.text = string.Empty;
            inputField.text = tmpStr;
            inputField.ForceLabelUpdate();
        }
        /// <summary>
        /// Same steps as SetInputFieldInvisible, back to standard plain input.
        /// </summary>
        public static void SetInputFieldVisible(this TMP_InputField inputField)
        {
            inputField.inputType = TMP_InputField.InputType.Standard;
            inputField.contentType = TMP_InputField.ContentType.Standard;
            string tmpStr = inputField.text;
            inputField.text = string.Empty;
            inputField.text = tmpStr;
            inputField.ForceLabelUpdate();
        }
        
        public static T GetOrAddComponent<T>(this Transform transform) where T : Component
        {
            T component = transform.GetComponent<T>();
            // The cast uses UnityEngine.Object's equality, which also reports a destroyed
            // component as null, so a new component is added in that case too.
            if ((UnityEngine.Object)component == null)
                component = transform.gameObject.AddComponent<T>();
            return component;
        }

        /// <summary>
        /// Keeps the first length characters: "abcdef" with 4 gives "abcd". As a byte, length is at
        /// most 255, and 0 empties the field.
        /// </summary>
        public static void LimitInputFieldLength(TMP_InputField inputField, string data, byte length)
        {
            if (data.Length > length)
            {
                data = data.Substring(0, length);
            }

            inputField.text = data;
        }
    }
}

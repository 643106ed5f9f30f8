/*
 * Decouples the account code from its UI. Views subscribe to the static events, and the On...
 * methods raise them, catching and logging any handler exception so it does not reach the caller.
 * ShowIntervalBtnText runs a per-frame MEC coroutine that disables an SMS-code button, counts its
 * label down by the second, then restores the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BraroNia.Services.Accounts.I18n;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Core.Libs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BraroNia.Services.Accounts.MEC;

namespace BraroNia.Services.Accounts.Utils
{
    public static class CloudSaveUiUtil
    {
        public static event Action<string> AddAccountViewAction;
        public static event Action<Action> OpenBindPhoneViewAction;
        public static event Action HideBindPhoneViewAction;
        public static event Action<string> SetRegisteViewAccountAction;
        public static event Action OpenLoginViewAction;
        public static event Action PasswordDiffAction;
        public static event Action<TMP_Text, string> AddLocalizeAction;

        public static void OnAddAccountViewAction(string account)
        {
            // An exception from one handler also stops later handlers of the same event from
            // running, since a multicast delegate invokes them in order.
            try
            {
                AddAccountViewAction?.Invoke(account);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"AddAccountViewAction Get Err:{e}");
            }
        }


        public static void OnOpenBindPhoneViewAction(Action callback)
        {
            try
            {
                OpenBindPhoneViewAction?.Invoke(callback);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"OpenBindPhoneViewAction Get Err:{e}");
            }
        }


        public static void OnSetRegisteViewAccountAction(string account)
        {
            try
            {
                SetRegisteViewAccountAction?.Invoke(account);
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"SetRegisteViewAccountAction Get Err:{e}");
            }
        }


        public static void OnOpenLoginViewAction()
        {
            try
            {
                OpenLoginViewAction?.Invoke();
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"OpenLoginViewAction Get Err:{e}");
            }
        }


        public static void OnPasswordDiffAction()
        {
            try
            {
                PasswordDiffAction?.Invoke();
            }
            catch (Exception e)
            {
                Singleton<LogHelper>.Instance.LogError($"PasswordDiffAction Get Err:{e}");
            }
        }

        public static void ShowIntervalBtnText(float seconds, Button SendSMSCodeBtn, TMP_Text showIntervalText = null,
            Sprite ShowSendSmsSprite = null, Sprite HideSendSmsSprite = null)
        {
            Timing.RunCoroutine(IntervalBtnText(seconds, SendSMSCodeBtn, showIntervalText, ShowSendSmsSprite,
                HideSendSmsSprite));
        }
        
        private static IEnumerator<float> IntervalBtnText(float seconds, Button SendSMSCodeBtn, TMP_Text showIntervalText = null,
            Sprite ShowSendSmsSprite = null, Sprite HideSendSmsSprite = null)
        {
            if (HideSendSmsSprite != null)
            {
                SendSMSCodeBtn.image.sprite = HideSendSmsSprite;
            }

            SendSMSCodeBtn.interactable = false;
            float time = seconds;
            // Records whether the caller supplied the label, because that decides at the end
            // whether it is hidden again or kept visible with the send-code text.
            bool hasOriginIntervalText = showIntervalText != null;
            if (showIntervalText == null)
            {
                // Searches the button and its children, inactive ones too, so a hidden screen's
                // button counts down as well. If no TMP_Text exists, the next line throws.
                showIntervalText = SendSMSCodeBtn.GetComponentInChildren<TMP_Text>(true);
            }

            showIntervalText.gameObject.SetActive(true);
            // With seconds at zero or below the loop is skipped and the button is re-enabled at
            // once.
            while (time > 0)
            {
                var currentSeconds = (int) time;
                // Time.deltaTime is scaled by Time.timeScale, so the countdown slows or stops when
                // the game's time scale drops.
                time -= Time.deltaTime;
                var nextSeconds = (int) time;
                // The label changes only when the whole-second part drops. For seconds = 3, it
                // shows 3 on the first frame (3.0 to about 2.98), 2 when time passes below 2, and
                // 1 below 1. Crossing 0 does not show 0, since a small negative time also
                // truncates to 0.
                if (currentSeconds - nextSeconds > 0)
                {
                    showIntervalText.text =
                        string.Format(
                            Singleton<Localization>.Instance.GetNetLocalization("cloudsave/reget_sms","({0})秒后重新获取"),
                            (int) time + 1);
                }

                // Unity's == null is also true for a destroyed button, so the coroutine ends there
                // and leaves the button's state untouched.
                if (SendSMSCodeBtn == null)
                {
                    yield break;
                }

                yield return Timing.WaitForOneFrame;
            }

            if (ShowSendSmsSprite != null)
            {
                SendSMSCodeBtn.image.sprite = ShowSendSmsSprite;
            }

            SendSMSCodeBtn.interactable = true;
            showIntervalText.gameObject.SetActive(!hasOriginIntervalText);
            if (!hasOriginIntervalText)
            {
                // The default template has no {0}, so the number only appears if the localized
                // template carries a placeholder.
                showIntervalText.text =
                    string.Format(Singleton<Localization>.Instance.GetNetLocalization("cloudsave/send_sms",
                        "获取验证码"), (int) time + 1);
            }
        }

        public static void AddLocalize(this TMP_Text text, string term)
        {
            // Does nothing when no handler is subscribed, and unlike the On... methods it lets
            // handler exceptions propagate.
            AddLocalizeAction?.Invoke(text, term);
        }
    }
}

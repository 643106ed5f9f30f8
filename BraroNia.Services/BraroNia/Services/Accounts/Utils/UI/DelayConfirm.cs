/*
 * Two-button confirmation dialog whose agree button stays inert during a countdown.
 * ShowDelayConfirm fills in the texts, swaps in the callbacks and activates the object. OnEnable
 * then starts a coroutine that ticks once per real-time second and shows the remaining seconds on
 * the agree label. Either click deactivates the dialog before running its UnityEvent, so a
 * callback can show the dialog again.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class DelayConfirm : MonoBehaviour
    {
        public int DelayTime;
        public TMP_Text ContentText;
        public TMP_Text ConfirmText;
        public Button AgreeButton;
        public Button DisagreeButton;
        public UnityEvent afterAgreeClick;
        public UnityEvent afterDisagreeClick;
        private int _checkTime;
        private Coroutine coroutine;
        public bool NeedDealyTime = true;
        public string DefaultAgreeBtnString = "是";
        public string DefaultDisAgreeBtnString = "不是";

        private void Start()
        {
            if (AgreeButton)
            {
                // The buttons go through OnClickAgree and OnClickDisagree, which gate the click
                // and then raise the UnityEvents.
                AgreeButton.onClick.AddListener(OnClickAgree);
            }

            if (DisagreeButton)
            {
                DisagreeButton.onClick.AddListener(OnClickDisagree);
            }

            DisagreeButton.GetComponentInChildren<TMP_Text>().text = DefaultDisAgreeBtnString;
        }

        private void OnEnable()
        {
            // The countdown restarts on every enable. With NeedDealyTime off or DelayTime 0,
            // there is none, and agree clicks count at once.
            _checkTime = 0;
            if (NeedDealyTime && DelayTime > 0)
            {
                _checkTime = DelayTime;
                coroutine = StartCoroutine(ReadTimeReducing());
            }
        }

        private void OnDisable()
        {
            if (NeedDealyTime && coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        public void OnClickAgree()
        {
            // Agree clicks during the countdown are ignored without feedback.
            if (_checkTime <= 0)
            {
                gameObject.SetActive(false);
                afterAgreeClick.Invoke();
            }
        }

        public void OnClickDisagree()
        {
            gameObject.SetActive(false);
            afterDisagreeClick.Invoke();
        }

        private IEnumerator ReadTimeReducing()
        {
            UpdateTimeText();
            while (_checkTime > 0)
            {
                // WaitForSecondsRealtime keeps counting while Time.timeScale is zero; with
                // DelayTime 3 and label "OK", the button reads "OK(3)", "OK(2)", "OK(1)", then
                // "OK".
                yield return new WaitForSecondsRealtime(1);
                _checkTime--;
                UpdateTimeText();
            }

            UpdateTimeText();
        }

        private void UpdateTimeText()
        {
            if (_checkTime > 0)
            {
                AgreeButton.GetComponentInChildren<TMP_Text>().text = $"{DefaultAgreeBtnString}({_checkTime})";
            }
            else
            {
                AgreeButton.GetComponentInChildren<TMP_Text>().text = DefaultAgreeBtnString;
            }
        }

        public void ShowDelayConfirm(string desc, string confirmContent, Action agreeAction, Action disagreeAction, int delaySeconds, string agreeBtnString,
            string disagreeBtnString)
        {
            // Set before SetActive(true) so that OnEnable uses the new delay; if the dialog is
            // already active, OnEnable doesn't run and no new countdown starts.
            DelayTime = delaySeconds;
            if (ContentText != null)
            {
                ContentText.text = desc;
            }

            if (ConfirmText != null)
            {
                ConfirmText.text = confirmContent;
            }

            if (AgreeButton)
            {
                // Earlier callbacks are cleared so that only the latest pair fires.
                afterAgreeClick.RemoveAllListeners();
                afterAgreeClick.AddListener(() => { agreeAction.Invoke(); });
            }

            if (DisagreeButton)
            {
                afterDisagreeClick.RemoveAllListeners();
                afterDisagreeClick.AddListener(() => { disagreeAction.Invoke(); });
            }

            // Stored so the countdown label and Start keep using the new button texts.
            DefaultAgreeBtnString = agreeBtnString;
            DefaultDisAgreeBtnString = disagreeBtnString;
            AgreeButton.GetComponentInChildren<TMP_Text>().text = agreeBtnString;
            DisagreeButton.GetComponentInChildren<TMP_Text>().text = disagreeBtnString;

            gameObject.SetActive(true);
        }
    }
}

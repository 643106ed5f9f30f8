/*
 * Runs a phone-number registration panel in two stages: confirming a number with an SMS code, then
 * setting a password. InitView finds every child control by fixed path, wires the button listeners
 * and subscribes to three static events, and OnDestroy removes those subscriptions. ShowView
 * resets the panel to the first stage and may prefill a number that arrived earlier through
 * SetRegisteViewAccount, while HideView clears the inputs. A successful SMS check stores the
 * normalized number and code, and the password stage sends those stored values with both passwords
 * to PhoneRegiste before broadcasting the new account and returning to the login view. When the
 * distro config shows a privacy policy, sending and verifying are refused until its toggle is on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Accounts.MEC;
using CoreKit.Config;
using BraroNia.Services.Accounts.Localize;
using BraroNia.Services.Core.Libs;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class PhoneRegisteView : BaseUIView
    {
        /// <summary>
        /// The numeric values select what SetStep does: the two non-zero members swap which stage
        /// panel is active, and CloseStep leaves the panel for the login view.
        /// </summary>
        private enum TwoStep
        {
            CloseStep = 0,    //关闭
            VerifyCellPhone = 1,
            SetPassword = 2,
        }

        /// <summary>
        /// InitView reassigns each of these public references by looking up fixed child names, so
        /// values set in the inspector are replaced and the prefab must keep those paths.
        /// </summary>
        public Button ReturnBtn;

        public Transform TwoStep1Tran;
        public Transform TwoStep2Tran;

        public TMP_InputField TwoStep1PhoneNumberInputField, TwoStep1SmsInputField;
        public Button TwoStep1SendSmsBtn, TwoStep1ConfirmSmsBtn;
        public TMP_Text TwoStep1GuideText;

        public TMP_InputField TwoStep2PasswordInputField, TwoStep2ConfirmPasswordInputField;
        public Button TwoStep2PasswordSeeBtn, TwoStep2PasswordNotSeeBtn;
        public Button TwoStep2SetPasswordBtn;
        public GameObject TwoStep2PasswordDiffGa;
        public GameObject TwoStep2ConfirmPasswordDiffGa;
        /// <summary>
        /// Both sprites are read from the send-SMS button during InitView and passed to the
        /// countdown helper so it can switch the button's look.
        /// </summary>
        public Sprite NormalSprite, HideSprite;

        public Toggle PrivacyPolicyToggle;
        public Button ShowPrivacyPolicyButton;
        /// <summary>
        /// ShowView overwrites this from the game config on every show; here it only chooses which
        /// password guide text is shown.
        /// </summary>
        public bool IsUseComplexPasswordCheck;

        private PhoneCodeSelectorComponent phoneCodeSelector;

        private int _showStep;
        /// <summary>
        /// Holds only values that passed IsValidNationalPhoneNumber; ShowView uses it once to
        /// prefill the form and then clears it.
        /// </summary>
        private string suggestRegisteAccount;
        private TwoStep currectStep;
        /// <summary>
        /// Guard that keeps TwinkleRedStroke from running twice at once when the user clicks
        /// repeatedly.
        /// </summary>
        private bool bShake = false;
        /// <summary>
        /// Set only after VerifySmsCode succeeds; the register call sends these stored values, not
        /// whatever the stage-one fields hold by then.
        /// </summary>
        private string lastVerifySuccessPhoneNumber;
        private string lastVerifySuccessVerificationCode;

        public override void InitView()
        {
            var twoStepRegisteView = transform.Find("TwoStepRegiste");

            ReturnBtn = transform.Find("Title/ExitBtn").GetComponent<Button>();
            ReturnBtn.onClick.AddListener(ClickReturnBtn);

            // The container is activated here, and SetStep later decides which of its two stage
            // panels is visible.
            twoStepRegisteView.gameObject.SetActive(true);
            TwoStep1Tran = twoStepRegisteView.Find("Step1");
            phoneCodeSelector = TwoStep1Tran.Find("PhoneCodeSelector").GetOrAddComponent<PhoneCodeSelectorComponent>();
            phoneCodeSelector.UseDefaultInitliaze();
            phoneCodeSelector.itemSize = new Vector2(396, 45);
            TwoStep2Tran = twoStepRegisteView.Find("Step2");

            TwoStep1PhoneNumberInputField = TwoStep1Tran.Find("PhoneNumberInputField").GetComponent<TMP_InputField>();
            TwoStep1SmsInputField = TwoStep1Tran.Find("SmsInputField").GetComponent<TMP_InputField>();
            TwoStep1SendSmsBtn = TwoStep1Tran.Find("SendSmsBtn").GetComponent<Button>();
            // The button's normal sprite and its child DisableImage sprite become the two states
            // used by the SMS countdown.
            NormalSprite = TwoStep1SendSmsBtn.image.sprite;
            HideSprite = TwoStep1SendSmsBtn.transform.Find("DisableImage").GetComponent<Image>().sprite;
            TwoStep1ConfirmSmsBtn = TwoStep1Tran.Find("ConfirmSmsBtn").GetComponent<Button>();
            TwoStep1GuideText = TwoStep1Tran.Find("StepText").GetComponent<TMP_Text>();
            TwoStep2PasswordInputField = TwoStep2Tran.Find("PasswordInputField").GetComponent<TMP_InputField>();
            TwoStep2ConfirmPasswordInputField = TwoStep2Tran.Find("ConfirmPasswordInputField").GetComponent<TMP_InputField>();
            TwoStep2PasswordSeeBtn = TwoStep2Tran.transform.Find("See").GetComponent<Button>();
            TwoStep2PasswordNotSeeBtn = TwoStep2Tran.transform.Find("NotSee").GetComponent<Button>();
            TwoStep2SetPasswordBtn = TwoStep2Tran.Find("SetPasswordBtn").GetComponent<Button>();
            TwoStep2PasswordDiffGa = TwoStep2PasswordInputField.transform.Find("DiffImage").gameObject;
            TwoStep2ConfirmPasswordDiffGa = TwoStep2ConfirmPasswordInputField.transform.Find("DiffImage").gameObject;
            // The mismatch markers start hidden; PasswordDiffAction shows them for a short time.
            TwoStep2PasswordDiffGa.gameObject.SetActive(false);
            TwoStep2ConfirmPasswordDiffGa.gameObject.SetActive(false);
            PrivacyPolicyToggle = TwoStep1Tran.Find("PrivacyTog").GetComponent<Toggle>();
            ShowPrivacyPolicyButton = PrivacyPolicyToggle.transform.Find("Button").GetComponent<Button>();
            // Turning the toggle on hides the red warning outline, while turning it off does not
            // bring the outline back; only TwinkleRedStroke shows it again.
            PrivacyPolicyToggle.onValueChanged.AddListener((on) =>
            {
                if (on)
                {
                    TwoStep1Tran.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
                }
            });
            // With PrivacyPolicyKind.None the toggle is hidden, and both click handlers skip the
            // toggle check under that same condition.
            PrivacyPolicyToggle.gameObject.SetActive(AccountStateManager.Instance.Config.Distro.ShowPrivacyPolicy != PrivacyPolicyKind.None);
            TwoStep1SendSmsBtn.onClick.AddListener(ClickTwoStep1SendSmsBtn);
            TwoStep1ConfirmSmsBtn.onClick.AddListener(ClickTwoStep1ConfirmSmsBtn);

            TwoStep2PasswordSeeBtn.onClick.AddListener(ClickTwoStep2PasswordSeeBtn);
            TwoStep2PasswordNotSeeBtn.onClick.AddListener(ClickTwoStep2PasswordNotSeeBtn);
            TwoStep2SetPasswordBtn.onClick.AddListener(ClickTwoStep2SetPasswordBtn);

            // These are static events, so OnDestroy must remove the same three handlers or the
            // events would keep calling into a destroyed view.
            CommonUiUtil.WaitSmsTextAction += ShowSmsIntervalText;
            CloudSaveUiUtil.SetRegisteViewAccountAction += SetRegisteViewAccount;
            CloudSaveUiUtil.PasswordDiffAction += PasswordDiffAction;
            ShowPrivacyPolicyButton.onClick.AddListener(() => { AccountStateManager.Instance.Events.ShowPrivacyPolicy(); });

            // Restores a running SMS cooldown when the panel is built; for example, an unfreeze
            // time 40 seconds ahead starts the countdown at 40. Nothing happens if the time has
            // passed or the button is already disabled.
            var unFreezeInfo = FrequentCheckUtil.GetUnFreezeTime("SendSmsCodeTag");
            if (unFreezeInfo.Item1 && TwoStep1SendSmsBtn.interactable)
            {
                var ts = (unFreezeInfo.Item2 - System.DateTime.Now);
                if (ts.TotalSeconds > 0)
                {
                    Debug.LogError((float)ts.TotalSeconds);
                    ShowSmsIntervalText((float)ts.TotalSeconds);
                }
            }

            transform.Find("Title/Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/registe");
            GetPlaceholderText(TwoStep1PhoneNumberInputField).AddLocalize("cloudsave/enter_your_cell_phone");
            GetPlaceholderText(TwoStep1SmsInputField).AddLocalize("cloudsave/enter_verification_code");
            TwoStep1SendSmsBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/send_sms");
            TwoStep1ConfirmSmsBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/verify_now");
            TwoStep2Tran.Find("StepText").GetComponent<TMP_Text>().AddLocalize("cloudsave/input_phone_sms_password_step3");
            TwoStep2SetPasswordBtn.transform.Find("Text").GetComponent<TMP_Text>().AddLocalize("cloudsave/registe");
            GetPlaceholderText(TwoStep2PasswordInputField).AddLocalize("cloudsave/enter_password");
            GetPlaceholderText(TwoStep2ConfirmPasswordInputField).AddLocalize("cloudsave/re_enter_password");
            phoneCodeSelector.transform.Find("SecondLevelView/Header/SearchBar/InputField/Placeholder").GetComponent<TMP_Text>().AddLocalize("common/enter_text");

            // Base initialization runs last, after every control has been found and wired.
            base.InitView();
        }

        /// <summary>
        /// Declared with new, so it hides the base member instead of overriding it, and it does not
        /// call the base version.
        /// </summary>
        public new void OnDestroy()
        {
            CommonUiUtil.WaitSmsTextAction -= ShowSmsIntervalText;
            CloudSaveUiUtil.SetRegisteViewAccountAction -= SetRegisteViewAccount;
            CloudSaveUiUtil.PasswordDiffAction -= PasswordDiffAction;
        }

        private void ShowSmsIntervalText(float seconds)
        {
            CloudSaveUiUtil.ShowIntervalBtnText(seconds, TwoStep1SendSmsBtn, null, NormalSprite, HideSprite);
        }

        void SetRegisteViewAccount(string account)
        {
            // Invalid accounts are ignored, leaving any earlier suggestion in place.
            if (RegexUtil.IsValidNationalPhoneNumber(account))
            {
                suggestRegisteAccount = account;
            }
        }

        void PasswordDiffAction()
        {
            // Markers show only while the view is active and hide after 2 seconds; a second call
            // within that time is cut short by the first call's delayed hide.
            if (Active)
            {
                TwoStep2PasswordDiffGa.gameObject.SetActive(true);
                TwoStep2ConfirmPasswordDiffGa.gameObject.SetActive(true);
                Timing.CallDelayed(2f, () =>
                {
                    TwoStep2PasswordDiffGa.gameObject.SetActive(false);
                    TwoStep2ConfirmPasswordDiffGa.gameObject.SetActive(false);
                });
            }
        }

        public override void ShowView(params object[] objects)
        {
            // Marks each input's text graphic dirty so it is rebuilt on this show.
            TwoStep1PhoneNumberInputField.textComponent?.SetAllDirty();
            TwoStep1SmsInputField.textComponent?.SetAllDirty();
            TwoStep2PasswordInputField.textComponent?.SetAllDirty();
            TwoStep2ConfirmPasswordInputField.textComponent?.SetAllDirty();

            phoneCodeSelector.SetTipsLanguage(AccountStateManager.Instance.Core.Context.GameLang);
            // The user must tick the policy again on every show.
            PrivacyPolicyToggle.isOn = false;
            // If a shake coroutine stops before finishing, the guard would stay set; clearing it
            // here lets the shake run again.
            bShake = false;
            SetStep(TwoStep.VerifyCellPhone);
            IsUseComplexPasswordCheck = SdkConfigManager.gameConfig.Distro.AdditionalRules.UseComplexPasswordCheck;
            if (IsUseComplexPasswordCheck)
            {
                TwoStep2Tran.transform.Find("GuideText").GetComponent<TMP_Text>().AddLocalize("account/password_special_invalid");
            }
            else
            {
                TwoStep2Tran.transform.Find("GuideText").GetComponent<TMP_Text>().AddLocalize("account/password_len_invalid");
            }

            // The whole suggestion goes into the field first; if it passes the national check it
            // is split, the country is chosen from its code when one is found, and only the local
            // number stays in the field.
            if(!string.IsNullOrEmpty(suggestRegisteAccount))
            {
                TwoStep1PhoneNumberInputField.text = suggestRegisteAccount;
                if (RegexUtil.IsChinaPhoneNumber(suggestRegisteAccount))
                {
                    TwoStep1PhoneNumberInputField.text = suggestRegisteAccount;
                }
                if (RegexUtil.IsValidNationalPhoneNumber(suggestRegisteAccount))
                {
                    var phoneCodeAndNumber = RegexUtil.GetPhoneNumberAndPhoneCode(suggestRegisteAccount);
                    var phoneCode = phoneCodeAndNumber.Item1;
                    var phoneNumber = phoneCodeAndNumber.Item2;
                    if (!string.IsNullOrEmpty(phoneCode))
                    {
                        phoneCodeSelector.SelectCountryByPhoneCode(phoneCode);
                    }
                    TwoStep1PhoneNumberInputField.text = phoneNumber;
                }
                suggestRegisteAccount = null;
            }
            // Resets the guide to highlight the first stage, using the built-in string when no
            // network text exists for the key.
            TwoStep1GuideText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/input_phone_sms_password_step1", "<b><color=#F57884>1.输入手机号</color></b>>2.输入验证码>3.设置密码");
            base.ShowView(objects);
        }

        public override void HideView(params object[] objects)
        {
            base.HideView(objects);

            TwoStep1PhoneNumberInputField.text = string.Empty;
            TwoStep1SmsInputField.text = string.Empty;
            TwoStep2PasswordInputField.text = string.Empty;
            TwoStep2ConfirmPasswordInputField.text = string.Empty;
            lastVerifySuccessPhoneNumber = string.Empty;

            phoneCodeSelector.CloseSecondLevelView();
            // Leaves both password fields masked for the next time the panel opens.
            ClickTwoStep2PasswordSeeBtn();
        }

        /// <summary>
        /// The two stage values record the step and swap panels; CloseStep hides the view and asks
        /// for the login view without changing currectStep.
        /// </summary>
        void SetStep(TwoStep step)
        {
            if (step == TwoStep.SetPassword)
            {
                currectStep = TwoStep.SetPassword;
                TwoStep1Tran.gameObject.SetActive(false);
                TwoStep2Tran.gameObject.SetActive(true);
            }
            else if (step == TwoStep.VerifyCellPhone)
            {
                currectStep = TwoStep.VerifyCellPhone;
                TwoStep1Tran.gameObject.SetActive(true);
                TwoStep2Tran.gameObject.SetActive(false);
            }
            else if (step == TwoStep.CloseStep)
            {
                HideView();
                EventSystem.Broadcast<string>(NewUIEventEnum.OpenLoginView, string.Empty);
            }
        }

        void ClickReturnBtn()
        {
            SetStep(TwoStep.CloseStep);
        }

        async void ClickTwoStep1SendSmsBtn()
        {
            // Registration can be turned off by config; the configured warning is shown, or a
            // built-in message when that warning is empty.
            var passwordAuth = AccountStateManager.Instance.Config.Distro.GrantTypes.GetPasswordAuth();
            if (passwordAuth.AllowRegister.Disabled)
            {
                CommonUiUtil.ShowMsg<object>(AccountSdkController.ShowLoadingTransformParent, string.IsNullOrEmpty(passwordAuth.AllowRegister.DisabledWarning) ? "注册功能暂时关闭" : passwordAuth.AllowRegister.DisabledWarning, 2);
                return;
            }
            if (AccountStateManager.Instance.Config.Distro.ShowPrivacyPolicy != PrivacyPolicyKind.None && PrivacyPolicyToggle.isOn == false)
            {
                StartCoroutine(TwinkleRedStroke());
                return;
            }
            // Item1 of the awaited result is the success flag; on success the guide moves its
            // highlight to the code stage, and on failure the text stays as it was.
            var success = await AccountSdkController.SendSmsCode(NormalizePhoneNumber());
            if (success.Item1)
            {
                TwoStep1GuideText.text = Singleton<Localization>.Instance.GetNetLocalization("cloudsave/input_phone_sms_password_step2", "1.输入手机号><b><color=#F57884>2.输入验证码</color></b>>3.设置密码");
            }
            Debug.Log($"ClickTwoStep1SendSmsBtn result is {success}");
        }

        /// <summary>
        /// Trims the field in place and adds the selected country code, so code 44 and input "
        /// 12345 " give "+44 12345". An empty field is returned unchanged with no prefix.
        /// </summary>
        string NormalizePhoneNumber()
        {
            if (!string.IsNullOrEmpty(TwoStep1PhoneNumberInputField.text))
            {
                TwoStep1PhoneNumberInputField.text = TwoStep1PhoneNumberInputField.text.Trim();
                return "+" + phoneCodeSelector.GetSelectedPhoneCode() + " " + TwoStep1PhoneNumberInputField.text;
            }
            return TwoStep1PhoneNumberInputField.text;
        }

        /// <summary>
        /// Jitters the stage container six times by up to 5 units on each axis, 0.03 seconds apart,
        /// then blinks the red outline three times with 0.2-second halves. The outline stays shown
        /// only if the toggle is still off at the end.
        /// </summary>
        private IEnumerator TwinkleRedStroke()
        {
            if (!bShake)
            {
                bShake = true;
                // The start position is captured once so the panel returns exactly to it after the
                // random offsets.
                var orgpos = TwoStep1Tran.parent.GetComponent<RectTransform>().anchoredPosition;
                for (int i = 0; i < 6; i++)
                {
                    var x = Random.Range(-5.0f, 5.0f);
                    var y = Random.Range(-5.0f, 5.0f);
                    TwoStep1Tran.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                        orgpos.x + x,
                        orgpos.y + y
                        );
                    yield return new WaitForSeconds(0.03f);
                }
                TwoStep1Tran.parent.GetComponent<RectTransform>().anchoredPosition = orgpos;

                for (int i = 0; i < 3; i++)
                {
                    TwoStep1Tran.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.2f);
                    TwoStep1Tran.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.2f);
                }
                TwoStep1Tran.Find("PrivacyTog/Background_Red")?.gameObject.SetActive(!PrivacyPolicyToggle.isOn);
                bShake = false;
            }
        }

        /// <summary>
        /// Uses the same privacy check as sending. On success it moves to the password stage and
        /// stores the number and code, normalizing the field again at that point.
        /// </summary>
        async void ClickTwoStep1ConfirmSmsBtn()
        {
            if (AccountStateManager.Instance.Config.Distro.ShowPrivacyPolicy != PrivacyPolicyKind.None && PrivacyPolicyToggle.isOn == false)
            {
                StartCoroutine(TwinkleRedStroke());
                return;
            }
            var success = await AccountSdkController.VerifySmsCode(NormalizePhoneNumber(), TwoStep1SmsInputField.text);
            if (success.Item1)
            {
                SetStep(TwoStep.SetPassword);
                lastVerifySuccessPhoneNumber = NormalizePhoneNumber();
                lastVerifySuccessVerificationCode = TwoStep1SmsInputField.text;
            }
            Debug.Log($"ClickThreeStep2ConfirmSmsBtn result is {success}");
        }

        /// <summary>
        /// Registers with the number and code stored at verification plus both password fields; on
        /// success it announces the account and closes to the login view, and on failure the panel
        /// stays as it is.
        /// </summary>
        async void ClickTwoStep2SetPasswordBtn()
        {
            var success = await AccountSdkController.PhoneRegiste(lastVerifySuccessPhoneNumber,
                lastVerifySuccessVerificationCode,
                TwoStep2PasswordInputField.text,
                TwoStep2ConfirmPasswordInputField.text);
            if (success.Item1)
            {
                EventSystem.Broadcast<string>(NewUIEventEnum.AddUseAccount, lastVerifySuccessPhoneNumber);
                SetStep(TwoStep.CloseStep);
            }
            Debug.Log($"ClickTwoStep2SetPasswordBtn result is {success}");
        }

        /// <summary>
        /// Masks both password fields and shows the NotSee button in place of See; the other
        /// handler reverses both changes.
        /// </summary>
        void ClickTwoStep2PasswordSeeBtn()
        {
            TwoStep2PasswordInputField.SetInputFieldInvisible();
            TwoStep2ConfirmPasswordInputField.SetInputFieldInvisible();
            TwoStep2PasswordSeeBtn.gameObject.SetActive(false);
            TwoStep2PasswordNotSeeBtn.gameObject.SetActive(true);
        }

        void ClickTwoStep2PasswordNotSeeBtn()
        {
            TwoStep2PasswordInputField.SetInputFieldVisible();
            TwoStep2ConfirmPasswordInputField.SetInputFieldVisible();
            TwoStep2PasswordSeeBtn.gameObject.SetActive(true);
            TwoStep2PasswordNotSeeBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// The placeholder is typed as a Graphic, so it is cast to TMP_Text, with a component
        /// lookup as fallback; a missing text throws during InitView and names the input field.
        /// </summary>
        static TMP_Text GetPlaceholderText(TMP_InputField inputField)
        {
            var text = inputField?.placeholder as TMP_Text ?? inputField?.placeholder?.GetComponent<TMP_Text>();
            if (text == null)
            {
                throw new MissingComponentException($"{inputField?.name ?? "InputField"} placeholder text is missing.");
            }
            return text;
        }
    }
}

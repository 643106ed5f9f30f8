/*
 * Fills a TMP_Dropdown with recently used accounts from the shared cache and passes the player's
 * pick to the caller. UsedAccounts is kept most-recent-first: AddAccounts moves an account to the
 * front, RemoveAccount drops it, and each saves the cache and rebuilds the options. InitView binds
 * the dropdown, loads its options and subscribes to login results, so each successful login
 * records LastLoginAccount; OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Services.Accounts.Utils;
using BraroNia.Services.Accounts.Utils.UI;
using BraroNia.Services.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class AccountDropdown : BaseUIView, ISelectHandler
    {
        /// <summary>
        /// OnValueChange and OnSelectOption get the displayed option text, which may carry a "+86 "
        /// prefix. FilterRules is tested against the raw cached account.
        /// </summary>
        public Action<string> OnValueChange;
        public Action<string> OnSelectOption;
        public Func<string, bool> FilterRules;
        public TMP_InputField TargetInputField;

        private TMP_Dropdown accountsDropdown;

        /// <summary>
        /// Remove followed by Insert(0) keeps one copy at the front, so [a, b, c] with c added
        /// becomes [c, a, b].
        /// </summary>
        internal void AddAccounts(string account)
        {
            AccountStateManager.Instance.Core.Cache.UsedAccounts.Remove(account);
            AccountStateManager.Instance.Core.Cache.UsedAccounts.Insert(0, account);
            AccountStateManager.Instance.Core.Cache.SaveUsedAccounts();
            ViewLoadAccounts();
        }

        private void RemoveAccount(string account)
        {
            AccountStateManager.Instance.Core.Cache.UsedAccounts.Remove(account);
            AccountStateManager.Instance.Core.Cache.SaveUsedAccounts();
            ViewLoadAccounts();
        }

        private void ViewLoadAccounts()
        {
            // Rebuilding before InitView has bound the dropdown does nothing.
            if (accountsDropdown == null)
            {
                return;
            }
            accountsDropdown.ClearOptions();
            var accounts = AccountStateManager.Instance.Core.Cache.UsedAccounts;
            if (accounts != null)
            {
                var optionString = new List<string>();
                foreach (var account in accounts)
                {
                    if (!string.IsNullOrEmpty(account))
                    {
                        var value = account;
                        // China numbers are shown with "+86 " in front. The filter still sees the
                        // unprefixed account.
                        if (RegexUtil.IsChinaPhoneNumber(account))
                        {
                            value = "+86 " + account;
                        }

                        if (FilterRules == null || FilterRules(account))
                        {
                            optionString.Add(value);
                        }
                    }
                }

                optionString = optionString.Distinct().ToList();
                // With no accounts left, one blank option is added, so the dropdown never has zero
                // options and callers may receive "".
                if (optionString.Count <= 0)
                {
                    optionString.Add("");
                }

                accountsDropdown.AddOptions(optionString);
                accountsDropdown.RefreshShownValue();
                // Each option is 50 units tall, with the template capped at 150: two options give
                // 100, and five give 150.
                var height = optionString.Count * 50;
                height = height > 150 ? 150 : height;
                accountsDropdown.transform.Find("Template").GetComponent<RectTransform>().sizeDelta =
                    new Vector2(0, height);
            }
        }

        private void OnDropdownValueChanged(int value)
        {
            OnValueChange?.Invoke(accountsDropdown.options[value].text);
        }

        private void LoginResult(IResult<AccountSuccessResult, Failure<AccountFailResult>> result)
        {
            if (result.IsOk())
            {
                AddAccounts(AccountStateManager.Instance.State.View.LastLoginAccount);
            }
        }

        public override void InitView()
        {
            accountsDropdown = transform.GetComponent<TMP_Dropdown>();
            accountsDropdown.onValueChanged.AddListener(OnDropdownValueChanged);
            ViewLoadAccounts();
            SdkEvents.LoginResultAction += LoginResult;
            UiUtil.GetOrAddComponent<DropDownItemRemove>(accountsDropdown.template.Find("Viewport/Content/Item/Button").transform)
                .SetDropDown(accountsDropdown);
            base.InitView();
        }

        public void RefreshOptions()
        {
            ViewLoadAccounts();
        }

        /// <summary>
        /// Invoking the event fires its listeners with index 0 even when that index is already
        /// selected.
        /// </summary>
        public void InvokeFirstValue()
        {
            if (!hasInitView)
            {
                InitView();
            }

            // OnDropdownValueChanged, a listener of onValueChanged, forwards the first option.
            if (accountsDropdown.options.Count > 0)
            {
                accountsDropdown.onValueChanged.Invoke(0);
            }
        }

        public void OnDestroy()
        {
            SdkEvents.LoginResultAction -= LoginResult;
        }

        /// <summary>
        /// Reads the currently selected option. A registered callback takes precedence; otherwise
        /// the text is written straight into TargetInputField.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            if (accountsDropdown.options.Count > 0)
            {
                if (OnSelectOption != null)
                {
                    OnSelectOption(accountsDropdown.options[accountsDropdown.value].text);
                }
                else
                {
                    TargetInputField.text = accountsDropdown.options[accountsDropdown.value].text;
                }
            }
        }
    }
}

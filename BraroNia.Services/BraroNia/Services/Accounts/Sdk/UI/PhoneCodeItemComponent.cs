/*
 * Fills one row of a country dialing-code list. Awake finds the name, code, flag and button
 * children by path. Start sends button clicks to OnItemClicked, and SetCountryData writes the
 * country's localized name, its "+"-prefixed code and its flag sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using BraroNia.Services.Accounts.Utils;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    /// <summary>
    /// 国家代码列表项组件
    /// </summary>
    public class PhoneCodeItemComponent : MonoBehaviour
    {
        // UI组件引用
        private TMP_Text _countryNameText;
        private TMP_Text _phoneCodeText;
        private Image _countryFlagImage;
        private Button _itemButton;
        
        // 点击回调
        public Action OnItemClicked;
        
        /// <summary>
        /// A missing child makes Find return null and the chained GetComponent throw. The null
        /// checks in SetCountryData cover only children that exist but lack the component.
        /// </summary>
        private void Awake()
        {
            // 尝试获取UI组件
            _countryNameText = transform.Find("CountryNameText").GetComponent<TMP_Text>();
            _phoneCodeText = transform.Find("PhoneCodeText").GetComponent<TMP_Text>();
            _countryFlagImage =transform.Find("CountryFlagImage").GetComponent<Image>();
            _itemButton = transform.Find("ItemButton").GetComponent<Button>();   
        }
        
        /// <summary>
        /// The listener reads OnItemClicked when the click happens, so the callback can be set or
        /// replaced after Start has run.
        /// </summary>
        private void Start()
        {
            // 设置按钮点击事件
            _itemButton.onClick.AddListener(() =>
            {
                OnItemClicked?.Invoke();
            });
        }
        
        /// <summary>
        /// 设置国家数据
        /// </summary>
        /// <param name="country">国家数据</param>
        public void SetCountryData(CountryPhoneCode country, string gameLanguage)
        {
            // 设置国家名称
            if (_countryNameText != null)
            {
                // Uses case-sensitive string equality against SystemLanguage enum names, for
                // example "ChineseSimplified". Any other value, including null, falls through to
                // the English name.
                if (gameLanguage == UnityEngine.SystemLanguage.ChineseSimplified.ToString() || gameLanguage == UnityEngine.SystemLanguage.Chinese.ToString() || gameLanguage == UnityEngine.SystemLanguage.ChineseTraditional.ToString())
                {
                    _countryNameText.text = country.chinese_name;
                }
                else if (gameLanguage ==  UnityEngine.SystemLanguage.Vietnamese.ToString())
                {
                    _countryNameText.text = country.vietnam_name;
                }else
                {
                    _countryNameText.text = country.english_name;
                }
            }
            
            // 设置区号
            if (_phoneCodeText != null)
            {
                // For example, a phone_code of "84" is shown as "+84".
                _phoneCodeText.text = "+" + country.phone_code;
            }
            
            // 设置国旗
            if (_countryFlagImage != null && _countryFlagImage.isActiveAndEnabled)
            {
                // 从Resources文件夹加载国旗图片
                Sprite flagSprite = Resources.Load<Sprite>($"Flags/{country.country_code.ToLowerInvariant()}");
                // The flag is loaded from Flags/ plus the lowercased country code; for example,
                // "VN" loads "Flags/vn". If no sprite is found, or the image is inactive, the
                // image keeps its earlier sprite.
                if (flagSprite != null)
                {
                    _countryFlagImage.sprite = flagSprite;
                }
            }

        }

    }
}

/*
 * Drives a two-level phone country code picker: a collapsed row shows the current selection, and
 * tapping it opens a panel with a search box and a recycled scroll list. When the fields aren't
 * assigned in the editor, UseDefaultInitliaze must run before Start, because Start uses those
 * references and the shared static data it loads. Start narrows the data to the supported codes,
 * picks a default country from the tips language, and registers count, size and bind callbacks on
 * ScrollViewEx. Filtering and search rebuild _filteredCountries, which the list reads through
 * those callbacks. Choosing a row updates the labels, closes the panel and raises
 * OnPhoneCodeSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Services.Accounts.Utils.UI;
using CoreKit.Util.ScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    /// <summary>
    /// 电话区号选择器UI组件
    /// Phone Country Code Selector UI Component
    /// </summary>
    public class PhoneCodeSelectorComponent : MonoBehaviour
    {
        /// <summary>
        /// 默认初始化方法，用于不在编辑器里使用该UI时的初始化
        /// </summary>
        public void UseDefaultInitliaze()
        {
            // 将CountryPhoneCodeData.editor.cs编译为dll，所以无法读取Unity的Editor类文件，改为直接读取CountryPhoneCodeData.asset
            // Load the CountryPhoneCodeData asset
            if (countryCodeData==null)
            {
                // countryCodeData is static, so the asset is loaded only when no instance has set
                // it yet, and every instance shares it; Instantiate gives a runtime copy so the
                // asset itself is not changed.
                var codeData= Resources.Load<CountryPhoneCodeData>("CountryPhoneCodeData");
                if (codeData != null)
                {
                    countryCodeData = UnityEngine.Object.Instantiate(codeData);
                }
                else
                {
                    Debug.LogError("无法加载CountryPhoneCodeData资源");
                }
            }
            // These child paths must match the prefab hierarchy exactly, since every lookup is
            // dereferenced directly.
            firstLevelView = transform.Find("FirstLevelView").gameObject;
            // 设置引用
            selectedCountryText = transform.Find("FirstLevelView/SelectedCountryText").GetComponent<TMP_Text>();
            selectedPhoneCodeText = transform.Find("FirstLevelView/SelectedPhoneCodeText").GetComponent<TMP_Text>();
            secondLevelView = transform.Find("SecondLevelView").gameObject;
            searchInputField = secondLevelView.transform.Find("Header/SearchBar/InputField").GetComponent<TMP_InputField>();
            closeButton = secondLevelView.transform.Find("Header/CloseButton").GetComponent<Button>();
            clearSearchButton = secondLevelView.transform.Find("Header/SearchBar/ClearButton").GetComponent<Button>();
            
            // The list is set to vertical scrolling only and wired to the prefab's own Viewport,
            // Content and vertical Scrollbar children.
            RectTransform scrollView = transform.Find("SecondLevelView/ScrollViewEx").GetComponent<RectTransform>();
            recyclingListView = scrollView.GetOrAddComponent<ScrollViewEx>();
            recyclingListView.horizontal = false;
            recyclingListView.vertical = true;
            recyclingListView.content = scrollView.Find("Viewport/Content").GetComponent<RectTransform>();
            recyclingListView.viewport = scrollView.Find("Viewport").GetComponent<RectTransform>();
            recyclingListView.verticalScrollbar = scrollView.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
            recyclingListView.SetDefaultPoolSize(20);
            // The page size is the count of all countries in the data, not the smaller supported
            // subset.
            recyclingListView.SetDefaultPageSize(countryCodeData.countryCodes.Count);
            
            // One template row is instantiated under this object and disabled; the list clones it
            // for visible rows, so the template itself never shows.
            var templateItemPhoneCode= Instantiate(Resources.Load<GameObject>("AccountSdkPrefabs/PhoneCodeItem"), transform);
            // BindCountryItem needs PhoneCodeItemComponent on every row, so it is ensured on the
            // template before cloning.
            templateItemPhoneCode.transform.GetOrAddComponent<PhoneCodeItemComponent>();
            templateItemPhoneCode.gameObject.SetActive(false);
            recyclingListView.itemTemplate = templateItemPhoneCode.GetComponent<RectTransform>();
            
        }
        
        /// <summary>
        /// 电话区号数据
        /// </summary>
        public static CountryPhoneCodeData countryCodeData;

        /// <summary>
        /// 支持的国家和地区区号列表，先只开放中台和越南
        /// </summary>
        public static HashSet<string> SupportedPhoneCodeList = new HashSet<string>()
        {
            "86",
            "84",
        };
        
        /// <summary>
        /// 首次列表状态UI
        /// </summary>
        public GameObject firstLevelView;
        /// <summary>
        /// 首次列表状态的选择的国家名文本
        /// </summary>
        public TMP_Text selectedCountryText;
        /// <summary>
        /// 首次列表状态的选择的区号文本
        /// </summary>
        public TMP_Text selectedPhoneCodeText;

        /// <summary>
        /// 二级列表状态UI
        /// </summary>
        public GameObject secondLevelView;
        /// <summary>
        /// 可复用列表组件
        /// </summary>
        public ScrollViewEx recyclingListView;
        /// <summary>
        /// 搜索输入框
        /// </summary>
        public TMP_InputField searchInputField;
        /// <summary>
        /// 关闭按钮（X）
        /// </summary>
        public Button closeButton;
        /// <summary>
        /// 清除搜索按钮（X）
        /// </summary>
        public Button clearSearchButton;

        /// <summary>
        /// 区号单项预制体的尺寸
        /// </summary>
        public Vector2 itemSize = new Vector2(433, 45);

        /// <summary>
        /// 选中国家回调
        /// </summary>
        public event Action<CountryPhoneCode> OnPhoneCodeSelected;

        /// <summary>
        /// Backs the list view: ItemCountFunc and BindCountryItem both read it, and filtering
        /// either replaces or clears it.
        /// </summary>
        private List<CountryPhoneCode> _filteredCountries = new List<CountryPhoneCode>();
        private CountryPhoneCode _selectedCountry;
        /// <summary>
        /// Compared against SystemLanguage enum names such as "ChineseSimplified"; set through
        /// SetTipsLanguage.
        /// </summary>
        private string _tipsLanguage;

        private void Awake()
        {
            
        }
        /// <summary>
        /// Chinese variants select code 86, Vietnamese selects 84, and any other or unset language
        /// selects the first country of the sorted filtered list.
        /// </summary>
        private void GetDefaultSelectedPhoneCodeByTipsLanguage()
        {
            // 根据TipsLanguage字段来显示这个代码弹窗列表时，默认选中的国家
            if (this._tipsLanguage==SystemLanguage.ChineseSimplified.ToString()||this._tipsLanguage==SystemLanguage.ChineseTraditional.ToString()||this._tipsLanguage==SystemLanguage.Chinese.ToString())
            {
                SelectCountryByPhoneCode("86");
            }
            else if (this._tipsLanguage==SystemLanguage.Vietnamese.ToString())
            {
                SelectCountryByPhoneCode("84");
            }
            else
            {
                // First needs at least one supported country in the data; on an empty list it
                // throws.
                SelectCountryByPhoneCode(this._filteredCountries.First().phone_code);
            }
        }
        /// <summary>
        /// Filtering has to come before the default selection because the fallback reads the first
        /// entry of _filteredCountries.
        /// </summary>
        private void Start()
        {
            secondLevelView.SetActive(false);
            FilterBySupportedPhoneCode();
            GetDefaultSelectedPhoneCodeByTipsLanguage();
            
            // From here the list gets row count, row size and row binding through these callbacks
            // rather than holding data itself.
            recyclingListView.SetUpdateFunc(BindCountryItem);
            recyclingListView.SetItemSizeFunc(ItemSizeFunc);
            recyclingListView.SetItemCountFunc(ItemCountFunc);
            recyclingListView.UpdateData(false);
            // 设置按钮事件监听
            firstLevelView.GetComponent<Button>().onClick.AddListener(OpenSecondLevelView);
            closeButton.onClick.AddListener(CloseSecondLevelView);
            searchInputField.onValueChanged.AddListener(OnSearchTextChanged);
            // Clearing empties the box and reruns the search with empty text, which restores the
            // full supported list.
            clearSearchButton.onClick.AddListener(() =>
            {
                searchInputField.text = "";
                OnSearchTextChanged("");
            });
            
            // 更新显示选中的国家
            UpdateSelectedCountryDisplay();
        }

        private int ItemCountFunc()
        {
            return _filteredCountries.Count;
        }

        private Vector2 ItemSizeFunc(int index)
        {
            return itemSize;
        }

        /// <summary>
        /// 打开第二层列表视图
        /// </summary>
        private void OpenSecondLevelView()
        {
            // Each opening resets the search and shows the full supported list again.
            FilterBySupportedPhoneCode();
            secondLevelView.SetActive(true);
        }

        /// <summary>
        /// 按支持的区号过滤并刷新列表
        /// </summary>
        private void FilterBySupportedPhoneCode()
        {
            // 先清除搜索框输入
            _filteredCountries.Clear();
            // The search box is cleared so the shown list and the box text agree after the reset.
            searchInputField.text = String.Empty;
            // 过滤包含指定区号的国家
            if (countryCodeData != null && countryCodeData.countryCodes.Count > 0)
            {
                // FindAll returns a new list that replaces the cleared one; with no data the
                // cleared list stays empty.
                _filteredCountries =
                    countryCodeData.countryCodes.FindAll(a => SupportedPhoneCodeList.Contains(a.phone_code));
            }

            // Sorting uses English names, ignoring case, so row order is the same whatever the
            // display language.
            _filteredCountries.Sort((x, y) =>
                string.Compare(x.english_name, y.english_name, StringComparison.OrdinalIgnoreCase));
            // Refreshes the list view from the new contents of _filteredCountries.
            recyclingListView.UpdateDataIncrementally(true);
        }

        /// <summary>
        /// 关闭二级列表状态视图
        /// </summary>
        public void CloseSecondLevelView()
        {
            secondLevelView.SetActive(false);
        }
        
        /// <summary>
        /// 更新选中国家的显示
        /// </summary>
        private void UpdateSelectedCountryDisplay()
        {
            // With nothing selected both labels are blanked.
            if (_selectedCountry != null)
            {
                // 更新选中的国家显示，与列表行同一语言
                var isChinese = _tipsLanguage == SystemLanguage.ChineseSimplified.ToString() || _tipsLanguage == SystemLanguage.Chinese.ToString() || _tipsLanguage == SystemLanguage.ChineseTraditional.ToString();
                // Chinese variants show chinese_name, Vietnamese shows vietnam_name, and anything
                // else shows english_name.
                selectedCountryText.text = isChinese ? _selectedCountry.chinese_name
                    : _tipsLanguage == SystemLanguage.Vietnamese.ToString() ? _selectedCountry.vietnam_name : _selectedCountry.english_name;
                // A phone_code of "86" is shown as "+86".
                selectedPhoneCodeText.text = "+" + _selectedCountry.phone_code;
            }
            else
            {
                selectedCountryText.text = "";
                selectedPhoneCodeText.text = "";
            }
        }
        
        /// <summary>
        /// 搜索文本变化回调
        /// </summary>
        private void OnSearchTextChanged(string searchText)
        {
            _filteredCountries.Clear();

            // Empty search text takes the reset path, including its sort and refresh.
            if (string.IsNullOrEmpty(searchText))
            {
                // 没有搜索时，显示所有有区号的国家
                FilterBySupportedPhoneCode();
            }
            else
            {
                // 去除空格
                searchText = searchText.TrimEnd().TrimStart();
                // 去除+
                searchText = searchText.Replace("+", "");
                // Trimming and removing '+' turn " +84 " into "84"; only the English name
                // comparison is case-insensitive, Chinese names and codes are matched as typed.
                string searchTextLower = searchText.ToLower();

                // 搜索国家
                // 过滤包含指定区号的国家
                List<CountryPhoneCode> countries = new List<CountryPhoneCode>();
                if (countryCodeData != null && countryCodeData.countryCodes.Count > 0)
                {
                    // The supported subset is rebuilt from the full data on every change; search
                    // results keep data order and are not sorted.
                    countries = countryCodeData.countryCodes.FindAll(a => SupportedPhoneCodeList.Contains(a.phone_code));
                }

                if (countries.Count > 0)
                {
                    // A country matches when the text is contained in its English name, Chinese
                    // name or phone code, so "8" matches both 86 and 84.
                    foreach (var country in countries)
                    {
                        // 已经在之前过滤过了，这里不再检查是否有区号了
                        if (country.english_name.ToLower().Contains(searchTextLower) ||
                            country.chinese_name.Contains(searchText) ||
                            country.phone_code.Contains(searchText))
                        {
                            _filteredCountries.Add(country);
                        }
                    }
                }
            }

            recyclingListView.UpdateDataIncrementally(true);
        }
        
        /// <summary>
        /// 绑定列表项数据
        /// </summary>
        private void BindCountryItem(int index, RectTransform itemTransform)
        {
            // Guards against the list asking for an index beyond the current filtered results.
            if (index < 0 || index >= _filteredCountries.Count) return;

            var country = _filteredCountries[index];
            // The click handler is reassigned on every bind, so a recycled row always selects the
            // country it is now showing.
            var itemComponent = itemTransform.GetComponent<PhoneCodeItemComponent>();

            if (itemComponent == null)
            {
                // Without the component the row is logged and left unbound.
                Debug.LogError("CountryItemUI component missing on item prefab");
                return;
            }

            // 等待下一帧再设置数据，确保所有组件初始化完成
            StartCoroutine(SetDataNextFrame(itemComponent, country, _tipsLanguage));
            
            // 设置点击回调
            itemComponent.OnItemClicked = () => SelectCountry(country);
        }
        
        /// <summary>
        /// 跳帧设置数据
        /// </summary>
        private IEnumerator SetDataNextFrame(PhoneCodeItemComponent itemComponent, CountryPhoneCode country, string lang)
        {
            // Waiting one frame defers SetCountryData; country and language are passed as
            // arguments, so they are the values from bind time.
            yield return null;
            
            itemComponent.SetCountryData(country, lang);
        }
        
        /// <summary>
        /// 选择国家
        /// </summary>
        private void SelectCountry(CountryPhoneCode country)
        {
            // The selection is stored before the event fires, so listeners calling
            // GetSelectedCountry see the new value and a closed panel.
            _selectedCountry = country;
            UpdateSelectedCountryDisplay();
            
            // 关闭第二层视图
            CloseSecondLevelView();
            
            // 触发回调
            OnPhoneCodeSelected?.Invoke(_selectedCountry);
        }
        
        /// <summary>
        /// 获取当前选中的国家
        /// </summary>
        public CountryPhoneCode GetSelectedCountry()
        {
            return _selectedCountry;
        }
        
        /// <summary>
        /// 获取当前选中的区号
        /// </summary>
        public string GetSelectedPhoneCode()
        {
            // Returns an empty string rather than null when nothing is selected.
            return _selectedCountry?.phone_code ?? "";
        }

        /// <summary>
        /// Only stores the value; call it before Start so the default selection and labels use it,
        /// since neither is refreshed here.
        /// </summary>
        public void SetTipsLanguage(string language)
        {
            this._tipsLanguage = language;
        }

        public void SelectCountryByCountryCode(string countryCode)
        {
            // Searches the full data, not just supported codes, and takes the first match; no
            // match leaves the selection unchanged.
            var found= countryCodeData.countryCodes.Find((c) => { return c.country_code == countryCode; });
            if (found != null)
            {
                SelectCountry(found);
            }
        }
        
        public void SelectCountryByPhoneCode(string phoneCode)
        {
            // Takes the first entry in data order with this phone code, from all countries rather
            // than the supported subset; no match changes nothing.
            var found= countryCodeData.countryCodes.Find((c) => { return c.phone_code == phoneCode; });
            if (found != null)
            {
                SelectCountry(found);
            }
        }
    }
}

/*
 * Fills a CountryPhoneCodeData asset in Awake from a JSON list of countries. It is skipped with an
 * error log when the asset or the JSON is not assigned. Where the JSON gives no Vietnamese name,
 * the name is taken from a separate text asset whose lines hold a Chinese name, a tab, then the
 * Vietnamese name. Countries still without one are logged as errors, and parse failures are caught
 * and logged.
 */
using System;
using BraroNia.Services.Accounts.MEC;
using UnityEngine;
using Newtonsoft.Json;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    public class CountryPhoneCodeLoader : MonoBehaviour
    {
        public TextAsset countryCodesJson;
        public CountryPhoneCodeData countryCodeData;

        public TextAsset countriesVNName;
        void Awake()
        {
            if (countryCodeData == null)
            {
                Debug.LogError("CountryPhoneCodeData not assigned");
                return;
            }
            LoadCountryCodes();
        }

        void LoadCountryCodes()
        {
            if (countryCodesJson == null)
            {
                Debug.LogError("Country codes JSON file not assigned");
                return;
            }
            try
            {
                var countries = JsonConvert.DeserializeObject<System.Collections.Generic.List<CountryPhoneCode>>(countryCodesJson.text);
                var vnNames = countriesVNName.text.Split('\n');
                // The list is emptied before the new entries are added, so a failure after this
                // point leaves it empty.
                countryCodeData.countryCodes.Clear();
                foreach (var country in countries)
                {
                    if (String.IsNullOrEmpty(country.vietnam_name))
                    {
                        // Every line is scanned for each country missing a name, and a later
                        // matching line overwrites an earlier one.
                        foreach (var vnName in vnNames)
                        {
                            Debug.Log("line:" + vnName);
                            // A line with no tab, such as an empty last line after a final
                            // newline, is logged and skipped.
                            var splitIndex = vnName.IndexOf('\t');
                            if (splitIndex == -1)
                            {
                                Debug.LogError("line:" + vnName + " 出现错误");
                                continue;
                            }

                            var key = vnName.Substring(0, splitIndex);
                            if (key == country.chinese_name)
                            {
                                // Example: the line "A\tB " gives key "A" and, after trimming,
                                // sets vietnam_name to "B" on the country whose chinese_name is
                                // "A".
                                var vnField = vnName.Substring(splitIndex + 1);
                                // Trimming also removes a trailing carriage return left by
                                // splitting on '\n' only.
                                country.vietnam_name = vnField.TrimEnd().TrimStart();
                            }
                        }
                    }
                }
                foreach (var country in countries)
                {
                    if (String.IsNullOrEmpty(country.vietnam_name))
                    {
                        Debug.LogError("country:" + country.chinese_name + " not find vn name");
                    }
                }
                if (countries != null)
                {
                    countryCodeData.countryCodes.AddRange(countries);
                    Debug.Log($"Loaded {countries.Count} country codes");
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to parse country codes: " + e.Message);
            }
        }
    }

}

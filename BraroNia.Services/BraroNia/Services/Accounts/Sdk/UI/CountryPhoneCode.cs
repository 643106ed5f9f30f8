/*
 * One country's names in three languages, its country code and its dialing code; the loader fills
 * these fields from JSON by name.
 */
using System;

namespace BraroNia.Services.Accounts.Sdk.UI{
[Serializable]
public class CountryPhoneCode
{
    public string english_name;
    public string chinese_name;
    public string vietnam_name;
    public string country_code;
    public string phone_code;
}
}

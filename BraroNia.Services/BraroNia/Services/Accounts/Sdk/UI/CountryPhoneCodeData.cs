/*
 * Asset holding the country list; the Create menu makes new instances, and CountryPhoneCodeLoader
 * refills countryCodes in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraroNia.Services.Accounts.Sdk.UI{
    [CreateAssetMenu(fileName = "CountryPhoneCodeData", menuName = "PhoneSelector/Country Phone Code Data")]
    public class CountryPhoneCodeData : ScriptableObject
    {
        public List<CountryPhoneCode> countryCodes = new List<CountryPhoneCode>();
    }
}

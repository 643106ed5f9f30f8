/*
 * Namespaces stored values per cache id on top of the DataHelper singleton, so DataHelper must be
 * initialized first. Every key is the tag, a '#' and the CacheId, which keeps entries of different
 * caches apart. The used-account list is held in memory after the first read and written back
 * whenever it is replaced or SaveUsedAccounts is called.
 */
using System.Collections.Generic;

namespace BraroNia.Services.Core.Libs
{
    public class SdkCache
    {
        public string CacheId;

        public SdkCache(string cacheId)
        {
            this.CacheId = cacheId;
        }

        public string GetString(string tag)
        {
            // Example: tag "LastLoginSuccessAccount" with CacheId "main" reads key
            // "LastLoginSuccessAccount#main"; a missing key gives an empty string.
            return Singleton<DataHelper>.Instance.GetString(tag + '#' + this.CacheId, string.Empty);
        }

        public string GetString(string tag, string defaultValue)
        {
            return Singleton<DataHelper>.Instance.GetString(tag + '#' + this.CacheId, defaultValue);
        }

        public void SetString(string tag, string value)
        {
            Singleton<DataHelper>.Instance.SetString(tag + '#' + this.CacheId, value);
        }

        public void SaveObject<T>(string tag, T t)
        {
            Singleton<DataHelper>.Instance.SetObject(tag + '#' + this.CacheId, t);
        }

        public T GetObject<T>(string tag)
        {
            return Singleton<DataHelper>.Instance.GetObject<T>(tag + '#' + this.CacheId);
        }

        public void Delete(string tag)
        {
            Singleton<DataHelper>.Instance.DeleteKey(tag + '#' + this.CacheId);
        }

        public string LastLoginSuccessAccount
        {
            get
            {
                return this.GetString("LastLoginSuccessAccount");
            }

            set
            {
                this.SetString("LastLoginSuccessAccount", value);
            }
        }

        public string LastLoginSuccessPassword
        {
            get
            {
                return this.GetString("LastLoginSuccessPassword");
            }

            set
            {
                this.SetString("LastLoginSuccessPassword", value);
            }
        }

        private List<string> _usedAccounts;
        public List<string> UsedAccounts
        {
            get
            {
                // Loaded lazily once per instance; if nothing is stored, an empty list is created
                // and written so later reads find the key.
                if (_usedAccounts == null)
                {
                    _usedAccounts = this.GetObject<List<string>>("UsedAccounts");
                    if (_usedAccounts == null)
                    {
                        _usedAccounts = new List<string>();
                        this.SaveUsedAccounts();
                    }
                }

                // The live list is returned, so callers that add to it must call SaveUsedAccounts
                // to persist the change.
                return _usedAccounts;
            }

            set
            {
                _usedAccounts = value;
                this.SaveUsedAccounts();
            }
        }

        public void SaveUsedAccounts()
        {
            this.SaveObject<List<string>>("UsedAccounts", _usedAccounts);
        }

        public void DeleteUsedAccounts()
        {
            // Removes only the stored key; a list already loaded stays cached in this instance and
            // UsedAccounts keeps returning it.
            this.Delete("UsedAccounts");
        }
    }
}

/*
 * Extension methods that keep three kinds of account state in an SdkCache under fixed keys. The
 * saved User and Session are stored together as one SdkStateCache object, and a guest ID is stored
 * per distribution ID. A list of new-user IDs is updated by reading the whole list, changing it
 * and saving it back.
 */
using System;
using System.Collections.Generic;
using BraroNia.Services.Accounts.Sdk;
using BraroNia.Services.Core.Libs;
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Utils
{
    [Preserve]
    public class SdkStateCache
    {
        [Preserve]
        public User User { get; set; }
        [Preserve]
        public Session Session { get; set; }
    }
    
    public static class Cache
    {
        public static SdkStateCache GetSdkStateCache(this SdkCache cache)
        {
            return cache.GetObject<SdkStateCache>("SdkStateCache");
        }

        public static void ClearSdkStateCache(this SdkCache cache)
        {
            cache.Delete("SdkStateCache");
        }
        
        public static void SaveSdkStateCache(this SdkCache cache, SdkStateCache sessionInfo)
        {
            cache.SaveObject("SdkStateCache", sessionInfo);
        }


        /// <summary>
        /// Builds the per-distribution key, e.g. "abc" gives "GUEST_ID#abc". Since the field is
        /// assignable, replacing it changes every later lookup and leaves IDs saved under the old
        /// keys unreachable.
        /// </summary>
        public static Func<string, string> GuestIdCacheKey = (distroId) => $"GUEST_ID#{distroId}";
        public static string GetGuestId(this SdkCache cache, string distroId)
        {
            return cache.GetString(GuestIdCacheKey(distroId));
        }
        
        public static void SaveGuestId(this SdkCache cache, string distroId, string guestId)
        {
            cache.SetString(GuestIdCacheKey(distroId), guestId);
        }
        
        public static void ClearGuestId(this SdkCache cache, string distroId)
        {
            cache.Delete(GuestIdCacheKey(distroId));
        }

        internal static void SaveNewUser(this SdkCache cache,string userId)
        {
            var userIds = GetNewUsers(cache);
            if (userIds==null)
            {
                userIds = new List<string>();
                
            }
            // An ID already listed is skipped without a write, so the list holds each ID once.
            if (userIds.Contains(userId))
            {
                return;
            }
            userIds.Add(userId);
            cache.SaveObject("NEW_USER_IDS",userIds);
        }

        public static void RemoveUser(this SdkCache cache,string userId)
        {
            var userIds = GetNewUsers(cache);
            if (userIds==null)
            {
                return;
            }

            // Saves only when something was removed; removing the last ID saves an empty list
            // rather than deleting the key.
            if (userIds.Contains(userId))
            {
                userIds.Remove(userId);
                cache.SaveObject("NEW_USER_IDS",userIds);
            }
        }

        public static List<string> GetNewUsers(this SdkCache cache)
        {
            return cache.GetObject<List<string>>("NEW_USER_IDS");
        }

        public static void ClearNewUser(this SdkCache cache)
        {
            cache.Delete("NEW_USER_IDS");
        }
    }
}

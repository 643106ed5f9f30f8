/*
 * Exposes native device identifiers and network state through NativeUtil.
 */
using CoreKit.Util;
using UnityEngine;
using UnityEngine.Networking;

namespace BraroNia.Services.Core
{
    public class NativeAdapter
    {
        private const string DEFAULTUUID = "default_device_id";

        /// <summary>
        /// Recomputed on each read: when NativeUtil returns the placeholder held in DEFAULTUUID,
        /// the device unique identifier is used instead.
        /// </summary>
        public string DeviceId
        {
            get
            {
                string uuid = NativeUtil.GetUUID();
                if (uuid == DEFAULTUUID)
                {
                    uuid = NativeUtil.GetDeviceUniqueIdentifier();
                }

                return uuid;
            }
        }

        public static string GetUniqueId()
        {
            return NativeUtil.GetUniqueId();
        }

        /// <summary>
        /// True for any reachability other than NotReachable, that is carrier data or local
        /// network.
        /// </summary>
        public bool IsNetworkReachability => Application.internetReachability != NetworkReachability.NotReachable;

        public static string GetAndroidID()
        {
            return NativeUtil.GetAndroidID();
        }

        public static string GetIOS_UUID()
        {
            return NativeUtil.GetIOS_UUID();
        }
    }
}

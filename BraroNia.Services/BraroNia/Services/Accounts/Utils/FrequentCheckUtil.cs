/*
 * Throttles repeated actions per string tag and escalates a freeze when they come too fast. Each
 * tag keeps a history of click times, cached in memory and saved as JSON through DataHelper.
 * CheckFrequent appends the current time, trims and saves the history, then splits it into time
 * windows with Throttle. It locks when any window holds too many clicks. Settings and the growing
 * freeze duration sit in static dictionaries filled by FreshFreezeTime, which must run for a tag
 * before CheckFrequent or GetFreezeTime. GetUnFreezeTime exposes the end time the last check
 * computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraroNia.Services.Core.Libs;

namespace BraroNia.Services.Accounts.Utils
{
    public static class FrequentCheckUtil
    {
        // 点击数据
        private static Dictionary<string, List<DateTime>> clickData = new Dictionary<string, List<DateTime>>();

        // 数据校验的配置
        private static Dictionary<string, FrequentCheckConfig> FrequentCheckConfigDic = new Dictionary<string, FrequentCheckConfig>();

        // 被封禁的时间缓存
        private static Dictionary<string, float> FreezeTimeDic = new Dictionary<string, float>();

        // 被封禁的时间缓存
        private static Dictionary<string, DateTime> UnFreezeTimeDic = new Dictionary<string, DateTime>();

        /// <summary>
        /// Per-tag settings stored by FreshFreezeTime. CheckFrequent reads them through the
        /// dictionary indexer, so an unconfigured tag throws KeyNotFoundException.
        /// </summary>
        public struct FrequentCheckConfig
        {
            public float FreezeTime;

            /// <summary>
            /// Added to the tag's current freeze time on every lock, so freezes grow linearly: with
            /// FreezeTime 30 and Factorial 15, successive locks report 30, 45, 60.
            /// </summary>
            public float Factorial;

            /// <summary>
            /// Width of one grouping window in Throttle, measured from the window's first click.
            /// </summary>
            public int ThrottleMillSeconds;

            /// <summary>
            /// A window holding more than this many clicks triggers a lock; after a lock, this is
            /// also how many of the newest clicks are kept.
            /// </summary>
            public int CheckLockCount;

            /// <summary>
            /// The history is cut back to this many newest entries once it grows past twice this
            /// number.
            /// </summary>
            public int CacheCount;
        }

        /// <summary>
        /// Reads the history stored under "FrequentCheckCache_{tag}"; when nothing is stored it
        /// starts a new empty list.
        /// </summary>
        private static List<DateTime> LoadCache(string tag)
        {
            var saveData = DataHelper.Instance.GetString($"FrequentCheckCache_{tag}", "");
            LogHelper.Instance.Log($"{tag} cache is {saveData}");
            if (!string.IsNullOrEmpty(saveData))
            {
                return JsonHelper.Instance.ParseJson<List<DateTime>>(saveData);
            }

            return new List<DateTime>();
        }

        private static void SaveCache(string tag, List<DateTime> data)
        {
            var saveData = JsonHelper.Instance.ToJson<List<DateTime>>(data);
            DataHelper.Instance.SetString($"FrequentCheckCache_{tag}", saveData);
        }

        /// <summary>
        /// 添加一次时间
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static List<DateTime> AddDateCache(string tag, DateTime dateTime)
        {
            // Mutates the list held in clickData, so later calls see the new time even before
            // SaveCache runs.
            var frequentCache = GetDateCache(tag);
            frequentCache.Add(dateTime);
            LogHelper.Instance.Log($"clickData  {string.Join(",", frequentCache)}, add value is-{dateTime}");
            return frequentCache;
        }

        /// <summary>
        /// 获取这个
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static List<DateTime> GetDateCache(string tag)
        {
            // The history is loaded from storage only on the first request for a tag; later calls
            // return the same list instance, which all callers share.
            var success = clickData.TryGetValue(tag, out var frequentCache);
            if (!success)
            {
                // 加载时间缓存
                frequentCache = LoadCache(tag);
                clickData.Add(tag, frequentCache);
            }

            return frequentCache;
        }

        private static void ClearDateCache(List<DateTime> data, int CacheCount)
        {
            // Example with CacheCount 5: nothing happens until the list holds 11 entries, then
            // only the newest 5 are kept, so the list is rebuilt only now and then rather than on
            // every click.
            if (data.Count > Math.Max(0, CacheCount * 2))
            {
                var array = data.TakeLast(CacheCount).ToArray();
                data.Clear();
                data.AddRange(array);
            }
        }

        /// <summary>
        /// 检查是否存在
        /// </summary>
        /// <returns></returns>
        public static (bool, float) CheckFrequent(string tag)
        {
            // The current click is recorded before judging, so it counts toward its own window.
            var data = AddDateCache(tag, DateTime.Now);

            ClearDateCache(data, FrequentCheckConfigDic[tag].CacheCount);
            SaveCache(tag, data);

            // 进行缓存判定
            var throttleData = data
                .Throttle(FrequentCheckConfigDic[tag].ThrottleMillSeconds)
                .Select(a => a.Count)
                .ToArray();
            // throttleData holds the number of clicks in each window, oldest window first.
            LogHelper.Instance.Log($"{tag} throttleData is {string.Join(" ", throttleData)}");

            if (throttleData.Any(a => a > FrequentCheckConfigDic[tag].CheckLockCount))
            {
                // Only the newest CheckLockCount clicks survive a lock, so a further quick click
                // can push a window over the limit again at once.
                var array = data.TakeLast(FrequentCheckConfigDic[tag].CheckLockCount).ToArray();
                data.Clear();
                data.AddRange(array);

                SaveCache(tag, data);
                LogHelper.Instance.Log($"{tag} saveData is {string.Join(" ", data)}");

                // Passing true returns the freeze time before growth and raises the stored value
                // by Factorial for the next lock.
                var freezeTime = GetFreezeTime(tag, true);
                UnFreezeTimeDic[tag] = DateTime.Now.AddSeconds(freezeTime);
                return (true, freezeTime);
            }

            // Without a lock, the unfreeze time is still refreshed, using the current freeze time
            // and leaving it unchanged.
            UnFreezeTimeDic[tag] = DateTime.Now.AddSeconds(GetFreezeTime(tag));
            return (false, 0);
        }

        /// <summary>
        /// 获取解封的时间，如果没有找到，那么返回false
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static (bool, DateTime) GetUnFreezeTime(string tag)
        {
            // A tag never checked gives (false, default(DateTime)).
            var success = UnFreezeTimeDic.TryGetValue(tag, out var unFreezeTime);
            if (success)
            {
                return (true, unFreezeTime);
            }

            return (false, unFreezeTime);
        }

        /// <summary>
        /// 获取封禁日
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static float GetFreezeTime(string tag, bool addFactorial = false)
        {
            // The indexer throws for a tag never passed to FreshFreezeTime.
            var freezeTime = FreezeTimeDic[tag];
            if (addFactorial)
            {
                FreezeTimeDic[tag] += FrequentCheckConfigDic[tag].Factorial;
            }

            return freezeTime;
        }

        /// <summary>
        /// 设置改变封禁时间
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="freezeTime"></param>
        /// <param name="factorial"></param>
        public static void FreshFreezeTime(string tag, float freezeTime, float factorial, int millSeconds, int checkLockCount, int cache)
        {
            // Replaces the tag's whole configuration and resets its current freeze time to the
            // base value, discarding any Factorial growth.
            FrequentCheckConfigDic[tag] = new FrequentCheckConfig()
            {
                FreezeTime = freezeTime,
                Factorial = factorial,
                ThrottleMillSeconds = millSeconds,
                CheckLockCount = checkLockCount,
                CacheCount = cache
            };

            FreezeTimeDic[tag] = freezeTime;
        }

        /// <summary>
        /// 按时间进行，分组
        /// </summary>
        /// <param name="dateTimes"></param>
        /// <param name="millisecond"></param>
        /// <returns></returns>
        public static List<List<DateTime>> Throttle(this List<DateTime> dateTimes, int millisecond)
        {
            var resultList = new List<List<DateTime>>();

            var tempList = new List<DateTime>();
            foreach (var dateTime in dateTimes)
            {
                if (tempList.Count == 0)
                {
                    tempList.Add(dateTime);
                    continue;
                }

                // Windows are measured from their first element, not from the previous time: with
                // 1000 ms, times at 0, 400, 900 and 1200 ms give [0, 400, 900] and [1200].
                if ((dateTime - tempList[0]).TotalMilliseconds <= millisecond)
                {
                    tempList.Add(dateTime);
                }
                else
                {
                    resultList.Add(new List<DateTime>(tempList));
                    tempList.Clear();
                    tempList.Add(dateTime);
                }
            }

            // The last window is always appended, so an empty input yields one empty group, whose
            // count of 0 never triggers a lock.
            resultList.Add(new List<DateTime>(tempList));
            return resultList;
        }

        public static List<List<long>> Throttle(this List<long> unixLongData, int millisecond)
        {
            // Maps each value through ToDateTime, groups with the DateTime overload, then maps
            // every group back with Unix.
            return unixLongData.Select(a => a.ToDateTime())
                .ToList()
                .Throttle(millisecond)
                .Select(a => a.Select(x => x.Unix()).ToList())
                .ToList();
        }

        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> source, int N)
        {
            // Skips all but the last N items; when N is at least the count, every item is
            // returned.
            return source.Skip(Math.Max(0, source.Count() - N));
        }
    }
}

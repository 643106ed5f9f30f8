/*
 * Shows a short on-screen message that slides to a target height, stays for a given time, slides
 * back and then destroys itself. ShowTmpMsg loads the prefab once into a static cache and creates
 * a copy under the given canvas, placed above its siblings. It then passes the text and duration
 * to ShowMsg, whose coroutine runs the whole animation on unscaled time, so the message still
 * plays while Time.timeScale is 0.
 */
using System.Collections;
using BraroNia.Services.Core.Libs;
using UnityEngine;
using TMPro;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class UITempMsg : MonoBehaviour
    {
        const string prefabPath = "AccountSdkPrefabs/temp_message";
        public TMP_Text text;
        private static GameObject prefab;
        public static void ShowTmpMsg(Transform canvas, string msg, float seconds)
        {

            if (prefab == null)
            {
                prefab = Singleton<ResourcesHelper>.Instance.Load<GameObject>(prefabPath);
            }
            GameObject go = GameObject.Instantiate(prefab, canvas);
            go.transform.SetAsLastSibling();
            go.GetComponent<UITempMsg>().ShowMsg(msg, seconds);
        }

        /// <summary>
        /// 动画时长，自动播放出后消失
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="seconds"></param>
        public void ShowMsg(string msg, float seconds)
        {
            text.text = msg;
            StartCoroutine(ShowUI(seconds));
        }

        IEnumerator ShowUI(float stayTime, float movingTime = 0.25f)
        {
            var rectTransform = GetComponent<RectTransform>();
            float offsetY = 0;

            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                // Half the gap between the screen edge and the safe area. For example, in portrait
                // with a height of 2400 and a safeArea.yMax of 2300 this is 50, so the target y
                // becomes -50.
                offsetY = (Screen.height - Screen.safeArea.yMax) / 2;
            }
            else
            {
                offsetY = (Screen.width - Screen.safeArea.xMax) / 2;
            }
            float targetY = 0;
            float startY = rectTransform.anchoredPosition.y;
            // Only portrait with a nonzero gap moves the target; in every other case it stays 0.
            if (Mathf.Abs(offsetY) >= 0.00001f && Screen.orientation == ScreenOrientation.Portrait)
            {
                targetY = -Mathf.Abs(offsetY);
            }

            WaitForEndOfFrame frame = new WaitForEndOfFrame();
            float curTime = 0; //curTime计算出来的时间比传过来的时间稍微偏大一点，
            while (curTime <= movingTime)
            {
                curTime += Time.unscaledDeltaTime;
                // Each frame moves 7% of the remaining distance, so the motion depends on frame
                // rate: at 60 fps, about 16 frames leave roughly 31% of the gap, which the snap
                // after the loop closes.
                rectTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(rectTransform.anchoredPosition.y, targetY,0.07f));
                yield return frame;
            }

            rectTransform.anchoredPosition = new Vector2(0, targetY);
            yield return new WaitForSecondsRealtime(stayTime);

            // The slide back returns to the height the object had when the coroutine started.
            targetY = startY;
            startY = rectTransform.anchoredPosition.y;
            curTime = 0;
            while (curTime <= movingTime)
            {
                curTime += Time.unscaledDeltaTime;
                rectTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(rectTransform.anchoredPosition.y, targetY,0.07f));
                yield return frame;
            }
            rectTransform.anchoredPosition = new Vector2(0, targetY);
            Destroy(this.gameObject);
        }
    }
}

/*
 * Reports a press held longer than half a second of unscaled time: onLongTouch(true) fires once
 * when that point passes, and onLongTouch(false) fires on release after it. A new press restarts
 * the timer, and a release before the threshold stops it without a callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class LongTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action<bool> onLongTouch;
        private float longTouchTime = 0.5f;
        private bool longTouched;
        private Coroutine touching;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (touching != null)
            {
                StopCoroutine(touching);
            }

            touching = StartCoroutine(Touching());
        }

        IEnumerator Touching()
        {
            float time = 0;
            longTouched = false;
            // If onLongTouch is null, longTouched never gets set and the loop keeps polling until
            // release.
            while (!longTouched)
            {
                yield return null;
                time += Time.unscaledDeltaTime;
                if (time > longTouchTime && onLongTouch != null)
                {
                    onLongTouch(true);
                    longTouched = true;
                }
            }

            touching = null;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (longTouched)
            {
                onLongTouch(false);
            }

            if (touching != null)
            {
                StopCoroutine(touching);
                touching = null;
            }
        }
    }
}

/*
 * Shows the sprites on image one after another, interval seconds apart in scaled time, looping
 * while isRepeat holds and the component stays enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class SimpleAnimator : MonoBehaviour
    {
        public bool isRepeat = true;

        public Sprite[] sprites;

        public float interval = 0.1f;

        public Image image;

        private bool isActive;

        private void OnEnable()
        {
            isActive = true;
            if (sprites != null && sprites.Length > 0)
            {
                StartCoroutine(nameof(Animator));
            }
        }

        private void OnDisable()
        {
            isActive = false;
        }

        IEnumerator Animator()
        {
            // interval is read once per start, so a change takes effect on the next enable.
            var waitForSecond = new WaitForSeconds(interval);

            // isRepeat and isActive are checked only after a full pass through the sprites; with
            // isRepeat false, exactly one pass plays.
            do
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    image.sprite = sprites[i];
                    yield return waitForSecond;
                }
            } while (isRepeat && isActive);
        }
    }
}

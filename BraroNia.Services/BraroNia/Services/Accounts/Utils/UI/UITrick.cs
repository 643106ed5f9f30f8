/*
 * Turns a button into a two-state toggle that swaps its sprite, shows or hides an optional object,
 * and switches a set of input fields between masked and plain text. Each click flips MyState,
 * whose setter applies the visuals before storing the value. The state is reset to Unclick on
 * Awake and whenever the component is disabled, so a re-enabled toggle starts masked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class UITrick : MonoBehaviour
    {
        public Sprite UnClickSprite;
        public Sprite ClickSprite;
        public GameObject ShowOrHideGa;
        public TMP_InputField[] ClearOrCipherInputField;
        public Button button;
        public Image SpriteImage;
        private State _state = State.Unclick;

        /// <summary>
        /// Setting this always reapplies the visuals, even when the value is unchanged.
        /// </summary>
        public State MyState
        {
            get => _state;
            set
            {
                HandleState(value);
                _state = value;
            }
        }

        private void Awake()
        {
            // Fields left empty in the inspector fall back to this object's Button and to that
            // button's Image.
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            if (SpriteImage == null)
            {
                SpriteImage = button.transform.GetComponent<Image>();
            }
            button.onClick.AddListener(HandleTrick);
            MyState = State.Unclick;
        }

        private void OnDisable()
        {
            MyState = State.Unclick;
        }
        private void HandleTrick()
        {
            if (MyState == State.Unclick)
            {
                MyState = State.Clicked;
            }
            else
            {
                MyState = State.Unclick;
            }
        }
        void HandleState(State state)
        {
            switch (state)
            {
                case State.Unclick:
                    SpriteImage.sprite = UnClickSprite;
                    if (ShowOrHideGa)
                    {
                        ShowOrHideGa.gameObject.SetActive(false);
                    }
                    // Unclick masks each listed field as a password and Clicked shows its text,
                    // both through the UiUtil extensions.
                    if (ClearOrCipherInputField != null)
                    {
                        foreach (var item in ClearOrCipherInputField)
                        {
                            UiUtil.SetInputFieldInvisible(item);
                        }
                    }
                    break;
                case State.Clicked:
                    SpriteImage.sprite = ClickSprite;
                    if (ShowOrHideGa)
                    {
                        ShowOrHideGa.gameObject.SetActive(true);
                    }
                    if (ClearOrCipherInputField != null)
                    {
                        foreach (var item in ClearOrCipherInputField)
                        {
                            UiUtil.SetInputFieldVisible(item);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public enum State
        {
            Unclick,
            Clicked
        }

    }
}

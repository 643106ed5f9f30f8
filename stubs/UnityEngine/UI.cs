// Stand-in for Unity's UI side: RectTransform, Canvas, CanvasGroup, Sprite, ScriptableObject, the small helpers the
// screens call, and UnityEngine.UI (Graphic, Image, Selectable, Button, Toggle, ScrollRect, Scrollbar).
// No renderer: graphics hold their values; clicks arrive through EventSystem (EventSystems.cs).
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    /// <summary>interactable false makes the Selectables below it not interactable; blocksRaycasts false keeps
    /// the pointer from reaching the nodes below it.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Art is a blank placeholder: a sprite is its name.</summary>
    public class Sprite : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Camera : Behaviour
    {
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message) { }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class ColorUtility
    {
        static string Hex(float channel) => ((int)Math.Round(Mathf.Clamp01(channel) * 255)).ToString("X2");
        public static string ToHtmlStringRGB(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Empty here; Unity marks layout, vertices and material for rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        /// <summary>As in Unity: its own flag and every CanvasGroup above it.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // The walk runs to the root; Unity stops at a CanvasGroup with ignoreParentGroups set,
            // a flag this stub lacks.
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
            return true;
        }

        public virtual void Select() => EventSystem.SetSelectedGameObject(gameObject);

        /// <summary>As in Unity, an interactable Selectable selects itself when pressed.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Unity also requires the left button and a navigation mode other than None; the stub
            // checks neither.
            if (IsInteractable()) Select();
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any button clicks here; Unity's Button and Toggle react only to the left one.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Fires onValueChanged only when the value changes.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Scrollbar verticalScrollbar { get; set; }
        /// <summary>
        /// Only a stored value here; in Unity it is derived from the content and viewport bounds,
        /// and setting it scrolls.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}

// Stand-in for UnityEngine.EventSystems: the event data, the handler interfaces, and the event system through which a
// host presses and clicks nodes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Delivers pointer and selection events as Unity's input module does. There is no raycast: the host names the node
    /// under the pointer, which is reached when it is active and no enabled CanvasGroup above it blocks raycasts.
    /// A press goes to the first node, from there upwards, with an active pointer-down handler (a Selectable selects
    /// itself there), else with a click handler; the release goes to that node, and the click too when it is also the
    /// first click handler upwards of the node under the pointer. Selecting sends OnDeselect to the old node and
    /// OnSelect to the new one. An exception in a handler is logged.
    /// </summary>
    public static class EventSystem
    {
        static GameObject pressed, pressedOver;

        public static GameObject currentSelectedGameObject { get; private set; }

        public static void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData();
            Execute<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(data));
            currentSelectedGameObject = selected;
            Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        /// <summary>A press and a release on the node; false when the pointer cannot reach it.</summary>
        public static bool Click(GameObject target, Vector2 position = default) => PointerDown(target, position) && PointerUp(position);

        public static bool PointerDown(GameObject target, Vector2 position = default)
        {
            if (!Reachable(target)) return false;
            var data = new PointerEventData { position = position };
            if (HandlerOf<ISelectHandler>(target) != currentSelectedGameObject) SetSelectedGameObject(null);
            pressed = HandlerOf<IPointerDownHandler>(target);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            pressed ??= HandlerOf<IPointerClickHandler>(target);
            pressedOver = target;
            return true;
        }

        public static bool PointerUp(Vector2 position = default)
        {
            if (pressedOver == null) return false;
            var data = new PointerEventData { position = position, pointerPress = pressed };
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            var click = HandlerOf<IPointerClickHandler>(pressedOver);
            if (click != null && click == pressed) Execute<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            pressed = pressedOver = null;
            return true;
        }

        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts)) return false;
            return true;
        }

        static List<T> Handlers<T>(GameObject go) =>
            go == null ? new List<T>() : go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();

        static GameObject HandlerOf<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            foreach (var h in Handlers<T>(go))
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class AxisEventData : BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
}

// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, UIBehaviour, event data, handler interfaces) (engine not available here); EngineLoop.Pointer delivers the events.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        internal static GameObject s_Hovered;
        GameObject m_Selected;

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get { return m_Selected; } }
        /// <summary>
        /// Only the field changes here, while Unity also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// The pointer id is ignored and any hovered UI object or collider counts, while Unity asks
        /// its raycasters about that pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return s_Hovered && s_Hovered.activeInHierarchy && (s_Hovered.transform is RectTransform || s_Hovered.m_Components.Exists(c => c is Collider)); } // 3-D: the scene's PhysicsRaycaster

        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; }
    }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system passed in is not kept here, unlike Unity's, which stores it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

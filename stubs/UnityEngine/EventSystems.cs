// Stand-in for UnityEngine.EventSystems (Unity engine): UIBehaviour, the pointer handler interfaces and the event
// data that a test or host hands to them (e.g. button.OnPointerClick(new PointerEventData(null))).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Pointer event data carries only an entered object, position and press camera.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// Ignores the event system, which Unity's BaseEventData stores.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }

        public Vector2 position { get; set; }

        public Camera pressEventCamera { get; set; }
    }
}

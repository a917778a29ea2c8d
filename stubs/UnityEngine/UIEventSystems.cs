// Stand-in for the Unity engine's UnityEngine.EventSystems: UIBehaviour, the event data classes, EventSystem
// (current, selection) and the handler interfaces that the game's components implement.
namespace UnityEngine.EventSystems
{
	// base of the UI components: the engine's callbacks are virtual so that UI subclasses can override them
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		GameObject m_Selected;

		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get { return m_Selected; } }

		protected override void OnEnable() { current = this; }
		protected override void OnDisable() { if (current == this) current = null; }

		// selects the object and tells its ISelectHandler components, as the engine does when a field gets focus
		public void SetSelectedGameObject(GameObject selected)
		{
			if (m_Selected == selected) return;
			m_Selected = selected;
			if (selected == null) return;
			var data = new BaseEventData(this);
			foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled) h.OnSelect(data);
		}
	}

	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public float clickTime { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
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
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
}

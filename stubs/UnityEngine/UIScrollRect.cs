// Stand-in for the Unity engine's UnityEngine.UI.ScrollRect and the layout group components.
// The scroll position is kept as a normalized position (0..1 per axis, 1 = top); out of range, an elastic rect
// springs back into range when it is not being dragged.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// The scroll position here is a stored value that only the setters and LateUpdate change,
	/// unlike Unity, which derives it from where the content sits in the viewport.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler
	{
		public enum MovementType { Elastic = 1, Clamped = 2 }

		const float Elasticity = 0.1f;
		[SerializeField] RectTransform m_Content;
		Vector2 m_Position;
		bool m_Dragging;

		public RectTransform content { get { return m_Content; } }
		public bool horizontal { get; } = true;
		public bool vertical { get; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;

		public Vector2 normalizedPosition { get { return m_Position; } set { SetPosition(value); } }
		public float horizontalNormalizedPosition
		{
			get { return m_Position.x; }
			set { SetPosition(new Vector2(value, m_Position.y)); }
		}
		public float verticalNormalizedPosition
		{
			get { return m_Position.y; }
			set { SetPosition(new Vector2(m_Position.x, value)); }
		}

		void SetPosition(Vector2 p)
		{
			if (movementType == MovementType.Clamped) p = new Vector2(Mathf.Clamp01(p.x), Mathf.Clamp01(p.y));
			m_Position = p;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive()) m_Dragging = true;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
		}

		protected virtual void LateUpdate()
		{
			if (m_Dragging || movementType != MovementType.Elastic) return;
			var inRange = new Vector2(Mathf.Clamp01(m_Position.x), Mathf.Clamp01(m_Position.y));
			if (m_Position == inRange) return;
			m_Position = Vector2.Lerp(m_Position, inRange, Mathf.Min(1f, Time.unscaledDeltaTime / Elasticity));
			if (Vector2.Distance(m_Position, inRange) < 0.0001f) m_Position = inRange;
		}
	}

	/// <summary>
	/// These groups have empty bodies in this stub and place no children, unlike Unity's layout
	/// groups, which size and arrange them.
	/// </summary>
	public abstract class LayoutGroup : UIBehaviour { }
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

// Stand-in for the Unity engine's UnityEngine.UI.ScrollRect and the layout group components.
// The scroll position is kept as a normalized position (0..1 per axis, 1 = top); a drag moves it by the pointer's
// delta over the part of the content that does not fit in the view; an elastic rect springs back into range.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[SerializeField] RectTransform m_Content;
		Vector2 m_Position;
		bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public float elasticity { get; set; } = 0.1f;
		public float scrollSensitivity { get; set; } = 1f;
		public Vector2 velocity { get; set; }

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

		// content size beyond the view, per axis (0 when the content fits)
		Vector2 Overflow()
		{
			var view = transform as RectTransform;
			if (m_Content == null || view == null) return Vector2.zero;
			Rect c = m_Content.rect, v = view.rect;
			return new Vector2(Mathf.Max(0f, c.width - v.width), Mathf.Max(0f, c.height - v.height));
		}

		// content follows the pointer: moving it right or up shows the left or lower part
		void Move(Vector2 delta)
		{
			Vector2 range = Overflow(), p = m_Position;
			if (horizontal && range.x > 0f) p.x -= delta.x / range.x;
			if (vertical && range.y > 0f) p.y -= delta.y / range.y;
			SetPosition(p);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
			m_Dragging = true;
			velocity = Vector2.zero;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
			Move(eventData.delta);
			if (Time.unscaledDeltaTime > 0f) velocity = eventData.delta / Time.unscaledDeltaTime;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_Dragging = false;
		}

		public virtual void OnScroll(PointerEventData eventData)
		{
			if (!IsActive()) return;
			Move(-eventData.scrollDelta * scrollSensitivity);
		}

		protected virtual void LateUpdate()
		{
			if (m_Dragging || movementType != MovementType.Elastic) return;
			var inRange = new Vector2(Mathf.Clamp01(m_Position.x), Mathf.Clamp01(m_Position.y));
			if (m_Position == inRange) return;
			m_Position = Vector2.Lerp(m_Position, inRange, Mathf.Min(1f, Time.unscaledDeltaTime / Mathf.Max(elasticity, 0.0001f)));
			if (Vector2.Distance(m_Position, inRange) < 0.0001f) m_Position = inRange;
		}
	}

	public abstract class LayoutGroup : UIBehaviour { }
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}

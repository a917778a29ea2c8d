// Stand-in for the Unity engine's UnityEngine.UI controls: Selectable, ColorBlock, Button, Slider, Scrollbar,
// InputField, Dropdown. They keep their values and invoke their events' listeners; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color disabledColor;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

		// interactable itself and not blocked by a CanvasGroup above it
		public virtual bool IsInteractable() { return interactable && CanvasGroup.AllowsInteraction(transform); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		// a left click on an active, interactable button runs its listeners
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float m_MinValue, m_MaxValue = 1f, m_Value;
		bool m_WholeNumbers;

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }
		public SliderEvent onValueChanged { get; } = new SliderEvent();

		// kept inside [minValue, maxValue], and rounded when the slider takes whole numbers; a change is reported to
		// onValueChanged
		void Set(float v)
		{
			v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	// the game only reads it: it keeps the values it starts with
	public class Scrollbar : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		public Direction direction { get; }
		public float value { get; }
		public float size { get; } = 0.2f;
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] Text m_TextComponent;
		string m_Text = "";

		public SubmitEvent onEndEdit { get; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } }   // the old name

		// the shown text follows; a change is reported to onValueChanged
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				if (m_TextComponent) m_TextComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public string text { get; set; }
		}
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] Text m_CaptionText;
		List<OptionData> m_Options = new List<OptionData>();
		int m_Value;

		public Text captionText { get { return m_CaptionText; } }
		public List<OptionData> options { get { return m_Options; } }
		public DropdownEvent onValueChanged { get; } = new DropdownEvent();

		// a new choice (kept within the options) is shown in the caption, then reported to onValueChanged
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
				if (v == m_Value) return;
				m_Value = v;
				if (m_CaptionText && v < m_Options.Count) m_CaptionText.text = m_Options[v].text;
				onValueChanged.Invoke(v);
			}
		}
	}
}

// Stand-in for the Unity engine's UnityEngine.UI controls: Selectable, ColorBlock, Button, Slider, Scrollbar,
// InputField, Dropdown. They keep their values and invoke their events' listeners; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white,
					highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
					colorMultiplier = 1f,
					fadeDuration = 0.1f,
				};
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		// interactable itself and not blocked by a CanvasGroup above it
		public virtual bool IsInteractable() { return interactable && CanvasGroup.AllowsInteraction(transform); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// a left click on an active, interactable button runs its listeners
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		float m_MinValue, m_MaxValue = 1f, m_Value;
		bool m_WholeNumbers;

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		// kept inside [minValue, maxValue], and rounded when the slider takes whole numbers
		void Set(float v)
		{
			v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			m_Value = m_WholeNumbers ? Mathf.Round(v) : v;
		}
	}

	public class Scrollbar : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		float m_Value, m_Size = 0.2f;

		public Direction direction { get; set; }
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] Text m_TextComponent;
		string m_Text = "";
		int m_CharacterLimit;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }   // the old name
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Mathf.Max(0, value); text = m_Text; } }

		// cut to the character limit; the shown text follows; a change is reported to onValueChanged
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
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

		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); } }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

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

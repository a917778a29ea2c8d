// Stand-in for the Unity engine's UnityEngine.UI graphics: Graphic, MaskableGraphic, Text, Image, RawImage.
// They keep their state; the cross-fades run over simulated time on the CanvasRenderer; nothing is drawn.
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;
		Material m_Material;
		CanvasRenderer m_CanvasRenderer;
		int m_FadeId;   // a newer fade makes the running one stop

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (!m_CanvasRenderer) m_CanvasRenderer = GetComponent<CanvasRenderer>();
				if (!m_CanvasRenderer) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				return m_CanvasRenderer;
			}
		}

		// fades the CanvasRenderer's alpha (the graphic's own colour stays) to alpha over duration seconds
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color to = canvasRenderer.GetColor();
			to.a = alpha;
			CrossFade(to, duration, ignoreTimeScale);
		}

		// a zero duration, or a graphic that is not active, takes the target at once
		void CrossFade(Color to, float duration, bool unscaled)
		{
			int id = ++m_FadeId;
			if (duration <= 0f || !isActiveAndEnabled) canvasRenderer.SetColor(to);
			else StartCoroutine(CoFade(id, canvasRenderer.GetColor(), to, duration, unscaled));
		}

		IEnumerator CoFade(int id, Color from, Color to, float duration, bool unscaled)
		{
			for (float t = 0f; t < duration;)
			{
				yield return null;
				if (id != m_FadeId) yield break;
				t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetColor(Color.Lerp(from, to, t / duration));
			}
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;

		// laid out plainly: a full-width character is fontSize wide, a half-width one half of that; markup tags
		// take no room; the widest line gives the width
		public float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in ShownText.Split('\n'))
				{
					float w = 0f;
					foreach (char c in line) w += (c < 0x1100 || (c >= 0xFF61 && c <= 0xFF9F) ? 0.5f : 1f) * fontSize;
					if (w > widest) widest = w;
				}
				return widest;
			}
		}
		string ShownText { get { return Regex.Replace(m_Text, @"</?(b|i|size|color|material|quad)(=[^>]*)?>", ""); } }
	}

	public class Image : MaskableGraphic
	{
		float m_FillAmount = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}

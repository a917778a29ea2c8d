// Stand-in for the Unity engine's Canvas, CanvasRenderer and CanvasGroup: they keep their state; nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		[SerializeField] Camera m_WorldCamera;
		public Camera worldCamera { get { return m_WorldCamera; } }
		public int sortingOrder { get; set; }
	}

	// what the canvas would draw for a UI element: its colour, alpha and material
	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		Material m_Material;
		Texture m_Texture;

		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
		public void SetMaterial(Material material, Texture texture) { m_Material = material; m_Texture = texture; }
		public Material GetMaterial() { return m_Material; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;

		// false when this group or a parent group is not interactable
		internal static bool AllowsInteraction(Transform from)
		{
			for (Transform t = from; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
			return true;
		}
	}
}

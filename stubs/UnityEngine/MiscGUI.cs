// Stand-in for the Unity engine's immediate-mode GUI and editor gizmos (UnityEngine.GUI, GUIStyle, GUIStyleState, Gizmos).
// Nothing is drawn: there is no screen. Styles keep their values.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
		public int fontSize { get; set; }
	}

	public static class GUI
	{
		// Draws an editable text area; with no user to edit it, the text comes back unchanged.
		public static string TextArea(Rect position, string text) { return text; }
	}

	// Scene-view drawing aids; editor only, so nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}

using UnityEngine;

/// <summary>
/// GUI の表示単位 (ビュー) を管理する
/// One view of the GUI: a root object whose camera draws it. Other objects reach the view's camera
/// through this component.
/// </summary>
public class GuiViewManager : MonoBehaviour
{
	[SerializeField]
	private Camera m_Camera;		// このビューを描画するカメラ

	public Camera Camera { get { return m_Camera; } }
}

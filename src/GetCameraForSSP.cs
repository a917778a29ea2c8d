/*
 * Hands the GUI view manager's camera to the SpriteStudio draw manager on the same object whenever
 * that manager has no camera.
 */
using UnityEngine;

/**
 * SpritePackのカメラ取る
 */
public class GetCameraForSSP : MonoBehaviour {
	
	[SerializeField]
	private GameObject m_ViewManager;

	private GuiViewManager m_GuiViewManager;

	private Script_SpriteStudio_ManagerDraw m_ManagerDraw;

	/// <summary>
	/// Looks the component up once and caches it; it returns null when no view manager object is
	/// assigned.
	/// </summary>
	private GuiViewManager GuiViewManager {
		get {
			if (m_ViewManager == null) {
				return null;
			}
			if (m_GuiViewManager == null) {
				m_GuiViewManager = m_ViewManager.GetComponent<GuiViewManager>();
			}
			return m_GuiViewManager;
		}
	}
	
	private Script_SpriteStudio_ManagerDraw ManagerDraw {
		get {
			if (m_ManagerDraw == null) {
				m_ManagerDraw = gameObject.GetComponent<Script_SpriteStudio_ManagerDraw>();
			}
			return m_ManagerDraw;
		}
	}

	/// <summary>
	/// This check runs every frame, so a camera cleared later is filled in again.
	/// </summary>
	void Update () {
		if (ManagerDraw.InstanceCamera == null) {
			ManagerDraw.InstanceCamera = GuiViewManager.Camera;
		}
	}
}

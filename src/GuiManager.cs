using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI の画面情報を管理する
/// Holds the pixel-to-unit scale of the 2D layers and the current screen size, and keeps every
/// registered GUI camera's orthographic size so that PixelsToUnits pixels make one unit at any
/// resolution. The scene's object is named "GuiManager" (AdvGraphicObjectManager finds it by name).
/// </summary>
public class GuiManager : MonoBehaviour
{
	[SerializeField]
	private int m_PixelsToUnits = 100;		// 1unit当たりのピクセル数

	private int m_CurrentWidth = 0;
	private int m_CurrentHeight = 0;

	private List<Camera> m_GUICameraList = new List<Camera>();

	private static GuiManager m_Instance = null;

	public int PixelsToUnits { get { return m_PixelsToUnits; } }
	public int CurrentWidth { get { return m_CurrentWidth; } }
	public int CurrentHeight { get { return m_CurrentHeight; } }

	/// <summary>
	/// Returns null when the scene has no GuiManager.
	/// </summary>
	public static GuiManager GetInstance()
	{
		if( m_Instance == null )
		{
			m_Instance = FindObjectOfType<GuiManager>();
		}
		return m_Instance;
	}

	void Awake()
	{
		m_CurrentWidth = Screen.width;
		m_CurrentHeight = Screen.height;
	}

	// 画面サイズが変わったらカメラを更新する
	void Update()
	{
		if( m_CurrentWidth == Screen.width && m_CurrentHeight == Screen.height )
		{
			return;
		}
		m_CurrentWidth = Screen.width;
		m_CurrentHeight = Screen.height;

		foreach( Camera camera in m_GUICameraList )
		{
			UpdateCamera( camera );
		}
	}

	public void RegisterGUICamera( Camera camera )
	{
		if( !m_GUICameraList.Contains( camera ) )
		{
			m_GUICameraList.Add( camera );
		}
		UpdateCamera( camera );
	}

	public void UnregisterGUICamera( Camera camera )
	{
		m_GUICameraList.Remove( camera );
	}

	// 高さの半分をunitに換算した値が正射影サイズ (例: 640px, 100px/unit なら 3.2)
	private void UpdateCamera( Camera camera )
	{
		if( camera != null && camera.orthographic )
		{
			camera.orthographicSize = m_CurrentHeight / 2.0f / m_PixelsToUnits;
		}
	}
}

/*
 * Moves this object along its local z to a depth worked out from the camera's field of view and
 * the screen size, scales it by m_ZScale, and gives every child renderer one sorting order from
 * its distance to the camera. Init stores the camera and GuiManager's current screen size, then
 * runs Update at once so the layout is right before the first frame; Update then repeats it each
 * frame.
 */
using UnityEngine;

// SpriteStudio用のレンダラー。サイズを固定して、100pixcelを1 unitにする。
public class EventSpriteStudioRenderer : MonoBehaviour
{
	[SerializeField]
	private Camera m_Camera; // 使用するカメラ。

	[SerializeField]
	private float m_ZScale = 1.0f;

	private float m_SortingOrderCorrect = 100.0f;

	private int	m_ScreenWidth = 1136;
	private int m_ScreenHeight = 640;

	public int W{ get{ return m_ScreenWidth; } }
	public int H{ get{ return m_ScreenHeight; } }

	public int PixelsToUnits { get { return GuiManager.GetInstance().PixelsToUnits; } }

	// カメラを受け取る。
	public void Init(Camera camera)
	{
		m_Camera = camera;
		m_ScreenWidth = GuiManager.GetInstance().CurrentWidth;
		m_ScreenHeight = GuiManager.GetInstance().CurrentHeight;

		Update();
	}

	public void Update()
	{
		// 焦点距離。
		float focallength = FocalLength(m_Camera.fieldOfView, m_ScreenWidth / 100);
		// 座標をカメラに近づける。
		Vector3 localPos = transform.localPosition;
		localPos.z = focallength * m_ZScale;
		transform.localPosition = localPos;

		transform.localScale = new Vector3(1.0f * m_ZScale, 1.0f * m_ZScale, 1.0f * m_ZScale);


		// 3Dっぽく扱っているので、カメラからの距離を求める。
		float distance = Vector3.Distance(m_Camera.transform.position, transform.position);
		// 距離で手前と奥を決める。
		int finalOrder = 10000 - (int)(distance * m_SortingOrderCorrect);
		// Closer objects get a higher order and are drawn over farther ones: a distance of 3.5
		// gives 10000 - 350 = 9650.
		Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sortingOrder = finalOrder;
		}
	}

	// 焦点距離取得。カメラの位置を3Dの基点に近づけるための値。
	private float FocalLength(float fov, float aperture)
	{
		// radに変換。
		float rad = (fov / 2) * Mathf.Deg2Rad;
		// 距離計算。
		float distance = 0.5f / (Mathf.Tan(rad) / aperture);
		// 画面の縦横比で補正。
		distance *= (float)m_ScreenHeight / (float)m_ScreenWidth;

		// The result is 0.5 * aperture / tan(fov/2) * height/width; for a fov of 60, an aperture
		// of 11 (1136 / 100 in integer division) and a 1136x640 screen, it is about 5.37.
		return distance;
	}
}

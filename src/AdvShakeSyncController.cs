using UnityEngine;

/// <summary>
/// シェイク時のカメラ同期制御
/// </summary>
public class AdvShakeSyncController : MonoBehaviour {
	/// <summary>
	/// main
	/// </summary>
	private AdvShakeController m_Main = null;

	/// <summary>
	/// mainの設定
	/// </summary>
	public AdvShakeController Main {
		set {
			m_Main = value;
		}
	}
	private Vector3 m_OriginalPos = Vector3.zero;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Recorded once so the camera returns to where it stood before the shake.
		m_OriginalPos = transform.position;
	}

	/// <summary>
	/// シェイク終了処理　⇒デリゲート先から呼んでね
	/// </summary>
	public void OnShakeEnd()
	{
		transform.position = m_OriginalPos;

		// Only this component is removed; the camera object stays.
		Destroy(this);
	}

	/// <summary>
	/// 毎フレーム呼ばれる関数
	/// </summary>
	void Update() {

		if( m_Main != null ){
			// Follows the main controller's world position frame by frame, including its random
			// offsets.
			transform.position = m_Main.gameObject.transform.position;
		}
	}
}

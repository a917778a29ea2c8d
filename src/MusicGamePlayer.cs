using UnityEngine;

/// <summary>
/// 音楽ゲームのプレイヤー操作 (剣振りとバリア回転)
/// Sits on the live game's unit. After Init the sword is held out and the barrier turns around
/// the unit in scaled time, so it stops while the live is paused.
/// </summary>
public class MusicGamePlayer : MonoBehaviour
{
	[SerializeField]
	private GameObject	m_Sword;					// 剣
	[SerializeField]
	private GameObject	m_Barrier;					// バリア
	[SerializeField]
	private float		m_BarrierRotSpeed = 90.0f;	// バリアの回転速度(度/秒)

	private bool		m_InitEnd;

	// 初期化
	public void Init()
	{
		m_Sword.SetActive(true);
		m_Barrier.SetActive(true);
		m_Barrier.transform.localRotation = Quaternion.identity;
		m_InitEnd = true;
	}

	void Update()
	{
		if (!m_InitEnd)
		{
			return;
		}

		// バリア回転
		m_Barrier.transform.Rotate(0.0f, m_BarrierRotSpeed * Time.deltaTime, 0.0f);
	}
}

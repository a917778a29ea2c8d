using UnityEngine;

/// <summary>
/// 揺れ物に当てる風.
/// Placed on the root of a costume part. Every frame it hands a wind force to each ChainManager
/// below it; the strength wanders randomly around the set power so the hair does not sway in
/// step.
/// </summary>
[DisallowMultipleComponent]
public class RandomWind : MonoBehaviour
{
	/// <summary>風向き.</summary>
	[SerializeField]
	private Vector3 m_Direction = new Vector3(-1.0f, 0.0f, 0.0f);

	/// <summary>風の強さ.</summary>
	[SerializeField]
	private float m_Power = 0.01f;

	/// <summary>強さの揺らぎ(0.5 なら 0.5倍から1.5倍).</summary>
	[SerializeField]
	private float m_RandomRate = 0.5f;

	/// <summary>揺らぎの目標を変える間隔(秒).</summary>
	[SerializeField]
	private float m_ChangeTime = 0.5f;

	private ChainManager[] m_ChainManagerList = null;
	private float m_Rate = 1.0f;
	private float m_TargetRate = 1.0f;
	private float m_Time = 0.0f;

	public void SetDirection(Vector3 direction)
	{
		m_Direction = direction;
	}

	public void SetPower(float power)
	{
		m_Power = power;
	}

	void Update()
	{
		if (m_ChainManagerList == null)
		{
			m_ChainManagerList = GetComponentsInChildren<ChainManager>(true);
		}

		// A new random target every m_ChangeTime seconds, approached smoothly in between.
		m_Time += Time.deltaTime;
		if (m_ChangeTime <= m_Time)
		{
			m_Time = 0.0f;
			m_TargetRate = 1.0f + Random.Range(-m_RandomRate, m_RandomRate);
		}
		m_Rate = Mathf.MoveTowards(m_Rate, m_TargetRate, Time.deltaTime * 2.0f * m_RandomRate / m_ChangeTime);

		Vector3 force = m_Direction * (m_Power * m_Rate);
		for (int i = 0; i < m_ChainManagerList.Length; i++)
		{
			if (m_ChainManagerList[i] == null)
			{
				continue;
			}

			m_ChainManagerList[i].SetWindForce(force);
		}
	}
}

/*
 * Makes a light flicker by blending its color between a previous and a next target, picking the
 * next target at the end of every interval as the start color scaled by a random factor.
 */
using UnityEngine;

/// <summary>
/// FlashLight
/// Unity version 5.5.0f3
/// 雷等を表現するスクリプトです
/// </summary>
public class FlashLight : MonoBehaviour 
{
	public	Light m_Light;

	//点滅間隔
	[SerializeField]
	private float m_IntervalTime;
	private float m_IntervalCount;

	//ランダム幅
	[SerializeField]
	private float m_RandomWidth;

	//点滅回数
	[SerializeField]
	private int	m_FlashCount;

	//元の色
	[SerializeField]
	[Tooltip("ライトの元の色")]
	private Color m_StartColor;
	
	//前の色
	private Color m_OldColor;
	//次の色
	private Color m_NextColor;

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update()
	{
		//点滅回数が０ならリターン
		if (m_FlashCount == 0)
		{
			return;
		}

		// With an interval of zero the else branch runs every frame, so the ratio below is never
		// divided by zero.
		m_IntervalCount += Time.deltaTime;

		//インターバルの時間を越えていなければ補間
		if (m_IntervalCount < m_IntervalTime)
		{
			//補間
			Color newColor = Color.Lerp(m_OldColor, m_NextColor, m_IntervalCount / m_IntervalTime);
			m_Light.color = newColor;
		}
		else
		{
			//指定した色
			Color newColor = Color.Lerp(m_OldColor, m_NextColor, 1.0f);
			m_Light.color = newColor;
			m_IntervalCount = 0.0f;

			// A count of -1 is never decremented, so the light flickers until SetFlash changes it;
			// other counts stop at zero.
			if (m_FlashCount != -1)
			{
				--m_FlashCount;
			}

			m_OldColor = m_NextColor;
			// With width 0.2 the factor falls between 0.8 and 1.2, and it scales alpha as well as
			// RGB.
			m_NextColor = m_StartColor * Random.Range(1.0f - m_RandomWidth, 1.0f + m_RandomWidth);
		}
	}


	//外から叩くメソッド
	public void SetFlash(float intervalTime,float randomWidth,int flashCount)
	{
		if (m_FlashCount == 0)
		{
			m_StartColor = m_Light.color;
		}

		m_IntervalTime = intervalTime;
		m_IntervalCount = 0.0f;

		m_RandomWidth = randomWidth;
		m_FlashCount = flashCount;
		m_StartColor = m_Light.color;
	}
}

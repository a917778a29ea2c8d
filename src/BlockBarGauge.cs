/*
 * Shows progress as a row of bar objects and turns on a share of them in proportion to count over
 * maxCount.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * ブロック進行担当
 */
public class BlockBarGauge : MonoBehaviour {

//----- メンバー変数 -----//

	[SerializeField]
	private List<GameObject> m_BarObject = new List<GameObject>();


	private int m_NowBlockCount;


//----- メンバー関数 -----//

	/**
	 * 初期化
	 */
	public void Init(int startCount, int maxCount) {

		// With no bars configured there is nothing to show, so the first update is skipped.
		if(m_BarObject == null || m_BarObject.Count == 0) {
			return;
		}

		UpdateBar(startCount, maxCount);
	}

	/**
	 * ブロックバー変動
	 */
	public void UpdateBar(int count, int maxCount) {

		// 現在の割合からバー総数を割り出す
		float rate = (float)count / (float)maxCount;
		// The value is truncated toward zero. For example, count 3 of 10 with 8 bars gives 2.4, so
		// 2 bars show, and a full row needs count to reach maxCount.
		float num = rate * m_BarObject.Count;

		m_NowBlockCount = (int)num;

		for(int i=0; i < m_BarObject.Count; i++) {
			
			if(i < m_NowBlockCount) {
				m_BarObject[i].SetActive(true);
			}
			else {
				m_BarObject[i].SetActive(false);
			}
		}

	}
}

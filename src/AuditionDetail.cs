/*
 * Fills in an audition detail window: it exposes the frame, title, time-limit and entry-price
 * widgets, and rebuilds the difficulty icon row from an audition score.
 */
using UnityEngine;

using UnityEngine.UI;

using MiniJSON;

/**
 * オーディション詳細Window
 */
public class AuditionDetail : MonoBehaviour {

	[SerializeField]
	private Image		m_AuditionFrame; // オーディション情報背景
	[SerializeField]
	private Text		m_AuditionTitle; // オーディションタイトル
	[SerializeField]
	private Text		m_TimeLimit; // 制限時間テキスト
	[SerializeField]
	private Text		m_EntryPrice; // 参加費欄
	[SerializeField]
	private Image		m_PrizeIcon; // 報酬アイコン

	[Header("難易度情報")]
	/** アイコンの登録先 */
	[Tooltip("アイコンの登録先")]
	[SerializeField]private RectTransform	m_AuditionRank;
	/** 難易度アイコンのプレハブ */
	[SerializeField]private GameObject		m_AuditionRankIconPrefab;

	public Image AuditionFrame {
		get{ return m_AuditionFrame; }
	}
	
	public Text AuditionTitle {
		get{ return m_AuditionTitle; }
	}

	public Text TimeLimit {
		get{ return m_TimeLimit; }
	}

	public Text EntryPrice {
		get{ return m_EntryPrice; }
	}

	/**
	 * 難易度アイコンの設定
	 * num :オーディション実績点
	 */
	public void SetAuditionRankIcon(int num) {
		// 難易度アイコンを削除
		m_AuditionRank.DestroyChildren();

		// Score bands map to 1 to 5 icons. For example, 25 falls in 20 to 39 and gives 3. A
		// negative score, or one of 100 or more, leaves rank 0, so the row stays empty after the
		// clear above.
		int rank = 0;
		if (0 <= num && num <= 9) {
			rank = 1;
		}
		else if (10 <= num && num <= 19) {
			rank = 2;
		}
		else if (20 <= num && num <= 39) {
			rank = 3;
		}
		else if (40 <= num && num <= 59) {
			rank = 4;
		}
		else if (60 <= num && num <= 99) {
			rank = 5;
		}

		// アイコンの生成と、難易度アイコンの親の直下に生成する
		for (int i = 0; i < rank; ++i) {
			GameObject ob = GameObject.Instantiate(m_AuditionRankIconPrefab) as GameObject;
			// Passing false keeps each icon's prefab-local position, rotation and scale under the
			// row.
			ob.transform.SetParent(m_AuditionRank, false);
			
		}
	}
}

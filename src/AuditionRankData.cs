/// <summary>
/// オーディションランキングの1人分 (AuditionRankingInfo の各リスト, AuditionResult)
/// m_Accept tells whether the rank passes; the pass line is drawn where it changes down the list.
/// m_Player marks the user's own row. The social ID is nine characters, shown as 123-456-789.
/// </summary>
public class AuditionRankData
{
	public int				m_Rank;			// 順位
	public int				m_Score;		// 得点
	public bool				m_Accept;		// 合格圏内
	public bool				m_Player;		// 自分
	public string			m_NickName;		// マネージャー名
	public string			m_SocialID;		// フレンドID
	public int				m_IdolRank;		// アイドルランク
	public CostumeModelInfo	m_Accessory;	// アクセサリ(無ければ頭)
	public CostumeModelInfo	m_Upperbody;	// 上半身
	public CostumeModelInfo	m_Underbody;	// 下半身
	public VoiceData		m_VoiceData;	// 設定中のボイス
}

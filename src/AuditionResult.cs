/// <summary>
/// オーディション結果 (audition/auditionResult.php)
/// m_RankData and m_ExpData are parallel lists (same length, two or more) of the ranks the gauge
/// passes and their experience thresholds; the gauge first shows m_BaseExp over m_ExpData[0].
/// The ADV lists name the scenarios played after the result.
/// </summary>
public class AuditionResult
{
	public int				m_AuditionId;			// オーディションID
	public string			m_AuditionTitle;		// オーディション名
	public string			m_AuditionSubTitle;		// サブタイトル

	public bool				m_Accepted;				// 合格
	public int				m_Rank;					// 順位
	public int				m_AcceptNum;			// 合格者数
	public int				m_RivalPassedNum;		// 抜いたライバル数 (1人につき経験値+10%)

	public int				m_IdolRank;				// アイドルランク
	public int				m_BaseExp;				// 結果前の経験値
	public int				m_GetExp;				// 獲得経験値 (マイナスあり)
	public int				m_TotalExp;				// 累計経験値
	public IntValue[]		m_ExpData;				// 各ランクの経験値閾値
	public IntValue[]		m_RankData;				// ゲージが通るランク

	public int				m_Appeal;				// アピール上昇値
	public int				m_Dance;				// ダンス上昇値
	public int				m_Acting;				// 演技上昇値
	public int				m_Singer;				// 歌唱上昇値

	public bool				m_GetShareReward;		// シェア報酬取得済み
	public AuditionRankData	m_FirstPlaceInfo;		// 1位のマネージャー
	public AuditionRankData	m_PlayerInfo;			// 自分
	public ADVData[]		m_AuditionADVData;		// 結果のADV
	public ADVData[]		m_RankupADVData;		// ランクアップのADV
}

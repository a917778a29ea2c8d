/// <summary>
/// アイドルランキングの1人分 (IdolRankInfo の各リスト)
/// m_Player marks the user's own row.
/// </summary>
public class IdolRankData
{
	public int		m_Rank;			// 順位
	public int		m_IdolRank;		// アイドルランク
	public string	m_UserName;		// マネージャー名
	public string	m_SocialID;		// フレンドID
	public int		m_ExpPoint;		// 累計経験値
	public bool		m_Player;		// 自分
}

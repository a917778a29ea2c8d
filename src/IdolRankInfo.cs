/// <summary>
/// アイドルランキング情報 (user/getIdolRanking.php)
/// Each list comes in rank order; the first three ranks of m_TopRankList also fill the podium.
/// </summary>
public class IdolRankInfo
{
	public IdolRankData[]	m_TopRankList;		// 上位
	public IdolRankData[]	m_NearRankList;		// 自分の周辺
	public IdolRankData[]	m_FriendRankList;	// フレンド
}

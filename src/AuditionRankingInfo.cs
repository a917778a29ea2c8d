/// <summary>
/// オーディションランキング情報 (audition/getAuditionRanking.php)
/// The lists come in rank order. m_Reject* are the pass marks of the four parameters; dates are the
/// server's text, and m_LastCalculate is "0000-00-00 00:00:00" before the first calculation.
/// </summary>
public class AuditionRankingInfo
{
	public string	m_AuditionTitle;		// オーディション名
	public string	m_AuditionSubTitle;		// サブタイトル
	public int		m_RejectAppeal;			// 足切り(アピール)
	public int		m_RejectDance;			// 足切り(ダンス)
	public int		m_RejectActing;			// 足切り(演技)
	public int		m_RejectSinger;			// 足切り(歌唱)
	public int		m_AcceptLimitRank;		// 合格順位
	public string	m_BeginDate;			// 開始日時
	public string	m_EndDate;				// 終了日時
	public string	m_LastCalculate;		// 最終集計日時

	public AuditionRankData[]	m_TopData;		// 上位
	public AuditionRankData[]	m_NearData;		// 自分の周辺
	public AuditionRankData[]	m_BorderData;	// 合格ライン周辺
	public AuditionRankData[]	m_FriendData;	// フレンド
}

/// <summary>
/// オーディション情報
/// audition/auditionInfo.php sends the list (the fields up to m_RewardFileName) and
/// audition/auditionDetail.php one audition with its entry limit, judges and rank rewards.
/// Not EventManager.AuditionData, which holds a manager's costume for an event.
/// </summary>
public class AuditionData
{
	/// <summary>
	/// 審査員 (m_JudgeType 1:アピール 2:ダンス 3:演技 4:歌唱)
	/// </summary>
	public class JudgeData
	{
		public int		m_JudgeType;	// 審査項目
		public string	m_Name;			// 審査員名
		public string	m_Comment;		// コメント
	}

	public int		m_AuditionID;		// オーディションID
	public string	m_AuditionName;		// オーディション名
	public string	m_SubTitle;			// サブタイトル
	public bool		m_Special;			// 特殊オーディション
	public int		m_BannerID;			// バナーID
	public bool		m_Entry;			// エントリー済み
	public bool		m_CanEntry;			// エントリー可能
	public bool		m_Calculating;		// 集計中
	public int		m_JudgeType;		// 審査項目
	public int		m_Cost;				// 参加費(G)
	public int		m_Difficulty;		// 難易度
	public string	m_EndTime;			// 終了日時
	public int		m_FriendNum;		// 参加中のフレンド数
	public int		m_RewardItemType;	// 参加報酬のアイテム種別
	public int		m_RewardItemID;		// 参加報酬のアイテムID
	public int		m_RewardItemNum;	// 参加報酬の数
	public string	m_RewardFileName;	// 参加報酬のファイル名

	public int			m_CanEntryNum;	// 残り受付人数 (Defines.m_AUDITION_ENTRY_LIMIT_INF:制限無し)
	public JudgeData[]	m_Judges;		// 審査員 (Defines.m_AUDITION_JUDGE_MAX_NUM 人)

	public int		m_FirstRewardItemType;		// 1位報酬
	public int		m_FirstRewardItemID;
	public string	m_FirstRewardItemName;
	public int		m_FirstRewardItemNum;
	public string	m_FirstRewardFileName;
	public int		m_SecondRewardItemType;		// 2位報酬
	public int		m_SecondRewardItemID;
	public string	m_SecondRewardItemName;
	public int		m_SecondRewardItemNum;
	public string	m_SecondRewardFileName;
	public int		m_ThirdRewardItemType;		// 3位報酬
	public int		m_ThirdRewardItemID;
	public string	m_ThirdRewardItemName;
	public int		m_ThirdRewardItemNum;
	public string	m_ThirdRewardFileName;
}

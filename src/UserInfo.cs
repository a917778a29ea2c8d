using UnityEngine;

public class UserInformation : MonoBehaviour 
{
	public string m_Title;
	public string m_Message;
}

/// <summary>
/// Free and paid stones are counted separately and are not summed here.
/// </summary>
public class UserInfo 
{
	/// <summary>
    /// ユーザーのスタミナ
	/// </summary>
	public int m_Stamina;			// スタミナ
	public int m_StaminaMax;
	/// <summary>
    /// クエスト報酬等で得た石
	/// </summary>
	public int m_FreePoint;			// 無料の石
	/// <summary>
    /// 購入した石
	/// </summary>
	public int m_PaidPoint;			// 有料の石
	/// <summary>
    /// ゲーム内通貨
	/// </summary>
	public int m_InGameMoney;		// ゲーム内通貨

	/// <summary>
    /// スタミナ最終更新日時
	/// </summary>
	public string m_LastUseStamina;	// 最終利用日

    /// <summary>
    /// プレゼントボックス数
    /// </summary>
	public int m_NumPresent;		// 未取得プレゼント数

    /// <summary>
    /// 未読の友達申請数
    /// </summary>
	public int m_UnCheckFriendInviteNum;		// 未読友達申請数

	public int m_IdolRank;
	public int m_EXP;
	public int m_VipRank;
	public int m_NextVipExp;

	public int m_TotalFriendCapacity;
	public int m_AddFriendCapacity;

    /// <summary>
    ///現在進行中の楽曲のID　
    /// </summary>
    public int m_AuditionID;

    /// <summary>
    /// 容姿
    /// </summary>
    public int m_Appeal;
    /// <summary>
    /// ダンス
    /// </summary>
    public int m_Dance;
    /// <summary>
    /// 演技
    /// </summary>
    public int m_Acting;
    /// <summary>
    /// 歌唱
    /// </summary>
    public int m_Singer;

    public bool m_CheckAuditionResult;
    public int m_UnixAuditionLeftTime;

	/// <summary>
	/// Spelled "Tiket" in both names; keep the spelling wherever these are mapped by name.
	/// </summary>
	public int m_RecoverStaminaTiketNum;
	public int m_ReviveTiketNum;

	public VoiceData[] m_VoiceList;

	#region INFORMATION

	public UserInformation[] m_Information;

	#endregion INFORMATION

	#region LOGIN

	/// <summary>
	/// These login arrays are matched by index, so they need equal lengths.
	/// </summary>
	public string[] m_LoginRewardFileName;
	public string[] m_LoginRewardName;
	public int[] m_LoginRewardNum;
	
	// デシリアライズ用
	public int[] m_LoginRewardID;
	public int[] m_LoginRewardType;

	public bool m_LoginRewardEnable;

	public int m_LoginDays;

	public string m_LoginRewardBegin;
	public string m_LoginRewardEnd;

	#endregion LOGIN

	#region TOTAL_MISSION

	public int m_TotalMissionId;

	#endregion TOTAL_MISSION

	#region GET_SHARE_REWARD

	public bool m_GetShareReward;

	#endregion GET_SHARE_REWARD

	#region NORMAL_CHARGE_UNDER_2000

	public bool m_NormalGachaSale;

	#endregion NORMAL_CHARGE_UNDER_2000
}

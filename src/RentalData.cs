//------------------------------------------------
// 　RentalData  - レンタル衣装データ -
//------------------------------------------------
public class RentalData
{
    /// <summary>
    /// An empty nickname marks a free rental costume that belongs to no friend.
    /// </summary>
    public int                  m_FriendDataMasterID;   // フレンドデータID
    public string               m_NickName;             // ニックネーム
    public int                  m_IdolRank;             // アイドルランク
    public string               m_SocialID;             // SnsID(9桁)
    public string               m_LastPlayDays;         // 最終プレイからの日数
    public CostumeDetailData    m_Accessory;            // アクセサリ
    public int                  m_AccessoryLevel;
    public CostumeDetailData    m_Upperbody;            // 上半身
    public int                  m_UpperbodyLevel;
    public CostumeDetailData    m_Underbody;            // 下半身
    public int                  m_UnderbodyLevel;
};

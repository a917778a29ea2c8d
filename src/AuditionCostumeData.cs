/// <summary>
/// オーディション・ライブ用の衣装セット
/// The four parts chosen on the costume screen for an audition entry or a live, sent as head_id,
/// upperbody_id, underbody_id and accessory_id. An accessory ID of -1 means none; with an accessory
/// the head is the default costume.
/// </summary>
public class AuditionCostumeData
{
	public int		m_HeadId;			// 頭
	public string	m_HeadName;
	public int		m_UpperbodyId;		// 上半身
	public string	m_UpperbodyName;
	public int		m_UnderbodyId;		// 下半身
	public string	m_UnderbodyName;
	public int		m_AccessoryId;		// アクセサリ
	public string	m_AccessoryName;
}

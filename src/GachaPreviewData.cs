/// <summary>
/// ガチャのプレビュー衣装情報 (gacha/gachaPreviewInfo.php の1件分)
/// One costume set shown in turn on the gacha screen. An accessory ID of -1 means the set has no
/// accessory and the head part is shown in its place.
/// </summary>
public class GachaPreviewData
{
	public CostumeData	m_Head;					// 頭
	public CostumeData	m_UpperBody;			// 上半身
	public CostumeData	m_UnderBody;			// 下半身
	public CostumeData	m_Accessory;			// アクセサリ
	public SkillInfo	m_ActiveSkillInfo = new SkillInfo();		// アクティブスキル情報
	public SkillInfo	m_PassiveSkillInfo = new SkillInfo();		// パッシブスキル情報
	public SkillInfo	m_AttackLineSkillInfo = new SkillInfo();	// 攻撃線スキル情報
	public bool			m_LockAccessory;		// アクセサリ未開放
	public bool			m_LockUpperBody;		// 上半身未開放
	public bool			m_LockUnderBody;		// 下半身未開放
	public int			m_Rarity;				// レアリティ
	public int			m_Status;				// 0:なし 1:新規 2:特典
	public string		m_SetName;				// セット名
	public string		m_EndTime;				// 掲載終了日時
}

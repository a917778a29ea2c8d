using UnityEngine;

/// <summary>
/// 所持衣装の詳細データ (costume/getCostumeList.php の1件分)
/// Also sits on each costume button and preset icon, which copy the values of the list entry they
/// show. m_PartType is 0:head 1:tops 2:bottoms 3:accessory. A file name of "rental" marks a rental
/// costume, whose m_Date is the end of the rental. m_SkillIcon is not sent: the client loads it.
/// </summary>
public class CostumeDetailData : MonoBehaviour
{
	public int			m_ItemID;				// 衣装ID
	public int			m_PartType;				// 部位
	public string		m_FileName;				// ファイル名
	public string		m_ItemName;				// 衣装名
	public int			m_Level;				// レベル
	public int			m_Rarity;				// レアリティ
	public int			m_HP;					// HP
	public int			m_ATK;					// 攻撃力
	public int			m_DEF;					// 防御力
	public SkillInfo	m_SkillInfo;			// スキル情報
	public int			m_UnixAcquisitionDate;	// 取得日時 (UNIX時間)
	public string		m_Date;					// レンタル期限
	public Sprite		m_SkillIcon;			// スキルアイコン (クライアント側)

	// ソート用の比較 (大きい順、同値はID順)
	public static int CompareATK(CostumeDetailData a, CostumeDetailData b) { return Compare(b.m_ATK, a.m_ATK, a, b); }
	public static int CompareDEF(CostumeDetailData a, CostumeDetailData b) { return Compare(b.m_DEF, a.m_DEF, a, b); }
	public static int CompareHP(CostumeDetailData a, CostumeDetailData b) { return Compare(b.m_HP, a.m_HP, a, b); }
	public static int CompareRarity(CostumeDetailData a, CostumeDetailData b) { return Compare(b.m_Rarity, a.m_Rarity, a, b); }
	// 新しく取得した順
	public static int CompareNew(CostumeDetailData a, CostumeDetailData b) { return Compare(b.m_UnixAcquisitionDate, a.m_UnixAcquisitionDate, a, b); }

	private static int Compare(int x, int y, CostumeDetailData a, CostumeDetailData b)
	{
		return (x != y) ? x.CompareTo(y) : a.m_ItemID.CompareTo(b.m_ItemID);
	}
}

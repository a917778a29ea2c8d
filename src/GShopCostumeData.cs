/// <summary>
/// Gショップの衣装商品 (GShopData.m_CostumeItemList の1件分)
/// m_Level is the level the costume reaches when bought. m_BaseHP of -1 means the costume is not
/// owned yet, and the upgrade stats are then its stats after buying.
/// </summary>
public class GShopCostumeData
{
	public int		m_Id;			// 商品ID
	public int		m_ItemId;		// 衣装のアイテムID
	public string	m_ItemName;		// 商品名
	public string	m_FileName;		// ファイル名
	public int		m_Level;		// 購入後のレベル
	public int		m_Price;		// 価格(G)

	public int		m_BaseHP;		// 現在のHP (-1:未所持)
	public int		m_BaseATK;		// 現在の攻撃力
	public int		m_BaseDEF;		// 現在の防御力
	public int		m_UpgradeHP;	// 購入後のHP
	public int		m_UpgradeATK;	// 購入後の攻撃力
	public int		m_UpgradeDEF;	// 購入後の防御力

	public int		m_SkillId;		// スキルID (30000番台は攻撃線)
	public string	m_SkillName;	// スキル名
	public string	m_SkillDesc;	// スキル説明
}

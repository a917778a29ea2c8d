/// <summary>
/// Gショップの商品一覧 (shop/getGShopList.php)
/// Costumes, consumable items and BGM are sent as three separate arrays; BGM entries use the
/// consumable item shape.
/// </summary>
public class GShopData
{
	public GShopCostumeData[]		m_CostumeItemList;	// 衣装
	public GShopConsumeItemData[]	m_ConsumeItemList;	// 消費アイテム
	public GShopConsumeItemData[]	m_BgmItemList;		// BGM
}

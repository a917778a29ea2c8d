/// <summary>
/// Gショップの消費アイテム・BGM商品 (GShopData.m_ConsumeItemList / m_BgmItemList の1件分)
/// m_Stock is the purchase limit and m_BuyNum how many the user has bought. For BGM entries an
/// m_ItemAmmount of 1 or more means already owned, and an m_Id of 0 marks an empty entry.
/// </summary>
public class GShopConsumeItemData
{
	public int		m_Id;			// 商品ID
	public string	m_ItemName;		// 商品名
	public string	m_FileName;		// ファイル名 (アイテムの種類も表す)
	public int		m_ItemAmmount;	// 内容数
	public int		m_Price;		// 価格(G)
	public int		m_BuyNum;		// ユーザーの購入数
	public int		m_Stock;		// 在庫
	public bool		m_SoldOut;		// 売り切れ
}

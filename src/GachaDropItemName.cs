/// <summary>
/// ガチャ排出アイテム名 (gacha/gachaDropList.php の1件分)
/// </summary>
public class GachaDropItemName
{
	public string	m_ItemName;		// アイテム名
}

/// <summary>
/// ガチャ抽選結果 (gacha/draw.php の GachaData.m_GachaDrawData の1件分)
/// Item IDs 1000 to 4999 are costumes. For a costume, m_NumItem is the count already owned before
/// this draw (non-zero means a duplicate that levels up) and m_NumGetItem the count just received.
/// </summary>
public class GachaDrawData
{
	public int		m_ItemID;		// アイテムID
	public string	m_ItemName;		// アイテム名
	public string	m_FileName;		// ファイル名
	public int		m_Rarity;		// レアリティ
	public int		m_NumItem;		// 抽選前の所持数
	public int		m_NumGetItem;	// 今回の獲得数
}

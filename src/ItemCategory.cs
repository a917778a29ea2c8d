/// <summary>
/// 報酬アイテムのカテゴリ
/// Compared with the item type numbers that the server sends with audition rewards, so each value
/// is the matching GameId.ItemType.
/// </summary>
public enum ItemCategory
{
	CostumeOuter	= (int)GameId.ItemType.Costume,	// 衣装
	ADVSheet		= (int)GameId.ItemType.ADV,		// ADV
	PVSheet			= (int)GameId.ItemType.Movie,	// PV(ムービー)
	VoiceSheet		= (int)GameId.ItemType.Voice,	// ボイス
}

/// <summary>
/// 衣装データ (装備中の1部位分)
/// Sent inside EquipData, DungeonData and GachaPreviewData, and kept by UserData for each part
/// worn. A costume ID of -1 means the part is empty (no accessory).
/// </summary>
[System.Serializable]
public class CostumeData
{
	public int		m_CostumeID;	// 衣装ID
	public string	m_FileName;		// ファイル名
	public string	m_ItemName;		// 衣装名
	public int		m_Rarity;		// レアリティ
	public int		m_HP;			// HP
	public int		m_ATK;			// 攻撃力
	public int		m_DEF;			// 防御力

	/// <summary>
	/// 空の部位に戻す
	/// </summary>
	public void ResetParams()
	{
		m_CostumeID = -1;
		m_FileName = string.Empty;
		m_ItemName = string.Empty;
		m_Rarity = 0;
		m_HP = 0;
		m_ATK = 0;
		m_DEF = 0;
	}

	/// <summary>
	/// モデル情報(ID とファイル名)を設定する。ステータスはそのまま
	/// </summary>
	public void SetInfoData(CostumeModelInfo info)
	{
		m_CostumeID = info.m_CostumeID;
		m_FileName = info.m_FileName;
	}
}

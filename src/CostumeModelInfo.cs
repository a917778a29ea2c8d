/// <summary>
/// 衣装のモデル情報
/// The two values a model needs to dress one part: the costume ID and its file name.
/// </summary>
[System.Serializable]
public class CostumeModelInfo
{
	public int		m_CostumeID;	// 衣装ID
	public string	m_FileName;		// ファイル名
}

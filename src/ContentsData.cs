using UnityEngine;

/// <summary>
/// コンテンツ情報 (contents/getContentsList.php の1件分, ムービー・ADV)
/// A locked content is bought with paid points (m_Price) by its m_ContentId. m_UIItem is not sent:
/// it is the list row the client made for this content.
/// </summary>
[System.Serializable]
public class ContentsData
{
	public int			m_ContentId;	// コンテンツID
	public string		m_Itemname;		// コンテンツ名
	public string		m_Filename;		// ファイル名
	public bool			m_Lock;			// 未購入
	public int			m_Price;		// 価格(有償ポイント)
	public GameObject	m_UIItem;		// 一覧の項目 (クライアント側)
}

using UnityEngine;

/// <summary>
/// イベントバナー情報 (user/getEventBannerData.php の1件分)
/// m_OpenType 0 makes m_OnClickAction a menu ID as text; any other type makes it a URL or a path
/// on the API server. m_Banner is not sent: the client loads it from m_Filename.
/// </summary>
public class EventBannerData
{
	public string	m_Filename;			// バナー画像のファイル名
	public int		m_OpenType;			// 0:メニュー遷移 それ以外:Webページ
	public string	m_OnClickAction;	// 遷移先 (メニューID or URL)
	public Sprite	m_Banner;			// 読み込んだバナー画像 (クライアント側)
}

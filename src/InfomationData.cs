/// <summary>
/// お知らせ情報 (user/getInfomationData.php の1件分)
/// One line of the news ticker on the home top. The end time is the server's date text; an entry
/// whose time parses and has passed is skipped by the rotation.
/// </summary>
public class InfomationData
{
	public string	m_Message;		// お知らせ本文
	public string	m_EndTime;		// 掲載終了日時
}

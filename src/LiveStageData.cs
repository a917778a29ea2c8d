//------------------------------------------------
// 　LiveStageData  - ライブのステージ・編集アイテムデータ -
//------------------------------------------------
/// <summary>
/// One stage of live/getLiveInfo.php, or one decoration item of live/getLiveEditItem.php
/// (same fields). m_FileName is also the key prefix of the stage's edit settings in PlayerPrefs.
/// </summary>
[System.Serializable]
public class LiveStageData
{
	public int				m_Id;				// ステージID(アイテムID)
	public string			m_StageName;		// 表示名
	public string			m_FileName;			// ファイル名
	public bool				m_Edit;				// 編集できるステージか
};

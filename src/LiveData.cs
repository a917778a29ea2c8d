//------------------------------------------------
// 　LiveData  - ライブ情報 (live/getLiveInfo.php) -
//------------------------------------------------
/// <summary>
/// The songs and stages the player can choose for a live. The Live scene looks up the chosen
/// LiveMusicId and LiveStageId in these lists.
/// </summary>
public class LiveData
{
	public BGMData[]		m_BGMList;			// 曲リスト
	public LiveStageData[]	m_StageList;		// ステージリスト
};

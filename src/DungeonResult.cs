//------------------------------------------------
// 　DungeonResult  - ダンジョン結果送信の返答 -
//------------------------------------------------
public class DungeonResult
{
    /// <summary>
    /// The scenario to play after the dungeon; an empty file name means there is none.
    /// </summary>
    public ADVData          m_ClearADVData;         // クリア後に再生するADV
    public bool             m_FinishedAudition;     // オーディションが終了していたか
    public int              m_Rank;                 // オーディションの順位
};

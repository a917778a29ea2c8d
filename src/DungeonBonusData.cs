//------------------------------------------------
// 　DungeonBonusData  - ダンジョンボーナスデータ -
//------------------------------------------------
public class DungeonBonusData
{
    public int              m_FlagNo;               // フラグ番号(DungeonResultBonusFlagManager.FlagNo)
    public int              m_BonusType;            // ボーナスの種類(DungeonResultBonusFlagManager.AddBonusType)
    public float            m_BonusRate;            // ボーナス倍率
    public string           m_ResultMessage;        // リザルトに表示するメッセージ
    /// <summary>
    /// A task that is not exactly "" makes the flag count as reached at the result.
    /// </summary>
    public string           m_Task;                 // 達成条件
};

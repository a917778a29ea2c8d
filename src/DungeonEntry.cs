//------------------------------------------------
// 　DungeonEntry  - ダンジョン進入結果 -
//------------------------------------------------
public class DungeonEntry
{
    public string           m_AuditionTitle;        // 参加中のオーディション曲題名
    /// <summary>
    /// The money left after paying the entry cost; the dungeon restores it into UserData on start.
    /// </summary>
    public int              m_IngameMoney;          // 進入後のゲーム内通貨
};

//------------------------------------------------
// 　DungeonSelectInfo  - ダンジョン選択情報 -
//------------------------------------------------
public class DungeonSelectInfo
{
    public DungeonSelectData[]  m_DungeonData;      // 選択できるダンジョン
    public BGMData[]            m_BGMData;          // 選択できるBGM
    /// <summary>
    /// Entry 0 is the player's own costume; the rest are the rental costumes to choose from.
    /// </summary>
    public RentalData[]         m_RentalCostumeData; // レンタル衣装
};

using UnityEngine;

//------------------------------------------------
// 　DungeonSelectData  - ダンジョン選択データ -
//------------------------------------------------
public class DungeonSelectData
{
    public int              m_DungeonID;            // ダンジョンID
    public string           m_Title;                // ダンジョン名
    public string           m_Filename;             // プレビュー画像のファイル名
    public bool             m_IsSpecial;            // スペシャルダンジョンか
    public bool             m_IsPreRerease;         // 公開前か
    /// <summary>
    /// The stamina for floor f is m_RequiredStamina + ((f - 1) / m_StaminaUpFloor) * m_AddStamina.
    /// </summary>
    public int              m_RequiredStamina;      // 必要スタミナ
    public int              m_AddStamina;           // 階層による追加スタミナ
    public int              m_StaminaUpFloor;       // スタミナが増える階層の間隔
    public StageData[]      m_StageData;            // 選択できる階層

    /// <summary>
    /// Set by the client after the preview image loads; it is not sent by the server.
    /// </summary>
    [System.NonSerialized]
    public Sprite           m_Sprite;               // プレビュー画像
};

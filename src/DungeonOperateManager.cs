/*
 * Tracks the dungeon's current input mode and switches which UI canvas groups accept taps.
 * ChangeOperateType first undoes the settings tied to the mode being left, then applies those of
 * the new mode. The resulting UI state therefore depends on both the old and the new mode.
 */
using UnityEngine;
using App;

/// <summary>
/// ダンジョンの操作管理.
/// </summary>
public class DungeonOperateManager : MonoBehaviour {
    public enum Type
    {
        None,       // 無し.
        EventWait,  // イベントの待機中.
        Run,        // 操作可能.
        Pause,      // ポース中.
        Result,     // 結果画面中.
    }
    
    // 現在の操作管理タイプを取得.
    public Type mType{
        get { return m_Type; }
    }

    //-------
    // 操作制御周り.

    // 操作管理タイプ.
    [SerializeField]
    private Type m_Type;

    //-------
    // CavasGroup.
    [SerializeField]
    private CanvasGroup m_OperateCanvasGroup;
    [SerializeField]
    private CanvasGroup m_BattleUIGroup;
    [SerializeField]
    private CanvasGroup m_PauseGroup;
    [SerializeField]
    private GameObject m_PauseGuard;
	
    // 操作タイプの変更
    public void ChangeOperateType(Type type)
    {
        // Leaving Run disables the battle UI and leaving Pause hides the pause guard; leaving any
        // other mode undoes nothing.
        switch (m_Type)
        {
            case Type.EventWait:
                break;
            case Type.Run:
                // バトルUIのタップブロックON
                m_BattleUIGroup.interactable = false;
                m_BattleUIGroup.blocksRaycasts = false;
                break;
            case Type.Pause:
                // タップブロック解除
                m_PauseGuard.SetActive(false);
                break;
            case Type.Result:
                break;
        }

        m_Type = type;

        // Result and None change no groups, so they keep what the exit step left: going from Run
        // to Result leaves the battle UI off while the operate and pause groups stay enabled.
        // Going from Run to Run disables the battle UI and then re-enables it.
        switch (m_Type)
        {
            case Type.EventWait:
                // タップブロックON
                m_OperateCanvasGroup.interactable = false;
                m_OperateCanvasGroup.blocksRaycasts = false;
                m_PauseGroup.interactable = false;
                m_PauseGroup.blocksRaycasts = false;
                m_BattleUIGroup.interactable = false;
                m_BattleUIGroup.blocksRaycasts = false;
                break;
            case Type.Run:
                // タップブロックOFF
                m_OperateCanvasGroup.interactable = true;
                m_OperateCanvasGroup.blocksRaycasts = true;
                m_BattleUIGroup.interactable = true;
                m_BattleUIGroup.blocksRaycasts = true;
                m_PauseGroup.interactable = true;
                m_PauseGroup.blocksRaycasts = true;
                break;
            // The pause group is not touched, so coming from Run it stays enabled while the other
            // two groups are blocked.
            case Type.Pause:
                // タップブロックON
                m_OperateCanvasGroup.interactable = false;
                m_OperateCanvasGroup.blocksRaycasts = false;
                m_BattleUIGroup.interactable = false;
                m_BattleUIGroup.blocksRaycasts = false;
                // ポース中のタップブロックON
                m_PauseGuard.SetActive(true);
                break;
            case Type.Result:
                break;
        }
    }
}

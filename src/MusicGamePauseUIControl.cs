/*
 * Pause menu for the music game. Init stores the LiveGameManager once, wires both buttons and
 * opens the window. Resume and give-up each close the window and report true or false through
 * ResumeConfirm.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicGamePauseUIControl : MonoBehaviour
{
    [SerializeField, Header("ボタン")]
    private Button m_ResumeButton;
    [SerializeField]
    private Button m_GiveUplButton;

    [SerializeField, Header("その他")]
    private LiveGameManager m_LiveGameManager;
    [SerializeField]
    public UIAnimeManager m_UIAniManager = null;

    //初期化
    public void Init(LiveGameManager scene)
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        //初期化チェック
        if(m_LiveGameManager != null)
        {
            // A stored manager means the buttons are already wired, so returning here keeps the
            // listeners from being added twice.
            return;
        }

        //参照を取得
        m_LiveGameManager = scene;
        //リンク貼り
        m_ResumeButton.onClick.AddListener(OnClick_Resume);
        // Unlike the live-scene pause menu, neither button is null-checked, so both must be
        // assigned.
        m_GiveUplButton.onClick.AddListener(OnClick_GiveUp);

        //開く
        m_UIAniManager.Open(0.05f, true);
    }

    //続ける
    public void OnClick_Resume()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_UIAniManager.Close(0.05f, true, true);
        m_LiveGameManager.ResumeConfirm(true);
    }
    //諦める
    public void OnClick_GiveUp()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_UIAniManager.Close(0.05f, true, true);
        // False is the give-up answer, and the window starts closing before the manager is told.
        m_LiveGameManager.ResumeConfirm(false);
    }
}

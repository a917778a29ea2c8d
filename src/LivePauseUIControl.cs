/*
 * Pause menu for the live scene. Init stores the scene manager, wires the resume and give-up
 * buttons and plays the open animation. Each button closes the menu and passes true or false to
 * the manager's PauseConfirm. Three countdown object arrays are exposed through read-only getters
 * for other code to drive.
 */
using UnityEngine;
using UnityEngine.UI;


public class LivePauseUIControl : MonoBehaviour
{
    [SerializeField, Header("ボタン")]
    private Button m_ResumeButton;
    [SerializeField]
    private Button m_GiveUplButton;

    [SerializeField, Header("その他")]
    private LiveSceneManger m_LiveSceneManger;
    [SerializeField]
    public UIAnimeManager m_UIAniManager = null;
    [SerializeField]
    private GameObject[] m_CountDown;
    /// <summary>
    /// The getter returns the array itself, so callers can change its elements.
    /// </summary>
    public GameObject[] CountDown { get { return m_CountDown; } }
    [SerializeField]
    private GameObject[] m_CountDownCircle;
    public GameObject[] CountDownCircle { get { return m_CountDownCircle; } }
    [SerializeField]
    private GameObject[] m_CountDownCircleBack;
    public GameObject[] CountDownCircleBack { get { return m_CountDownCircleBack; } }

    //初期化
    public void Init(LiveSceneManger scene)
    {
        // The sound plays before the guard, so it is heard even when Init returns early because a
        // manager is already stored.
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        //初期化チェック
        if (m_LiveSceneManger != null)
        {
            return;
        }

        //参照を取得
        m_LiveSceneManger = scene;
        //リンク貼り
        if (m_ResumeButton != null)
        {
            // Either button may be unassigned, and a missing one is simply not wired.
            m_ResumeButton.onClick.AddListener(OnClick_Resume);
        }
        if (m_GiveUplButton != null)
        {
            m_GiveUplButton.onClick.AddListener(OnClick_GiveUp);
        }

        //開く
        m_UIAniManager.Open(0.05f, true);

    }
    //続ける
    public void OnClick_Resume()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_UIAniManager.Close(0.05f, true, true);
        m_LiveSceneManger.PauseConfirm(true);
    }
    //諦める
    public void OnClick_GiveUp()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_UIAniManager.Close(0.05f, true, true);
        m_LiveSceneManger.PauseConfirm(false);
    }
}

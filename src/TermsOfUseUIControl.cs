/*
 * Shows the terms-of-use window before a user is created and routes its three buttons. One opens
 * the terms page in a browser. Agreeing hides the window and asks the TitleSceneManager to open
 * the user creation window, and declining resets user creation and hides it. Init must run first,
 * since it stores the manager and registers the listeners; later Init calls are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユーザー作成前の利用規約確認UIクラス
/// </summary>
public class TermsOfUseUIControl : MonoBehaviour
{
    [HeaderAttribute("ウィンドウ情報")]
    [SerializeField] private GameObject m_Window;    

    [HeaderAttribute("ボタン")]
    [SerializeField] private Button m_TermsOfUseButton;
    [SerializeField] private Button m_YesButton;
    [SerializeField] private Button m_NoButton;

    private TitleSceneManager m_Manager;

    /// <summary>
    /// コンポーネント初期化
    /// </summary>
    public void Init(TitleSceneManager manager)
    {
        // This guard makes Init run once, so the buttons never get duplicate listeners.
        if (m_Manager != null) return;
        m_Manager = manager;

        //画面を表示
        m_Window.SetActive(true);

        //利用規約関連のリスナー登録
        m_TermsOfUseButton.onClick.AddListener(OnClick_TermsOfUse);
        m_YesButton.onClick.AddListener(OnClick_Yes);
        m_NoButton.onClick.AddListener(OnClick_No);
    }

    /// <summary>
    /// リスナー：利用規約ボタン押下
    /// </summary>
    public void OnClick_TermsOfUse()
    {
        Lib.AudioManager.PlaySE(SoundDataName.Local_CueSheetName, SoundDataName.Local_SE_144);
        Application.OpenURL("https://terms.example/terms/");
    }

    /// <summary>
    /// リスナー：利用規約に同意するボタン押下
    /// </summary>
    public void OnClick_Yes()
    {
        Lib.AudioManager.PlaySE(SoundDataName.Local_CueSheetName, SoundDataName.Local_SE_144);

        //画面を非表示
        m_Window.SetActive(false);

        m_Manager.OpenCreateUserWindow();
    }

    /// <summary>
    /// リスナー：利用規約に同意しないボタン押下
    /// </summary>
    public void OnClick_No()
    {
        Lib.AudioManager.PlaySE(SoundDataName.Local_CueSheetName, SoundDataName.Local_SE_144);
        m_Manager.ResetCreatingUser();

        //画面を非表示
        m_Window.SetActive(false);
    }
}

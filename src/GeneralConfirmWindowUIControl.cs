/*
 * A reusable yes/no confirm window: callers set the title and message through the properties and
 * add their own handlers with SetYesEvent and SetNoEvent. Start wires the built-in handlers,
 * widens the background for a long title, and plays the opening animation. Yes plays a sound and
 * closes unless those behaviors are turned off, while No always plays its sound and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralConfirmWindowUIControl : MonoBehaviour {

    [SerializeField]
    [Header("表示物情報")]
    private Text m_Title;
    [SerializeField]
    private Text m_Message;
    [SerializeField]
    private Image m_OptionImage;
    [SerializeField]
    private GameObject m_MonochromeSprite;
    [SerializeField]
    private GameObject m_InputGurad;
    [SerializeField]
    private GameObject m_Back;

    [SerializeField]
    private Button m_YesButton;
    [SerializeField]
    private Button m_NoButton;
    [SerializeField]
    private Text m_YesButtonText;
    [SerializeField]
    private Text m_NoButtonText;

    [SerializeField]
    [Header("その他")]
    private bool m_DisableConfirmSE;
    /// <summary>
    /// When true, Yes runs only the added handlers and leaves the window open.
    /// </summary>
    [SerializeField]
    private bool m_DisableOnClickYesClose;
    [SerializeField]
    private UIAnimeManager m_UIAnime;

    //プロパティ
    public Text Title
    {
        get
        {
            return m_Title;	
        }
    }
    public Text Message
    {
        get
        {
            return m_Message;	
        }
    }
    public GameObject InputGurad
    {
        get
        {
            return m_InputGurad;	
        }
    }
    public GameObject Back
    {
        get
        {
            return m_Back;	
        }
    }
    public Image OptionImage
    {
        get
        {
            return m_OptionImage;
        }
    }

    public Text YesButtonText
    {
        get { return m_YesButtonText; }
    }

    public Text NoButtonText
    {
        get { return m_NoButtonText; }
    }

    /// <summary>
    /// はい のデフォルト音を鳴らす設定の取得
    /// </summary>
    public bool DisableConfirmSE { get { return m_DisableConfirmSE; } }
    /// <summary>
    /// 「はい」押下時に画面を閉じる/閉じない設定
    /// </summary>
    public bool DisableOnClickYesClose { set { m_DisableOnClickYesClose = value; } }
    
    public void SetDisableSE(bool value) { m_DisableConfirmSE = value; }

    private void Start()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);
             
        m_YesButton.onClick.AddListener(OnClick_Yes);
        m_NoButton.onClick.AddListener(OnClick_No);

        RectTransform rectTran = m_Back.GetComponent<RectTransform>();
        // Only widens: if the title fits, the background keeps its size. For example, a 400-wide
        // background with a 450-wide title becomes 510 wide.
        if (rectTran != null)
        {
            if (rectTran.sizeDelta.x < m_Title.preferredWidth)
            {
                //位置調整
                rectTran.sizeDelta = new Vector2(m_Title.preferredWidth + 60.0f, rectTran.sizeDelta.y);
                RectTransform titleTran = m_Title.GetComponent<RectTransform>();
                // The title rect is set to its preferred width so the text gets its full width.
                titleTran.sizeDelta = new Vector2(m_Title.preferredWidth, titleTran.sizeDelta.y);
            }
        }

        //開く処理
        m_UIAnime.Open();
    }

    public void SetYesEvent(UnityEngine.Events.UnityAction call)
    {
        // Listeners accumulate, and each call adds one more without removing earlier ones.
        m_YesButton.onClick.AddListener(call);
    }

    public void SetNoEvent(UnityEngine.Events.UnityAction call)
    {
        m_NoButton.onClick.AddListener(call);
    }

    public void OnClick_Yes()
    {
        //SE再生がスキップ設定されていなければ再生
        if (!m_DisableConfirmSE)
            Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001);

        //画面を閉じる
        if (!m_DisableOnClickYesClose)
            m_UIAnime.Close(0.05f, true, true);
    }

    public void OnClick_No()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
        
        m_UIAnime.Close(0.05f, true, true);
    }

    /// <summary>
    /// True applies black at the default guard opacity, and false makes the guard fully
    /// transparent. Only the color changes, and the object stays active.
    /// </summary>
    public void SetInputGuardTranseparent(bool flag)
    {
        if (flag == true)
        {
            m_InputGurad.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f,GameId.Defines.m_InputGuardDefaultTranseparent); 
        }
        else
        {
            m_InputGurad.GetComponent<Image>().color = new Color(0.0f,0.0f,0.0f,0.0f); 
        }
    }
}

/*
 * A one-button message window: callers set the title and message through the properties and may
 * add handlers with SetEvent. Start plays the open sound and animation, and OK always plays its
 * sound and closes, along with any added handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralWindowUIControl : MonoBehaviour {

    [SerializeField]
    [Header("表示物情報")]
    private Text m_Title;
    [SerializeField]
    private Text m_Message;
    [SerializeField]
    private GameObject m_MonochromeSprite;
    [SerializeField]
    private Image m_MobImage;
    [SerializeField]
    private GameObject m_InputGurad;

    [SerializeField]
    [Header("ボタン")]
    private Button m_OKButton;

    [SerializeField]
    private UIAnimeManager m_UIAnime;
    [SerializeField]
    private GameObject m_Back;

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
    public GameObject MonochromeSprite
    {
        get
        {
            return m_MonochromeSprite;	
        }
    }
    public Image MobImage
    {
        get
        {
            return m_MobImage;	
        }
    }


    private void Start()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);
             
        m_OKButton.onClick.AddListener(OnClick_OK);

        //開く処理
        m_UIAnime.Open();
    }

    public void SetEvent(UnityEngine.Events.UnityAction call)
    {
        // Added handlers accumulate and run together with the built-in close on OK.
        m_OKButton.onClick.AddListener(call);
    }


    public void OnClick_OK()
    {

        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001);
        m_UIAnime.Close(0.05f, true, true);
    }

    /// <summary>
    /// Only the guard color changes: black at the default opacity when true, and fully transparent
    /// when false.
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

    public void SetButtonActive(bool isActive)
    {
        // Hides or shows the whole button object, and its listeners stay attached while it is
        // hidden.
        m_OKButton.gameObject.SetActive(isActive);
    }
}

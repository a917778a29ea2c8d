/*
 * Lets the player choose which of two materials pays for a gacha draw, then confirms the draw
 * through the gacha scene. Init runs once: it wires the buttons, fills in the required amounts for
 * the gacha type and, for the step-up event, the step texts. The chosen material is kept in
 * m_DrawGachaSelectedUseType. The confirm button stays disabled until a material is chosen, and
 * both confirm and cancel reset the highlights and destroy the window. A material the caller marks
 * as unusable gets an invalid frame and opens a prompt that can jump to the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GachaUsePointConfirmUIControl : MonoBehaviour {

    [Header("各アイテムの所持数")]
    [SerializeField] private Text m_EvolutaNum;
    [SerializeField] private Text m_ManganNum;

    [Header("必要アイテム数")]
    [SerializeField] private Text m_EvolutaRequiredNum;
    [SerializeField] private Text m_ManganRequiredNum;

    [SerializeField][Header("選択するUIの情報")] private Lib.ImageSwap m_Evoluta;
    [SerializeField] private Lib.ImageSwap m_Mangan;

    [SerializeField] private Image m_EvolutaIcon;
    [SerializeField] private Image m_ManganIcon;

    [SerializeField] private GameObject m_EvolutaOne;

    [Header("ボタン")]
    [SerializeField] private Button m_ConfirmButton;
    [SerializeField] private Button m_CancelButton;
    [SerializeField] private Button m_EvolutaButton;
    [SerializeField] private Button m_ManganButton;

    [Header("その他")]
    [SerializeField]
    private GameObject m_EvolutaInvalidFrame;
    [SerializeField]
    private GameObject m_ManganInvalidFrame;
    
    [SerializeField]
    private HomeScene_Gacha m_SceneData;
    /// <summary>
    /// Stored at the end of Init and passed unchanged to DrawGacha.
    /// </summary>
    [SerializeField]
    private int m_GachaType;
    /// <summary>
    /// 1 selects evoluta and 2 selects mangan. Confirm is enabled only on the paths that set one of
    /// these values.
    /// </summary>
    [SerializeField]
    private int m_DrawGachaSelectedUseType;
    /// <summary>
    /// Holds the open shop prompt so OnClick_Invalid shows only one while it exists.
    /// </summary>
    private GeneralConfirmWindowUIControl m_OpenConfirmWindowUI;

    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private GameObject m_NormalObject;

    [SerializeField]
    private GameObject m_SaleObject;

    [SerializeField]
    private GameObject[] m_StepUI;

    [SerializeField]
    private Text m_VipPointText;
    [SerializeField]
    private Text m_GachaNumText;

    [SerializeField]
    private GameObject m_LimitUI;

    //プロパティ
    public Text EvolutaNum
    {
        get
        {
            return m_EvolutaNum;	
        }
    }
    public Text ManganNum
    {
        get
        {
            return m_ManganNum;	
        }
    }
    public Button EvolutaButton
    {
        get
        {
            return m_EvolutaButton;	
        }
    }
    public Button ManganButton
    {
        get
        {
            return m_ManganButton;	
        }
    }
    public GameObject EvolutaInvalidFrame
    {
        get
        {
            return m_EvolutaInvalidFrame;	
        }
    }
    public GameObject ManganInvalidFrame
    {
        get
        {
            return m_ManganInvalidFrame;	
        }
    }
    public GameObject NormalObject
    {
        get
        {
            return m_NormalObject;	
        }
    }
    public GameObject SaleObject
    {
        get
        {
            return m_SaleObject;	
        }
    }

    public GameObject LimitUI
    {
        get
        {
            return m_LimitUI;
        }
    }


    //メソッド
    public void Init(HomeScene_Gacha scene, int id, bool canClickEvoluta, bool canClickMangan, int step = -1, bool levelMax = false )
    {
        // The open sound plays before the guard, so a repeated call still plays it.
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        // A scene that is already set means Init has run, and this guard keeps listeners from
        // being added twice.
        if (m_SceneData != null) return;

        m_SceneData = scene;
        m_ConfirmButton.interactable = false;

        StartCoroutine(CoLoadIconData());

        m_ConfirmButton.onClick.AddListener(OnClick_Confirm);
        m_CancelButton.onClick.AddListener(OnClick_Cancel);

        // An unusable material keeps its button clickable but sends it to the shop prompt instead
        // of selecting it.
        if ( canClickEvoluta ) m_EvolutaButton.onClick.AddListener(OnClick_Evoluta);
        else
        {
            m_EvolutaInvalidFrame.SetActive(true);
            m_EvolutaButton.onClick.AddListener(OnClick_Invalid);
        }

        if (canClickMangan) m_ManganButton.onClick.AddListener(OnClick_Mangan);
        else
        {
            m_ManganInvalidFrame.SetActive(true);
            m_ManganButton.onClick.AddListener(OnClick_Invalid);
        }

        // An id that matches no case leaves the required-amount texts unchanged, but it is still
        // stored as m_GachaType.
        switch (id)
        {
            case (int)GameId.GachaType.Normal:

                m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_NORMAL_EVOLUTA.ToString();
                m_ManganRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_NORMAL_MANGAN.ToString();

                break;

            case (int)GameId.GachaType.Continuity:
                
                m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_CONTINITY_EVOLUTA.ToString();
                m_ManganRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_CONTINITY_MANGAN.ToString();

                break;

            case (int)GameId.GachaType.Event:

                // Hides all six step panels before showing the one for this step, so m_StepUI
                // needs at least six entries or the indexing throws.
                for(int i=0;i<6;i++){
                    m_StepUI[i].SetActive(false);
                }

                m_LimitUI.SetActive(levelMax);
            
                // Only the event type preselects evoluta, and only when it is usable; the other
                // types wait for a tap.
                if (canClickEvoluta)
                {
                    m_DrawGachaSelectedUseType = 1;
                    m_Evoluta.SetSwapCondition(true);
                    m_Mangan.SetSwapCondition(false);
                    m_ConfirmButton.interactable = true;
                }


                // Steps 1 to 5 set the label, panel, bonus, draw count and requirement. Any other
                // step, including the default -1, leaves them unchanged and shows no panel.
                switch(step)
                {
                    case 1 : 
                        m_Text.text = "ステップ1";
                        m_StepUI[0].SetActive(true);
                        m_VipPointText.text = "+1";
                        m_GachaNumText.text = "1";
                        m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP1;
                        break;

                    case 2 : 
                        m_Text.text = "ステップ2";
                        m_StepUI[1].SetActive(true);
                        m_VipPointText.text = "+1";
                        m_GachaNumText.text = "1";
                        m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP2;
                        break;

                     case 3 : 
                        m_Text.text = "ステップ3";
                        m_StepUI[2].SetActive(true);
                        m_VipPointText.text = "+3";
                        m_GachaNumText.text = "3";
                        m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP3;
                        break;

                    case 4 : 
                        m_Text.text = "ステップ4";
                        m_StepUI[3].SetActive(true);
                        m_VipPointText.text = "+5";
                        m_GachaNumText.text = "5";
                        m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP4;
                        break;

                    // Step 5 uses panel index 4 on the first round and index 5 otherwise, with the
                    // same label in both cases.
                    case 5:
                        if (m_SceneData.m_StepUp1stRound)
                        {
                            m_Text.text = "ステップ5";
                            m_StepUI[4].SetActive(true);
                        }
                        else
                        {
                            m_Text.text = "ステップ5";
                            m_StepUI[5].SetActive(true);
                        }

                        m_VipPointText.text = "+10";
                        m_GachaNumText.text = "10";
                        m_EvolutaRequiredNum.text = "x" + GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP5;
                        break;
                }

                break;
            
            // Only the evoluta requirement is set here, from the scene's event data, and the
            // mangan text is left unchanged.
            case (int)GameId.GachaType.PrivateEvent:
                m_Text.text = m_SceneData.m_EventName + "\n" + m_SceneData.m_EventText;
                m_EvolutaRequiredNum.text = "x" + m_SceneData.m_EventEvoluta.ToString();

                break;

        }

        m_GachaType = id;
    }


    /// <summary>
    /// Taps are ignored while the scene reports a draw in progress, and the window stays open.
    /// </summary>
    public void OnClick_Confirm()
    {
        //連打防止
        if (m_SceneData.IsDrawing) return;

        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_SceneData.DrawGacha(m_GachaType, m_DrawGachaSelectedUseType);

        m_Evoluta.SetSwapCondition(false);
        m_Mangan.SetSwapCondition(false);
        // Destroying the whole window means each instance handles a single choice.
        Destroy(this.gameObject);
    }
    
    public void OnClick_Cancel()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);

        m_Evoluta.SetSwapCondition(false);
        m_Mangan.SetSwapCondition(false);
        Destroy(this.gameObject);
    }

    public void OnClick_Evoluta()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143);

        // Selecting a material turns on its highlight, turns off the other one, and enables
        // confirm.
        m_DrawGachaSelectedUseType = 1;
        m_Evoluta.SetSwapCondition(true);
        m_Mangan.SetSwapCondition(false);
        m_ConfirmButton.interactable = true;
    }
    public void OnClick_Mangan()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143);

        m_DrawGachaSelectedUseType = 2;
        m_Evoluta.SetSwapCondition(false);
        m_Mangan.SetSwapCondition(true);
        m_ConfirmButton.interactable = true;
    }
    /// <summary>
    /// Only one shop prompt opens at a time. Unity's null check lets a new one open after the
    /// earlier prompt has been destroyed.
    /// </summary>
    public void OnClick_Invalid()
    {
        //生成確認用
        if (m_OpenConfirmWindowUI != null) return;

        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143);

        //確認UI
        GeneralConfirmWindowUIControl ui = m_SceneData.GetComponent< HomeSceneManager >().CreateGeneralConfirmWindow();
        m_OpenConfirmWindowUI = ui;
        ui.Title.text = MessageData.m_MSG_INFOTITLE;
        ui.Message.text = MessageData.m_MSG_USE_ENOUGH_ITEM;
        // Both Yes listeners run on Yes: the first switches the home menu to the shop without the
        // menu-change sound, and the second destroys this window.
        ui.SetYesEvent(() => {
            HomeSceneManager mng = m_SceneData.GetComponent<HomeSceneManager>();
            mng.IsPlaySE_ChangeMenu = false;
            mng.ChangeMenu((int)GameId.MenuID.Shop);
        });
        ui.SetYesEvent(() => Destroy(this.gameObject));
    }

    //　情報のロード
    private IEnumerator CoLoadIconData()
    {
        //進化への欠片
        Lib.FileWork work = null;

        // Loads the two icons one after the other, and each waits frame by frame for its file work
        // to finish before its sprite is assigned.
        work = Utility.GetLoadItemIconInfo("evoluta");
        while (work.IsLoadEnd() == false)
        {
            yield return null;
        }

        m_EvolutaIcon.sprite = work.Sprite;

        //魔弾のカケラ
        work = Utility.GetLoadItemIconInfo("mangan");

        while (work.IsLoadEnd() == false)
        {
            yield return null;
        }

        m_ManganIcon.sprite = work.Sprite;
    }
}

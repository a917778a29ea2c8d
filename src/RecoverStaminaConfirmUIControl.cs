/*
 * Offers two stamina-recovery items and reports the chosen one to the home scene manager. Init
 * loads both icons and keeps confirm disabled until a choice is made. It wires each item button
 * either to its selection handler or, when the item cannot be used, to OnClick_Invalid with its
 * invalid frame shown. Selecting an item sets m_RecoverStaminaSelectedUseType and switches the two
 * ImageSwap highlights; confirm passes that value to RecoverStamina, and both confirm and cancel
 * reset the highlights and destroy this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lib;


/// <summary>
/// スタミナ回復に使うアイテムの選択UIの制御
/// </summary>
public class RecoverStaminaConfirmUIControl : MonoBehaviour
{
    [Header("各アイテムの所持数")]
    [SerializeField]
    private Text m_EvolutaNum;
    [SerializeField]
    private Text m_TicketNum;

    public Text EvolutaNum
    {
        get { return m_EvolutaNum; }
    }
    public Text TiketNum
    {
        get { return m_TicketNum; }
    }

    [Header("選択するUIの情報")]
    [SerializeField]
    private ImageSwap m_Evoluta;
    [SerializeField]
    private ImageSwap m_Ticket;
    [SerializeField]
    private Image m_EvolutaIcon;
    [SerializeField]
    private Image m_TicketIcon;

    [Header("ボタン")]
    [SerializeField]
    private Button m_ConfirmButton;
    [SerializeField]
    private Button m_CancelButton;
    [SerializeField]
    private Button m_EvolutaButton;
    [SerializeField]
    private Button m_TicketButton;

    public Button EvolutaButton
    {
        get { return m_EvolutaButton; }
    }
    public Button TicketButton
    {
        get { return m_TicketButton; }
    }

    [Header("その他")]
    [SerializeField]
    private GameObject m_EvolutaInvalidFrame;
    [SerializeField]
    private GameObject m_TicketInvalidFrame;

    public GameObject EvolutaInvalidFrame
    {
        get { return m_EvolutaInvalidFrame; }
    }
    public GameObject TicketInvalidFrame
    {
        get { return m_TicketInvalidFrame; }
    }

    [SerializeField]
    private HomeSceneManager m_SceneData;
    private GeneralConfirmWindowUIControl m_OpenConfirmWindowUI;

    /// <summary>
    /// Set to 1 by the evoluta handler and 2 by the ticket handler; this value is what
    /// OnClick_Confirm passes to RecoverStamina.
    /// </summary>
    [SerializeField]
    private int m_RecoverStaminaSelectedUseType;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="scene">シーンマネージャ</param>
    /// <param name="canClickEvoluta">エボルタを選択できるか</param>
    /// <param name="canClickTiket">チケットを選択できるか</param>
    public void Init(HomeSceneManager scene, bool canClickEvoluta, bool canClickTiket)
    {

        // The sound plays on every call, but the setup below runs only while m_SceneData is null.
        // Because the field is serialized, a reference assigned in the inspector also skips the
        // listener wiring.
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        //既に値があれば何もリターン
        if (m_SceneData != null) return;
        m_SceneData = scene;

        StartCoroutine(CoLoadIconData());

        // Stays disabled until OnClick_Evoluta or OnClick_Ticket picks an item.
        m_ConfirmButton.interactable = false;

        m_ConfirmButton.onClick.AddListener(OnClick_Confirm);
        m_CancelButton.onClick.AddListener(OnClick_Cancel);

        // An unusable item keeps a clickable button, but the click goes to OnClick_Invalid and the
        // item's invalid frame is shown.
        if (canClickEvoluta){
            m_EvolutaButton.onClick.AddListener(OnClick_Evoluta);
        }
        else{
            EvolutaInvalidFrame.SetActive(true);
            m_EvolutaButton.onClick.AddListener(OnClick_Invalid);
        }

        if (canClickTiket){
            m_TicketButton.onClick.AddListener(OnClick_Ticket);
        }
        else{
            TicketInvalidFrame.SetActive(true);
            m_TicketButton.onClick.AddListener(OnClick_Invalid);
        }
    }

    /// <summary>
    /// 確定ボタンが押されたときの処理
    /// </summary>
    public void OnClick_Confirm()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        // The scene manager performs the recovery with the chosen type before the highlights are
        // reset and the window is destroyed.
        m_SceneData.RecoverStamina(m_RecoverStaminaSelectedUseType);

        m_Evoluta.SetSwapCondition(false);
        m_Ticket.SetSwapCondition(false);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// キャンセルボタンが押されたときの処理
    /// </summary>
    public void OnClick_Cancel()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);

        m_Evoluta.SetSwapCondition(false);
        m_Ticket.SetSwapCondition(false);

        Destroy(this.gameObject);
    }

    public void OnClick_Evoluta()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143);
        m_RecoverStaminaSelectedUseType = 1;

        m_Evoluta.SetSwapCondition(true);
        m_Ticket.SetSwapCondition(false);

        m_ConfirmButton.interactable = true;
    }

    public void OnClick_Ticket()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143);
        m_RecoverStaminaSelectedUseType = 2;

        m_Evoluta.SetSwapCondition(false);
        m_Ticket.SetSwapCondition(true);
        m_ConfirmButton.interactable = true;
    }
    public void OnClick_Invalid()
    {
        // Only one shortage window is opened while it still exists. Unity's null check treats a
        // destroyed window as null, so a later click can open a new one.
        if (m_OpenConfirmWindowUI != null) return;

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143);
        var invalidWindow = m_SceneData.GetComponent<HomeSceneManager>().CreateGeneralConfirmWindow();
        m_OpenConfirmWindowUI = invalidWindow;
        invalidWindow.Title.text = MessageData.m_MSG_INFOTITLE;
        invalidWindow.Message.text = MessageData.m_MSG_USE_ENOUGH_ITEM;

        // The Yes actions switch the home scene to the shop menu without the menu-change sound and
        // destroy this selection window.
        invalidWindow.SetYesEvent(delegate {
            HomeSceneManager scene = m_SceneData.GetComponent<HomeSceneManager>();
            scene.IsPlaySE_ChangeMenu = false;
            scene.ChangeMenu((int)GameId.MenuID.Shop);
        });
        invalidWindow.SetYesEvent(delegate { Destroy(this.gameObject); });
    }



    /// <summary>
    /// Loads the two icons one after the other, polling each load once per frame before assigning
    /// its sprite.
    /// </summary>
    private IEnumerator CoLoadIconData()
    {
        FileWork work = null;

        work = Utility.GetLoadItemIconInfo("evoluta");
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_EvolutaIcon.sprite = work.Sprite;

        work = Utility.GetLoadItemIconInfo("staminaticket");
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_TicketIcon.sprite = work.Sprite;
    }
}

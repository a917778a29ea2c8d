/*
 * Drives a VIP shop confirmation window whose panels and texts are exposed as read-only properties
 * for a caller to fill. Start plays the open sound, binds YES and NO to closeWindow with the
 * matching sound, and runs the open animation. Callers attach their purchase action with
 * SetYESEvent. Init is a coroutine that loads one item icon into the consume icon, so it has no
 * effect unless the caller iterates it, for example through StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lib;
using Lib.Device.File;

/// <summary>
/// VIPショップ購入確認UIの制御
/// </summary>
public class VIPShopConfirmUIControl : MonoBehaviour
{
    [SerializeField]
    private UIAnimeManager m_UIAnime;

    [SerializeField]
    private Text m_Title;
    /// <summary>
    /// Each property returns the serialized reference itself, so callers change the displayed UI
    /// directly.
    /// </summary>
    public Text Title
    {
        get { return m_Title; }
    }

    [SerializeField]
    private GameObject m_CostumeInfo;
    public GameObject CostumeInfo
    {
        get { return m_CostumeInfo; }
    }

    [SerializeField]
    private GameObject m_ConsumeInfo;
    public GameObject ConsumeInfo
    {
        get { return m_ConsumeInfo; }
    }

    [SerializeField]
    private GameObject m_PayInfo;
    public GameObject PayInfo
    {
        get { return m_PayInfo; }
    }

    [SerializeField]
    private Image m_CostumeIcon;
    public Image CostumeIcon
    {
        get { return m_CostumeIcon; }
    }

    [SerializeField]
    private GameObject m_LevelUp;
    public GameObject LevelUp
    {
        get { return m_LevelUp; }
    }

    [SerializeField]
    private Text m_ItemLevel;
    public Text ItemLevel
    {
        get { return m_ItemLevel; }
    }
    [SerializeField]
    private Text m_BeforeLevel;
    public Text BeforeLevel
    {
        get { return m_BeforeLevel; }
    }
    [SerializeField]
    private Text m_AfterLevel;
    public Text AfterLevel
    {
        get { return m_AfterLevel; }
    }

    /// <summary>
    /// Exposed as is; this class neither sizes nor fills the array.
    /// </summary>
    [SerializeField]
    private GameObject[] m_UpgradeData;
    public GameObject[] UpgradeData
    {
        get { return m_UpgradeData; }
    }

    [SerializeField]
    private Text m_NowHP;
    public Text NowHP
    {
        get { return m_NowHP; }
    }
    [SerializeField]
    private Text m_NowATK;
    public Text NowATK
    {
        get { return m_NowATK; }
    }
    [SerializeField]
    private Text m_NowDEF;
    public Text NowDEF
    {
        get { return m_NowDEF; }
    }
    [SerializeField]
    private Text m_NextHP;
    public Text NextHP
    {
        get { return m_NextHP; }
    }
    [SerializeField]
    private Text m_NextATK;
    public Text NextATK
    {
        get { return m_NextATK; }
    }
    [SerializeField]
    private Text m_NextDEF;
    public Text NextDEF
    {
        get { return m_NextDEF; }
    }

    [SerializeField]
    private Image m_ConsumeIcon;
    public Image ConsumeIcon
    {
        get { return m_ConsumeIcon; }
    }
    [SerializeField]
    private Text m_BeforeValue;
    public Text BeforeValue
    {
        get { return m_BeforeValue; }
    }
    [SerializeField]
    private Text m_AfterValue;
    public Text AfterValue
    {
        get { return m_AfterValue; }
    }
    [SerializeField]
    private Text m_BeforeStock;
    public Text BeforeStock
    {
        get { return m_BeforeStock; }
    }
    [SerializeField]
    private Text m_AfterStock;
    public Text AfterStock
    {
        get { return m_AfterStock; }
    }

    [SerializeField]
    private Text m_RequireG;
    public Text RequireG
    {
        get { return m_RequireG; }
    }
    [SerializeField]
    private Text m_BeforeG;
    public Text BeforeG
    {
        get { return m_BeforeG; }
    }
    [SerializeField]
    private Text m_AfterG;
    public Text AfterG
    {
        get { return m_AfterG; }
    }

    [SerializeField]
    private Button m_YESButton;
    public Button YESButton
    {
        get { return m_YESButton; }
    }
    [SerializeField]
    private Button m_NOButton;
    public Button NOButton
    {
        get { return m_NOButton; }
    }

    [SerializeField]
    private Text m_Category;
    public Text Category
    {
        get { return m_Category; }
    }
    [SerializeField]
    private Text m_InfoText;
    public Text InfoText
    {
        get { return m_InfoText; }
    }
    [SerializeField]
    private Text m_InfoTextCostume;
    public Text InfoTextCostume
    {
        get { return m_InfoTextCostume; }
    }

    [SerializeField]
    private Image m_PayIcon;
    public Image PayIcon
     {
        get { return m_PayIcon; }
    }

    /// <summary>
    /// Listeners are added here, so actions passed to SetYESEvent before Start run ahead of the
    /// closing handler, and later ones run after it.
    /// </summary>
    void Start()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        m_YESButton.onClick.AddListener(delegate { closeWindow(false); });
        m_NOButton.onClick.AddListener(delegate { closeWindow(true); });
        m_UIAnime.Open(0.05f, true);
    }

    public void SetYESEvent(UnityAction call)
    {
        m_YESButton.onClick.AddListener(call);
    }
    /// <summary>
    /// isCancel only picks the sound: false plays the confirm sound and true the cancel sound, and
    /// both paths run the same closing animation.
    /// </summary>
    public void closeWindow(bool isCancel)
    {
        if (!isCancel)
        {
            AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001);

        }
        else
        {
            AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
        }
        m_UIAnime.Close(0.05f, true, true);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="name">アイコンの名前</param>
    public IEnumerator Init(string name)
    {
        FileWork work = null;

        work = Utility.GetLoadItemIconInfo(name);
        // Yields one frame per check until the load finishes.
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        ConsumeIcon.sprite = work.Sprite;
    }
}

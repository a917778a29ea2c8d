/*
 * Runs a purchase confirmation dialog. The read-only properties hand its title, icons, level, stat
 * and price texts and panels to a caller, which fills them in and shows or hides each section. On
 * Start the dialog plays an opening sound, wires YES and NO to closeWindow and starts the open
 * animation. SetYESEvent adds the caller's purchase action to YES beside the close listener
 * instead of replacing it, so one YES click both runs that action and closes the dialog.
 */
using UnityEngine;

using UnityEngine.UI;
using Lib;

public class GShopConfirmUIControl : MonoBehaviour
{
    #region public プロパティ
    public Text Title
    {
        get { return this.m_Title; }
    }

    public GameObject CostumeInfo
    {
        get { return this.m_CostumeInfo; }
    }

    public GameObject ConsumeInfo
    {
        get { return this.m_ConsumeInfo; }
    }

    public GameObject PayInfo
    {
        get { return this.m_PayInfo; }
    }

    public GameObject Notice
    {
        get { return this.m_Notice; }
    }

    public Image CostumeIcon
    {
        get { return this.m_CostumeIcon; }
    }

    public GameObject LevelUp
    {
        get { return this.m_LevelUp; }
    }

    public Text ItemLevel
    {
        get { return this.m_ItemLevel; }
    }

    public Text BeforeLevel
    {
        get { return this.m_BeforeLevel; }
    }

    public Text AfterLevel
    {
        get { return this.m_AfterLevel; }
    }

    /// <summary>
    /// Returns the serialized array itself, so element changes made by a caller apply to this
    /// dialog's own array.
    /// </summary>
    public GameObject[] UpgradeData
    {
        get { return this.m_UpgradeData; }
    }

    public Text NowHP
    {
        get { return this.m_NowHP; }
    }

    public Text NowATK
    {
        get { return this.m_NowATK; }
    }

    public Text NowDEF
    {
        get { return this.m_NowDEF; }
    }

    public Text NextHP
    {
        get { return this.m_NextHP; }
    }

    public Text NextATK
    {
        get { return this.m_NextATK; }
    }

    public Text NextDEF
    {
        get { return this.m_NextDEF; }
    }

    public Image ConsumeIcon
    {
        get { return this.m_ConsumeIcon; }
    }

    public Text BeforeValue
    {
        get { return this.m_BeforeValue; }
    }

    public Text AfterValue
    {
        get { return this.m_AfterValue; }
    }

    public Text BeforeStock
    {
        get { return this.m_BeforeStock; }
    }

    public Text AfterStock
    {
        get { return this.m_AfterStock; }
    }

    public Text RequireG
    {
        get { return this.m_RequireG; }
    }

    public Text BeforeG
    {
        get { return this.m_BeforeG; }
    }

    public Text AfterG
    {
        get { return this.m_AfterG; }
    }

    public Button YESButton
    {
        get { return this.m_YESButton; }
    }

    public Button NOButton
    {
        get { return this.m_NOButton; }
    }
    #endregion

    #region private SerializeField
    // UIの開閉アニメーション
    [SerializeField] private UIAnimeManager m_UIAnime = null;

    // UIのタイトル(個数/得られる効果)
    [SerializeField] private Text m_Title = null;

    // 衣装レア度(アニメ)
    [SerializeField] private GameObject m_CostumeInfo = null;

    // 強化アイテム所持数(アニメ)
    [SerializeField] private GameObject m_ConsumeInfo = null;

    // 強化アイテムの値段/所持金(アニメ)
    [SerializeField] private GameObject m_PayInfo = null;

    // 購入した商品は取り消せない！！
    [SerializeField] private GameObject m_Notice = null;

    // 衣装のアイコンの中身
    [SerializeField] private Image m_CostumeIcon = null;

    [SerializeField] private GameObject m_LevelUp = null;

    [SerializeField] private Text m_ItemLevel = null;
    [SerializeField] private Text m_BeforeLevel =null;
    [SerializeField] private Text m_AfterLevel =null;

    [SerializeField] private GameObject[] m_UpgradeData = null;

    [SerializeField] private Text m_NowHP = null;
    [SerializeField] private Text m_NowATK = null;
    [SerializeField] private Text m_NowDEF = null;

    [SerializeField] private Text m_NextHP = null;
    [SerializeField] private Text m_NextATK = null;
    [SerializeField] private Text m_NextDEF = null;

    // 強化アイテムのアイコン
    [SerializeField] private Image m_ConsumeIcon = null;

    [SerializeField] private Text m_BeforeValue = null;
    [SerializeField] private Text m_AfterValue = null;

    [SerializeField] private Text m_BeforeStock = null;
    [SerializeField] private Text m_AfterStock = null;

    // 必要金
    [SerializeField] private Text m_RequireG = null;

    [SerializeField] private Text m_BeforeG = null;
    [SerializeField] private Text m_AfterG = null;

    // 決定ボタン
    [SerializeField] private Button m_YESButton = null;
    // 破棄ボタン
    [SerializeField] private Button m_NOButton = null;
    #endregion

    private void Start()
    {
        AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142 );

        // YES counts as a confirm (isCancel false, sound SE_001) and NO as a cancel (isCancel
        // true, sound SE_002).
        this.m_YESButton.onClick.AddListener( () => { closeWindow(false); } );
        this.m_NOButton.onClick.AddListener( () => { closeWindow(true); } );

        // Start runs once per instance, before its first frame update after it is enabled, so the
        // open sound and animation play once for each dialog.
        m_UIAnime.Open( 0.05f, true );
    }

    public void SetYESEvent(UnityEngine.Events.UnityAction call)
    {
        this.m_YESButton.onClick.AddListener( call );
    }

    /// <summary>
    /// Public, so callers can close the dialog without a button. Confirm and cancel differ here
    /// only in the sound, and both make the same Close call.
    /// </summary>
    public void closeWindow( bool isCancel )
    {
        if ( !isCancel )
        {
            AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001 );
        }
        else
        {
            AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002 );
        }

        m_UIAnime.Close( 0.05f, true, true );
    }
}

/*
 * Shows the player's status, audition stats and notices on the home screen. The properties expose
 * the serialized widgets to other code. UpdateUI pulls everything from the UserData singleton on
 * each call, so it has to be called again whenever that data changes. The notice text and objects
 * are exposed but UpdateUI leaves them untouched.
 */
using UnityEngine;

using UnityEngine.UI;

public class HomeUIControl : MonoBehaviour {

	#region  public プロパティ
	
    #region ユーザーのステータス
    public Text IdolRank
    {
        get { return this.m_IdolRank; }
    }
    public Text UserName
    {
        get { return this.m_UserName; }
    }
    public Text StaminaValue
    {
        get { return this.m_StaminaValue; }
    }
    public Image StaminaGauge
    {
        get { return this.m_StaminaGauge; }
    }
    public Button StaminaRecoverButton
    {
        get { return this.m_StaminaRecoverButton; }
    }
    public Text PaidPoint
    {
        get { return this.m_PaidPoint; }
    }
    public Text FreePoint
    {
        get { return this.m_FreePoint; }
    }
    /// <summary>
    /// Shows UserData.InGameMoney.
    /// </summary>
    public Text GameMoeny
    {
        get { return this.m_GameMoeny; }
    }
    #endregion

    #region オーディションの情報
    public GameObject AuditionData
    {
        get { return this.m_AuditionData; }
    }
    public Text AppealValue
    {
        get { return this.m_AppealValue; }
    }
    public Text DanceValue
    {
        get { return this.m_DanceValue; }
    }
    public Text ActingValue
    {
        get { return this.m_ActingValue; }
    }
    public Text SingerValue
    {
        get { return this.m_SingerValue; }
    }

    public Text HpBonusValue
    {
        get { return this.m_HpBonusValue; }
    }
    public Text AtkBonusValue
    {
        get { return this.m_AtkBonusValue; }
    }
    public Text DefBonusValue
    {
        get { return this.m_DefBonusValue; }
    }
    public Text DropBonusValue
    {
        get { return this.m_DropBonusValue; }
    }
    public Text LeftTime
    {
        get { return this.m_LeftTime; }
    }
    #endregion

    #region 通知系情報
    public Text Notice
    {
        get { return this.m_Notice; }
    }
    public GameObject SystemNoticeBig
    {
        get { return this.m_SystemNoticeBig; }
    }
    public GameObject SystemNoticeSmall
    {
        get { return this.m_SystemNoticeSmall; }
    }
    public GameObject MissionNoticeBig
    {
        get { return this.m_MissionNoticeBig; }
    }
    public GameObject MissionNoticeSmall
    {
        get {return this.m_MissionNoticeSmall; }
    }
    #endregion
    #endregion

    #region  private SerializeField
    #region ユーザーのステータス
    [Header("ユーザーのステータス")]
    // アイドルランク
    [SerializeField]
    private Text m_IdolRank = null;
    // ユーザーネーム
    [SerializeField]
    private Text m_UserName = null;
    // スタミナの値
    [SerializeField]
    private Text m_StaminaValue = null;
    // スタミナゲージ
    [SerializeField]
    private Image m_StaminaGauge = null;
    // スタミナ回復ボタン
    [SerializeField]
    private Button m_StaminaRecoverButton = null;
    // 有料ポイント
    [SerializeField]
    private Text m_PaidPoint = null;
    // 無料ポイント
    [SerializeField]
    private Text m_FreePoint = null;
    // ゲーム内通貨
    [SerializeField]
    private Text m_GameMoeny = null;
    #endregion
    #region オーディションの情報
    [Header("オーディションの情報")]
    [SerializeField]
    private GameObject m_AuditionData = null;
    // 魅力値
    [SerializeField]
    private Text m_AppealValue = null;
    // ダンス値
    [SerializeField]
    private Text m_DanceValue = null;
    // 演技値
    [SerializeField]
    private Text m_ActingValue = null;
    // 歌唱値
    [SerializeField]
    private Text m_SingerValue = null;

    // ボーナス兼合計値
    // HPボーナス(合計)
    [SerializeField]
    private Text m_HpBonusValue = null;
    // ATKボーナス(合計)
    [SerializeField]
    private Text m_AtkBonusValue = null;
    // DEFボーナス(合計)
    [SerializeField]
    private Text m_DefBonusValue = null;
    // ドロップ率ボーナス(合計)
    [SerializeField]
    private Text m_DropBonusValue = null;
    // オーディション残り時間
    [SerializeField]
    private Text m_LeftTime = null;

    #endregion
    #region 通知系情報
    [Header("通知系情報")]
    // 通知テキスト
    [SerializeField]
    private Text m_Notice = null;
    // 登録情報の通知系(大)
    [SerializeField]
    private GameObject m_SystemNoticeBig = null;
    // 登録情報の通知系(小)
    [SerializeField]
    private GameObject m_SystemNoticeSmall = null;
    // ミッションの通知系(大)
    [SerializeField]
    private GameObject m_MissionNoticeBig = null;
    // ミッションの通知系(小)
    [SerializeField]
    private GameObject m_MissionNoticeSmall = null;
    #endregion
    #endregion

    #region public 関数
    public void UpdateUI()
    {
        UserData userData = UserData.GetInstance();

        this.UserName.text = userData.NickName;
        this.IdolRank.text = userData.IdolRank.ToString();
        // N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 under a culture
        // that uses commas.
        this.PaidPoint.text = userData.PaidPoint.ToString("N0");
        this.FreePoint.text = userData.FreePoint.ToString("N0");
        this.GameMoeny.text = userData.InGameMoney.ToString("N0");

        // Stamina may be above the maximum; the value then turns red and the gauge stays full
        // instead of going past 1.
        if (userData.Stamina <= userData.StaminaMax) {
            StaminaValue.color = Color.white;
            // The float cast avoids integer division, which would give 0 for any stamina below the
            // maximum; 30 of 60 fills half. With both at 0 the result is NaN.
            StaminaGauge.fillAmount = (float)userData.Stamina / userData.StaminaMax;
        } else {
            StaminaValue.color = Color.red;
            StaminaGauge.fillAmount = 1.0f;
        }
        StaminaValue.text = userData.Stamina.ToString() + "/" + userData.StaminaMax.ToString();

        // With no audition the panel is hidden, and its texts keep whatever they showed before.
        if ( userData.AuditionID == GameId.Defines.m_AUDITION_NONE )
        {
            this.AuditionData.SetActive(false);
        }
        else
        {
            this.AuditionData.SetActive(true);

            AppealValue.text = userData.Appeal.ToString();
            DanceValue.text = userData.Dance.ToString();
            ActingValue.text = userData.Acting.ToString();
            SingerValue.text = userData.Singer.ToString();

            // The drop bonus is Appeal / 20 capped at 20: Appeal 250 gives 12, and Appeal 500
            // gives 25, which is cut to 20. Integer division drops the remainder.
            int appealBonus = userData.Appeal / 20;
            if (appealBonus > 20)
            {
                appealBonus = 20;
            }
            DropBonusValue.text = appealBonus.ToString();
            // These bonuses have no cap: Dance 37 / 5 gives 7 HP, Acting 45 / 10 gives 4 ATK, and
            // Singer 59 / 20 gives 2 DEF.
            HpBonusValue.text = (userData.Dance / 5).ToString();
            AtkBonusValue.text = (userData.Acting / 10).ToString();
            DefBonusValue.text = (userData.Singer / 20).ToString();
        }
    }
	#endregion
}

/*
 * Runs the home screen as a state machine: Update moves m_State out of Init by starting CoInit
 * once, then forwards each frame to the screen component for Gacha, Costume, GShop, Live and
 * VIPShop. CoInit fetches the equipped costume, builds the player model, binds audio and waits for
 * the model to finish loading. It then fades in, may run the home tutorial, and opens either the
 * top menu or the live screen. A screen switch comes from menu buttons through OnClick_TopMenu or
 * from banners and other code through ChangeMenu. It runs the current state's End method, then the
 * target's Start method (which sets m_State and calls ManualStart on a sibling HomeScene_
 * component), then UpdateStateChangeUI. Opening the top menu starts the banner carousel, the
 * scrolling notice ticker and a user-info refresh, while UserData, PlayerPrefs tutorial flags and
 * m_CompletedEndProcess carry the state that these coroutines share.
 */
using static GameId;
using Lib;
using MsgPack;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every Start, End and Update call fetches its screen component (HomeScene_Costume,
/// HomeScene_Gacha, HomeScene_Live and the others) with GetComponent on this same GameObject and
/// uses the result directly, so each of those components must sit beside this one.
/// </summary>
public class HomeSceneManager : MonoBehaviour
{
    // state
    private enum State
    {
        /// <summary>
        /// Update increments m_State out of Init, so InitWait must stay the very next member;
        /// CoInit is started in that same frame, and InitWait keeps Update from starting it a
        /// second time.
        /// </summary>
        Init,
        InitWait,
        TopMenu,
        DungeonSelect,
        Costume,
        Gacha,
        Audition,
        Contents,
        SystemMenu,
        AuditionResult,
        Tutorial,
        GShop,
        Live,
        End,
        DailyMission,
        VIPShop,
    };
    /// <summary>
    /// Current screen. Each Start method writes it, Update reads it every frame to pick a
    /// ManualUpdate target, and OnClick_TopMenu and ChangeMenu read it to choose which End method
    /// closes the current screen before the next one opens.
    /// </summary>
    [SerializeField]
    private State m_State;

    /// <summary>
    /// Hidden by CostumeStart, AuditionResultStart, GShopMenuStart, VIPShopMenuStart and the direct
    /// path of CoLiveMenuStart, and shown again by the matching End method or exit coroutine, so
    /// those screens cover the whole top layout.
    /// </summary>
    [SerializeField, HeaderAttribute("トップメニュー")]
    private List<GameObject> m_TopUI = new List<GameObject>();
    /// <summary>
    /// Indexed directly: TopMenuStart, AuditionStart and DailyMissionStart use element 1, and
    /// DungeonSelectStart uses (int)MenuID.Dungeon, so the list must be long enough and each entry
    /// used that way must carry a CanvasGroup. ContentsStart and ContentsEnd toggle every entry.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_StatusUI = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_StateChangeUI = new List<GameObject>();
    /// <summary>
    /// The big set is active on the top menu and the small set everywhere else, and
    /// SetStateChangeUISize switches them together. UpdateStateChangeUI walks the ImageSwap
    /// children of both sets and matches them by GameObject name.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_StateChangeUI_Big = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_StateChangeUI_Small = new List<GameObject>();
    /// <summary>
    /// Deactivated while the system menu is open and reactivated by SystemMenuEnd.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_SubMenuUI = new List<GameObject>();

    [SerializeField,HeaderAttribute("ユニット情報")]
    private GameObject m_Unit = null;
    [SerializeField]
    private PlayerModelManager m_UnitModel;

    /// <summary>
    /// CoLoadUpdateUserInfo sets the live button's visibility, its interactability and the lock
    /// icon from the live tutorial flag and the idol rank. TopMenuStart makes the button
    /// non-interactable until that refresh reaches this point.
    /// </summary>
    [SerializeField]
    private GameObject m_LiveButton = null;
    [SerializeField]
    private Button m_LiveButtonComponent = null;
    [SerializeField]
    private GameObject m_LiveLockIcon = null;

    /// <summary>
    /// CoLoadUpdateUserInfo deactivates this when none of the GShop, Costume, Dungeon and Main
    /// tutorial flags is still 0 and no audition result is pending.
    /// </summary>
    [SerializeField]
    private GameObject m_VipShop = null;

    #region 風関連
    /// <summary>
    /// Wind direction, wind strength and chain gravity are handed to the model once in CoInit,
    /// after its Loading flag has cleared.
    /// </summary>
    [SerializeField]
    private Vector3 m_WindDirection = new Vector3(1f, 0f, 1f);
    [SerializeField]
    private float m_WindPower = 0.05f;
    [SerializeField]
    private float m_ChainGravity = -0.098f;
    #endregion
    #region 背景関連
    /// <summary>
    /// Countdown label for the next stamina point. CoUpdateRecoverStaminaTimer writes it, and both
    /// stamina coroutines hide it when stamina is at or above the maximum.
    /// </summary>
    [SerializeField ,HeaderAttribute("その他")]
    private Text m_StaminaRecoverPerTime;

    /// <summary>
    /// CoBlinkSocket pulses the alpha of this object's CanvasRenderer while stamina is below the
    /// maximum.
    /// </summary>
    [SerializeField]
    private GameObject m_Socket;


    /// <summary>
    /// Degrees added per second to the angle fed to Sin in CoBlinkSocket. Alpha is the absolute
    /// value of the sine, which repeats every 180 degrees, so at 90 one pulse from dark to bright
    /// and back takes 2 seconds. At the default 0 the angle stays 0, which keeps the socket fully
    /// transparent until stamina is full.
    /// </summary>
    [Range(0, 360)]
    [SerializeField]
    private float m_AnglePerScecond = 0f;

    /// <summary>
    /// Switched between its top-menu and non-top-menu modes together with MonoAnimControlManager
    /// whenever the top menu opens or closes.
    /// </summary>
    [SerializeField]
    private HomeScene_BGManager m_BgManager;
    #endregion

    /// <summary>
    /// Bound to the unit in CoInit. It plays the return animation on arrival from a dungeon and the
    /// departure animation in CoEndAction.
    /// </summary>
    [SerializeField]
    private MonoGoAndReturnDungeonAnimManager m_GoAndReturnAnimManager;
    /// <summary>
    /// Full-screen image that Start makes black. CoInit, CoEndAction, CoAuditionResultEnd and
    /// ScreenFade then fade it with CrossFadeAlpha.
    /// </summary>
    [SerializeField]
    private GameObject m_FadeObject = null;
    /// <summary>
    /// blocksRaycasts is false from Start until CoInit finishes. It is false again during scene
    /// exit, live start and the audition result exit, and every button under the group then ignores
    /// input.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_OperateCanvasGroup = null;
    [SerializeField]
    private GameObject m_EffectCanvas = null;
    /// <summary>
    /// Parent of general windows, confirm windows and the stamina recovery dialog. The login bonus
    /// calendar icons are also created under it.
    /// </summary>
    [SerializeField]
    private GameObject m_PopUpCanvas = null;
    [SerializeField]
    private GameObject m_LoginBonusCanvas = null;
    [SerializeField]
    private GameObject m_PopUpEffectCanvas = null;
    /// <summary>
    /// m_StartFadeTime is private without SerializeField, so Unity does not serialize it and the
    /// 0.5 seconds set here is used for the opening fade, the pause before it and the tutorial
    /// delays.
    /// </summary>
    [HeaderAttribute("シーン切り替え")]
    private float m_StartFadeTime = 0.5f;
    /// <summary>
    /// Despite the name this value is in seconds. CoEndAction uses it both as the wait after the
    /// dungeon departure animation and as the duration of the BGM and screen fades.
    /// </summary>
    private float m_EndActionFrame = 0.5f;

    // バナー表示用
    [HeaderAttribute("バナー関連")]
    private bool m_IsLoadEndBannerList = false;
    /// <summary>
    /// Page objects currently in the banner scroll list, counting the wrap-around copies.
    /// BannerScrollCallBack grows it by one at an edge and shrinks it back once it exceeds
    /// m_maxBannerType + 2.
    /// </summary>
    private int m_maxBannerPage = 0;
    /// <summary>
    /// Number of distinct banners in m_BannerList. The index wrap and the trim limit in
    /// BannerScrollCallBack are based on it.
    /// </summary>
    private int m_maxBannerType = 0;
    /// <summary>
    /// Index into m_BannerList of the banner on the leftmost page; the next page added on the left
    /// holds the banner before it.
    /// </summary>
    private int m_BannerLeadPageNum = 0;
    /// <summary>
    /// Index into m_BannerList of the banner on the rightmost page; the next page added on the
    /// right holds the banner after it, wrapping to 0.
    /// </summary>
    private int m_BannerLastPageNum = 0;
    private CustomScrollRect m_BannerScrollRect;
    [SerializeField]
    private SetupCustomScrollRect_EventBanner m_SetupCustomScrollRect_EventBanner;
    [SerializeField]
    private GameObject m_BannerPageList = null;
    /// <summary>
    /// Banner page objects created by CreateBannerObject, kept in creation order. That order
    /// differs from the on-screen order once BannerScrollCallBack moves a new page to the front.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_BannerObjectList = new List<GameObject>();
    /// <summary>
    /// Banner data with loaded sprites, refilled by CoLoadEventBannerData; CreateBannerObject
    /// indexes it by banner number.
    /// </summary>
    [SerializeField]
    private List<EventBannerData> m_BannerList = new List<EventBannerData>();
    [SerializeField]
    private GameObject m_BannerPrefab = null;
    [SerializeField]
    private List<InfomationData> m_InfomationList = new List<InfomationData>();
    [SerializeField]
    private GameObject m_InfomationTextObj = null;
    [SerializeField]
    private Text m_InfomationText = null;
    [SerializeField]
    private GameObject m_HomeUIControl = null;
    [SerializeField]
    private GameObject m_GeneralWindow = null;
    [SerializeField]
    private GameObject m_LoginBonusWindow = null;
    [SerializeField]
    private GameObject m_LoginBonusPopup = null;
    [SerializeField]
    private GameObject m_GeneralConfirmWindow = null;
    [SerializeField]
    private GameObject m_RecoverStaminaConfirmPrefab = null;
    /// <summary>
    /// Handles of the banner loader and of every banner rotation coroutine, kept so that TopMenuEnd
    /// and BannerScrollCallBack can stop all of them.
    /// </summary>
    private List<Coroutine> m_CoLoadEventBannerDataDataList = new List<Coroutine>();
    /// <summary>
    /// Handles of the notice loader and of each scroll coroutine it chains, stopped together by
    /// TopMenuEnd.
    /// </summary>
    private List<Coroutine> m_CoLoadInfomationDataList = new List<Coroutine>();
    /// <summary>
    /// TopMenuStart sets this when it starts the banner and notice loads, and TopMenuEnd clears it,
    /// so each visit to the top menu loads both once.
    /// </summary>
    [SerializeField]
    private bool m_LoadedBanner = false;

    // 体力最大時の通知ウィンドウ
    private GameObject m_ActiveConfirmWindow_RecoverStaminaButton = null;

    // チュートリアル用
    [SerializeField]
    private GameObject m_TutorialPrefab = null;
    /// <summary>
    /// Shown or hidden by TutorialOperateBlock.
    /// </summary>
    [SerializeField]
    private GameObject m_TutorialOperateBlock = null;

    private AnimatorStateInfo m_OldAnimatorStateInfo;

    // 復帰までの時間(ゲーム内時間)
    private float m_RestoreTimeToWaitMotion = 0.25f;

    // 復帰時間監視タイマー
    [SerializeField]
    private Coroutine m_StaminaTimer = null;
    // 復帰カウンター監視タイマー
    [SerializeField]
    private Coroutine m_StaminaTimeCounter = null;

    #region VIP関連ui
    /// <summary>
    /// One object per VIP rank, with the index equal to the rank. CoLoadUpdateUserInfo activates
    /// only the entry whose index equals UserData.VipRank.
    /// </summary>
    [SerializeField, HeaderAttribute("VIP関連UI")]
    private GameObject[] m_VipRankObj;
    [SerializeField]
    private UnityEngine.UI.Text m_NextRankPoint;

    [SerializeField]
    private GameObject m_VipRankText;
    [SerializeField]
    private GameObject m_VipRankMaxText;
    #endregion

    // オーディション衣装選択用
    [SerializeField]
    private GameId.AuditionCostumeSelectType m_AuditionCostumeSelectType = GameId.AuditionCostumeSelectType.Normal;
    /// <summary>
    /// Read and written through SelectAuditionId; it starts at the no-audition value.
    /// </summary>
    [SerializeField, HeaderAttribute("オーディション衣装選択用の情報")]
    private int m_SelectAuditionId = GameId.Defines.m_AUDITION_NONE;

    // 終了処理完了：終了処理が完了する前にユニットの更新再開は行わないための確認用
    private bool m_CompletedEndProcess = true;

    // ランキング
    #region ランキング
    [SerializeField, HeaderAttribute("ランキングの情報")]
    private GameObject m_RankingCanvas = null;
    [SerializeField]
    private GameObject m_IdolRankPrefab = null;
    [SerializeField]
    private GameObject m_AuditionRankPrefab = null;
    #endregion

    // WebView
    #region WebView
    [SerializeField]
    private WebViewObject m_WebViewObject = null;
    [SerializeField]
    private GameObject m_WebViewCanvas = null;
    #endregion
    #region ユニット用ライト関連
    /// <summary>
    /// UpdateLight turns this light against the camera rig's change in Y rotation each frame.
    /// </summary>
    [SerializeField]
    private Light m_MainLight = null;
    [SerializeField]
    private GameObject m_UnitCameraManager = null;

    /// <summary>
    /// Y angles captured in Start. UpdateLight measures the camera's rotation from its own start
    /// value and offsets the light from the light's start value.
    /// </summary>
    private float m_MainLightDefaultRotateY;
    private float m_UnitCameraManagerDefaultRotateY;
    #endregion

    /// <summary>
    /// Audition countdown started by the user-info refreshes. The previous countdown is stopped
    /// before a new one starts, so only one of them writes the label.
    /// </summary>
    [SerializeField]
    private Coroutine m_AuditionTimer = null;

    // クリック後のクリックできる感覚の設定用変数
    private float m_ClickIntervalSetTime = 0.3f;
    /// <summary>
    /// Seconds left before OnClick_TopMenu accepts another click. Update counts it down, and each
    /// handled click resets it to m_ClickIntervalSetTime, which is 0.3 seconds. It also starts at
    /// 0.3.
    /// </summary>
    private float m_ClickInterval = 0.3f;

    /// <summary>
    /// Voice entries from the last user-info refresh plus a trailing home touch voice. The list is
    /// passed to MonoAnimControlManager when the unit is tapped, and the next refresh compares
    /// against it to unload cue sheets and files that are no longer used.
    /// </summary>
    private List<VoiceData> m_CostumeVoiceList = new List<VoiceData>();

    // ライブ用の情報
    [HeaderAttribute("ライブ用の情報")]
    public CostumeData m_LiveHead;
    public CostumeData m_LiveUpperBody;
    public CostumeData m_LiveUnderBody;
    public CostumeData m_LiveAccessory;

    /// <summary>
    /// One-shot switch: a caller sets it false before ChangeMenu to skip the click sound there and
    /// in the system menu forward, and ChangeMenu sets it back to true when it is done.
    /// </summary>
    private bool m_IsPlaySE_ChangeMenu = true;

    #region プロパティ
    // public getter
    public PlayerModelManager UnitModel
    {
        get { return m_UnitModel; }
    }

    // 外部から操作するCanvas
    public CanvasGroup OperateCanvasGroup
    {
        get { return m_OperateCanvasGroup; }
    }

    // バナー表示に読み込んだかのフラグ
    public bool IsLoadEndBannerList
    {
        get { return m_IsLoadEndBannerList; }
    }

    /// <summary>
    /// Clears the banner load-complete flag that IsLoadEndBannerList reports.
    /// </summary>
    public void ResetIsLoadEndContentsList()
    {
        m_IsLoadEndBannerList = false;
    }

    // オーディションを参加状態にするためのID
    public int SelectAuditionId
    {
        get { return m_SelectAuditionId; }
        set { m_SelectAuditionId = value; }
    }

    // オーディション側の衣装選択ボタンの種類
    public GameId.AuditionCostumeSelectType AuditionCostumeSelectType
    {
        get { return m_AuditionCostumeSelectType; }
        set { m_AuditionCostumeSelectType = value; }
    }
    #endregion

    // Use this for initialization
    private void Start()
    {
        // マルチタッチ完全に無効
        Input.multiTouchEnabled = false;
        // Fade用
        m_FadeObject.SetActive(true);
        // Start hides the scene behind opaque black; CoInit fades the image out after loading is
        // done.
        m_FadeObject.GetComponent<Image>().color = Color.black;
        // ボタンを操作不能にする
        m_OperateCanvasGroup.blocksRaycasts = false;

        // Reference Y angles for UpdateLight, taken before any rotation of the camera rig.
        m_MainLightDefaultRotateY = m_MainLight.transform.localEulerAngles.y;
        m_UnitCameraManagerDefaultRotateY = m_UnitCameraManager.transform.localEulerAngles.y;
    }

    // Update is called once per frame
    private void Update()
    {
        // クリックの設定時間を進める
        if (0.0f < m_ClickInterval)
        {
            // The value can go slightly negative; OnClick_TopMenu checks only whether it is above
            // 0.
            m_ClickInterval -= Time.deltaTime;
        }

        switch (m_State)
        {
            case State.Init:
                // Moving to InitWait in the same frame starts CoInit exactly once; InitWait does
                // nothing while the coroutine runs.
                m_State++;
                StartCoroutine(CoInit());
                break;
            case State.InitWait:
                break;
            case State.TopMenu:
                break;
            case State.Gacha:
                // Only Gacha, Costume, GShop, Live and VIPShop get per-frame calls here; the other
                // screens get no ManualUpdate from this class.
                GetComponent<HomeScene_Gacha>().ManualUpdate();
                break;
            case State.DungeonSelect:
                break;
            case State.Costume:
                GetComponent<HomeScene_Costume>().ManualUpdate();
                break;
            case State.GShop:
                GetComponent<HomeScene_GShop>().ManualUpdate();
                break;
            case State.Live:
                GetComponent<HomeScene_Live>().ManualUpdate();
                break;
            case State.End:
                break;
            case State.DailyMission:
                break;
            case State.VIPShop:
                GetComponent<HomeScene_VIPShop>().ManualUpdate();
                break;
            default:
                break;
        }

        if ((m_UnitModel != null) && (m_UnitModel.GetTopObjectAnimator() != null))
        {
        }

        // Runs every frame, initialization included, so m_MainLight and m_UnitCameraManager must
        // be assigned from the start.
        UpdateLight();
    }

    // 初期化用コルーチン
    public IEnumerator CoInit()
    {
        // プレイヤーの情報をサーバより取得
        yield return StartCoroutine(CoLoad_PlayerInfo());

        // プレイヤーの情報の初期化
        yield return StartCoroutine(CoInitPlayer());

        // Each step below waits for the one before it: player info before the model, audio bind
        // before cue sheets, model load before wind and animation control, and the background
        // before the fade-in. In local-data mode the asset bundle precache is skipped.
        bool useLocal = DebugManager.UseLocalData();
        if (!useLocal)
        {
            //-----------------------------------------------------
            // アセットバンドルの先読み
            //-----------------------------------------------------
            List<AssetBundleLoadOperationCache> operationList = new List<AssetBundleLoadOperationCache>();
            // A null result means nothing was queued, and the wait loop then has nothing to wait
            // on.
            AssetBundleLoadOperationCache request = AssetBundleManager.CacheAssetBundle("tutorial");
            if (request != null)
            {
                operationList.Add(request);
            }
            for (int i = 0; (i < operationList.Count); i++)
            {
                // Waits on each operation frame by frame. On an error it logs and leaves the wait,
                // so initialization continues without that bundle.
                while (operationList[i].IsDone() == false)
                {
                    if (!string.IsNullOrEmpty(operationList[i].Error))
                    {
                        Debug.LogError(operationList[i].Error + " : AssetBundle読み込みエラー");
                        break;
                    }
                    yield return null;
                }
            }
        }

        //------------------------------------------------------
        // チュートリアルに関する情報の初期化
        //------------------------------------------------------

        // ホームチュートリアルが未完了の場合
        if (PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString()) == 0)
        {
            // 冒険中かどうかの確認
            UserData.GetInstance().SetViaDungeon(false);
        }

        //-------------------------------------------------------
        // 背景BGMの読み込み設定
        //-------------------------------------------------------
        Lib.AudioManager.BindFile(SoundDataName.HomeSoundPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.GachaSEPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.VoiceHomePck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.AuditionBGMPck.m_InstallPath);

        // AddCueSheet runs only after IsBinding turns false, so all four home files bound above
        // have finished binding. The system SE file is then bound and awaited in a second round.
        while (Lib.AudioManager.IsBinding())
        {
            yield return null;
        }
        Lib.AudioManager.AddCueSheet(SoundDataName.Home_BGM_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.Gacha_SE_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.VoiceHome_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.Audition_BGM_CueSheetName);
        // The home BGM starts here, while the screen is still black.
        Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName, SoundDataName.Home_BGM_No02, true);

        // System_SE.cpkの読み込み
        Lib.AudioManager.BindFile(SoundDataName.SystemSEPck.m_InstallPath);

        while (Lib.AudioManager.IsBinding())
        {
            yield return null;
        }
        Lib.AudioManager.AddCueSheet(SoundDataName.System_SE_CueSheetName);
        yield return null;

        // CoInitPlayer has already assigned the model by this point, so this loop normally passes
        // on its first check.
        while (m_UnitModel == null)
        {
            yield return null;
        }

        // モデルの読み込みを待つ
        while (m_UnitModel.Loading)
        {
            yield return null;
        }

        // 風設定
        m_UnitModel.SetGravity(m_ChainGravity);
        // Applied only after Loading has cleared on the model.
        m_UnitModel.SetWind(m_WindDirection, m_WindPower);

        // バトルから戻ってきたときの復帰アニメーション設定
        m_GoAndReturnAnimManager.Init(m_Unit, m_UnitModel);

        // モーシヨン制御変更クラスの初期化
        yield return StartCoroutine(MonoAnimControlManager.GetInstance().CoInit());

        // モーション制御クラスにユニットを渡す
        MonoAnimControlManager.GetInstance().Entry(m_Unit, m_UnitModel,true);

        // BGマネージャーの初期化
        yield return StartCoroutine(m_BgManager.CoInit(string.Empty));

        // 画面の明るさ戻す
        yield return new WaitForSeconds(m_StartFadeTime);

        // Set when arriving from a dungeon; the return animation starts one frame before the
        // fade-in below.
        if (UserData.GetInstance().GoToHomeViaDungeon)
        {
            // ダンジョンから戻ってきた場合
            m_GoAndReturnAnimManager.PlayReturnHomeAnim();
            yield return null;
        }

        // フェード
        m_FadeObject.GetComponent<Image>().CrossFadeAlpha(0.0f, m_StartFadeTime, false);

        // チュートリアルのON/OFFをチェック
        bool tutorialFlag = false;
        // A stored 0 means the home tutorial has not been marked done. The flag is stored as 1
        // whatever the server answers, so this branch runs once per stored value, and the tutorial
        // plays only when CoEndTutorial's last yielded value is true.
        if (PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString()) == 0)
        {
            var finishDBTutorial = CoEndTutorial(GameId.TutorialType.Home);
            yield return StartCoroutine(finishDBTutorial);
            PlayerPrefs.SetInt(GameId.TutorialType.Home.ToString(), 1);
            // If CoEndTutorial ended through yield break after an error, Current still holds the
            // last thing it yielded, which is not a bool. Only a bool is read as the result.
            tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
        }

        // ホームチュートリアルのON/OFFをチェック
        if (tutorialFlag)
        {
            yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(m_StartFadeTime));
            // Builds the key home_01, because D2 pads the number to two digits.
            string tutorialName = string.Format("home_{0:D2}", 1);
            yield return StartCoroutine(CoTutorial(tutorialName));
        }

        // Must run before TopMenuStart, because the notice ticker started from there places the
        // text at m_BasePosition.
        InitInfomationScroll();

        // A stored 1 reopens the live screen directly instead of the top menu, and the key is
        // reset to 0 so the next entry is normal. UpdateStateChangeUI is not called on this path.
        if (PlayerPrefs.GetInt(GameId.Defines.m_LiveModeBack,0) == 1)
        {
            m_BgManager.ChangeToNonTopMenuState();
            LiveMenuStart(HomeScene_Live.HomeSceneLiveStartMode.Prefs);
            MonoAnimControlManager.GetInstance().ChangeToNonTopMenuState();
            PlayerPrefs.SetInt(GameId.Defines.m_LiveModeBack,0);
        }
        else
        {
            // トップUIに戻す
            TopMenuStart();
            // Called after TopMenuStart, so m_State is already TopMenu and the Home button is the
            // one highlighted.
            UpdateStateChangeUI();
        }
        // ボタンを操作可能にする
        m_OperateCanvasGroup.blocksRaycasts = true;
        // 終了処理完了
        m_CompletedEndProcess = true;

        yield return null;
    }

    // プレイヤー情報サーバー接続用コルーチン
    public IEnumerator CoLoad_PlayerInfo()
    {
        // デバッグ影響で通信処理を使わない
        if (DebugManager.OfflineMode())
        {
            // ダミー情報の読み込み
            UserData data = UserData.GetInstance();
            // Offline dummy outfit: the default head, top and bottom, and -1 as the accessory ID.
            // PaidPoint is filled with 99999.
            data.Head.m_CostumeID = GameId.Defines.m_DEFAULT_COSTUME_ID;
            data.UpperBody.m_CostumeID = GameId.Defines.m_DEFAULT_COSTUME_UPPERBODY_ID;
            data.UnderBody.m_CostumeID = GameId.Defines.m_DEFAULT_COSTUME_UNDERBODY_ID;
            data.Accessory.m_CostumeID = -1;
            data.PaidPoint = 99999;
        }
        else
        {
            // プレイヤーの情報を取得する
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // POST
            WWWForm postData = new WWWForm();
            // The stored token identifies the player. The response is a MessagePack
            // ConnectionResult that wraps EquipData.
            postData.AddField("token", PlayerPrefs.GetString("token"));
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/getEquipCostume.php", postData, true));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                // On a connection failure the coroutine just ends, and CoInit goes on to
                // CoInitPlayer with whatever costume data UserData already holds.
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<EquipData> result = null;
            try
            {
                // A FormatException from unpacking shows error E118, a null result shows E118 with
                // U appended, and any status other than 200 shows E followed by that status. Each
                // request below uses the same three checks with its own error code.
                result = packer.Unpack<ConnectionResult<EquipData>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E118, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E118 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // マスターデータの保存
            UserData data = UserData.GetInstance();
            // Overwrites all four equipped parts, which CoInitPlayer then turns into the model's
            // part dictionary.
            data.Head = result.m_Data.m_Head;
            data.UpperBody = result.m_Data.m_UpperBody;
            data.UnderBody = result.m_Data.m_UnderBody;
            data.Accessory = result.m_Data.m_Accessory;
        }
    }

    // プレイヤー情報の初期化用コルーチン
    public IEnumerator CoInitPlayer()
    {
        // UserDataからプレイヤーの情報を取得
        Dictionary<int, string> modelData = new Dictionary<int,string>();
        UserData data = UserData.GetInstance();
        // The keys are costume IDs, so the four parts need distinct IDs. Dictionary.Add throws
        // ArgumentException on a repeated key, which would stop CoInit here.
        modelData.Add(data.Head.m_CostumeID, data.Head.m_FileName);
        modelData.Add(data.UpperBody.m_CostumeID, data.UpperBody.m_FileName);
        modelData.Add(data.UnderBody.m_CostumeID, data.UnderBody.m_FileName);
        modelData.Add(data.Accessory.m_CostumeID, data.Accessory.m_FileName);

        // ユニットモデル情報の取得
        m_UnitModel = m_Unit.GetComponent<PlayerModelManager>();

        // 読み込み開始
        m_UnitModel.Init(modelData);

        // Ends at once; the model loads on its own, and CoInit waits on its Loading flag.
        yield break;
    }

    /// <summary>
    /// Spawns the tutorial prefab under the operate canvas, starts it with keyName and yields
    /// frames until TutorialManager.IsEnd is true, then destroys it. A caller that yields on this
    /// coroutine is blocked for the whole tutorial.
    /// </summary>
    public IEnumerator CoTutorial(string keyName)
    {
        // チュートリアルモードを開始
        GameObject tutorial = Instantiate(m_TutorialPrefab) as GameObject;
        tutorial.transform.SetParent(m_OperateCanvasGroup.transform, false);
        TutorialManager manager = tutorial.GetComponent<TutorialManager>();
        manager.Init(keyName);

        while (manager.IsEnd() == false)
        {
            yield return null;
        }

        Destroy(tutorial);
    }

    /// <summary>
    /// Highlights the menu button of the current screen and enables or disables buttons by tutorial
    /// progress, in both the big and the small button sets.
    /// </summary>
    private void UpdateStateChangeUI()
    {
        // 現在の状態を表すPNG名
        Dictionary<State, string> stateList = new Dictionary<State, string>();
        stateList.Add(State.Audition, "Audition");
        stateList.Add(State.Contents, "Contents");
        stateList.Add(State.Costume, "Costume");
        stateList.Add(State.DungeonSelect, "Dungeon");
        stateList.Add(State.Gacha, "gacha");
        stateList.Add(State.SystemMenu, "SystemMenu");
        stateList.Add(State.TopMenu, "Home");
        stateList.Add(State.DailyMission, "DailyMission");

        string currentStateString = string.Empty;
        // States missing from the map (Init, InitWait, AuditionResult, Tutorial, GShop, Live, End,
        // VIPShop) leave findState false. In those states no button is touched, including the
        // tutorial gating.
        bool findState = stateList.TryGetValue(m_State, out currentStateString);
        // Gating by the stored tutorial flags: Costume unlocks after the GShop tutorial, Audition
        // and Dungeon after the Costume tutorial, and SystemMenu, gacha, Contents and DailyMission
        // after the Dungeon tutorial. A flag of 0 means that tutorial is not done yet.
        bool isTutorialGShop = PlayerPrefs.GetInt(GameId.TutorialType.GShop.ToString()) == 0;
        bool isTutorialCostume = PlayerPrefs.GetInt(GameId.TutorialType.Costume.ToString()) == 0;
        bool isTutorialDungeon = false;
        if (PlayerPrefs.GetInt(GameId.TutorialType.Dungeon.ToString()) == 0)
        {
            isTutorialDungeon = true;
        }
        if (findState)
        {
            for (int i = 0; i < m_StateChangeUI_Big.Count; ++i)
            {
                ImageSwap[] imageSwapList = m_StateChangeUI_Big[i].GetComponentsInChildren<ImageSwap>();
                for (int j = 0; j < imageSwapList.Length; ++j)
                {
                    bool enabled = false;
                    // Names must match exactly, including case: Gacha maps to the lower-case name
                    // gacha and DungeonSelect maps to Dungeon.
                    if (imageSwapList[j].gameObject.name == currentStateString)
                    {
                        enabled = true;
                    }
                    if (imageSwapList[j].gameObject.name == "Costume")
                    {
                        // Each GameObject named here must carry a Button, because
                        // GetComponent<Button> is used without a check.
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialGShop;
                    }
                    if (imageSwapList[j].gameObject.name == "Audition")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialCostume;
                    }
                    if (imageSwapList[j].gameObject.name == "Dungeon")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialCostume;
                    }
                    if (imageSwapList[j].gameObject.name == "SystemMenu" || imageSwapList[j].gameObject.name == "gacha" || imageSwapList[j].gameObject.name == "Contents" || imageSwapList[j].gameObject.name == "DailyMission")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialDungeon;
                    }
                    // Passes true only for the objects named after the current screen, so only
                    // they show their swapped image.
                    imageSwapList[j].SetSwapCondition(enabled);
                }

            }
            // The same pass as above, for the small set that is visible outside the top menu.
            for (int i = 0; i < m_StateChangeUI_Small.Count; ++i)
            {
                ImageSwap[] imageSwapList = m_StateChangeUI_Small[i].GetComponentsInChildren<ImageSwap>();
                for (int j = 0; j < imageSwapList.Length; ++j)
                {
                    bool enabled = false;
                    if (imageSwapList[j].gameObject.name == currentStateString)
                    {
                        enabled = true;
                    }
                    if (imageSwapList[j].gameObject.name == "Costume")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialGShop;
                    }
                    if (imageSwapList[j].gameObject.name == "Audition")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialCostume;
                    }
                    if (imageSwapList[j].gameObject.name == "Dungeon")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialCostume;
                    }
                    if (imageSwapList[j].gameObject.name == "SystemMenu" || imageSwapList[j].gameObject.name == "gacha" || imageSwapList[j].gameObject.name == "Contents" || imageSwapList[j].gameObject.name == "DailyMission")
                    {
                        imageSwapList[j].GetComponent<Button>().interactable = !isTutorialDungeon;
                    }

                    imageSwapList[j].SetSwapCondition(enabled);
                }
            }
        }
        else
        {
            // エラー
        }
    }

    private void UpdateLight()
    {
        // Rotates the light against the camera rig's change from its start angle. For example, a
        // rig default of 0 now at 30 gives gapY -30, so the light sits 30 degrees below its own
        // default. Euler angles come back in the 0 to 360 range, so a rig at 350 gives -350, the
        // same orientation as +10.
        float gapY = m_UnitCameraManagerDefaultRotateY - m_UnitCameraManager.transform.localEulerAngles.y;

        Vector3 euler = m_MainLight.transform.localEulerAngles;
        euler.y = m_MainLightDefaultRotateY + gapY;
        m_MainLight.transform.localEulerAngles = euler;
    }

    public void OnClick_Unit()
    {
        // Taps are ignored while a user-info refresh runs, because that refresh clears and
        // rebuilds m_CostumeVoiceList, the list passed below.
        if (m_ObserveLoadUpdateUserInfo)
        {
            return;
        }
        MonoAnimControlManager.GetInstance().OnClick_Unit(m_CostumeVoiceList);
    }

    public void OnClick_UnitHead()
    {
        
    }

    public void OnClick_UnitBody()
    {
       
    }

    // メニュー機能切り替え用
    public void OnClick_TopMenu(int id)
    {
        // 初期化中・オーディション結果表示中は処理を行わない
        if (m_State == State.Init || m_State == State.InitWait || m_State == State.AuditionResult)
        {
            return;
        }

        // Ignores clicks until the 0.3 second interval set by the previous handled click has run
        // out.
        if (0.0f < m_ClickInterval)
        {
            return;
        }

        // Clicking the button of the screen that is already open does nothing and does not reset
        // the interval.
        switch (m_State)
        {
            case State.TopMenu:
                if (id == (int)GameId.MenuID.Home)
                {
                    return;
                }
                break;
            case State.DungeonSelect:
                if (id == (int)GameId.MenuID.Dungeon)
                {
                    return;
                }
                break;
            case State.Costume:
                if (id == (int)GameId.MenuID.Costume)
                {
                    return;
                }
                break;
            case State.Gacha:
                if (id == (int)GameId.MenuID.Gacha)
                {
                    return;
                }
                break;
            case State.Audition:
                if (id == (int)GameId.MenuID.Audition)
                {
                    return;
                }
                break;
            case State.Contents:
                if (id == (int)GameId.MenuID.Contents)
                {
                    return;
                }
                break;
            case State.SystemMenu:
                if (id == (int)GameId.MenuID.SystemMenu)
                {
                    return;
                }
                break;
            case State.GShop:
                if (id == (int)GameId.MenuID.GShop)
                {
                    return;
                }
                break;
            case State.Live:
                if (id == (int)GameId.MenuID.Live)
                {
                    return;
                }
                break;
            case State.DailyMission:
                if (id == (int)GameId.MenuID.DailyMission)
                {
                    return;
                }
                break;
        }

        // Dungeon is ignored here without a joined audition. ChangeMenu instead reaches
        // DungeonSelectStart, which shows a warning.
        if (id == (int)GameId.MenuID.Dungeon && UserData.GetInstance().AuditionID == GameId.Defines.m_AUDITION_NONE)
        {
            return;
        }

        //SEを鳴らす
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);

        // Closes the current screen. Costume, Gacha, GShop, Live, DailyMission and VIPShop receive
        // the target ID so their ManualEnd knows where the user is going.
        switch (m_State)
        {
            case State.TopMenu:
                TopMenuEnd();
                break;
            case State.DungeonSelect:
                DungeonSelectEnd();
                break;
            case State.Costume:
                CostumeEnd((MenuID)id);
                break;
            case State.Gacha:
                GachaEnd((MenuID)id);
                break;
            case State.Audition:
                AuditionEnd();
                break;
            case State.Contents:
                ContentsEnd();
                break;
            case State.SystemMenu:
                SystemMenuEnd();
                break;
            case State.GShop:
                GShopMenuEnd((GameId.MenuID)id);
                break;
            case State.Live:
                LiveMenuEnd((GameId.MenuID)id);
                break;
            case State.DailyMission:
                DailyMissionEnd((GameId.MenuID)id);
                break;
            case State.VIPShop:
                VIPShopMenuEnd((GameId.MenuID)id);
                break;
        }


        // The motion is restarted only when the unit is in its base start or loop state, so any
        // other motion that is playing is left alone.
        if (CheckMonoAnim(m_UnitModel))
        {
            m_UnitModel.Restart();
        }
        
        // The story starter is told about the target menu before that screen opens.
        AdvSingleton<AdvSceneStarter_HomeScene>.GetInstance().ChangeScene((MenuID)id);

        switch ((MenuID)id)
        {
            case MenuID.Home:
                TopMenuStart();
                break;
            case MenuID.Dungeon:
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_DungeonSelect,1f,-1);
                DungeonSelectStart();
                break;
            case MenuID.Costume:
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_CostumeSelect,1f,-1);
                CostumeStart();
                break;
            case MenuID.Gacha:
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_GachaSelect,1f,-1);
                GachaStart();
                break;
            case MenuID.Audition:
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_AuditionSelect,1f,-1);
                AuditionStart();
                break;
            case MenuID.Contents:
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_ContentsSelect,1f,-1);
                ContentsStart();
                break;
            case MenuID.SystemMenu:
                SystemMenuStart();
                break;
            case MenuID.GShop:
                GShopMenuStart();
                string gShoVoice = SoundDataName.VoiceHome_GShopSelect_01;
                // The int overload of Random.Range excludes the upper bound, so this returns 0 or
                // 1 and picks one of the two voices with equal odds.
                int randomId = UnityEngine.Random.Range(0, 2);
                switch (randomId) {
                    case 0:
                        gShoVoice = SoundDataName.VoiceHome_GShopSelect_01;
                        break;
                    case 1:
                        gShoVoice = SoundDataName.VoiceHome_GShopSelect_02;
                        break;
                }
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, gShoVoice,1f,-1);
                break;
            case MenuID.Live:
                LiveMenuStart(HomeScene_Live.HomeSceneLiveStartMode.First);
                break;
            case GameId.MenuID.DailyMission:
                DailyMissionStart();
                string missionVoice = SoundDataName.VoiceHome_MissionSelect_01;
                int randomId2 = UnityEngine.Random.Range(0, 2);
                switch (randomId2) {
                    case 0:
                        missionVoice = SoundDataName.VoiceHome_MissionSelect_01;
                        break;
                    case 1:
                        missionVoice = SoundDataName.VoiceHome_MissionSelect_02;
                        break;
                }
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, missionVoice,1f,-1);
                break;
            case MenuID.VIPShop:
                break;
        }

        // Refreshes the highlights after the Start method has set the new m_State.
        UpdateStateChangeUI();
        // クリックの間隔を空ける
        m_ClickInterval = m_ClickIntervalSetTime;
    }

    /// <summary>
    /// Keeps the two sets mutually exclusive: true shows the big buttons and hides the small ones,
    /// and false does the reverse.
    /// </summary>
    private void SetStateChangeUISize(bool big)
    {
        for (int i = 0; i < m_StateChangeUI_Big.Count; ++i)
        {
            m_StateChangeUI_Big[i].SetActive(big);
        }
        for (int i = 0; i < m_StateChangeUI_Small.Count; ++i)
        {
            m_StateChangeUI_Small[i].SetActive(!big);
        }
    }

    // シーン遷移開始のコルーチン
    public IEnumerator CoEndAction(string nextSceneName)
    {
        // マルチタッチ可能
        Input.multiTouchEnabled = true;
        // 全コンポーネントの操作を行えないようにする
        m_OperateCanvasGroup.blocksRaycasts = false;


        // 画面をフェードアウトさせる
        if (SceneName.Dungeon == nextSceneName)
        {
            // A dungeon exit plays the departure animation first and waits m_EndActionFrame before
            // the fades begin.
            m_GoAndReturnAnimManager.PlayGoDungeonAnim();
            yield return new WaitForSeconds(m_EndActionFrame);
        }
        // The BGM and the screen fade out together over the same duration.
        float nextTime = m_EndActionFrame;
        {
            AudioManager.FadeOutBGM_All(nextTime);
            m_FadeObject.GetComponent<Image>().CrossFadeAlpha(1.0f, nextTime, false);
        }

        // The extra 0.01 seconds lets both fades finish before any audio is released.
        yield return new WaitForSeconds(nextTime + 0.01f);

        // A voice that is still playing holds up the release, so the voice cue sheet is not
        // removed while it plays.
        while (Lib.AudioManager.IsPlayingVoice())
        {
            yield return null;
        }
        // Releases the four home audio sets bound in CoInit, each cue sheet before its file. The
        // system SE sheet and file stay bound.
        Lib.AudioManager.RemoveCueSheet(SoundDataName.Home_BGM_CueSheetName);
        Lib.AudioManager.UnBindFile(SoundDataName.HomeSoundPck.m_InstallPath);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.VoiceHome_CueSheetName);
        Lib.AudioManager.UnBindFile(SoundDataName.VoiceHomePck.m_InstallPath);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.Gacha_SE_CueSheetName);
        Lib.AudioManager.UnBindFile(SoundDataName.GachaSEPck.m_InstallPath);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.Audition_BGM_CueSheetName);
        Lib.AudioManager.UnBindFile(SoundDataName.AuditionBGMPck.m_InstallPath);

        // ファイル読み込みサービスの初期化
        FileManager.UnLoad();

        // Only when the next scene is the dungeon, seven resume keys are deleted: two numbered
        // sets of a save and two times, plus the new ID.
        if (nextSceneName.Equals(SceneName.Dungeon))
        {
            // すでに保存しているが、ここでも念のために消しておく
            PlayerPrefs.DeleteKey("ResumeSave1");
            PlayerPrefs.DeleteKey("ResumeTimeA1");
            PlayerPrefs.DeleteKey("ResumeTimeB1");
            PlayerPrefs.DeleteKey("ResumeSave2");
            PlayerPrefs.DeleteKey("ResumeTimeA2");
            PlayerPrefs.DeleteKey("ResumeTimeB2");
            PlayerPrefs.DeleteKey("ResumeNewId");
        }
        // LoadWait performs the actual scene switch after all the cleanup above.
        LoadWait.AutoLoad(nextSceneName);

        yield return null;
    }

    /// <summary>
    /// Rebinds the go-and-return animation to another model's GameObject and to the model itself,
    /// replacing the binding CoInit made.
    /// </summary>
    public void SetGoAndReturnDungeonAnimManager(PlayerModelManager model)
    {
        m_GoAndReturnAnimManager.Init(model.gameObject, model);
    }

    // チュートリアル終了
    public IEnumerator CoEndTutorial(GameId.TutorialType tutorialType) {
        // Callers read the result from the coroutine's Current after it finishes. Online, the
        // server's bool is yielded last on success, and every error path ends with yield break
        // before that, which leaves a non-bool Current. Offline, it yields true.
        if (!DebugManager.OfflineMode())
        {
            // レベルアップを行ったかのフラグ取得
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // The tutorial type is sent as its integer enum value.
            postData.AddField("tutorial_type", (int)tutorialType);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/endTutorial.php", postData, true));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<bool> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<bool>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E148, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E148 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // Yielded as the final value, so callers can read it from Current.
            yield return result.m_Data;
        }
        else
        {
            yield return true;
        }
    }

    /// <summary>
    /// Shows or hides the tutorial input blocker object.
    /// </summary>
    public void TutorialOperateBlock(bool flag)
    {
        m_TutorialOperateBlock.SetActive(flag);
    }

    /// <summary>
    /// 開始処理：トップ画面起動
    /// </summary>
    private void TopMenuStart()
    {
        SetStateChangeUISize(true);
        // Re-enables raycasts on status entry 1, which AuditionStart and DailyMissionStart turn
        // off.
        m_StatusUI[1].GetComponent<CanvasGroup>().blocksRaycasts = true;
        // The live button stays non-interactable until the CoLoadUpdateUserInfo started below
        // decides its state from rank and tutorial progress.
        m_LiveButtonComponent.interactable = false;

        // Banner and notice loading start once per visit; TopMenuEnd clears m_LoadedBanner and
        // stops their coroutines.
        if (!m_LoadedBanner)
        {
            // バナー画像取得
            Coroutine coroutineLoadEventBannerData = (StartCoroutine(CoLoadEventBannerData()));
            m_CoLoadEventBannerDataDataList.Add(coroutineLoadEventBannerData);

            // お知らせ情報の取得
            Coroutine coroutineLoadInfomationData = StartCoroutine(CoLoadInfomationData());
            m_CoLoadInfomationDataList.Add(coroutineLoadInfomationData);

            m_LoadedBanner = true;
        }

        #region ライブ・VIP差分取得
        // User info is refreshed every time the top menu opens, together with the stamina timers,
        // voices and login bonus handled inside that refresh.
        StartCoroutine(CoObserveLoadUpdateUserInfo());
        #endregion

        // 状態より破棄用コルーチンを開始
        m_State = State.TopMenu;

        // The background and the unit animation switch to top-menu mode; TopMenuEnd switches both
        // back.
        m_BgManager.ChangeToTopMenuState();
        MonoAnimControlManager.GetInstance().ChangeToTopMenuState();
    }

    /// <summary>
    /// 終了処理：トップ画面終了
    /// </summary>
    private void TopMenuEnd()
    {
        // Closing the top menu marks the banners as not loaded, stops the banner and notice
        // coroutines, destroys the banner pages and clears the ticker text, so the next
        // TopMenuStart rebuilds all of them.
        m_IsLoadEndBannerList = false;
        if (m_LoadedBanner)
        {
            m_LoadedBanner = false;
            if (m_CoLoadEventBannerDataDataList.Count > 0)
            {
                for (int i = 0; i < m_CoLoadEventBannerDataDataList.Count; i++)
                {
                    StopCoroutine(m_CoLoadEventBannerDataDataList[i]);
                }
            }
            if (m_BannerObjectList.Count > 0)
            {
                for (int i = 0; i < m_BannerObjectList.Count; ++i)
                {
                    Destroy(m_BannerObjectList[i]);
                }
                m_BannerObjectList.Clear();
            }
            if (m_CoLoadInfomationDataList.Count > 0)
            {
                for (int i = 0; i < m_CoLoadInfomationDataList.Count; i++)
                {
                    StopCoroutine(m_CoLoadInfomationDataList[i]);
                }
            }
            if (m_InfomationText != null)
            {
                m_InfomationText.text = string.Empty;
            }
        }
        SetStateChangeUISize(false);
        m_BgManager.ChangeToNonTopMenuState();
        MonoAnimControlManager.GetInstance().ChangeToNonTopMenuState();
    }

    // 体力を回復するボタンを押した時
    public void OnClick_RecoverStaminaButton()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);

        // プレイヤー情報を取得
        UserData userData = UserData.GetInstance();

        // 体力が最大の場合はその旨を通知する
        if (userData.Stamina >= userData.StaminaMax)
        {
            // 一つだけしか存在できないようにする
            if (m_ActiveConfirmWindow_RecoverStaminaButton != null)
            {
                // Only one full-stamina notice can be open at a time. Unity's == reports destroyed
                // objects as null, so a new notice can open once the previous window has been
                // destroyed.
                return;
            }

            GeneralWindowUIControl generalWindow = CreateGeneralWindow();
            m_ActiveConfirmWindow_RecoverStaminaButton = generalWindow.gameObject;

            generalWindow.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindow.Message.text = MessageData.m_MSG_FULLSTAMINA;
        }
        else
        {
            // リカバーを実行するために問いかける
            GameObject obj = Instantiate(m_RecoverStaminaConfirmPrefab) as GameObject;
            obj.transform.SetParent(m_PopUpCanvas.transform, false);
            // Uses the same z offset of -700 as the windows from CreateGeneralWindow.
            obj.transform.localPosition = new Vector3(0f, 0f, -700f);

            RecoverStaminaConfirmUIControl script = obj.GetComponent<RecoverStaminaConfirmUIControl>();
            // Shows the current paid points and recovery tickets; each payment option is disabled
            // when its count is 0 or less.
            script.EvolutaNum.text = userData.PaidPoint.ToString();
            script.TiketNum.text = userData.RecoverStaminaTicketNum.ToString();

            bool evoluta_enabled = true;
            bool tiket_enabled = true;
            // 有償ポイント不足
            if (userData.PaidPoint <= 0)
            {
                evoluta_enabled = false;
            }
            // 回復チケット不足
            if (userData.RecoverStaminaTicketNum <= 0)
            {
                tiket_enabled = false;
            }

            script.Init(this, evoluta_enabled, tiket_enabled);
        }
    }

    // 体力が全快になるまでgoソケットを明滅させる
    private IEnumerator CoBlinkSocket()
    {
        // Without a socket object there is nothing to blink.
        if(m_Socket == null)
        {
            yield break;
        }
        
        // 体力最大ならゲージを明滅させない
        UserData data = UserData.GetInstance();

        CanvasRenderer crSocket = m_Socket.GetComponent<CanvasRenderer>();
        float angle = 0f;

        if (crSocket != null)
        {
            // Reads UserData every frame, so a refresh or recovery that brings stamina to the
            // maximum ends the blinking. A socket without a CanvasRenderer is not blinked.
            while (data.Stamina < data.StaminaMax)
            {
                // 0～360で周期
                if (angle >= 360)
                {
                    // Keeps the angle within 0 to 360 before it goes to Sin.
                    angle -= 360;
                }

                // For example, an angle of 30 gives a sine of 0.5 and an alpha of 0.5, 90 gives 1,
                // and 180 gives 0.
                float alpha = UnityEngine.Mathf.Sin((angle) * Mathf.Deg2Rad);
                crSocket.SetAlpha(Mathf.Abs(alpha));

                angle += m_AnglePerScecond * Time.deltaTime;
                yield return null;
            }
            // Leaves the socket fully opaque once stamina is full.
            crSocket.SetAlpha(1f);
        }

        yield return null;
    }

    // 体力を回復するとき
    public void RecoverStamina(int id)
    {
        // Runs the recovery request; id is sent as useType to choose how the recovery is paid for.
        StartCoroutine(CoRecoverStamina(id));
    }

    private IEnumerator CoRecoverStamina(int id)
    {
        // Offline mode skips the request and shows nothing.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("useType", id);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/recoverStamina.php", postData, true));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<byte> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E147, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E147 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // After a successful recovery the player sees a notice and hears the ticket voice, and
            // CoLoadUpdateUserStatus then reloads stamina and currency from the server.
            GeneralWindowUIControl generalWindowUIData = CreateGeneralWindow();
            generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindowUIData.Message.text = MessageData.m_MSG_RECOVEREDSTAMINA;

            AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_UseStaminaTicket,1f,-1);

            StartCoroutine(CoLoadUpdateUserStatus());
        }

        yield return null;
    }

    // 体力が回復する時間(リカバリーポイント分)
    private IEnumerator CoRecoverStaminaTime(float waitSec)
    {
        UserData data = UserData.GetInstance();

        // At or above the maximum the countdown label is hidden and no further timer is scheduled;
        // a later refresh starts a new cycle.
        if(data.Stamina >= data.StaminaMax)
        {
            m_StaminaRecoverPerTime.text = string.Empty;
            m_StaminaRecoverPerTime.gameObject.SetActive(false);
            yield break;
        }

        // 時間更新
        m_StaminaTimeCounter = StartCoroutine(CoUpdateRecoverStaminaTimer(waitSec));

        // Waits the full delay. The refreshes pass a negative waitSec when more than one period
        // has passed since LastUseStamina, and WaitForSeconds then resumes on the next frame, so
        // one point is added almost at once.
        yield return new WaitForSeconds(waitSec);

        HomeUIControl uiData = m_HomeUIControl.GetComponent<HomeUIControl>();

        // 更に回復する処理
        if(data.Stamina < data.StaminaMax)
        {
            // Adds m_RECOVER_STAMINA_VALUE to the local value only; the server's value arrives
            // with the next refresh.
            data.Stamina = data.Stamina + GameId.Defines.m_RECOVER_STAMINA_VALUE;
        }

        // 体力の更新
        uiData.StaminaGauge.fillAmount = (float)data.Stamina / (float)data.StaminaMax;
        // The gauge and the label are written straight into HomeUIControl.
        uiData.StaminaValue.text = data.Stamina.ToString() + "/" + data.StaminaMax.ToString();

        // 一定時間後再開始
        float nextWait = GameId.Defines.m_RECOVER_STAMINA_MIN * 60;
        // Stops this cycle's countdown before starting the next cycle, which starts its own
        // countdown.
        StopCoroutine(m_StaminaTimeCounter);
        // Each later cycle waits one full period of m_RECOVER_STAMINA_MIN minutes. The new handle
        // is stored so the refreshes can stop it.
        m_StaminaTimer = StartCoroutine(CoRecoverStaminaTime(nextWait));

        yield break;
    }

    // 時間表示更新
    private IEnumerator CoUpdateRecoverStaminaTimer(float waitSec)
    {
        UserData data = UserData.GetInstance();
        // Shows the label, then counts waitSec down by frame time until stamina reaches the
        // maximum or the coroutine is stopped.
        m_StaminaRecoverPerTime.gameObject.SetActive(true);

        while (true)
        {
            if(data.Stamina >= data.StaminaMax)
            {
                m_StaminaRecoverPerTime.text = string.Empty;
                m_StaminaRecoverPerTime.gameObject.SetActive(false);
                yield break;
            }

            // For example, a waitSec of 125.4 gives 2 minutes and 5 seconds, shown as 02:05 after
            // the two leading full-width spaces.
            System.TimeSpan time = System.TimeSpan.FromSeconds(waitSec);
            int minutes = time.Minutes;
            int seconds = time.Seconds;
            m_StaminaRecoverPerTime.text = "　　" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
            waitSec -= Time.deltaTime;
            yield return null;
        }
    }

    // バナーローテーション
    private IEnumerator CoStartBannerRotation()
    {
        int currentBannerPage = m_BannerScrollRect.CurrentPageIndex(true);

        // Every 6 seconds the scroll moves one page to the right, and a fresh rotation coroutine
        // is started and recorded. The rotation continues as a chain until the recorded handles
        // are stopped.
        yield return new WaitForSeconds(6f);
        m_BannerScrollRect.HorizontalPageMove(1);
        Coroutine coroutineBannerRotation = StartCoroutine(CoStartBannerRotation());
        m_CoLoadEventBannerDataDataList.Add(coroutineBannerRotation);
    }

    // イベントバナー取得
    private IEnumerator CoLoadEventBannerData()
    {
        // バナーデータロード開始時フラグをfalse
        m_IsLoadEndBannerList = false;

        // Fetched on each load, because CoStartBannerRotation and BannerScrollCallBack work
        // through this field.
        m_BannerScrollRect = m_SetupCustomScrollRect_EventBanner.GetComponent<CustomScrollRect>();

        // バナー画像削除
        if (m_BannerObjectList.Count > 0)
        {
            // Old page objects are destroyed and the data list is cleared before the lists are
            // refilled.
            for (int i = 0; i < m_BannerObjectList.Count; ++i)
            {
                Destroy(m_BannerObjectList[i]);
            }
            m_BannerObjectList.Clear();
        }
        m_BannerList.Clear();

        if (DebugManager.OfflineMode())
        {
            GameObject m_BannerObject = Instantiate(m_BannerPrefab) as GameObject;
            m_BannerObject.transform.SetParent(m_BannerPageList.transform, false);

            // バナーをセットする
            for (int i = 0; i < 2; ++i)
            {
                EventBannerData bannerData = new EventBannerData();

                // Offline mode uses two local banners named dummy0 and dummy1.
                string bannerName = "dummy" + i;
                bannerData.m_Filename = bannerName;

                FileWork fileWork = Utility.GetEventBannerInfo(bannerName);

                // Each banner file is awaited in turn, so the banners load one after another.
                while (!fileWork.IsLoadEnd())
                {
                    yield return null;
                }

                bannerData.m_Banner = fileWork.Sprite;

                m_BannerList.Add(bannerData);
            }
        }
        else
        {
            // バナー画像数を取得する
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/getEventBannerData.php", true));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<EventBannerData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<EventBannerData[]>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E120, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E120 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // With no banners the coroutine ends before the load-complete flag is set, so
            // IsLoadEndBannerList stays false and no rotation starts.
            if (result.m_Data.Length == 0)
            {
                // サーバーにバナーがない状態
                yield break;
            }

            // バナーをセットする
            for (int i = 0; i < result.m_Data.Length; ++i)
            {
                FileWork fileWork =  Utility.GetEventBannerInfo(result.m_Data[i].m_Filename);
                while(!fileWork.IsLoadEnd())
                {
                    yield return null;
                }
                result.m_Data[i].m_Banner = fileWork.Sprite;
                m_BannerList.Add(result.m_Data[i]);
            }
        }
        // バナーデータロード終了時フラグをtrue
        m_IsLoadEndBannerList = true;

        if(m_BannerList != null)
        {
            // With 2 or more banners, the layout is a copy of the last banner followed by all
            // banners in order. For example, 3 banners give pages named 2, 0, 1, 2, with lead 2,
            // last 2, four pages and three types. A single banner gets one page and lead 0.
            m_BannerLeadPageNum = 0;
            if (m_BannerList.Count >= 2)
            {
                CreateBannerObject(m_BannerList.Count - 1);
                m_BannerLeadPageNum = m_BannerList.Count - 1;
            }

            for (int i = 0; i < m_BannerList.Count; i++)
            {
                CreateBannerObject(i);
            }
            // Page objects are named by banner index, so the last page's name gives the banner
            // index of the rightmost page.
            if (m_BannerList.Count >= 2)
            {
                // 最終ページの画像を設定
                m_BannerLastPageNum = int.Parse(m_BannerObjectList[m_BannerObjectList.Count - 1].name);
            }
            else
            {
                // バナーが１つの場合は0固定
                m_BannerLastPageNum = 0;
            }

            // The page count includes the leading copy; the type count does not.
            m_maxBannerPage = m_BannerObjectList.Count;
            m_maxBannerType = m_BannerList.Count;

            // 少し待たないと初期化時のスクロールが終わっていない状態になる
            yield return new WaitForSeconds(0.01f);

            if (m_BannerList.Count >= 2)
            {
                // A normalized position of k / (P - 1) shows page k of P pages. With 4 pages this
                // is 1/3, which shows page 1, the first real banner rather than the copy.
                m_BannerScrollRect.horizontalNormalizedPosition = 1.0f / (m_maxBannerPage - 1.0f);
            }
        }

        if(m_BannerList.Count <= 1)
        {
            // With one banner or none, Clamped keeps the content inside its bounds. Two or more
            // banners get Elastic.
            m_BannerScrollRect.movementType = ScrollRect.MovementType.Clamped;
        }
        else
        {
            m_BannerScrollRect.movementType = ScrollRect.MovementType.Elastic;
        }
        
        // The scroll helper receives the page callback only while it is active and enabled.
        if ((m_SetupCustomScrollRect_EventBanner != null)
            && (m_SetupCustomScrollRect_EventBanner.isActiveAndEnabled))
        {
            m_SetupCustomScrollRect_EventBanner.Init(BannerScrollCallBack);
        }
        
        // Starts the six-second rotation chain and records its handle.
        Coroutine coroutine = StartCoroutine(CoStartBannerRotation());
        m_CoLoadEventBannerDataDataList.Add(coroutine);
    }

    /// <summary>
    /// Receives the page that was reached. At either end it adds a page on that side with the
    /// neighbouring banner and trims the far end once the pages exceed the banner count plus 2. It
    /// then sets the scroll position so the same banner stays in view and restarts the rotation
    /// timer.
    /// </summary>
    public void BannerScrollCallBack(int page)
    {
        if (page == 0)
        {
            int beforePageNum = m_BannerLeadPageNum;
            // Increments m_maxBannerPage and passes the new count to the scroll rect in one
            // assignment.
            m_BannerScrollRect.HorizontalMaxPage = m_maxBannerPage += 1;

            // The new leftmost banner is the one before the current lead, wrapping to the last
            // index. With three banners, a lead of 0 gives 2 and a lead of 2 gives 1. A lead above
            // the last index falls back to 0.
            if (beforePageNum <= m_maxBannerType - 1)
            {
                // 1ページ目のバナーを2ページ目に持ってくる
                beforePageNum--;
                if (beforePageNum < 0)
                {
                    //コンテンツリストの数
                    beforePageNum = m_maxBannerType - 1;
                }
            }
            else
            {
                // 最終ページ以下の場合(ありえない処理)
                beforePageNum = 0;
            }
            m_BannerLeadPageNum = beforePageNum;
            
            // CreateBannerObject appends the page at the end; the next line moves it to the front
            // of the page list so it appears on the left.
            CreateBannerObject(beforePageNum);

            // 新規追加コンテンツを先頭に持ってくる
            m_BannerObjectList[m_BannerObjectList.Count - 1].transform.SetSiblingIndex(0);

            // コンテンツが多い場合は末端のコンテンツを削除して配置を修正する
            int position = 2;
            // Trimming starts once the pages exceed the banner count plus 2; with three banners
            // that happens at six pages.
            if (m_maxBannerPage > (m_maxBannerType + 2))
            {
                m_BannerScrollRect.HorizontalMaxPage = m_maxBannerPage -= 1;
                Destroy(m_BannerPageList.transform.GetChild(m_BannerPageList.transform.childCount - 1).gameObject);
                position = 1;

                // Destroy takes effect at the end of the frame, so the last child read here is
                // still the page being removed. Subtracting one gives the banner index of the page
                // before it.
                m_BannerLastPageNum = int.Parse(m_BannerPageList.transform.GetChild(m_BannerPageList.transform.childCount - 1).name) - 1;
            }

            // Starting from three banners, the new page 1 goes in front, giving pages 1, 2, 0, 1,
            // 2. Five pages need no trim, and a target of 1/(5 - 1) = 0.25 points at page 1, which
            // is the banner 2 that was on screen.
            m_BannerScrollRect.horizontalNormalizedPosition = 1.0f / (m_maxBannerPage - position);

            // SetupCustomScrollRect_HomeContents.cs用の座標計算
            m_BannerScrollRect.m_TargetPos = new Vector2(1.0f / (m_maxBannerPage - 1.0f), 0f);
        }

        // Right edge: the page that was reached is the last one.
        if (page == (m_maxBannerPage - 1))
        {
            int nextBannerId = m_maxBannerPage % m_maxBannerType;
            m_BannerScrollRect.HorizontalMaxPage = m_maxBannerPage += 1;

            // 最後尾に次へ表示するコンテンツを作る
            int nextPageNum = m_BannerLastPageNum;
            // The banner after the current last one, wrapping from the final index to 0.
            if (nextPageNum >= m_maxBannerType - 1)
            {
                nextPageNum = 0;
            }
            else
            {
                nextPageNum++;
            }
            m_BannerLastPageNum = nextPageNum;
            
            CreateBannerObject(nextPageNum);
    
            // コンテンツが多い場合は末端のコンテンツを削除して配置を修正する
            float position = page;
            // Starting from three banners, reaching page 3 of 2, 0, 1, 2 adds banner 0, giving
            // five pages and a target of 3/4 = 0.75, which is still page 3. Reaching page 4 then
            // adds banner 1. Six pages exceed five, so the first page is dropped and the position
            // becomes 1 - 1/4 = 0.75: page 3 of the remaining five, the same banner 0.
            if (m_maxBannerPage > (m_maxBannerType + 2))
            {
                // Child 0 is destroyed below but stays until the end of the frame, so child 1 is
                // the page that becomes leftmost.
                m_BannerLeadPageNum = int.Parse(m_BannerPageList.transform.GetChild(1).name);
                m_BannerScrollRect.HorizontalMaxPage = m_maxBannerPage -= 1;
                Destroy(m_BannerPageList.transform.GetChild(0).gameObject);

                position = 1f - 1f / (m_maxBannerPage - 1f);
                m_BannerScrollRect.horizontalNormalizedPosition = 1.0f - 1.0f / (m_maxBannerPage - 1.0f);
                // SetupCustomScrollRect_HomeContents.cs用の座標計算
                m_BannerScrollRect.m_TargetPos = new Vector2(position, 0f);
            }
            else
            {
                // SetupCustomScrollRect_HomeContents.cs用の座標計算
                m_BannerScrollRect.m_TargetPos = new Vector2((float)position / (m_maxBannerPage - 1), 0f);
            }
        }

        // バナーの自動スクロール停止→コルーチン処理停止
        if (m_CoLoadEventBannerDataDataList.Count > 0)
        {
            // Stops every recorded coroutine, the loader included, before starting a fresh
            // rotation, so the six-second count restarts from this scroll.
            for (int i = 0; i < m_CoLoadEventBannerDataDataList.Count; i++)
            {
                StopCoroutine(m_CoLoadEventBannerDataDataList[i]);
            }
        }

        // バナーローテーション開始
        Coroutine coroutineBannerRotation = StartCoroutine(CoStartBannerRotation());
        m_CoLoadEventBannerDataDataList.Add(coroutineBannerRotation);
    }

    /// <summary>
    /// Adds one page for the banner at index to the end of the page list and names it by that
    /// index, which the scroll callback parses back. It also wires the click: open type 0 treats
    /// the action as a menu ID, and any other type passes the action with flag and rank query
    /// parameters to ChangeMenu(string).
    /// </summary>
    public void CreateBannerObject(int index)
    {
        GameObject m_BannerObject = Instantiate(m_BannerPrefab) as GameObject;
        m_BannerObject.transform.SetParent(m_BannerPageList.transform, false);
        m_BannerObject.GetComponent<Image>().sprite = m_BannerList[index].m_Banner;
        m_BannerObject.name = index.ToString();

        // リンク登録
        Button button = m_BannerObject.GetComponent<Button>();
        if (m_BannerList[index].m_OnClickAction != null)
        {
            if (m_BannerList[index].m_OpenType == 0)
            {
                // int.Parse throws FormatException when the action is not an integer, which would
                // stop page creation here.
                int id = int.Parse(m_BannerList[index].m_OnClickAction);
                button.onClick.AddListener(() => { ChangeMenu(id); });
            }
            else
            {
                // The lambda reads m_BannerList[index] when it is clicked, not when it is created.
                // For example, action X for a player of idol rank 12 becomes
                // X?flag=normal&rank=12, and for a non-http action ChangeMenu(string) then adds
                // the server address and the platform.
                button.onClick.AddListener(() => { ChangeMenu(m_BannerList[index].m_OnClickAction + @"?flag=normal&rank=" + UserData.GetInstance().IdolRank); });
            }
        }

        m_BannerObjectList.Add(m_BannerObject);
    }

    // お知らせスクロールのコルーチン(短すぎる文章だと無限ループしてくると思う)
    private IEnumerator CoStartInfomationRotation(int index = 0)
    {
        // Shows the message at index for 10 seconds, then starts a new copy of itself with the
        // next index, wrapping to 0.
        DateTime dt;
        // An entry whose end time parses and has already passed is skipped in favour of the next
        // entry, and only that single step is taken. An end time that does not parse counts as
        // still current.
        if (DateTime.TryParse(m_InfomationList[index].m_EndTime, out dt))
        {
            if(dt < DateTime.Now) {
                index++;
                if (index >= m_InfomationList.Count)
                {
                    index = 0;
                }
            }
        }
 
        m_InfomationText.text = m_InfomationList[index].m_Message;
        yield return new WaitForSeconds(10f);               // 仮
        index++;
        if (index >= m_InfomationList.Count)
        {
            //コンテンツリストの数
            index = 0;
        }
        StartCoroutine(CoStartInfomationRotation(index));
    }

    /// <summary>
    /// Unity does not serialize static fields, so SerializeField has no effect here and the speed
    /// is the 50 set in code. It is multiplied by Time.deltaTime, so the unit is units per second.
    /// </summary>
    [SerializeField]
    private static float m_InfomationScrollSpeed = 50.0f;//マイフレーム移動スピード

    /// <summary>
    /// Start position of the ticker text, set by InitInfomationScroll.
    /// </summary>
    private Vector3 m_BasePosition;//基準のポジション
    /// <summary>
    /// Set when the current message has scrolled fully past, which ends that message's scroll loop.
    /// </summary>
    private bool m_IsEndScroll = false;//フラグ

    private void InitInfomationScroll()
    {
        Vector2 mask = m_InfomationTextObj.GetComponent<RectTransform>().sizeDelta;
        // Shifts the text right by the mask width, so each message starts just outside the right
        // edge. For example, text at x 0 with a 600-wide mask gives a base x of 600.
        m_BasePosition = m_InfomationText.rectTransform.localPosition + new Vector3(mask.x, 0.0f, 0.0f);//基準ポジションの初期化
    }

    // お知らせスクロールのコルーチン(短すぎる文章だと無限ループしてくると思う)
    private IEnumerator CoStartInfomationScroll(int index = 0)
    {
        m_InfomationText.rectTransform.localPosition = m_BasePosition;  // スクロールを初期化
        m_InfomationText.text = m_InfomationList[index].m_Message;      // テキストセット
        // The rect is widened to the text's preferred width, so a long message fits in its own
        // rect.
        m_InfomationText.GetComponent<RectTransform>().sizeDelta = new Vector2(m_InfomationText.preferredWidth, m_InfomationText.GetComponent<RectTransform>().sizeDelta.y);      // 幅を取得文字と同等にする

        float textLength = m_InfomationText.preferredWidth;             // テキスト文字数
        m_IsEndScroll = false;

        // Pauses two seconds with the text still off to the right before it starts moving.
        yield return new WaitForSeconds(2f);// 待ち時間

        while (m_IsEndScroll == false)
        {
            Vector3 nowPos = m_InfomationText.rectTransform.localPosition;
            nowPos.x -= m_InfomationScrollSpeed * Time.deltaTime;
            m_InfomationText.rectTransform.localPosition = nowPos;

            // A message is finished when the text has moved its own width plus the mask width. For
            // example, 400-wide text in a 600-wide mask travels 1000 units, which takes 20 seconds
            // at 50 units per second.
            if (Mathf.Abs(m_BasePosition.x - nowPos.x) >= (textLength + m_InfomationTextObj.GetComponent<RectTransform>().sizeDelta.x))//判定(多分もっとスマートな判定方法あるはず)
            {
                m_IsEndScroll = true;
                m_InfomationText.text = string.Empty;                                   // リセット用テキスト残しておくと再呼び出しまで空白期間作れる
                m_InfomationText.rectTransform.localPosition = m_BasePosition;         // スクロールを初期化
            }
            yield return null;
        }

        // Advances to the next message with wrap-around and records the new scroll coroutine so
        // that TopMenuEnd can stop it.
        index++;
        if (index >= m_InfomationList.Count)
        {
            //コンテンツリストの数
            index = 0;
        }

        Coroutine coroutine = StartCoroutine(CoStartInfomationScroll(index));
        m_CoLoadInfomationDataList.Add(coroutine);
        yield return null;
    }

    // お知らせ情報取得
    IEnumerator CoLoadInfomationData()
    {
        // 原因不明なので暫定処理
        if (m_InfomationText != null)
        {
            m_InfomationText.text = string.Empty;
        }

        // The list is refilled from scratch each time the top menu opens.
        m_InfomationList.Clear();

        if (DebugManager.OfflineMode())
        {
            for (int i = 0; i < 2; i++)
            {
                InfomationData data = new InfomationData();
                string message = "オフラインダミーメッセージ" + i.ToString("D2");
                data.m_Message = message;
                // This end time does not parse as a date, so the dummy messages count as not
                // expired.
                data.m_EndTime = "0000-00-00 00:00:00";
                m_InfomationList.Add(data);
            }
        }
        else
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/getInfomationData.php", true));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<InfomationData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<InfomationData[]>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E121, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E121 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // With no notices the ticker is not started and its text stays empty.
            if (result.m_Data.Length == 0)
            {
                // サーバーにお知らせがない状態
                yield break;
            }

            // お知らせリストに追加する
            for (int i = 0; i < result.m_Data.Length; ++i)
            {
                m_InfomationList.Add(result.m_Data[i]);
            }
        }

        // Starts the ticker at the first message.
        Coroutine coroutine = StartCoroutine(CoStartInfomationScroll(0));
        m_CoLoadInfomationDataList.Add(coroutine);
    }

    /// <summary>
    /// 開始処理：割り当てダンジョン待機画面起動
    /// </summary>
    private void DungeonSelectStart()
    {
        // オーディションに参加していない場合
        if (UserData.GetInstance().AuditionID == GameId.Defines.m_AUDITION_NONE)
        {
            // オーディションに参加していない場合は参加に誘導する
            StartCoroutine(CoWarningDungeonSelect());
            // Without a joined audition the dungeon screen does not open; the warning window sends
            // the user to the home menu once it is closed.
            return;
        }

        // Blocks raycasts on the status entry at the Dungeon menu index while this screen is open.
        m_StatusUI[(int)MenuID.Dungeon].GetComponent<CanvasGroup>().blocksRaycasts = false;

        // 状態より破棄用コルーチンを開始
        m_State = State.DungeonSelect;
        
        GetComponent<HomeScene_DungeonSelect>().ManualStart();
    }

    /// <summary>
    /// 終了処理：割り当てダンジョン待機画面終了
    /// </summary>
    private void DungeonSelectEnd()
    {
        GetComponent<HomeScene_DungeonSelect>().ManualEnd();
    }

    // オーディションに参加していない場合は参加に誘導する
    private IEnumerator CoWarningDungeonSelect()
    {
        // The loop below checks the window every frame. Unity's == reports it as null once it is
        // destroyed, and only then does the menu change to home.
        GeneralWindowUIControl generalWindowUIData = CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_PLEASE_ENTER_AUDITION;
        // ポップウィンドウが消えるのを待つ
        while ((generalWindowUIData != null))
        {
            yield return null;
        }
        ChangeMenu((int)MenuID.Home);
    }

    /// <summary>
    /// 開始処理：衣装設定画面起動
    /// </summary>
    private void CostumeStart(GameId.CostumeSelectType selectType = GameId.CostumeSelectType.ACCESSORIES)
    {
        // 状態より破棄用コルーチンを開始
        m_State = State.Costume;

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(false);
        }

        // selectType opens the costume screen on a given category. ChangeMenu passes a specific
        // category for the three costume menu IDs and otherwise uses the default, accessories.
        GetComponent<HomeScene_Costume>().ManualStart(m_Unit, selectType);
    }

    /// <summary>
    /// 終了処理：衣装設定画面終了
    /// </summary>
    private void CostumeEnd(GameId.MenuID nextId)
    {
        // Returns the unit to its base animation before the costume screen closes.
        MonoAnimControlManager.GetInstance().PlayBaseAnim();

        GetComponent<HomeScene_Costume>().ManualEnd(nextId);

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(true);
        }
    }

    /// <summary>
    /// 開始処理：オーディション起動
    /// </summary>
    private void AuditionStart()
    {
        // Blocks raycasts on status entry 1 until TopMenuStart turns them back on.
        m_StatusUI[1].GetComponent<CanvasGroup>().blocksRaycasts = false;

        // 状態より破棄用コルーチンを開始
        m_State = State.Audition;

        GetComponent<HomeScene_Audition>().ManualStart();
    }

    /// <summary>
    /// 終了処理：オーディション画面終了
    /// </summary>
    private void AuditionEnd()
    {
        GetComponent<HomeScene_Audition>().ManualEnd();
    }

    // オーディションの結果通知画面起動用
    private void AuditionResultStart()
    {
        // In this state OnClick_TopMenu ignores every click, so the exit goes through ChangeMenu
        // and AuditionResultEnd.
        m_State = State.AuditionResult;

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(false);
        }

        GetComponent<HomeScene_AuditionResult>().ManualStart(m_Unit);
    }

    private void AuditionResultEnd()
    {
        StartCoroutine(CoAuditionResultEnd());
    }

    // 戻るボタンで終了
    private IEnumerator CoAuditionResultEnd()
    {
        // Marks the exit as in progress; ChangeMenu's motion restart and CoLoadUpdateUserInfo wait
        // until this is true again.
        m_CompletedEndProcess = false;

        // ボタンを操作不能にする
        m_OperateCanvasGroup.interactable = false;
        m_OperateCanvasGroup.blocksRaycasts = false;

        // Fades to black over 0.5 seconds and waits 0.6 seconds, so the costume swap below happens
        // while the screen is fully black.
        m_FadeObject.GetComponent<Image>().CrossFadeAlpha(1f,0.5f, false);
        yield return new WaitForSeconds(0.6f);

        // 衣装情報を変更
        UserData userData = UserData.GetInstance();
        Dictionary<int, string> costumeData = new Dictionary<int, string>();
        // Builds the same kind of costume-ID dictionary as CoInitPlayer from the current UserData
        // parts, so the same distinct-ID rule applies.
        costumeData.Add(userData.Head.m_CostumeID, userData.Head.m_FileName);
        costumeData.Add(userData.UpperBody.m_CostumeID, userData.UpperBody.m_FileName);
        costumeData.Add(userData.UnderBody.m_CostumeID, userData.UnderBody.m_FileName);
        costumeData.Add(userData.Accessory.m_CostumeID, userData.Accessory.m_FileName);
        m_UnitModel.ChangeParts(costumeData,false);

        // モーション再スタート
        m_UnitModel.Restart();

        GetComponent<HomeScene_AuditionResult>().ManualEnd();

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(true);
        }
        // BGMをホームの曲に変更
        Lib.AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName, SoundDataName.Home_BGM_No02, true);

        // Gives the restarted motion 0.25 seconds before the screen fades back in.
        yield return new WaitForSeconds(m_RestoreTimeToWaitMotion);

        m_FadeObject.GetComponent<Image>().CrossFadeAlpha(0f, 0.5f, false);

        // ボタンを操作可能にする
        m_OperateCanvasGroup.interactable = true;
        m_OperateCanvasGroup.blocksRaycasts = true;

        // 終了処理完了
        m_CompletedEndProcess = true;
        yield return null;
    }

    /// <summary>
    /// 開始処理：コンテンツ起動
    /// </summary>
    private void ContentsStart()
    {
        // 状態より破棄用コルーチンを開始
        m_State = State.Contents;
        // Hides the 3D unit and every status entry; ContentsEnd restores both.
        m_UnitModel.SetRendererEnabled(false);

        for (int i = 0; i < m_StatusUI.Count; ++i)
        {
            m_StatusUI[i].SetActive(false);
        }

        GetComponent<HomeScene_Contents>().ManualStart();
    }

    /// <summary>
    /// 終了処理：コンテンツ終了
    /// </summary>
    private void ContentsEnd()
    {
        GetComponent<HomeScene_Contents>().ManualEnd();
        m_UnitModel.SetRendererEnabled(true);

        for (int i = 0; i < m_StatusUI.Count; ++i)
        {
            m_StatusUI[i].SetActive(true);
        }
    }

    /// <summary>
    /// 開始処理：ガチャ起動
    /// </summary>
    private void GachaStart()
    {
        // 状態より破棄用コルーチンを開始
        m_State = State.Gacha;

        GetComponent<HomeScene_Gacha>().ManualStart(m_Unit);
    }

    /// <summary>
    /// 終了処理：ガチャ終了
    /// </summary>
    private void GachaEnd(GameId.MenuID nextId)
    {
        GetComponent<HomeScene_Gacha>().ManualEnd(nextId);
    }

    /// <summary>
    /// 開始処理：システムメニュー起動
    /// </summary>
    private void SystemMenuStart()
    {
        // 状態より破棄用コルーチンを開始
        m_State = State.SystemMenu;

        for (int i = 0; i < m_SubMenuUI.Count; ++i)
        {
            m_SubMenuUI[i].SetActive(false);
        }

        GetComponent<HomeScene_SystemMenu>().ManualStart();
    }

    /// <summary>
    /// 終了処理：システムメニュー終了
    /// </summary>
    private void SystemMenuEnd()
    {
        GetComponent<HomeScene_SystemMenu>().ManualEnd();

        for (int i = 0; i < m_SubMenuUI.Count; ++i)
        {
            m_SubMenuUI[i].SetActive(true);
        }
    }

    /// <summary>
    /// 開始処理：ガチャ起動
    /// </summary>
    private void GShopMenuStart()
    {
        // 状態より破棄用コルーチンを開始
        m_State = State.GShop;

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(false);
        }

        GetComponent<HomeScene_GShop>().ManualStart(m_Unit);
    }

    /// <summary>
    /// 終了処理：ガチャ終了
    /// </summary>
    private void GShopMenuEnd(GameId.MenuID nextId)
    {
        GetComponent<HomeScene_GShop>().ManualEnd(nextId);
        
        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(true);
        }
    }

    /// <summary>
    /// 開始処理：DailyMission起動
    /// </summary>
    private void DailyMissionStart()
    {
        // Blocks raycasts on status entry 1 until TopMenuStart turns them back on.
        m_StatusUI[1].GetComponent<CanvasGroup>().blocksRaycasts = false;

        // 状態より破棄用コルーチンを開始
        m_State = State.DailyMission;

        GetComponent<HomeScene_DailyMission>().ManualStart();
    }

    /// <summary>
    /// 終了処理：DailyMission画面終了
    /// </summary>
    private void DailyMissionEnd(GameId.MenuID nextId)
    {
        GetComponent<HomeScene_DailyMission>().ManualEnd();
    }

    /// <summary>
    /// 開始処理：ライブ画面起動
    /// </summary>
    private void LiveMenuStart(HomeScene_Live.HomeSceneLiveStartMode mode)
    {
        UserData userData = UserData.GetInstance();

        // Below the live rank threshold nothing happens here and input is left as it was.
        if(userData.IdolRank < GameId.Defines.m_LiveDisableIdolRank)
        {
            return;
        }

        // Input is blocked here. CoLiveMenuStart turns it back on only on its direct path, after
        // the live screen has had one frame.
        m_OperateCanvasGroup.interactable = false;
        m_OperateCanvasGroup.blocksRaycasts = false;

        StartCoroutine(CoLiveMenuStart(mode));
    }

    /// <summary>
    /// 開始処理：暗転のため別コルーチンへ
    /// </summary>
    private IEnumerator CoLiveMenuStart(HomeScene_Live.HomeSceneLiveStartMode mode)
    {
        // m_State becomes Live at once, before the tutorial request has finished.
        m_State = State.Live;
        // ライブチュートリアルがプレイ中か判定
        bool beforeAdvFlag = false;
        // Same once-only pattern as the home tutorial: the stored flag is set to 1 whatever the
        // server answers, and the story runs only on a true result.
        if (PlayerPrefs.GetInt(GameId.TutorialType.BeforeLiveAdv.ToString()) == 0)
        {
            var finishDBTutorial = CoEndTutorial(GameId.TutorialType.BeforeLiveAdv);
            yield return StartCoroutine(finishDBTutorial);
            PlayerPrefs.SetInt(GameId.TutorialType.BeforeLiveAdv.ToString(), 1);
            beforeAdvFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
        }
        
        if (beforeAdvFlag)
        {
            // Two story scenes are handed to the live story starter, together with the top UI and
            // the live component, instead of opening the live screen directly.
            string[] adv_name = { "adv_live/scene_live_0001", "adv_live/scene_live_0005" };
            AdvSceneStarter_HomeScene_Live.GetInstance().SetTopUI(m_TopUI);
            AdvSceneStarter_HomeScene_Live.GetInstance().SetLiveScene(GetComponent<HomeScene_Live>());
            AdvSceneStarter_HomeScene_Live.GetInstance().StartAdvSystem(adv_name);
        }
        else
        {
                // Direct path: hides the top UI, opens the live screen, waits one frame and then
                // re-enables input.
                for (int i = 0; i < m_TopUI.Count; ++i)
                {
                    m_TopUI[i].SetActive(false);
                }
    
                GetComponent<HomeScene_Live>().ManualStart(m_Unit,mode);
    
                yield return null;
    
                m_OperateCanvasGroup.interactable = true;
                m_OperateCanvasGroup.blocksRaycasts = true;
           }
        yield return null;
    }

    /// <summary>
    /// 終了処理：ライブ画面終了
    /// </summary>
    private void LiveMenuEnd(GameId.MenuID nextId)
    {
        MonoAnimControlManager.GetInstance().PlayBaseAnim();

        GetComponent<HomeScene_Live>().ManualEnd(nextId);

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(true);
        }
    }

    /// <summary>
    /// 開始処理：VIPショップ画面起動
    /// </summary>
    private void VIPShopMenuStart()
    {
        // 状態より破棄用コルーチンを開始
        m_State = State.VIPShop;

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(false);
        }

        GetComponent<HomeScene_VIPShop>().ManualStart(m_Unit);
    }

    /// <summary>
    /// 終了処理：VIPショップ画面終了
    /// </summary>
    private void VIPShopMenuEnd(GameId.MenuID nextId)
    {
        GetComponent<HomeScene_VIPShop>().ManualEnd(nextId);

        for (int i = 0; i < m_TopUI.Count; ++i)
        {
            m_TopUI[i].SetActive(true);
        }
    }

    // メニュー切り替え
    public bool IsPlaySE_ChangeMenu
    {
        get { return m_IsPlaySE_ChangeMenu; }
        set { m_IsPlaySE_ChangeMenu = value; }
    }

    /// <summary>
    /// Menu switch used by banners, the dungeon warning, the audition result notice and the
    /// schedule button. Unlike OnClick_TopMenu it has no click interval, same-menu check or dungeon
    /// check. It can also end AuditionResult and accepts system submenu IDs, costume categories and
    /// RecoverStamina.
    /// </summary>
    public void ChangeMenu(int id)
    {
        if (m_IsPlaySE_ChangeMenu)
        {
            //SEを鳴らす
            Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);
        }
        #region 終了処理的な物
        switch (m_State)
        {
            case State.TopMenu:
                TopMenuEnd();
                break;
            case State.DungeonSelect:
                DungeonSelectEnd();
                break;
            case State.Costume:
                CostumeEnd((MenuID)id);
                break;
            case State.Gacha:
                GachaEnd((MenuID)id);
                break;
            case State.Audition:
                AuditionEnd();
                break;
            case State.Contents:
                ContentsEnd();
                break;
            case State.SystemMenu:
                SystemMenuEnd();
                break;
            case State.AuditionResult:
                AuditionResultEnd();
                break;
            case State.GShop:
                GShopMenuEnd((GameId.MenuID)id);
                break;
            case State.DailyMission:
                DailyMissionEnd((GameId.MenuID)id);
                break;
            case State.VIPShop:
                VIPShopMenuEnd((GameId.MenuID)id);
                break;
        }
        #endregion

        #region モーションリスタート
        // During the audition result exit, the unit's motion restart waits for that exit to
        // finish; otherwise the unit restarts now if it is in its base motion.
        if (!m_CompletedEndProcess)
        {
            StartCoroutine(CoMotionRestartWaitCompletedEndProcess());
        }
        else
        {
            if (CheckMonoAnim(m_UnitModel))
            {
                m_UnitModel.Restart();
            }
        }
    #endregion

        switch ((MenuID)id)
        {
            case MenuID.Home:
                TopMenuStart();
                break;
            case MenuID.Dungeon:
                DungeonSelectStart();
                break;
            case MenuID.Costume:
                CostumeStart();
                break;
            case MenuID.Gacha:
                GachaStart();
                break;
            case MenuID.Audition:
                AuditionStart();
                break;
            case MenuID.AuditionResult:
                AuditionResultStart();
                break;
            case MenuID.Contents:
                ContentsStart();
                break;
            case MenuID.SystemMenu:
                SystemMenuStart();
                break;
            case MenuID.GShop:
                GShopMenuStart();
                break;
            // Present, Shop, Help, Serial and HistoryItem open the system menu and forward the
            // same ID to it, together with the current click sound setting.
            case MenuID.Present:
                SystemMenuStart();
                // もしもプレゼントへ飛ぶときにSEが鳴った時は引数でfalseを渡す
                HomeScene_SystemMenu sysMenu1 = GetComponent<HomeScene_SystemMenu>();
                sysMenu1.IsPlaySE_OnClick_TopMenu = m_IsPlaySE_ChangeMenu;
                sysMenu1.OnClick_TopMenu(id);
                break;
            case MenuID.Shop:
                SystemMenuStart();
                // もしもプレゼントへ飛ぶときにSEが鳴った時は引数でfalseを渡す
                HomeScene_SystemMenu sysMenu2 = GetComponent<HomeScene_SystemMenu>();
                sysMenu2.IsPlaySE_OnClick_TopMenu = m_IsPlaySE_ChangeMenu;
                sysMenu2.OnClick_TopMenu(id);
                break;
            case MenuID.Help:
                SystemMenuStart();
                // もしもプレゼントへ飛ぶときにSEが鳴った時は引数でfalseを渡す
                HomeScene_SystemMenu sysMenu3 = GetComponent<HomeScene_SystemMenu>();
                sysMenu3.IsPlaySE_OnClick_TopMenu = m_IsPlaySE_ChangeMenu;
                sysMenu3.OnClick_TopMenu(id);
                break;
            case MenuID.Title:
                break;
            case MenuID.Serial:
                SystemMenuStart();
                // もしもプレゼントへ飛ぶときにSEが鳴った時は引数でfalseを渡す
                HomeScene_SystemMenu sysMenu4 = GetComponent<HomeScene_SystemMenu>();
                sysMenu4.IsPlaySE_OnClick_TopMenu = m_IsPlaySE_ChangeMenu;
                sysMenu4.OnClick_TopMenu(id);
                break;
            case MenuID.HistoryItem:
                SystemMenuStart();
                // もしもプレゼントへ飛ぶときにSEが鳴った時は引数でfalseを渡す
                HomeScene_SystemMenu sysMenu5 = GetComponent<HomeScene_SystemMenu>();
                sysMenu5.IsPlaySE_OnClick_TopMenu = m_IsPlaySE_ChangeMenu;
                sysMenu5.OnClick_TopMenu(id);
                break;
            
            // Returns to the top menu and opens the stamina recovery prompt.
            case MenuID.RecoverStamina:
                TopMenuStart();
                OnClick_RecoverStaminaButton();
                break;
            case MenuID.CostumeAccessory:
                CostumeStart(GameId.CostumeSelectType.ACCESSORIES);
                break;
            case MenuID.CostumeUpperbody:
                CostumeStart(GameId.CostumeSelectType.TOPS);
                break;
            case MenuID.CostumeUnderbody:
                CostumeStart(GameId.CostumeSelectType.BOTTOMS);
                break;
            case MenuID.Live:
                LiveMenuStart(HomeScene_Live.HomeSceneLiveStartMode.Nomal);
                break;
            case MenuID.VIPShop:
                VIPShopMenuStart();
                break;
        }

        UpdateStateChangeUI();

        // Resets the click sound switch, so a false value set by a caller covers only this one
        // call.
        m_IsPlaySE_ChangeMenu = true;
    }

    /// <summary>
    /// Returns true when animator layer 0 is in the base start state or the base loop state. Each
    /// name is tested only when it is not empty, because &amp;&amp; binds tighter than ||.
    /// </summary>
    private bool CheckMonoAnim(PlayerModelManager unitModel)
    {
        // ベースアニメーションの測定
        AnimatorStateInfo currentInfo = unitModel.GetTopObjectAnimator().GetCurrentAnimatorStateInfo(0);
        string startStateName = MonoAnimControlManager.GetInstance().BaseAnimData.m_StartStateName;
        string loopStateName = MonoAnimControlManager.GetInstance().BaseAnimData.m_LoopStateName;
        if (!string.IsNullOrEmpty(startStateName) && (currentInfo.IsName(startStateName))
                ||
            !string.IsNullOrEmpty(loopStateName) && (currentInfo.IsName(loopStateName)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Waits for m_CompletedEndProcess, then applies the same base-motion check before restarting
    /// the unit.
    /// </summary>
    private IEnumerator CoMotionRestartWaitCompletedEndProcess()
    {
        // 終了処理完了まで待機
        while (!m_CompletedEndProcess)
        {
            yield return null;
        }

        if (CheckMonoAnim(m_UnitModel))
        {
            m_UnitModel.Restart();
        }
        yield return null;
    }

    public void ChangeMenu(string url)
    {
        //SEを鳴らす
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);

        // The text before the first colon decides the handling: http or https opens as it is, and
        // anything else is treated as a path on the server.
        string[] url_split = url.Split(':');
        // 先頭がhttp、httpsの物はそのままURLリンクを開く
        if (url_split[0].Equals("http") || url_split[0].Equals("https"))
        {
            OnClick_OpenWebView(url);
        }
        else
        {
            // ドメインがついていない場合は自動でドメインをつける
            url = DataPath.APIServerAddress + url;

            // The platform parameter is joined with & or ? according to checkUrlQuery. For
            // example, a path P without a query becomes the server address followed by
            // P?platform=android.
            if (ConnectionManager.checkUrlQuery(url))
            {
                url += "&platform=";
            }
            else
            {
                url += "?platform=";
            }
            OnClick_OpenWebView(url + "android");
        }
        
    }
    #region ライブ/VIP差分取得

    // 強制ユーザーステータス更新
    public void LoadUpdateUserInfo()
    {
        // Public entry point for a full user-info refresh.
        StartCoroutine(CoObserveLoadUpdateUserInfo());
    }

    /// <summary>
    /// True while a CoLoadUpdateUserInfo started through CoObserveLoadUpdateUserInfo is running;
    /// OnClick_Unit ignores taps meanwhile.
    /// </summary>
    private bool m_ObserveLoadUpdateUserInfo = false;
    // ユーザー情報更新中フラグを管理する
    public IEnumerator CoObserveLoadUpdateUserInfo()
    {
        m_ObserveLoadUpdateUserInfo = true;
        yield return StartCoroutine(CoLoadUpdateUserInfo());
        m_ObserveLoadUpdateUserInfo = false;
    }

    /// <summary>
    /// Full refresh with get_info 1. It copies the server's user state into UserData, then updates
    /// in order: status UI, mission and present badges, live button, stamina timers, costume
    /// voices, login bonus, notices, VIP rank, audition panel and tutorial prompts. It pauses for
    /// popups along the way.
    /// </summary>
    public IEnumerator CoLoadUpdateUserInfo()
    {
        // Waits until the audition result exit has finished.
        while (!m_CompletedEndProcess)
        {
            yield return null;
        }

        // デバッグ影響で通信処理を使わない
        if (!DebugManager.OfflineMode())
        {
            // プレイヤーの情報を取得する
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // POST
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("get_info", 1);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/userInfo.php", postData));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<UserInfo> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<UserInfo>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E146, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E146 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // マスターデータの保存
            UserData data = UserData.GetInstance();
            data.Stamina = result.m_Data.m_Stamina;
            data.StaminaMax = result.m_Data.m_StaminaMax;
            data.FreePoint = result.m_Data.m_FreePoint;
            data.PaidPoint = result.m_Data.m_PaidPoint;
            data.InGameMoney = result.m_Data.m_InGameMoney;
            data.IdolRank = result.m_Data.m_IdolRank;
            data.EXP = result.m_Data.m_EXP;
            data.NormalGachaSale = result.m_Data.m_NormalGachaSale;
            data.VipRank = result.m_Data.m_VipRank;
            data.NextVipExp = result.m_Data.m_NextVipExp;
            data.GetShareReward = result.m_Data.m_GetShareReward;
            data.TotalFriendCapacity = result.m_Data.m_TotalFriendCapacity;
            data.AddFriendCapacity = result.m_Data.m_AddFriendCapacity;
            data.SetAuditionID(result.m_Data.m_AuditionID);
            data.SetAppeal(result.m_Data.m_Appeal);
            data.SetDance(result.m_Data.m_Dance);
            data.SetActing(result.m_Data.m_Acting);
            data.SetSinger(result.m_Data.m_Singer);
            data.SetRecoverStaminaTiketNum(result.m_Data.m_RecoverStaminaTiketNum);
            data.SetReviveTiketNum(result.m_Data.m_ReviveTiketNum);

            // 画面の情報を変更
            HomeUIControl uiData = m_HomeUIControl.GetComponent<HomeUIControl>();
            uiData.UserName.text = data.NickName;
            uiData.IdolRank.text = data.IdolRank.ToString();
            // N0 adds group separators and no decimals; for example, 12345 becomes 12,345 in an
            // English culture.
            uiData.PaidPoint.text = data.PaidPoint.ToString("N0");
            uiData.FreePoint.text = data.FreePoint.ToString("N0");
            uiData.GameMoeny.text = data.InGameMoney.ToString("N0");

            // クエストの表示・非表示設定
            if (!PlayerPrefs.HasKey("TotalMissionId"))
            {
                // A missing key is stored as 0 first.
                PlayerPrefs.SetInt("TotalMissionId", 0);
            }
            // The mission notice badges show when the stored TotalMissionId differs from the
            // server's value.
            if (PlayerPrefs.GetInt("TotalMissionId") != result.m_Data.m_TotalMissionId)
            {
                uiData.MissionNoticeBig.SetActive(true);
                uiData.MissionNoticeSmall.SetActive(true);
            }
            else
            {
                uiData.MissionNoticeBig.SetActive(false);
                uiData.MissionNoticeSmall.SetActive(false);
            }

            // ライブチュートリアル完了worライブがアンロックしているの場合表示する
            if (PlayerPrefs.GetInt(GameId.TutorialType.DemoLiveAdv.ToString()) == 1 || data.IdolRank >= GameId.Defines.m_LiveDisableIdolRank)
            {
                // ライブボタンを表示
                m_LiveButton.SetActive(true);
                // 規定ランク未満の場合はライブボタンをロックする(仕様変更)
                if (data.IdolRank >= GameId.Defines.m_LiveDisableIdolRank)
                {
                    // At or above the rank threshold the live button works. Below it, a finished
                    // DemoLiveAdv tutorial shows the button locked with the lock icon.
                    m_LiveButtonComponent.interactable = true;
                    m_LiveLockIcon.SetActive(false);
                }
                else
                {
                    m_LiveButtonComponent.interactable = false;
                    m_LiveLockIcon.SetActive(true);
                }
            }
            else
            {
                // When neither condition is met, the button is hidden.
                m_LiveButton.SetActive(false);
                m_LiveLockIcon.SetActive(true);
            }

            // 最終体力回復より(ゲーム内)で回復するタイマー処理
            DateTime time;
            if (DateTime.TryParse(result.m_Data.m_LastUseStamina, out time))
            {
                float nextWait = GameId.Defines.m_RECOVER_STAMINA_MIN * 60;
                // The seconds until the next point are one period minus the time since
                // LastUseStamina. For example, with a 5-minute period and a last use 2 minutes
                // ago, the wait is 300 - 120 = 180 seconds.
                TimeSpan diff = System.DateTime.Now - time;

                // 最終回復時間から求める
                nextWait -= (float)diff.TotalSeconds;
                // Any running recovery timer and countdown are stopped first, so only one cycle
                // updates stamina.
                if (m_StaminaTimer != null)
                {
                    StopCoroutine(m_StaminaTimer);
                    StopCoroutine(m_StaminaTimeCounter);
                }
                m_StaminaTimer = StartCoroutine(CoRecoverStaminaTime(nextWait));

                // ソケットを明滅させる
                StartCoroutine(CoBlinkSocket());
            }

            // 体力の更新
            if (data.Stamina <= data.StaminaMax)
            {
                // Stamina above the maximum is shown in red with a full gauge; otherwise it is
                // white with a gauge of Stamina / StaminaMax.
                uiData.StaminaValue.color = Color.white;
                uiData.StaminaGauge.fillAmount = (float)data.Stamina / (float)data.StaminaMax;
            }
            else
            {
                uiData.StaminaValue.color = Color.red;
                uiData.StaminaGauge.fillAmount = 1.0f;
            }
            uiData.StaminaValue.text = data.Stamina.ToString() + "/" + data.StaminaMax.ToString();

            // 体力が20%以下で音声再生
            if ((float)data.Stamina / (float)data.StaminaMax <= 0.2f)
            {
                // Plays the low-stamina voice at 20 percent or less; for example, 10 of 50 is
                // exactly 0.2 and plays.
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_UseStaminaDecline,1f,-1);
            }

            // プレゼントと申請中
            if ((result.m_Data.m_NumPresent != 0) ||
                (result.m_Data.m_UnCheckFriendInviteNum != 0))
            {
                // The badges show when there are unopened presents or unchecked friend invites.
                uiData.SystemNoticeBig.SetActive(true);
                uiData.SystemNoticeSmall.SetActive(true);
            }
            else
            {
                uiData.SystemNoticeBig.SetActive(false);
                uiData.SystemNoticeSmall.SetActive(false);
            }

            #region 衣装限定ボイス読み込み処理
            // With an earlier voice list, the entries whose ID is missing from the new list are
            // collected; the home voice entry is skipped.
            if (m_CostumeVoiceList.Count != 0)
            {
                List<VoiceData> tempList = new List<VoiceData>();
                // cueSheet名を保持用
                List<string> cueSheetNameList = new List<string>();
                // cpkファイルを保持用
                List<SoundDataName.PckData> cpkFileList = new List<SoundDataName.PckData>();

                // 取得した音声情報の中に衣装ボイスがあるか
                for (int i = 0; i < m_CostumeVoiceList.Count; ++i)
                {
                    // The home voice sheet is bound for the whole scene and is never released here.
                    if (m_CostumeVoiceList[i].m_SheetName == SoundDataName.VoiceHome_CueSheetName)
                    {
                        continue;
                    }
                    bool isMatch = false;
                    for (int j = 0; j < result.m_Data.m_VoiceList.Length; ++j)
                    {
                        // 前に設定した衣装ボイスが含まれていいた場合
                        if (m_CostumeVoiceList[i].m_Id == result.m_Data.m_VoiceList[j].m_Id)
                        {
                            isMatch = true;
                        }
                    }
                    // 登録されていいなかったら削除リストの追加
                    if (!isMatch)
                    {
                        tempList.Add(m_CostumeVoiceList[i]);
                    }
                }

                // 削除リストに入っているcueSheetNameと合致していない物を捌く
                for (int i = 0; i < tempList.Count; ++i)
                {
                    // 取得した音声情報の中に衣装ボイスがあるか
                    bool isMatch_CueSheet = false;
                    // A removed entry's cue sheet and file are released only if no new entry still
                    // uses the same sheet name or the same file name.
                    bool isMatch_Cpk = false;
                    for (int j = 0; j < result.m_Data.m_VoiceList.Length; ++j)
                    {
                        // 前に設定した衣装ボイスが含まれていいた場合
                        if (tempList[i].m_SheetName == result.m_Data.m_VoiceList[j].m_SheetName)
                        {
                            isMatch_CueSheet = true;
                        }
                        if(tempList[i].m_CpkName == result.m_Data.m_VoiceList[j].m_CpkName)
                        {
                            isMatch_Cpk = true;
                        }
                    }

                    // Yields one frame per removed entry to spread the work out.
                    yield return null;
                    // 登録されていいなかったら削除リストの追加
                    if (!isMatch_CueSheet)
                    {
                        cueSheetNameList.Add(tempList[i].m_SheetName);
                    }
                    // 登録されていいなかったら削除リストの追加
                    if (!isMatch_Cpk)
                    {
                        cpkFileList.Add(SoundDataName.GetPckData(tempList[i].m_CpkName));
                    }
                }
                if (cueSheetNameList.Count != 0)
                {
                    // The gacha SE cue sheet is also removed whenever any costume sheet is
                    // dropped. It is added back once the costume sheets have been removed.
                    Lib.AudioManager.RemoveCueSheet(SoundDataName.Gacha_SE_CueSheetName);
                    for (int i = 0; i < cueSheetNameList.Count; ++i)
                    {
                        Lib.AudioManager.RemoveCueSheet(cueSheetNameList[i]);
                    }
                    Lib.AudioManager.AddCueSheet(SoundDataName.Gacha_SE_CueSheetName);
                }
                if (cpkFileList.Count != 0)
                {
                    for (int i = 0; i < cpkFileList.Count; ++i)
                    {
                        Lib.AudioManager.UnBindFile(cpkFileList[i].m_InstallPath);
                    }
                }
                yield return null;
            }
            else
            {
                // On the first refresh the new voices are copied in; both branches then clear the
                // list and refill it just below.
                for (int i = 0; i < result.m_Data.m_VoiceList.Length; ++i)
                {
                    //登録
                    m_CostumeVoiceList.Add(result.m_Data.m_VoiceList[i]);
                }

                yield return null;
            }
            // 衣装ボイスリストを初期化
            m_CostumeVoiceList.Clear();
            // 新たにリストを登録しているのでリストを追加
            m_CostumeVoiceList.AddRange(result.m_Data.m_VoiceList);

            // Binds each voice's file, one frame per entry, and stores the names under CostumeCpk_
            // plus the index in PlayerPrefs. Cue sheets are added only after every bind has
            // finished.
            for(int i = 0; i < m_CostumeVoiceList.Count; ++ i)
            {
                
                // 衣装に紐づくVoice/CueSheetをロードする
                Lib.AudioManager.BindFile(SoundDataName.GetPckData(m_CostumeVoiceList[i].m_CpkName + ".cpk").m_InstallPath);
                PlayerPrefs.SetString("CostumeCpk_" + i, m_CostumeVoiceList[i].m_CpkName);
                yield return null;

            }
            while (Lib.AudioManager.IsBinding())
            {
                yield return null;
            }

            for(int i = 0;  i < m_CostumeVoiceList.Count; ++i)
            {
                Lib.AudioManager.AddCueSheet(m_CostumeVoiceList[i].m_SheetName);
                PlayerPrefs.SetString("CostumeQueSheet_" + i, m_CostumeVoiceList[i].m_SheetName);
                yield return null;
            }
            
            // Appends the home touch voice so the tap list also holds it; the removal pass above
            // skips this entry by its sheet name.
            VoiceData voiceData = new VoiceData();
            voiceData.m_SheetName = SoundDataName.VoiceHome_CueSheetName;
            voiceData.m_QueName = SoundDataName.VoiceHome_Touch;
            m_CostumeVoiceList.Add(voiceData);
            #endregion

            #region ログインボーナス
            if (result.m_Data.m_LoginRewardEnable)
            {
                // ホームボタンを押したときに排他処理と入力ロック掛けが走っているが、ログインボーナスが入るときにも走らないとおかしくなる(音鳴る)
                StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));
                // Input is locked and a loading view is shown while the reward icons load.
                List<Sprite> iconList = new List<Sprite>();
                iconList.Clear();
                #region リソース読み込み
                for (int i = 0; i < result.m_Data.m_LoginRewardName.Length; ++i)
                {
                    // Icons load one at a time, and each callback appends to iconList, so
                    // iconList[i] matches reward i as long as each load reports exactly one
                    // sprite.
                    yield return StartCoroutine(Utility.CoLoadItemIcon((arg) => { iconList.Add(arg); }, result.m_Data.m_LoginRewardID[i], result.m_Data.m_LoginRewardFileName[i], result.m_Data.m_LoginRewardType[i]));
                }
                #endregion

                LoadWait.LoadEnd();
                Sprite todayBonus = null;
                Sprite tomorrowBonus = null;
                string todayMessage = null;
                string tomorowMessage = null;
                int countdown = 0;

                #region 設定
                LoginBonusWindowUIControl loginBonusWindowUIData = CreateLoginBonusWindowUIControl();
                // One calendar icon per reward is created under the popup canvas.
                loginBonusWindowUIData.CreateLoginBonusIcon(result.m_Data.m_LoginRewardName.Length, m_PopUpCanvas.transform);
                for (int i = 0; i < result.m_Data.m_LoginRewardName.Length; ++i)
                {
                    //カレンダーアイコン
                    loginBonusWindowUIData.getBonusIcon(i).sprite = iconList[i];

                    //アイコン下のテキスト
                    loginBonusWindowUIData.getMessage(i).text = "×" + result.m_Data.m_LoginRewardNum[i] + " ";

                    //ナンバー
                    loginBonusWindowUIData.getBonusNumber(i).text = (i + 1).ToString();

                    //今日の日より前の日付には水彩を付ける
                    loginBonusWindowUIData.setBonusBack(i);

                    //スタンプ
                    if (i < result.m_Data.m_LoginDays)
                    {
                        // Days already logged get a stamp. For example, LoginDays 3 with 7 rewards
                        // stamps days 0 to 2, makes day 2 today and day 3 tomorrow, and sets the
                        // countdown to 7 - 3 = 4.
                        loginBonusWindowUIData.getStamp(i).SetActive(true);
                    }
                    else
                    {
                        loginBonusWindowUIData.getStamp(i).SetActive(false);
                    }

                    //本日
                    if (i == result.m_Data.m_LoginDays - 1)
                    {
                        todayBonus = iconList[i];
                        todayMessage = result.m_Data.m_LoginRewardName[i] + "×" + result.m_Data.m_LoginRewardNum[i];
                        countdown = result.m_Data.m_LoginRewardName.Length - (i + 1);
                    }

                    //明日
                    if (i == result.m_Data.m_LoginDays)
                    {
                        tomorrowBonus = iconList[i];
                        tomorowMessage = result.m_Data.m_LoginRewardName[i] + "×" + result.m_Data.m_LoginRewardNum[i];
                    }

                    //ピックアップ
                    if (i == result.m_Data.m_LoginRewardName.Length - 1)
                    {
                        // The last reward is also shown as the featured pickup.
                        loginBonusWindowUIData.PickupBonusIcon.sprite = iconList[i];
                        loginBonusWindowUIData.PickupBonusMessage.text = result.m_Data.m_LoginRewardName[i] + "×" + result.m_Data.m_LoginRewardNum[i] + " ";
                    }
                }

                // ログインボーナスポップアップ
                if (todayMessage != null)
                {
                    // When a today reward exists, its popup opens after one second and is handed
                    // the OK button. With LoginDays 0 there is no today reward, and OK is enabled
                    // at once.
                    StartCoroutine(CreateLoginBonusPopupUIControl(todayMessage, todayBonus, tomorowMessage, tomorrowBonus, 1f, loginBonusWindowUIData.OKButton));
                }
                else
                {
                    loginBonusWindowUIData.OKButton.interactable = true;
                }

                loginBonusWindowUIData.Period.text = result.m_Data.m_LoginRewardBegin + " ～ " + result.m_Data.m_LoginRewardEnd;
                loginBonusWindowUIData.Countdown.text = "あと" + countdown + "日！";
                #endregion
            }
            #endregion

            // お知らせ通知
            if (result.m_Data.m_Information.Length != 0)
            {
                // Each server notice opens in its own window, one at a time, each waiting until
                // the previous one is closed.
                for (int i = 0; i < result.m_Data.m_Information.Length; ++i)
                {
                    GeneralWindowUIControl generalWindowUIData = CreateGeneralWindow();
                    generalWindowUIData.Title.text = result.m_Data.m_Information[i].m_Title;
                    generalWindowUIData.Message.text = result.m_Data.m_Information[i].m_Message;

                    // ポップウィンドウが消えるのを待つ
                    while ((generalWindowUIData != null))
                    {
                        yield return null;
                    }
                }
            }
            // A pending audition result shows a notice, waits for it to close, then switches to
            // the result screen; the rest of this refresh still runs afterwards.
            if (result.m_Data.m_CheckAuditionResult)
            {
                GeneralWindowUIControl generalWindowUIData = CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_EXIST_AUDITION_RESULT;
                // ポップウィンドウが消えるのを待つ
                while ((generalWindowUIData != null))
                {
                    yield return null;
                }
                ChangeMenu((int)MenuID.AuditionResult);
            }
            // VIPランク表示処理
            for (int i = 0; i < m_VipRankObj.Length; ++i)
            {
                // Activates only the object for the current VIP rank; a rank outside the array
                // leaves all of them off.
                if (data.VipRank == i)
                {
                    m_VipRankObj[i].SetActive(true);
                }
                else
                {
                    m_VipRankObj[i].SetActive(false);
                }
            }
            // ランク5の場合は表示処理を切り替え
            if (data.VipRank >= 5)
            {
                // Rank 5 or higher shows the max text instead of the points to the next rank.
                m_VipRankText.SetActive(false);
                m_VipRankMaxText.SetActive(true);
            }
            else
            {
                m_VipRankText.SetActive(true);
                m_VipRankMaxText.SetActive(false);
                m_NextRankPoint.text = data.NextVipExp + " ポイント";
            }

            // オーディション情報
            if (data.AuditionID == GameId.Defines.m_AUDITION_NONE)
            {
                // Without a joined audition the audition panel is hidden and no countdown starts.
                uiData.AuditionData.SetActive(false);
            }
            else
            {
                uiData.AuditionData.SetActive(true);

                uiData.AppealValue.text = data.Appeal.ToString();
                uiData.DanceValue.text = data.Dance.ToString();
                uiData.ActingValue.text = data.Acting.ToString();
                uiData.SingerValue.text = data.Singer.ToString();

                // The bonus values are cast to int, which drops any fraction.
                int dropBonus = (int)data.DropExpBoostParamValue(data.Appeal);
                int hpBonus = (int)data.HpExpBoostedParamValue(data.Dance);
                int atkBonus = (int)data.AtkExpBoostedParamValue(data.Acting);
                int defBonus = (int)data.DefExpBoostedParamValue(data.Singer);

                uiData.DropBonusValue.text = dropBonus.ToString();
                uiData.HpBonusValue.text = hpBonus.ToString();
                uiData.AtkBonusValue.text = atkBonus.ToString();
                uiData.DefBonusValue.text = defBonus.ToString();

                // TimeSpan.Hours leaves out whole days: 90000 seconds is 1 day and 1 hour and
                // shows 01:00. CoUpdateLeftTime's first update, one minute later, switches the
                // label to the one-day-or-more text.
                TimeSpan ts = TimeSpan.FromSeconds(result.m_Data.m_UnixAuditionLeftTime);
                uiData.LeftTime.text = "残り時間" + ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2");

                if (m_AuditionTimer != null)
                {
                    StopCoroutine(m_AuditionTimer);
                    m_AuditionTimer = null;
                }
                m_AuditionTimer = StartCoroutine(CoUpdateLeftTime(uiData.LeftTime, result.m_Data.m_UnixAuditionLeftTime));
            }
            #region チュートリアル処理
            // Tutorial prompts run only when no audition result is pending, and only the first
            // unfinished step among GShop, Costume, Dungeon and Main is checked.
            if (!result.m_Data.m_CheckAuditionResult)
            {
                // ガシャチュートリアルに進めるか確認。進めなくても処理は続行する
                if (PlayerPrefs.GetInt(GameId.TutorialType.GShop.ToString()) == 0)
                {
                    HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.GShop);
                    
                }
                else if (PlayerPrefs.GetInt(GameId.TutorialType.Costume.ToString()) == 0)
                {
                    HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.Costume_01);
                }
                else if (PlayerPrefs.GetInt(GameId.TutorialType.Dungeon.ToString()) == 0)
                {
                    // When the player has already joined an audition, the Dungeon step resumes at
                    // a later audition step.
                    if (UserData.GetInstance().CheckJoinAuditionState())
                    {
                        HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.Audition_05);
                    }
                    else
                    {
                        HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.Audition_01);
                    }
                }
                else if (PlayerPrefs.GetInt(GameId.TutorialType.Main.ToString()) == 0)
                {
                    // When the final check passes, the main tutorial is ended on the server and in
                    // PlayerPrefs, and then the status is reloaded.
                    if (HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.EndTutorial))
                    {
                        // DBのfinish、PlayerPrefsの方を更新
                        yield return StartCoroutine(CoEndTutorial(GameId.TutorialType.Main));
                        PlayerPrefs.SetInt(GameId.TutorialType.Main.ToString(), 1);
                        
                        yield return StartCoroutine(CoLoadUpdateUserStatus());

                    }
                }
                else
                {
                    m_VipShop.SetActive(false);
                }

                // ランコロチュー
                if (data.IdolRank >= GameId.Defines.m_RankUpTutorialIdolRank)
                {
                    // ホームランコロのチュートリアルのON/OFFをチェック
                    bool rankUpTutorialFlag = false;
                    // From the rank threshold on, the rank-up tutorial follows the same once-only
                    // pattern and plays home_02 on a true server result.
                    if (PlayerPrefs.GetInt(GameId.TutorialType.IdolRankUp.ToString()) == 0)
                    {
                        var finishDBTutorial = CoEndTutorial(GameId.TutorialType.IdolRankUp);
                        yield return StartCoroutine(finishDBTutorial);
                        PlayerPrefs.SetInt(GameId.TutorialType.IdolRankUp.ToString(), 1);
                        rankUpTutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
                    }

                    // ホームランコロチュートリアルのON/OFFをチェック
                    if (rankUpTutorialFlag)
                    {
                        yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(m_StartFadeTime));
                        string tutorialName = string.Format("home_{0:D2}", 2);
                        yield return StartCoroutine(CoTutorial(tutorialName));
                    }
                }
            }
            #endregion
        }
    }

    private IEnumerator CoUpdateLeftTime(Text text, int seconds)
    {
        while (true)
        {
            // Subtracts a minute before waiting, so after each minute the label shows the time
            // left at that moment. For example, 3725 seconds becomes 3665 and shows 01:01 after
            // the first minute.
            seconds -= 60;

            // １分待機
            yield return new WaitForSeconds(60f);

            // One day or more gets the fixed one-day text; zero or less shows --:-- and ends the
            // countdown.
            if (seconds >= (24 * 60 * 60))
            {
                text.text = "残り時間1日以上";
            }
            else if (seconds > 0)
            {
                TimeSpan ts = TimeSpan.FromSeconds(seconds);
                text.text = "残り時間" + ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2");
            }
            else
            {
                text.text = "残り時間--:--";
                yield break;
            }
        }
    }

    // ロードしないで更新
    public IEnumerator CoLoadUpdateUserStatus()
    {
        // デバッグ影響で通信処理を使わない
        if (!DebugManager.OfflineMode())
        {
            // プレイヤーの情報を取得する
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // POST
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // Lighter refresh with get_info 0. It updates UserData, the currency and stamina
            // display, the stamina timers, the present badges and the audition panel. It leaves
            // out missions, the live button, voices, login bonus, notices, VIP rank and tutorials.
            postData.AddField("get_info", 0);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/userInfo.php", postData));

            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<UserInfo> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<UserInfo>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E146, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E146 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // マスターデータの保存
            UserData data = UserData.GetInstance();
            data.Stamina = result.m_Data.m_Stamina;
            data.StaminaMax = result.m_Data.m_StaminaMax;
            data.FreePoint = result.m_Data.m_FreePoint;
            data.PaidPoint = result.m_Data.m_PaidPoint;
            data.InGameMoney = result.m_Data.m_InGameMoney;
            data.IdolRank = result.m_Data.m_IdolRank;
            data.EXP = result.m_Data.m_EXP;
            data.NormalGachaSale = result.m_Data.m_NormalGachaSale;
            data.VipRank = result.m_Data.m_VipRank;
            data.NextVipExp = result.m_Data.m_NextVipExp;
            data.GetShareReward = result.m_Data.m_GetShareReward;
            data.TotalFriendCapacity = result.m_Data.m_TotalFriendCapacity;
            data.AddFriendCapacity = result.m_Data.m_AddFriendCapacity;
            data.SetAuditionID(result.m_Data.m_AuditionID);
            data.SetAppeal(result.m_Data.m_Appeal);
            data.SetDance(result.m_Data.m_Dance);
            data.SetActing(result.m_Data.m_Acting);
            data.SetSinger(result.m_Data.m_Singer);
            data.SetRecoverStaminaTiketNum(result.m_Data.m_RecoverStaminaTiketNum);
            data.SetReviveTiketNum(result.m_Data.m_ReviveTiketNum);

            // 画面の情報を変更
            HomeUIControl uiData = m_HomeUIControl.GetComponent<HomeUIControl>();
            uiData.UserName.text = data.NickName;
            uiData.IdolRank.text = data.IdolRank.ToString();
            uiData.PaidPoint.text = data.PaidPoint.ToString("N0");
            uiData.FreePoint.text = data.FreePoint.ToString("N0");
            uiData.GameMoeny.text = data.InGameMoney.ToString("N0");

            // 体力の更新
            if (data.Stamina <= data.StaminaMax)
            {
                uiData.StaminaValue.color = Color.white;
                uiData.StaminaGauge.fillAmount = (float)data.Stamina / (float)data.StaminaMax;
            }
            else
            {
                uiData.StaminaValue.color = Color.red;
                uiData.StaminaGauge.fillAmount = 1.0f;
            }
            uiData.StaminaValue.text = data.Stamina.ToString() + "/" + data.StaminaMax.ToString();

            // 最終体力回復より(ゲーム内)で回復するタイマー処理
            DateTime time;
            if (DateTime.TryParse(result.m_Data.m_LastUseStamina, out time))
            {
                float nextWait = GameId.Defines.m_RECOVER_STAMINA_MIN * 60;
                TimeSpan diff = System.DateTime.Now - time;

                // 最終回復時間から求める
                nextWait -= (float)diff.TotalSeconds;
                if (m_StaminaTimer != null)
                {
                    StopCoroutine(m_StaminaTimer);
                    StopCoroutine(m_StaminaTimeCounter);
                }
                m_StaminaTimer = StartCoroutine(CoRecoverStaminaTime(nextWait));

                // ソケットを明滅させる
                StartCoroutine(CoBlinkSocket());
            }

            // プレゼントと申請中
            if ((result.m_Data.m_NumPresent != 0) ||
                (result.m_Data.m_UnCheckFriendInviteNum != 0))
            {
                uiData.SystemNoticeBig.SetActive(true);
                uiData.SystemNoticeSmall.SetActive(true);
            }
            else
            {
                uiData.SystemNoticeBig.SetActive(false);
                uiData.SystemNoticeSmall.SetActive(false);
            }

            // オーディション情報
            if (data.AuditionID == GameId.Defines.m_AUDITION_NONE)
            {
                uiData.AuditionData.SetActive(false);
            }
            else
            {
                uiData.AuditionData.SetActive(true);

                uiData.AppealValue.text = data.Appeal.ToString();
                uiData.DanceValue.text = data.Dance.ToString();
                uiData.ActingValue.text = data.Acting.ToString();
                uiData.SingerValue.text = data.Singer.ToString();

                int dropBonus = (int)data.DropExpBoostParamValue(data.Appeal);
                int hpBonus = (int)data.HpExpBoostedParamValue(data.Dance);
                int atkBonus = (int)data.AtkExpBoostedParamValue(data.Acting);
                int defBonus = (int)data.DefExpBoostedParamValue(data.Singer);

                uiData.DropBonusValue.text = dropBonus.ToString();
                uiData.HpBonusValue.text = hpBonus.ToString();
                uiData.AtkBonusValue.text = atkBonus.ToString();
                uiData.DefBonusValue.text = defBonus.ToString();

                TimeSpan ts = TimeSpan.FromSeconds(result.m_Data.m_UnixAuditionLeftTime);
                uiData.LeftTime.text = "残り時間" + ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2");

                if (m_AuditionTimer != null)
                {
                    StopCoroutine(m_AuditionTimer);
                    m_AuditionTimer = null;
                }
                m_AuditionTimer = StartCoroutine(CoUpdateLeftTime(uiData.LeftTime, result.m_Data.m_UnixAuditionLeftTime));
            }
        }
    }
    /// <summary>
    /// プレゼントの数だけ更新する
    /// </summary>
    /// <returns></returns>
    public IEnumerator RefreshPresentNumHomeUI()
    {
        if (!DebugManager.OfflineMode())
        {
            // プレイヤーの情報を取得する
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // POST
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "present/getPresentNum.php", postData, true));
            // 通信失敗
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<int> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<int>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E166, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E166 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // プレゼント情報を設定
            HomeUIControl uiData = m_HomeUIControl.GetComponent<HomeUIControl>();

            // Only the present count drives the badges here; this response carries no friend
            // invite count.
            if (result.m_Data != 0)
            {
                uiData.SystemNoticeBig.SetActive(true);
                uiData.SystemNoticeSmall.SetActive(true);
            }
            else
            {
                uiData.SystemNoticeBig.SetActive(false);
                uiData.SystemNoticeSmall.SetActive(false);
            }
            Debug.Log("present");
        }
    }

    #endregion

    #region PopUp

    /// <summary>
    /// Creates a general window under the popup canvas at z -700 and returns its controller.
    /// Callers set its text and can check the returned reference for null to wait until it closes.
    /// </summary>
    public GeneralWindowUIControl CreateGeneralWindow()
    {
        GameObject obj = Instantiate(m_GeneralWindow) as GameObject;
        obj.transform.SetParent(m_PopUpCanvas.transform, false);
        obj.transform.localPosition = new Vector3(0f, 0f, -700f);
        return (obj.GetComponent<GeneralWindowUIControl>());
    }
    /// <summary>
    /// Login bonus windows go under their own canvas rather than the popup canvas.
    /// </summary>
    public LoginBonusWindowUIControl CreateLoginBonusWindowUIControl()
    {
        GameObject obj = Instantiate(m_LoginBonusWindow) as GameObject;
        obj.transform.SetParent(m_LoginBonusCanvas.transform, false);
        return (obj.GetComponent<LoginBonusWindowUIControl>());
    }
    /// <summary>
    /// Waits waitTime, shows the today popup with its message and icon, plays the login bonus
    /// voice, and hands the tomorrow data and the OK button to the popup.
    /// </summary>
    public IEnumerator CreateLoginBonusPopupUIControl(string todayMessage, Sprite todayBonus, string tomorowMessage, Sprite tomorrowBonus, float waitTime, Button button)
    {
        yield return new WaitForSeconds(waitTime);
        GameObject obj = Instantiate(m_LoginBonusPopup) as GameObject;
        obj.transform.SetParent(m_LoginBonusCanvas.transform, false);
        LoginBonusPopupUIControl loginBonusPopupToday = (obj.GetComponent<LoginBonusPopupUIControl>());
        loginBonusPopupToday.TodayTitle.SetActive(true);
        loginBonusPopupToday.TomorrowTitle.SetActive(false);
        loginBonusPopupToday.Message.text = todayMessage;
        loginBonusPopupToday.BonusIcon.sprite = todayBonus;
        
        //ログインボーナスの今日の宝箱の音声
        Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_LoginBonusGet,1f,-1);

        // 次の日の報酬の表示
        loginBonusPopupToday.SetTommorwBonusPopup(m_LoginBonusPopup, m_LoginBonusCanvas.transform, tomorowMessage, tomorrowBonus, button);
    }

    public GeneralConfirmWindowUIControl CreateGeneralConfirmWindow()
    {
        GameObject obj = Instantiate(m_GeneralConfirmWindow) as GameObject;
        obj.transform.SetParent(m_PopUpCanvas.transform, false);
        obj.transform.localPosition = new Vector3(0f, 0f, -700f);
        return (obj.GetComponent<GeneralConfirmWindowUIControl>());
    }
    #endregion

    #region PopUpForPopUp
    public GeneralWindowUIControl CreateGeneralWindowForPopUp()
    {
        GameObject obj = Instantiate(m_GeneralWindow) as GameObject;
        obj.transform.SetParent(m_PopUpCanvas.transform, false);
        obj.transform.localPosition = new Vector3(0f, 0f, -700f);
        // Sibling index 0 makes it the first child, so uGUI draws it beneath the popups already on
        // the canvas.
        obj.transform.SetSiblingIndex(0);
        return (obj.GetComponent<GeneralWindowUIControl>());
    }
    public GeneralConfirmWindowUIControl CreateGeneralConfirmWindowForPopUp()
    {
        GameObject obj = Instantiate(m_GeneralConfirmWindow) as GameObject;
        obj.transform.SetParent(m_PopUpCanvas.transform, false);
        obj.transform.localPosition = new Vector3(0f, 0f, -700f);
        return (obj.GetComponent<GeneralConfirmWindowUIControl>());
    }
    #endregion
    
    // 外部から操作するCanvasを取得する
    public CanvasGroup GetOperateCanvas()
    {
        return m_OperateCanvasGroup;
    }

    // エフェクト用CanvasのGetter
    public GameObject GetEffectCanvas()
    {
        return m_EffectCanvas;
    }

    // ポップアップ用CanvasのGetter
    public GameObject GetPopUpCanvas()
    {
        return m_PopUpCanvas;
    }

    // ポップアップエフェクト用CanvasのGetter
    public GameObject GetPopUpEffectCanvas()
    {
        return m_PopUpEffectCanvas;
    }

    #region ランキング
    // アイドルランキングの表示
    public void OnClick_ShowIdolRanking()
    {
        GameObject obj = Instantiate(m_IdolRankPrefab) as GameObject;
        obj.transform.SetParent(m_RankingCanvas.transform, false);
        IdolRankingUIControl script = (obj.GetComponent<IdolRankingUIControl>());

        //SEを鳴らす
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);
        AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_IdolRanking,1f,-1);

        script.Init();
    }

    // オーディションランキングの表示
    public void OnClick_ShowAuditionRanking(int auditionId)
    {
        GameObject obj = Instantiate(m_AuditionRankPrefab) as GameObject;
        obj.transform.SetParent(m_RankingCanvas.transform, false);
        AuditionRankingUIControl script = (obj.GetComponent<AuditionRankingUIControl>());

        //SEを鳴らす
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);
        AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_AuditionRanking,1f,-1);

        script.Init(auditionId, this);
    }
    #endregion
    #region シーン
    /// <summary>
    /// Fades the screen image to alpha over fadeTime seconds.
    /// </summary>
    public void ScreenFade(float alpha, float fadeTime)
    {
        m_FadeObject.GetComponent<Image>().CrossFadeAlpha(alpha, fadeTime, false);
    }
    #endregion

    #region WebView
    // WebView起動
    public void OnClick_OpenWebView(string url)
    {
        // The screen size comes from stored device values, and each stays 0 when it is not stored.
        int width = 0;
        int height = 0;
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenWidth))
        {
            width = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenWidth);
        }
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenHeight))
        {
            height = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenHeight);
        }

        // The web view is created only once. While it exists, later calls only reapply the margins
        // and do not load the new url.
        if (m_WebViewObject == null)
        {
            m_WebViewCanvas.SetActive(true);
            m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
            m_WebViewObject.Init((msg) =>
            {
                Debug.Log(msg);
            });
            m_WebViewObject.LoadURL(url);
            m_WebViewObject.SetMarginsByRatio(0, 0.1f, 0, 0, width, height);
            m_WebViewObject.SetVisibility(true);
        }
        else
        {
            m_WebViewObject.SetMarginsByRatio(0, 0.1f, 0, 0, width, height);
        }
    }

    // WebView終了
    public void OnClick_CloseWebView()
    {
        if (m_WebViewObject != null)
        {
            // Destroys the web view object and hides its canvas, so the next open creates a new
            // one.
            m_WebViewObject.SetVisibility(true);

            //WebViewを破棄
            GameObject.Destroy(m_WebViewObject.gameObject);
            m_WebViewObject = null;
            m_WebViewCanvas.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Plays the click sound here, and ChangeMenu plays it again unless IsPlaySE_ChangeMenu has
    /// been set false.
    /// </summary>
    public void OnClick_ScheduleButton()
    {
        //SEを鳴らす
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144,-1,1f,false);
        ChangeMenu((int)GameId.MenuID.Schedule);
    }
}

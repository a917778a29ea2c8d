using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MsgPack.Serialization;
using System.Linq;
using System;
using static GameId;
using System.IO;
using MsgPack;

/* ダンジョンシーンマネージャー
 */
public class DungeonSceneManger : MonoBehaviour
{
    public const int m_DungeonIdListMax = 250;

    /// <summary>ゲームの状態管理用</summary>
    enum State
    {
        Init,               //初期化
        InitWait,           //初期化待機

        DungeonStart,       //ダンジョン開始

        StartEffect,        //ゲーム開始演出中

        Run,                //走っている

        SkillEffectWait,    //スキル演出待機中

        Result,             //リザルト
        DungeonEnd,         //ダンジョン終了
        NextSceneWait,      //次へのシーン遷移待機中
        RestartConfirm,     //コンティニューか選択中
        Tutorial,           //チュートリアル
    }

    [SerializeField]    private State m_State;

    [SerializeField]    private List<GameObject> m_BattleUIList;
    [SerializeField]    private List<GameObject> m_ResultUIList;

    private bool m_StageClearFlag;
    private bool m_UsePassiveSkillFlag;

    [SerializeField]    private bool m_Pause;
    private bool m_IsSkill;
    [SerializeField]    private bool m_GameEndFlag;
    [SerializeField]    private bool m_NextFloorFlag;

    [SerializeField]    private BGMData m_BGMData;
    [SerializeField]    private GameObject m_EventManagerPrefab;

    [Header("ユニット関係")]
    [SerializeField]    private GameObject m_Unit;
    private UnitAnimation m_UnitAnimation;
    private UnitStatus m_UnitStatus;
    private Player m_Player;

    [Disable]
    [SerializeField]    private AttackArea m_AttackArea;
    [SerializeField]    private GameObject m_AttackAreaPrefab;
    [SerializeField]    private GameObject m_AttackAreaViewPrefab;

    [SerializeField]    private GameObject m_BombButton;
    [SerializeField]    private GameObject m_SkillButton_Active;
    [SerializeField]    private Sprite m_AutoSkillImage;
    [SerializeField]    private Sprite m_AutoSkillImage_Active;

    [SerializeField]    private int m_Floor;
    [SerializeField]    private float m_GravityPower;

    private bool m_hitWall;

    [Header("マップ関係")]
	[SerializeField]	private string m_MapFile = string.Empty;

    private bool m_SpecialDungeonFlag;

    public int m_RewardItemID;
    public int m_RewardItemType;
    public string m_RewardItemName;
    public int m_RewardItemNum;
    public string m_RewardItemFileName;
    public bool m_GotRewrd;

    public string m_AuditionTitle;
    public int m_ResultRank;

    bool m_FinishedAudition;

    public Coroutine m_ResultConnection;
    public int m_ResultConnectionCode;
    public bool m_ResultErrorMessage;


    [SerializeField]    private BulletManager m_BulletManager;

    [SerializeField]    private GameObject m_StageObject;
    [SerializeField]    private MapGenerator m_MapGenerator;
    [SerializeField]    private ScrollMap m_ScrollMap;
    [SerializeField]    private MapScrollBar m_MapScrollBar;

    [SerializeField]    private Vector3 m_WindDirection = new Vector3(-1, 0, 0);
    [SerializeField]    private float m_WindPower = 0.01f;
    private float m_GenerateBorder = 10;

    [SerializeField]    private float m_GenerateBorderDistance = 10;
    [SerializeField]    private int m_GoalLine = 500;

    public int GoalLine { get { return m_GoalLine; } set { m_GoalLine = value; } }

    private bool m_EndBgmFade = true;
    private bool m_EndFadeAnime = true;
    
    /// <summary>UI更新時に使うデータをひとまとめ</summary>
    [System.Serializable]
    public class UpdateUIData
    {
        public Text m_FloorText;

        public Text m_HPText;

        public Image m_DanceIcon;
        public Image m_SingerIcon;
        public Image m_AppealIcon;
        public Image m_ActingIcon;
        public Image m_GoldIcon;
        public Image m_EventPointIcon;

        public Text m_ExpDance;
        public Text m_ExpSinger;
        public Text m_ExpAppeal;
        public Text m_ExpActing;
        public Text m_Gold;
        public Text m_EventPoint;

        public Image m_ActiveSkillIcon;
        public Image m_ActiveSkillIconBase;
        public Image m_ActiveSkillIconEffect;
        public Image m_ActiveSkillIconFrame;
        public Image m_ActiveSkillIconActiveFrame;
        public BarGauge m_ActiveSkillIconGauge;

        public Text m_ComboBonus;

        public GameObject m_PauseButton;

        public Text m_ManaText;
        public RectTransform m_ManaCostGauge;
    }
    [Header("UI関係")]
    [SerializeField]    private UpdateUIData m_UpdateUIData;

    [SerializeField]    private GuiViewManager m_FrontViewManager;

    [SerializeField]    private GuiViewManager m_EventViewManager;
    [SerializeField]    private GuiViewManager m_FrontEventViewManager;
    [SerializeField]    private Canvas m_OperateCanvas;
    [SerializeField]    private Canvas m_SystemCanvas;
    [SerializeField]    private Canvas m_OperateEffectCanvas;
    [SerializeField]    private Canvas m_PopUpCanves;
    [SerializeField]    private GameObject m_GeneralWindow;
    [SerializeField]    private GameObject m_GeneralConfirmWindow;

    public bool m_EventPointFlg;

    [Header("Restart")]
    [SerializeField]    private GameObject m_RestartConfirmPrefab;

    [Header("Pause")]
    [SerializeField]    private GameObject m_PauseConfirmPrefab;
    [SerializeField]    private GameObject m_ReconConfirmPrefab;

    [Header("その他")]
    [SerializeField]    private Camera m_MainCamera;
    [SerializeField]    private Image m_FadeObject;
    [SerializeField]    private GameObject m_TutorialPrefab;
    [SerializeField]    private GameObject m_MainLight;

    [SerializeField]    private BarGauge m_SpeedGauge;

    [SerializeField]    private GameObject m_PinchEffect;
    [SerializeField]    private GameObject m_ScrollSpeedEffect;

    [SerializeField]    private Font m_FontData;

    [SerializeField]    private DungeonShopWindow m_ShopWindow;
    [SerializeField]    private GameObject m_ShopObject;

    private DungeonSkillManager m_SkillManager;

    private DungeonConditionManager m_ConditionManager;

    private DungeonPauseUIControl m_pauseUIControl;

    private DungeonRestartUIControl m_RestartUIControl;

    public bool GameEndFlag { get { return m_GameEndFlag; } }

    public UnitStatus PlayerUnitStatus { get { return m_UnitStatus; } }


    public Player PlayerData
    {
        get { return m_Player; }
    }

    public AttackArea AttackArea {  get { return m_AttackArea; } }

    public float GetMoveDistance()
    {
        return m_ScrollMap.GetMoveDistance();
    }
    public float GetGenerateBorderDistance()
    {
        return m_GenerateBorderDistance;
    }

    public Camera MainCamera
    {
        get { return m_MainCamera; }
    }

    public Font FontData
    {
        get { return m_FontData; }
    }

    //コンボブーストはスクロールマップで管理している
    private float m_OldComboBonusSpeedUp;

    private bool m_EndFadeAnimeResult;


    [SerializeField]    private WebViewObject m_WebViewObject;

    void Update()
    {
        switch (m_State)
        {
            case State.Init:
                StartCoroutine(CoInit());
                m_State++;
                break;
            case State.InitWait:
                break;

            case State.DungeonStart:
                m_State++;
                break;

            case State.StartEffect:
                m_UnitAnimation.SetBool("Run", true);
                m_ScrollMap.StartScroll();
                m_State++;
                break;

            case State.Run:
                UpdateRun();
                break;

            //汎用スキル演出中の待機状態
            //演出が終わったら m_State = State.Run; に変更する
            case State.SkillEffectWait:
                break;

            //リザルト状態はタッチイベントで解除
            case State.Result:
                break;

            case State.DungeonEnd:
                StartCoroutine(CoEndAction());
                m_State++;
                break;
            case State.NextSceneWait:
                break;
            case State.RestartConfirm:
                break;

        }
    }
    [SerializeField]    private bool m_ConenctionFinished;
    [SerializeField]    private bool m_ConenctionFailed;

    [SerializeField]    private DungeonResultBonusFlagManager m_BonusManager;
    private DungeonSkillData m_ActiveSkill;
    private GameObject m_CanvasObjectEffectBall;
    private int m_DeathCountEnemy;
    private int m_SkillActiveCount;
    private int m_ResumeNextId;
    private float m_PinballAddAtkUpRate = 0.25f;
    private int m_CostumeVoiceNum = 3;

    public DungeonResultBonusFlagManager BonusManager { get { return m_BonusManager; } }

    public int DeathCountEnemy { get { return m_DeathCountEnemy; } }

    private IEnumerator CoInit()
    {
        yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.FullScreen, LoadWait.InputType.Lock));
        // レジューム用ダンジョンIDリストを空にする
        m_ResumeSaveData.ResetResumeData();

        //デバイスのサイズ取得
        int deviceWidth = 0;
        int deviceHeight = 0;
        if (PlayerPrefs.HasKey(Defines.m_DeviceScreenWidth))
        {
            deviceWidth = PlayerPrefs.GetInt(Defines.m_DeviceScreenWidth);
        }
        if (PlayerPrefs.HasKey(Defines.m_DeviceScreenHeight))
        {
            deviceHeight = PlayerPrefs.GetInt(Defines.m_DeviceScreenHeight);
        }

        if (m_WebViewObject == null)
        {
            m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

            m_WebViewObject.Init((msg) => {
                Debug.Log(msg);
            });

            m_WebViewObject.LoadURL(DataPath.APIServerAddress + "info/tips.php");

            //ロードシーンと座標を合わせる
            m_WebViewObject.SetMarginsByRatio(0.02f, 0.05f, 0.58f, 0.7f, deviceWidth, deviceHeight);

            m_WebViewObject.SetVisibility(true);
        }
        else
        {
            //ロードシーンと座標を合わせる
            m_WebViewObject.SetMarginsByRatio(0.02f, 0.05f, 0.58f, 0.7f, deviceWidth, deviceHeight);
        }

        //ロード 0
        LoadWait.UpdateBar(0.00f);

        //初期設定 -----------------------------------------------------------

        //初期化中はゲーム停止
        Time.timeScale = 0.0f;

        //イベント中は操作を無効化
        GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.EventWait);

        //ゲームクリア自体は必ずfalseで開始
        m_StageClearFlag = false;

        m_UsePassiveSkillFlag = false;

        //先にユニットは非表示
        m_Unit.SetActive(false);

        //初期化開始
        yield return StartCoroutine(CoLoad_PlayerInfo());

        yield return null;

        //ロード 0.2
        LoadWait.UpdateBar(0.20f);

        //セーブファイルから各種データの復元をしてから

        //スキルマネージャー
        UserData.GetInstance().SetViaDungeon(true);
        m_SkillManager = GetComponentInChildren<DungeonSkillManager>();
        m_SkillManager.Init();

        while (!m_SkillManager.IsInitEnd())
        {
            yield return null;
        }
        if (DebugManager.OfflineMode())
        {
            m_SkillManager.AddLoadSkillFile(UserData.GetActiveSkillId());
            m_SkillManager.AddLoadSkillFile(UserData.GetPassiveSkillId());
        }

        yield return null;


        //ロード 0.3
        LoadWait.UpdateBar(0.30f);

        //ユニット状態異常管理
        m_ConditionManager = GetComponentInChildren<DungeonConditionManager>();
        m_ConditionManager.Init();

        while (!m_ConditionManager.IsInitEnd())
        {
            yield return null;
        }

        yield return null;

        //ロード 0.4
        LoadWait.UpdateBar(0.40f);


        //ビルドタイムで読み取った物のファイル名をリソースマネージャーに登録
        //エフェクト
        {
            DungeonEffectManager effectManager = GetComponent<DungeonEffectManager>();
            effectManager.Init(m_FrontViewManager.Camera);

            while (!effectManager.IsInitEnd())
            {
                yield return null;
            }
            yield return StartCoroutine(BulletManager.GetInstance().CoInit());

            //-----------
            //ロード
            //-----------

            effectManager.AddLoadEffect(30);
            effectManager.AddLoadEffect(31);
            effectManager.AddLoadEffect(40);
            effectManager.AddLoadEffect(50);
            effectManager.AddLoadEffect(52);
            effectManager.AddLoadEffect(60);
            effectManager.AddLoadEffect(70);
            effectManager.AddLoadEffect(71);
            effectManager.AddLoadEffect(72);
            effectManager.AddLoadEffect(80);
            effectManager.AddLoadEffect(83);
            effectManager.AddLoadEffect(101);
            effectManager.AddLoadEffect(130);
            effectManager.AddLoadEffect(170);
            effectManager.AddLoadEffect(171);
            effectManager.AddLoadEffect(172);
            effectManager.AddLoadEffect(173);
            effectManager.AddLoadEffect(174);
            effectManager.AddLoadEffect(175);
            effectManager.AddLoadEffect(176);
            effectManager.AddLoadEffect(200);
            effectManager.AddLoadEffect(240);
            effectManager.AddLoadEffect(250);
            effectManager.AddLoadEffect(270);
            effectManager.AddLoadEffect(233);
            effectManager.AddLoadEffect(110);
            effectManager.AddLoadEffect(DungeonEffectManager.Effect2D.MarkHit);
            effectManager.AddLoadEffect(DungeonEffectManager.Effect2D.MarkMiss);
        }


        //コンディションマネージャー
        DungeonConditionManager.GetInstance().AddLoadEffect();

        //ロード 0.5
        LoadWait.UpdateBar(0.50f);




        bool resumeGame = false;

        if (CheckResumeData())
        {
            if (LoadResumeData())
            {
                resumeGame = true;

            }
            else
            {
                m_ResumeSaveData.ResetResumeData();
                m_ResumeSaveData.DeleteResumePlayerPrefs();
            }
        }


        //マップジェネレーター
        m_MapGenerator.Init(this);

        m_MapGenerator.Generate(m_MapFile, m_Floor, (int)m_ScrollMap.GetMoveDistance());


        while (m_MapGenerator.IsGenerating())
        {
            yield return null;
        }

        m_MapScrollBar.SetPoint(0, m_GoalLine);

        DungeonConditionManager.GetInstance().AddLoadEffect();

        //ロード 0.6
        LoadWait.UpdateBar(0.60f);



        //ビルドチェック
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
        //送信データの登録
        WWWForm postData = new WWWForm();
        postData.AddField("request_type", 2);
        postData.AddField("tag", m_BGMData.m_CpkName + ".cpk");

        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "/version/getFileVersionList.php", postData, false));

        if (connectionManager.IsConnectionFailed)
        {
            yield break;
        }

        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<FileVersionData[]> result = null;
        try
        {
            result = packer.Unpack<ConnectionResult<FileVersionData[]>>(connectionManager.GetResult().bytes);
        }
        catch (FormatException e)
        {
            Debug.LogError(connectionManager.GetResult().text);

            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E128, false));
            yield break;
        }



        //失敗



        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E128 + "U", false));
            yield break;
        }

        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
            yield break;
        }

        Lib.FileInstall.ReadyInstall(1);


        //ファイル取得
        for (int i = 0; i < result.m_Data.Length; i++)
        {
            string SourcePath = "";
#if UNITY_ANDROID
    		SourcePath = DataPath.ResourceServerAddress + "media/android/";
#elif UNITY_IOS
    		SourcePath = DataPath.ResourceServerAddress + "media/ios/";
#endif
            Lib.FileInstall.Install(SourcePath + result.m_Data[i].m_Filename, DataPath.FileInstallPath + result.m_Data[i].m_Filename, result.m_Data[i].m_Version, result.m_Data[i].m_MD5);

        }

        while (Lib.FileInstall.IsInstalled())
        {
            //失敗時処理
            if (Lib.FileInstall.IsInstallFailed())
            {
                //失敗
                yield break;
            }

            yield return null;
        }

        //音データデータ準備
        string cpkPath = SoundDataName.SoundInstallPath + m_BGMData.m_CpkName + ".cpk";
        Lib.AudioManager.BindFile(cpkPath);

        Lib.AudioManager.BindFile(SoundDataName.DungeonSEPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.SystemSEPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.SkillSEPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.ADVSEPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.VoiceBattlePck.m_InstallPath);

        // コスチューム用ボイス取得
        for (int i = 0; i < m_CostumeVoiceNum; i++)
        {
            string checkKey = "CostumeCpk_" + i ;

            if (PlayerPrefs.HasKey(checkKey))
            {
                string costumeCpkPath = PlayerPrefs.GetString(checkKey);
                if (costumeCpkPath == null) continue;
                Lib.AudioManager.BindFile(SoundDataName.GetPckData(costumeCpkPath + ".cpk").m_InstallPath);
            }
        }

        while (Lib.AudioManager.IsBinding())
        {
            yield return null;
        }

        //音データ登録
        Lib.AudioManager.AddCueSheet(m_BGMData.m_SheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.Dungeon_SE_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.System_SE_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.Skill_SE_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.ADV_SE_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.VoiceBattle_CueSheetName);


        // コスチューム用ボイス取得
        for (int i = 0; i < m_CostumeVoiceNum; i++)
        {
            string checkKey = "CostumeQueSheet_" + i;

            if (PlayerPrefs.HasKey(checkKey))
            {
                string costumeQueSheetPath = PlayerPrefs.GetString(checkKey);
                if (costumeQueSheetPath == null) continue;
                Lib.AudioManager.AddCueSheet(costumeQueSheetPath);
            }
        }






        m_AttackArea = (Instantiate(m_AttackAreaPrefab) as GameObject).GetComponent<AttackArea>();
        m_AttackArea.LoadStart();

        while (!m_AttackArea.IsLoadEnd())
        {
            yield return null;
        }
        m_AttackArea.transform.SetParent(m_StageObject.transform, false);

        AttackAreaView attackAreaView = (Instantiate(m_AttackAreaViewPrefab) as GameObject).GetComponent<AttackAreaView>();
        attackAreaView.transform.SetParent(m_StageObject.transform, false);
        attackAreaView.Init(m_AttackArea, m_MainCamera, m_FrontViewManager);

        m_AttackArea.Init(1, attackAreaView);

        UserData userData = UserData.GetInstance();
        {
            int weaponId = userData.AttackLine % 30000;
            if (weaponId <= 0) weaponId = 1;
            m_AttackArea.ChangeAttackData((short)weaponId);
        }




        //ロード 0.7
        LoadWait.UpdateBar(0.70f);





        if (resumeGame)
        {
            for (int i = 0; i < 16; i++)
            {
                m_BonusManager.SetFlag(m_BonusManager.GetFlagNo(i), m_ResumeSaveData.m_BonusList[i]);
            }
        }
        else
        {
            //無条件では常に付く基礎ダンジョンボーナス

            //ノーダメージ
            m_BonusManager.SetFlag(2, true);
            m_BonusManager.SetFlag(3, true);

            //装備によるボーナス
            UserData data = UserData.GetInstance();
            bool normalEquipFlag = true;
            bool rareEquipFlag = true;
            bool superRareEquipFlag = true;

            if (data.Head != null)
            {
                if (data.Head.m_Rarity == 0)
                {
                    if (data.Accessory != null)
                    {
                        if (data.Accessory.m_Rarity != 0)
                        {
                            normalEquipFlag = false;
                        }
                        if (data.Accessory.m_Rarity != 1)
                        {
                            rareEquipFlag = false;
                        }
                        if (data.Accessory.m_Rarity != 2)
                        {
                            superRareEquipFlag = false;
                        }
                    }
                    else
                    {
                        rareEquipFlag = false;
                        superRareEquipFlag = false;
                    }
                }
                else
                {
                    if (data.Head.m_Rarity != 1)
                    {
                        rareEquipFlag = false;
                    }
                    if (data.Head.m_Rarity != 2)
                    {
                        superRareEquipFlag = false;
                    }
                }
                
            }
            else if (data.Accessory != null)
            {
                if (data.Accessory.m_Rarity != 0)
                {
                    normalEquipFlag = false;
                }
                if (data.Accessory.m_Rarity != 1)
                {
                    rareEquipFlag = false;
                }
                if (data.Accessory.m_Rarity != 2)
                {
                    superRareEquipFlag = false;
                }
            }

            if (data.UpperBody != null)
            {
                if (data.UpperBody.m_Rarity != 0)
                {
                    normalEquipFlag = false;
                }
                if (data.UpperBody.m_Rarity != 1)
                {
                    rareEquipFlag = false;
                }
                if (data.UpperBody.m_Rarity != 2)
                {
                    superRareEquipFlag = false;
                }
            }

            if (data.UnderBody != null)
            {
                if (data.UnderBody.m_Rarity != 0)
                {
                    normalEquipFlag = false;
                }
                if (data.UnderBody.m_Rarity != 1)
                {
                    rareEquipFlag = false;
                }
                if (data.UnderBody.m_Rarity != 2)
                {
                    superRareEquipFlag = false;
                }

            }

            m_BonusManager.SetFlag(4, normalEquipFlag);
            m_BonusManager.SetFlag(14, rareEquipFlag);
            m_BonusManager.SetFlag(15, superRareEquipFlag);

            //フロア
            if (99 <= m_Floor)
            {
                m_BonusManager.SetFlag(12, true);
            }
            else if (90 <= m_Floor)
            {
                m_BonusManager.SetFlag(11, true);
            }
            else if (80 <= m_Floor)
            {
                m_BonusManager.SetFlag(10, true);
            }
            else if (70 <= m_Floor)
            {
                m_BonusManager.SetFlag(9, true);
            }
            else if (60 <= m_Floor)
            {
                m_BonusManager.SetFlag(8, true);
            }
            else if (50 <= m_Floor)
            {
                m_BonusManager.SetFlag(7, true);
            }
            else if (40 <= m_Floor)
            {
                m_BonusManager.SetFlag(6, true);
            }
            else if (30 <= m_Floor)
            {
                m_BonusManager.SetFlag(5, true);
            }

            //特殊ダンジョン
            if (m_SpecialDungeonFlag)
            {
                m_BonusManager.SetFlag(13, true);
            }
        }
        //ユニット
        {
            m_Unit.SetActive(true);
            m_UnitAnimation = m_Unit.GetComponent<UnitAnimation>();
            m_UnitStatus = m_Unit.GetComponent<UnitStatus>();
            m_UnitStatus.Init(userData.AtkExpBoostedParam(), userData.DefExpBoostedParam(), userData.HpExpBoostedParam());

            {
                int weaponId = userData.AttackLine % 30000;
                if (weaponId <= 0) weaponId = 1;
                m_UnitStatus.SetWeapon(WeaponDatabase.GetWeapon(weaponId));
            }

            BarGauge hpBarGauge = m_Unit.GetComponent<BarGauge>();
            hpBarGauge.Init(BarGauge.Type.FillAmount, 1.0f);
            m_SpeedGauge.Init(BarGauge.Type.FillAmount, 0.0f);

            m_Player = m_Unit.GetComponent<Player>();
            int bombEnergy = 300;


            //レジューム
            if (resumeGame)
            {
                m_UnitStatus.Hp = m_ResumeSaveData.m_Hp;
                
                bombEnergy = m_ResumeSaveData.m_Mana;
                
                m_UnitStatus.m_DanceExp = m_ResumeSaveData.m_DanceExp;
                m_UnitStatus.m_SingerExp = m_ResumeSaveData.m_SingerExp;
                m_UnitStatus.m_AppealExp = m_ResumeSaveData.m_AppealExp;
                m_UnitStatus.m_ActingExp = m_ResumeSaveData.m_ActingExp;
                m_UnitStatus.m_Gold = m_ResumeSaveData.m_Gold;

                m_DeathCountEnemy = m_ResumeSaveData.m_DeathCountEnemy;

            }

            m_Player.Init(bombEnergy, m_AttackArea);

            while (!m_Player.IsInitEnd)
            {
                yield return null;
            }

            if (!resumeGame)
            {
                // レジューム用データのセーブ
                SaveResumeData(true);
            }

            //一時的にUserDataに保存された DungeonIntentData を戻す
            if (PlayerPrefs.HasKey("Resume_AuditionName"))
            {
                m_AuditionTitle = PlayerPrefs.GetString("Resume_AuditionName");
            }
            else
            {
                m_AuditionTitle = string.Empty;
            }

            // シーン復帰したときに ゲストHome情報 が正しく表示できるように、UserDataを戻しておく
            if (PlayerPrefs.HasKey("Resume_Appeal"))
            {
                userData.SetAppeal(PlayerPrefs.GetInt("Resume_Appeal"));
            }
            if (PlayerPrefs.HasKey("Resume_Dance"))
            {
                userData.SetDance(PlayerPrefs.GetInt("Resume_Dance"));
            }
            if (PlayerPrefs.HasKey("Resume_Acting"))
            {
                userData.SetActing(PlayerPrefs.GetInt("Resume_Acting"));
            }
            if (PlayerPrefs.HasKey("Resume_Singer"))
            {
                userData.SetSinger(PlayerPrefs.GetInt("Resume_Singer"));
            }
            if (PlayerPrefs.HasKey("Resume_IngameMoney"))
            {
                userData.InGameMoney = PlayerPrefs.GetInt("Resume_IngameMoney");
            }
        }



        m_UnitAnimation.SetGravity(m_GravityPower);
        m_UnitAnimation.SetWind(m_WindDirection, m_WindPower);

        {
            //マテリアルのシェーダーを書きかえ
            //ドロップアイテムのシェーダーを今さら変更できないので、
            //マテリアル側のシェーダーを変える

            Renderer[] rendererList = m_Unit.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < rendererList.Length; i++)
            {
                Material[] materials = rendererList[i].materials;

                for (int j = 0; j < materials.Length; j++)
                {
                    if (materials[j].shader.name == "Custom/ToonLitBumpRimShader")
                    {
                        materials[j].shader = Shader.Find("Custom/ToonLitBumpShader");
                    }
                }
            }

        }


        m_Unit.RendererSwitch(false);

        //ロード 0.8
        LoadWait.UpdateBar(0.80f);


        //エフェクトマネージャーが使用できるまで待機
        {
            DungeonEffectManager effectManager = GetComponent<DungeonEffectManager>();

            while (!effectManager.IsLoadEnd())
            {
                yield return null;
            }
        }

        //HIT_#(ダメージ数字用テクスチャ)のロードにダミー、例えばUI関係のTextを登録しているので、
        //HIT_#のロードが終わってから登録する
        HitMarkControl hitMarkControl = GetComponent<HitMarkControl>();
        hitMarkControl.Init();


        {
            bool useLocal = DebugManager.UseLocalData();
            if (!useLocal)
            {
                List<AssetBundleLoadOperationCache> operationList = new List<AssetBundleLoadOperationCache>();

                //今装備しているスキルをキャッシュしておく
                int skillId = UserData.GetActiveSkillId();
                DungeonSkillData skillData = m_SkillManager.GetSkill(skillId, 0);

                if (skillData != null)
                {
                    AssetBundleLoadOperationCache request = AssetBundleManager.CacheAssetBundle(
                        EventManager.GetAssetBundleName_DataFile(EventManager.EventType.SkillEffect_Active, skillData.ParamData.m_EffectName)
                        );
                    if (request != null)
                    {
                        operationList.Add(request);
                    }
                }

                //共有メッシュファイルをキャッシュしておく
                {
                    AssetBundleLoadOperationCache request = AssetBundleManager.CacheAssetBundle(
                        EventManager.GetAssetBundleName_CommonFile(EventManager.EventType.SkillEffect_Active, null)
                        );
                    if (request != null)
                    {
                        operationList.Add(request);
                    }

                }

                //ゴール演出
                {
                    AssetBundleLoadOperationCache request = AssetBundleManager.CacheAssetBundle(
                        EventManager.GetAssetBundleName_DataFile(EventManager.EventType.Dungeon_Event, "goal")
                        );
                    if (request != null)
                    {
                        operationList.Add(request);
                    }
                }



                for (int i = 0; i < operationList.Count; i++)
                {
                    while (!operationList[i].IsDone())
                    {
                        yield return null;
                    }
                }
            }
        }

        //最後の読み込み
        LoadWait.UpdateBar(0.90f);


        //攻撃ボタン登録
        FindObjectOfType<AttackInputArea>().SetAttackCallBack(OnClick_AttackArea);

        {
            //バトルUIをアクティブにしてからUI初期化
            for (int i = 0; i < m_BattleUIList.Count; i++)
            {
                m_BattleUIList[i].SetActive(true);
            }
        }

        yield return StartCoroutine(CoInitUI());
        UpdateUI();



        m_ActiveSkill = m_SkillManager.GetSkill(UserData.GetActiveSkillId(), 0);

        //自動実行スキルの場合、最初から使用できるようにする
        //レジュームゲームの場合は、スキル使用状態を残しておく
        if (!resumeGame)
        {
            if (m_ActiveSkill.ParamData.m_MovementType == SkillDatabase.MovementType.ActiveAuto)
            {
                if (m_ActiveSkill.ParamData.m_Cost <= 300)
                {
                    m_Player.DecBombEnergy(1000);
                    m_Player.AddBombEnergy(m_ActiveSkill.ParamData.m_Cost - m_Player.BombOneGaugeCost);
                }
            }
        }

        m_UpdateUIData.m_ActiveSkillIconGauge.SetBar((float)m_Player.BombEnergy / (float)m_ActiveSkill.ParamData.m_Cost);


        if (m_WebViewObject != null)
        {
            m_WebViewObject.SetVisibility(false);
            Destroy(m_WebViewObject.gameObject);
            m_WebViewObject = null;
        }

        System.GC.Collect();

        LoadWait.LoadEnd();


        m_Unit.transform.localPosition = new Vector3(0.0f, 0.5f, 0.0f);

        if (resumeGame)
        {
            {
                m_Unit.transform.localPosition = new Vector3(0.0f, m_ResumeSaveData.m_PositionY, 0.0f);
                Vector3 pos = m_Unit.transform.position;
                int selectY = 0;
                pos = m_MapGenerator.GetResetMapHeight(pos, ref selectY, true);
                m_Unit.transform.position = pos;

                pos.y = 0.0f;
                m_MapGenerator.ResetMap(6, pos, selectY, 4.0f, -1);
            }
        }

        float time_01 = 0.5f;

        yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(time_01 + 0.01f));


        m_Unit.RendererSwitch(true);


        //BGM処理必ず先に BGM処理
        Lib.AudioManager.PlayBGM(m_BGMData.m_SheetName, m_BGMData.m_QueName, false);


        //ゲームスタートエフェクト
        if (resumeGame)
        {
            UpdateUI(true);
            float distance = m_ScrollMap.GetMoveDistance();
            distance += m_Player.transform.position.x;
            m_MapScrollBar.SetPoint((int)distance, m_GoalLine);

            m_FadeObject.CrossFadeAlpha(0.0f, time_01, true);

            m_UnitAnimation.SetBool("Run", true);

            if (m_UnitStatus.IsDeath())
            {
                GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Run);
                GameOver();
            }
            else
            {
                CreatePauseConfirmWindow();
                Time.timeScale = 0.0f;
                GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Pause);
                m_UpdateUIData.m_PauseButton.GetComponent<Lib.ImageSwap>().Swap();
                m_Pause = true;
                m_ScrollMap.StartScroll();

                m_State = State.Run;
            }



        }
        else
        {
            EventManager eventManager = Instantiate(m_EventManagerPrefab).GetComponent<EventManager>();
            eventManager.BgId = m_MapGenerator.bgId;
            eventManager.transform.SetParent(transform, false);
            eventManager.AddEvent(EventManager.EventType.Dungeon_Event, "start", m_Unit, m_MainCamera, m_MainLight, m_GravityPower);

            while (!eventManager.IsEmpty())
            {
                eventManager.ManualUpdate();
                yield return null;
            }

            Destroy(eventManager.gameObject);

            DungeonEffectManager effectManager = DungeonEffectManager.GetInstance();

            GameObject readygo = effectManager.Play2DEffect(101, DungeonEffectManager.ZType.UIFront, new Vector3(0.0f, 0.0f, 0.0f), SSEffect.UpdateMode.UnscaledTime, 0, 0.0f);

            SSEffect effect = readygo.GetComponent<SSEffect>();
            effect.SetAutoDestroyFlag(true);
  
            //初回起動時にTutorialを終わったかどうかをチェックする
            if (PlayerPrefs.GetInt(TutorialType.Main.ToString()) == 0)
            {
                //現シーンに関連するチュートリアル種類
                bool tutorialDungeon = (PlayerPrefs.GetInt(TutorialType.Home.ToString()) == 0);

                string tutorialName = null;
                if (tutorialDungeon)
                {
                    tutorialName = string.Format("dungeon_{0:D2}", 1);
                }
                else if (!m_SpecialDungeonFlag)
                {
                    tutorialName = string.Format("dungeon_{0:D2}", 2);

                    PlayerPrefs.SetInt(TutorialType.Dungeon.ToString(), 1);
                    string playerPrefsName = string.Format(TutorialType.DungeonFloor01_10.ToString());
                    PlayerPrefs.SetInt(playerPrefsName, m_Floor);
                }

                if (tutorialName != null)
                {

                    effect.SetAutoDestroyFlag(false);

                    while (effect.CheckPlay())
                    {
                        yield return null;
                    }

                    Destroy(readygo);

                    yield return StartCoroutine(CoTutorial(tutorialName));
                }
            }
            else if (!m_SpecialDungeonFlag && m_Floor <= 10)
            {
                string playerPrefsName = string.Format(TutorialType.DungeonFloor01_10.ToString());

                if (PlayerPrefs.GetInt(playerPrefsName) < m_Floor)
                {
                    string tutorialName = string.Format("dungeon_{0:D2}", m_Floor + 1);

                    effect.SetAutoDestroyFlag(false);

                    while (effect.CheckPlay())
                    {
                        yield return null;
                    }

                    Destroy(readygo);

                    yield return StartCoroutine(CoTutorial(tutorialName));

                    PlayerPrefs.SetInt(playerPrefsName, m_Floor);
                }
            }

            m_State = State.DungeonStart;

            Time.timeScale = 1.0f;
            GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Run);

        }


        yield return null;

    }

    /// <summary>
    /// プレイヤー情報読み込み
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoLoad_PlayerInfo()
    {
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            //送信データの登録
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("bgm_id", PlayerPrefs.GetInt("Dungeon_BGMID"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "dungeon/getDungeonData.php", postData, false));

            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<DungeonData> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<DungeonData>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);

                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E149, false));
                yield break;
            }

            //失敗



            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E149 + "U", false));
                yield break;
            }
            
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            m_BonusManager = gameObject.AddComponent<DungeonResultBonusFlagManager>();
            m_BonusManager.SetInit(result.m_Data.m_DungeonBonusData);
            m_BGMData = result.m_Data.m_BGMData;

            UserData data = UserData.GetInstance();
            data.Head = result.m_Data.m_Head;
            data.UpperBody = result.m_Data.m_Upperbody;
            data.UnderBody = result.m_Data.m_Underbody;
            data.Accessory = result.m_Data.m_Accessory;

            data.SetAtk(result.m_Data.m_ATK);
            data.SetDef(result.m_Data.m_DEF);
            data.SetHp(result.m_Data.m_HP);
            data.SetHpMax(result.m_Data.m_HP);
            data.SetActiveSkill(result.m_Data.m_ActiveSkillID);
            data.SetPassiveSkill(result.m_Data.m_PassiveSkillID);
            data.SetAttackLine(result.m_Data.m_AttackLineID);
            data.SetCostumeSetSkill(result.m_Data.m_CostumeSetSkillID);

            data.TotalFriendCapacity = result.m_Data.m_TotalFriendCapacity;
            data.AddFriendCapacity = result.m_Data.m_AddFriendCapacity;
            data.SetRecoverStaminaTiketNum(result.m_Data.m_StaimaTicketNum);
            data.SetReviveTiketNum(result.m_Data.m_ReviveTicketNum);

            data.PaidPoint = result.m_Data.m_PaidPointNum;


            m_MapFile = result.m_Data.m_MapFile;
            if (!m_MapFile.Equals("normal"))
            {
                m_SpecialDungeonFlag = true;
            }
            else
            {
                m_SpecialDungeonFlag = false;
            }

            //D16イベントポイントダンジュンに飛ばされたあともFloorが入ってたら0から開始
            if (data.Floor != 0)
            {
                m_Floor = data.Floor;
                data.SetFloor(0);
            }
            else
            {
                m_Floor = result.m_Data.m_Floor;
            }

            m_RewardItemID = result.m_Data.m_RewardItemID;
            m_RewardItemType = result.m_Data.m_RewardItemType;
            m_RewardItemName = result.m_Data.m_RewardItemName;
            m_RewardItemNum = result.m_Data.m_RewardItemNum;
            m_RewardItemFileName = result.m_Data.m_RewardItemFileName;
            m_GotRewrd = result.m_Data.m_GotRewrd;
            m_AuditionTitle = result.m_Data.m_AuditionTitle;



            DungeonSkillManager skillManager = DungeonSkillManager.GetInstance();
            {
                //スキルの登録
                for (int i = 0; i < result.m_Data.m_SkillBaseList.Length; i++)
                {
                    skillManager.SetSkillData(result.m_Data.m_SkillBaseList[i]);
                }
            }
            DungeonConditionManager conditionManager = DungeonConditionManager.GetInstance();
            {
                //コンディションデータの登録
                for (int i = 0; i < result.m_Data.m_SkillCoditionList.Length; i++)
                {
                    conditionManager.SetConditionData(result.m_Data.m_SkillCoditionList[i]);
                }
            }
            //状態異常アイコンのロード
            StartCoroutine(conditionManager.CoLoadConditionIcon());



            //Debug
            Debug.Log(result.m_Data.m_AuditionTitle + "オーディション");
            Debug.Log("PlayerStatus [HP:" + result.m_Data.m_HP + "][ATK:" + result.m_Data.m_ATK + "][DEF:" + result.m_Data.m_DEF + "]");
            Debug.Log("PlayerSkill [Active:" + result.m_Data.m_ActiveSkillID + "][Passive:" + result.m_Data.m_PassiveSkillID + "][AttackLine:" + result.m_Data.m_AttackLineID + "][SetSkill:" + result.m_Data.m_CostumeSetSkillID + "]");

        }
        else
        {
            //スキルID設定
            UserData userData = UserData.GetInstance();
            switch (userData.UpperBody.m_CostumeID)
            {
                case 2002:
                    {
                        userData.SetActiveSkill(20030);
                    }
                    break;

                case 2003:
                case 2004:
                case 2005:
                case 2006:
                    {
                        userData.SetActiveSkill(20030);
                    }
                    break;

                case 2007:
                    {
                        userData.SetActiveSkill(20030);
                    }
                    break;

                case 2008:
                    {
                        userData.SetActiveSkill(20030);
                    }
                    break;

                case 2009:
                    {
                        userData.SetActiveSkill(20020);
                    }
                    break;

                case 2010:
                    {
                        userData.SetActiveSkill(20050);
                    }
                    break;

                case 2011:
                    {
                        userData.SetActiveSkill(20040);
                    }
                    break;

                case 2012:
                    {
                        userData.SetActiveSkill(20030);
                    }
                    break;

                default:
                    {
                        userData.SetActiveSkill(20030);
                    }
                    break;

            }
            //武器ID設定
            switch (userData.UnderBody.m_CostumeID)
            {
                case 3002:
                    {
                        userData.SetAttackLine(30001);
                        userData.SetPassiveSkill(25020);
                    }
                    break;
                case 3003:
                case 3004:
                case 3005:
                case 3006:
                    {
                        userData.SetAttackLine(30003);
                        userData.SetPassiveSkill(25010);
                    }
                    break;

                case 3007:
                    {
                        userData.SetAttackLine(30004);
                        userData.SetPassiveSkill(25010);
                    }
                    break;
                case 3008:
                    {
                        userData.SetAttackLine(30005);
                        userData.SetPassiveSkill(25010);
                    }
                    break;

                case 3009:
                    {
                        userData.SetAttackLine(30006);
                        userData.SetPassiveSkill(25010);
                    }
                    break;

                case 3010:
                    {
                        userData.SetAttackLine(30007);
                        userData.SetPassiveSkill(25020);
                    }
                    break;

                case 3011:
                    {
                        userData.SetAttackLine(30008);
                        userData.SetPassiveSkill(25010);
                    }
                    break;

                case 3012:
                    {
                        userData.SetAttackLine(30009);
                        userData.SetPassiveSkill(25020);
                    }
                    break;

                default:
                    {
                        userData.SetAttackLine(30002);
                        userData.SetPassiveSkill(25010);
                    }
                    break;
            }
            //復活ステータス
            UserData.GetInstance().SetReviveTiketNum(10);


            //マップの指定
            //チュートリアル用
            if (PlayerPrefs.GetInt(TutorialType.Home.ToString()) == 0)
            {
                m_MapFile = "tutorial";
            }
            else
            {
                m_MapFile = "normal";
            }

            //フロア数
            m_Floor = UserData.GetInstance().Floor;
        }

        yield return null;
    }

    IEnumerator CoTutorial(string keyName)
    {
        State old = m_State;
        DungeonOperateManager.Type oldType = GetComponent<DungeonOperateManager>().mType;

        //ゲーム停止
        m_State = State.Tutorial;

        GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Pause);

        GameObject tutorial = Instantiate(m_TutorialPrefab) as GameObject;
        tutorial.transform.SetParent(m_OperateCanvas.transform, false);
        TutorialManager manager = tutorial.GetComponent<TutorialManager>();

        manager.Init(keyName);
        while (!manager.IsEnd())
        {
            yield return null;
        }
        Destroy(tutorial);

        GetComponent<DungeonOperateManager>().ChangeOperateType(oldType);

        //ゲーム再開
        m_State = old;
    }

    /// <summary>
    /// 終了演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoEndAction()
    {
        yield return null;

        float time = 0.5f;
        if(m_EndBgmFade) Lib.AudioManager.FadeOutBGM_All(time);
        if (m_EndFadeAnime)
        {
            m_FadeObject.CrossFadeAlpha(1.0f, time, true);
            yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(time + 0.01f));
        } else {
            m_FadeObject.CrossFadeAlpha(1.0f, 0.0f, true);
        }

        if(m_EndFadeAnimeResult)
        {
            m_EventViewManager.transform.gameObject.SetActive(false);
            m_FrontEventViewManager.transform.gameObject.SetActive(false);
        }
        

        //音再生中は待つ
        while (Lib.AudioManager.IsPlayingVoice())
        {
            yield return null;
        }

        //音開放
        Lib.AudioManager.RemoveCueSheet(m_BGMData.m_SheetName);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.Dungeon_SE_CueSheetName);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.Skill_SE_CueSheetName);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.ADV_SE_CueSheetName);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.System_SE_CueSheetName);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.VoiceBattle_CueSheetName);

        Lib.AudioManager.UnBindFile(SoundDataName.SoundInstallPath + m_BGMData.m_CpkName + ".cpk");
        Lib.AudioManager.UnBindFile(SoundDataName.DungeonSEPck.m_InstallPath);
        Lib.AudioManager.UnBindFile(SoundDataName.SystemSEPck.m_InstallPath);
        Lib.AudioManager.UnBindFile(SoundDataName.VoiceBattlePck.m_InstallPath);

        //ファイル開放
        Lib.FileManager.UnLoad();


        //ゲーム再開
        Time.timeScale = 1.0f;



        if (PlayerPrefs.GetInt(TutorialType.Home.ToString()) == 0)
        {
            LoadWait.AutoLoad(SceneName.Tutorial_Adv);
        }
        else if (m_NextFloorFlag)
        {
            LoadWait.AutoLoad(SceneName.Dungeon);
        }
        else if (!string.IsNullOrEmpty(UserData.GetInstance().DungeonScenarioName))
        {
            //ダンジョン上層ではチュートリアル中のライブADVを飛ばす
            if (m_Floor == 3)
            {
                bool tutorialFlag = false;

                if (PlayerPrefs.GetInt(TutorialType.DemoLiveAdv.ToString()) == 0)
                {
                    IEnumerator finishDBTutorial = CoEndTutorial(TutorialType.DemoLiveAdv);
                    yield return StartCoroutine(finishDBTutorial);

                    PlayerPrefs.SetInt(TutorialType.DemoLiveAdv.ToString(), 1);

                    tutorialFlag = finishDBTutorial.Current is bool && (bool)finishDBTutorial.Current;
                }

                if (tutorialFlag)
                {
                    UserData.GetInstance().SetToLiveAdv(true);
                    UserData.GetInstance().SetLiveDreamEndingAdv(true);
                }
            }

            LoadWait.AutoLoad(SceneName.Dungeon_Adv);
        }
        else
        {
            LoadWait.AutoLoad(SceneName.Home);
        }
    }

    private void UpdateRun()
    {
        //パッシブスキル使用していない場合はここで使用登録を行う
        if(!m_UsePassiveSkillFlag)
        {
            //プレイヤーパッシブスキル登録
            int skillId = UserData.GetPassiveSkillId();

            {
                GameObject skillObject = m_SkillManager.UseActiveSkill(skillId, m_Player.gameObject, null, UnitStatus.CreateType.Passive);

                if (skillObject != null)
                {
                    //パッシブスキルはスキルIDが連番で設定されている前提で、追加発動を行う
                    for (int i = 1; i < 10; i++)
                    {
                        int useSkillId = skillId + i;

                        DungeonSkillData useSkillData = m_SkillManager.GetSkill(useSkillId, 0);

                        if (useSkillData == null)
                        {
                            continue;
                        }

                        skillObject.GetComponent<Bullet>().AddSkillId(useSkillId);
                    }
                }
            }

            m_UsePassiveSkillFlag = true;
        }

        //エネミー側のパッシブスキル登録
        UsePassiveSkillEnemies();

        if (m_ActiveSkill != null)
        {
            if (m_ActiveSkill.ParamData.m_MovementType == SkillDatabase.MovementType.ActiveAuto)
            {
                int cost = m_ActiveSkill.ParamData.m_Cost;
                cost -= (int)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.SkillCostDown);

                if (cost < m_Player.BombOneGaugeCost)
                {
                    cost = m_Player.BombOneGaugeCost;
                }

                if (cost <= m_Player.BombEnergy)
                {
                    StartCoroutine(OnClick_SkillEffect());
                }
            }
        }


        float distance = m_ScrollMap.GetMoveDistance();

        //ゲームを長時間やっているとマップ生成に時間がかかるようになるので、次のマップ生成時に毎回ポーズをかける
        if (m_GenerateBorder < distance)
        {
            if (m_MapGenerator.IsGenerating())
            {
                //生成中はポーズ 待機
                Time.timeScale = 0.0f;
            }
            else
            {
                if (!m_Pause && !m_IsSkill && Time.timeScale == 0.0f)
                {
                    //生成終了で再開
                    Time.timeScale = 1.0f;
                }
                m_GenerateBorder += m_GenerateBorderDistance;
                m_MapGenerator.AddGenerate();
            }
        }

        if (!m_UnitStatus.IsDeath() && m_ResumeSaveBorder < distance && GoalLine - m_ResumeSaveBorder > m_ResumeSaveLimit)
        {
            //レジューム用データのセーブ
            m_ResumeSaveBorder += m_ResumeSaveBorderDistance;
            SaveResumeData();
        }

        distance += m_Player.transform.position.x;
        m_MapScrollBar.SetPoint((int)distance, m_GoalLine);

        //ゴールに着いたら、ステージクリアをtrueにして リザルトへ
        //ゴール判定に差が出ないように StageClearでも判定する
        if (CheckGameClear())
        {
            GameClear();
            m_State = State.Result;
        }
        else
        {
            //アタックエリア移動範囲の更新
            float offset = m_UnitStatus.GetBoostParam(UnitStatus.BoostType.MoveFrontAttackLine);
            m_AttackArea.UpdateMoveOffset(offset);

            float scrollOffset = 1.0f;
            scrollOffset += m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ScaleUpAttackLine);
            m_AttackArea.UpdateScaleOffset(scrollOffset);

            bool viewCondition = false;
            if (0.0f < m_UnitStatus.GetBoostParam(UnitStatus.BoostType.HideViewAttackArea))
            {
                viewCondition = true;
            }
            m_AttackArea.UpdateHideViewCondition(viewCondition);

            //プレイヤー位置の移動 = あたり判定だけ動く
            offset = m_UnitStatus.GetBoostParam(UnitStatus.BoostType.MoveFrontHomePos);
            m_Player.UpdateHomePos(offset);

            //可変エネミーアクション速度
            float rate = 1.0f;
            rate += m_UnitStatus.GetBoostParam(UnitStatus.BoostType.EnemySpeedDown);
            rate -= m_UnitStatus.GetBoostParam(UnitStatus.BoostType.EnemySpeedUp);

            if (rate < 0.0f) rate = 0.1f;

            //とくせい更新した時だけ、エネミーの変動を行う
            if (m_Player.EnemyActionSpeedRate != rate)
            {
                m_Player.EnemyActionSpeedRate = rate;

                List<GameObject> enemies = GetEnemiesObjectList();
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] == null) continue;
                    enemies[i].GetComponent<Enemy>().ChangeActionSpeed();
                }
            }

            //タイムコンディション系スキル
            m_UnitStatus.UseTimerSkillCondition();


            if (m_UnitStatus.HpRate < 0.3f)
            {
                if (m_PinchEffect == null)
                {
                    Vector3 centroid = MainCamera.gameObject.GetComponent<Transform>().position;
                    centroid.z = 0;

                    m_PinchEffect = DungeonEffectManager.GetInstance().PlayGui2DEffect(GameId.EffectId.Dungeon_Pinch, centroid, SSEffect.UpdateMode.Normal, -1);
                    SSEffect effect = m_PinchEffect.GetComponent<SSEffect>();
                    effect.SetAutoDestroyFlag(false);

                    m_PinchEffect.SetActive(true);

                    //ダメージボイス
                    Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_Danger, 1.0f, -1);

                }
                else
                {
                    //非アクティブからアクティブになったらボイスリピートさせる
                    if (!m_PinchEffect.activeSelf)
                    {
                        Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_Danger, 1.0f, -1);
                    }

                    m_PinchEffect.SetActive(true);
                }

            }
            else
            {
                if (m_PinchEffect != null)
                {
                    m_PinchEffect.SetActive(false);
                }
            }



            //スクロール速度UPの数値にかかわらず、一度演出を作ったら、使いまわす
            if (m_ScrollSpeedEffect == null)
            {
                Vector3 centroid = MainCamera.gameObject.GetComponent<Transform>().position;
                centroid.z = 0;

                m_ScrollSpeedEffect = DungeonEffectManager.GetInstance().PlayGui2DEffect(GameId.EffectId.Dungeon_ScrollSpeedUp, centroid, SSEffect.UpdateMode.Normal, -1);
                SSEffect effect = m_ScrollSpeedEffect.GetComponent<SSEffect>();
                effect.SetFade(0.0f, 0.0f);
                effect.SetAutoDestroyFlag(false);
                m_ScrollSpeedEffect.SetActive(true);

            }
            else
            {
                SSEffect effect = m_ScrollSpeedEffect.GetComponent<SSEffect>();
                effect.SetFade(m_ScrollMap.SpeedRate(), 0.1f);
            }


            {
                //自動攻撃
                if (DebugManager.UseAutoAttack() && !DebugManager.IsAutoAttackInterval() || 0.0f < m_UnitStatus.GetBoostParam(UnitStatus.BoostType.AutoAttack))
                {
                    HashSet<Collider> havSet = m_AttackArea.GetList();

                    if (0 < havSet.Count)
                    {
                        OnClick_AttackArea(null);
                        DebugManager.SetAutoAttackInteval(0.1f);
                    }
                }

                //スクロールスピードの変更
                //コンボ数による常時速度調整
                float defSpeed = m_ScrollMap.DefaultSpeed;
                defSpeed += m_Player.GetComboBonusSpeedRate();

                //スキル効果による一時的速度調整
                float bonusSpeed = 0.0f;
                bonusSpeed += m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ScrollSpeedUp);

                if (bonusSpeed < 0.0f)
                {
                    bonusSpeed = 0.0f;
                }

                float addBonusSpeed = m_ScrollMap.DefaultSpeed * bonusSpeed;

                m_ScrollMap.SetSpeed(defSpeed, addBonusSpeed);

                //コンボ数による速度変化時に演出処理
                if (!Mathf.Approximately(m_OldComboBonusSpeedUp, m_Player.GetComboBonusSpeedRate()))
                {
                    if (m_OldComboBonusSpeedUp < m_Player.GetComboBonusSpeedRate())
                    {
                        m_UnitStatus.SetPopUpText("スピードアップ！");
                        m_UnitStatus.SetPopUpText("ドロップ率アップ！");
                    }
                    else
                    {
                        m_UnitStatus.SetPopUpText("スピードダウン！");
                        m_UnitStatus.SetPopUpText("ドロップ率ダウン！");
                    }

                    if (m_SpeedGauge != null)
                    {
                        m_SpeedGauge.UpdateBar(m_ScrollMap.SpeedRate());
                    }
                }

                m_OldComboBonusSpeedUp = m_Player.GetComboBonusSpeedRate();

            }

        }

    }


    public IEnumerator CoEndTutorial(TutorialType tutorialType)
    {
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            //送信データの登録
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("tutorial_type", (int)tutorialType);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/endTutorial.php", postData, false));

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


            //正常終了
            yield return result.m_Data;
        }
        else
        {
            yield return true;
        }
    }

    public void StartResult()
    {
        m_ResumeSaveData.ResetResumeData();
        m_ResumeSaveData.DeleteResumePlayerPrefs();

        m_State = State.Result;

		m_EventViewManager.transform.gameObject.SetActive(true);
		m_FrontEventViewManager.transform.gameObject.SetActive(true);

        UserData user = UserData.GetInstance();

        //このゲームで獲得した結果のUI表示
        for (int i = 0; i < m_ResultUIList.Count; i++)
        {
            m_ResultUIList[i].SetActive(true);

            Animator aml = m_ResultUIList[i].GetComponent<Animator>();
            if (aml == null) continue;
            aml.Play(aml.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0.0f);

            DungeonResultUIControl resultUI = m_ResultUIList[i].GetComponent<DungeonResultUIControl>();
            if (resultUI == null) continue;

            resultUI.AuditionClosed = m_FinishedAudition;

            StartCoroutine(resultUI.CoLoadIconData(this));

            resultUI.CoInit(this);
            resultUI.Floor.text = m_Floor.ToString("D2");
            if (PlayerPrefs.GetInt(TutorialType.Home.ToString()) == 0)
            {
                //チュートリアル中は00表示
                resultUI.Floor.text = "00";
            }
            resultUI.NowAppealVal = user.Appeal;
            resultUI.NowDanceVal = user.Dance;
            resultUI.NowActingVal = user.Acting;
            resultUI.NowSingerVal = user.Singer;
            resultUI.NowMoneyVal = user.InGameMoney;
            resultUI.GetAppealVal = m_UnitStatus.AppealExp;
            resultUI.GetDanceVal = m_UnitStatus.DanceExp;
            resultUI.GetActingVal = m_UnitStatus.ActingExp;
            resultUI.GetSingerVal = m_UnitStatus.SingerExp;
            resultUI.GetIngameMoneyVal = m_UnitStatus.Gold;
            resultUI.BoostParamAtkVal = user.AtkExpBoostedParamValue(user.Acting);
            resultUI.BoostParamDefVal = user.DefExpBoostedParamValue(user.Singer);
            resultUI.BoostParamHpExpVal = user.HpExpBoostedParamValue(user.Dance);
            resultUI.BoostParamDropExpVal = user.DropExpBoostParamValue(user.Appeal);
            resultUI.BonusValG = 1.0f;
            resultUI.BonusValAppeal = 1.0f;
            resultUI.BonusValDance = 1.0f;
            resultUI.BonusValSinger = 1.0f;
            resultUI.BonusValActing = 1.0f;
            resultUI.SetData();
        }

        //リザルト画面で見えることがないので先に削除しておこう
        for (int i = 0; i < m_BattleUIList.Count;i++ )
        {
            m_BattleUIList[i].SetActive(false);
        }
        
        for (int i = 0; i < m_ResultUIList.Count; i++)
        {
            DungeonResultUIControl resultUI = m_ResultUIList[i].GetComponent<DungeonResultUIControl>();
            if (resultUI == null) continue;
            StartCoroutine(resultUI.ManualUpdate(this));
        }

    }

    public bool CheckStateResult()
    {
        if (m_State == State.Result) return true;
        return false;
    }

    private void StopStageObject()
    {

        //当たり判定、重力処理関係をオフにしてオブジェクトを停止
        Enemy[] enemyList = m_StageObject.GetComponentsInChildren<Enemy>();

        for (int i = 0; i < enemyList.Length; i++)
        {
            Rigidbody[] rigidbodyList = enemyList[i].GetComponents<Rigidbody>();

            for (int j = 0; j < rigidbodyList.Length; j++)
            {
                rigidbodyList[j].useGravity = false;
                rigidbodyList[j].isKinematic = true;
                rigidbodyList[j].velocity = new Vector3(0.0f, 0.0f, 0.0f);
            }
            Collider[] colliderList = enemyList[i].GetComponents<Collider>();
            for (int j = 0; j < colliderList.Length; j++)
            {
                colliderList[j].enabled = false;
            }

            iTween.Stop(enemyList[i].gameObject);
        }

        Rigidbody[] bulletRigidList = m_BulletManager.GetComponentsInChildren<Rigidbody>();

        for (int j = 0; j < bulletRigidList.Length; j++)
        {
            bulletRigidList[j].useGravity = false;
            bulletRigidList[j].isKinematic = true;
            bulletRigidList[j].velocity = new Vector3(0.0f, 0.0f, 0.0f);

            iTween.Stop(bulletRigidList[j].gameObject);
        }

        Collider[] bulletcolliderList = m_BulletManager.GetComponentsInChildren<Collider>();
        for (int j = 0; j < bulletcolliderList.Length; j++)
        {
            bulletcolliderList[j].enabled = false;
        }
    }

    /// <summary>
    /// この画面内にある敵を演出処理
    /// 消去に重力があるタイプの消え方を想定している
    /// 画面内、エフェクトあり、アイテムなしが選択できる
    /// </summary>
    public void DestroyObjectsAll(bool inScreen, bool playEffect, bool itemObj)
    {
        List<GameObject> enemies = m_MapGenerator.GetEnemiesObjectList();
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] == null) continue;

            Transform trans = enemies[i].transform;

            //画面内にいるもの限定
            if (inScreen)
            {
                //x座標が画面サイズ(横18m?)の時に消えるようにしておく
                //プレイヤーではないので、変更がある前提で直接書いておく
                if (trans.transform.position.x >= 17.0f)
                {
                    continue;
                }
            }

            if(playEffect && trans.gameObject.tag == "Enemy")
            {
                DamageData ddata = new DamageData();
                DamageCalc damagecalc = new DamageCalc();
                DamageCalc.Option calcOption = new DamageCalc.Option();
                UnitStatus defStatus = trans.gameObject.GetComponent<UnitStatus>();
                DamageData.Single single = damagecalc.CalcFixDamage(defStatus, defStatus.MaxHp, calcOption);
                single.m_PlayEffect = true;
                single.m_NotAddComboCount = true;
                single.m_ItemDropDisable = true;
                single.m_HideDamageView = true;
                ddata.Add(single);
                GetInstance().DamageExecute(ddata, true);
            }
            else
            {
                UnityEngine.Object.DestroyObject(trans.gameObject);
            }
        }

        if (itemObj)
        {
            enemies = m_MapGenerator.GetItemObjectList();
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i] == null) continue;

                Transform trans = enemies[i].transform;

                //画面内にいるもの限定
                if (inScreen)
                {
                    //x座標が画面サイズ(横18m?)の時に消えるようにしておく
                    //プレイヤーではないので、変更がある前提で直接書いておく
                    if (trans.transform.position.x >= 17.0f)
                    {
                        continue;
                    }
                }

                UnityEngine.Object.DestroyObject(trans.gameObject);
            }
        }
    }

    /// <summary>
    /// ゲームクリアー判定
    /// </summary>
    private bool CheckGameClear()
    {
        if (m_GoalLine <= m_ScrollMap.GetMoveDistance() + m_Player.transform.position.x)
        {

            return true;
        }
        return false;
    }

    /// <summary>
    /// ゲームオーバー判定
    /// </summary>
    private bool CheckGameOver()
    {
        if (!m_UnitStatus.IsDeath()) return false;
        return true;
    }

    /// <summary>
    /// ゲームクリア処理
    /// </summary>
    public void GameClear()
    {
        //ステージクリアの表示
        m_StageClearFlag = true;

        //リザルトAnim実行
        StartCoroutine(CoResultEffect(m_StageClearFlag));

        //リザルト状態になる
        m_State = State.Result;
    }


    /// <summary>
    /// ゲームオーバー処理
    /// </summary>
    public void GameOver()
    {
        //リザルトAnim実行
        StartCoroutine(CoResultEffect(m_StageClearFlag));

        //リザルト状態になる
        m_State = State.Result;
    }


    public void GiveUp()
    {

        Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_GiveUp, 1.0f, -1);
        StartCoroutine(CoGiveUp());
    }

    public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
    {
        m_FadeObject.CrossFadeAlpha(alpha, duration, ignoreTimeScale);
    }


    /// <summary>
    /// ユニット死亡時に呼び出される
    /// </summary>
    public delegate void DeathUnitCallbackFunc(GameObject unit);
    private List<DeathUnitCallbackFunc> m_DeathUnitCallbackList = new List<DeathUnitCallbackFunc>();
    private List<DeathUnitCallbackFunc> m_DeathLandCallbackList = new List<DeathUnitCallbackFunc>();

    public void AddDeathUnitCallback(DeathUnitCallbackFunc func)
    {
        m_DeathUnitCallbackList.Add(func);
    }
    public void RemoveDeathUnitCallback(DeathUnitCallbackFunc func)
    {

        m_DeathUnitCallbackList.Remove(func);
    }

    public void AddDeathLandCallback(DeathUnitCallbackFunc func)
    {
        m_DeathLandCallbackList.Add(func);
    }
    public void RemoveDeathLandCallback(DeathUnitCallbackFunc func)
    {

        m_DeathLandCallbackList.Remove(func);
    }


    public void CallDeathUnitCallback(GameObject unit)
    {
        for (int i = 0; i < m_DeathUnitCallbackList.Count; i++)
        {
            m_DeathUnitCallbackList[i](unit);
        }
    }
    public void CallDeathLandCallback(GameObject unit)
    {
        for (int i = 0; i < m_DeathLandCallbackList.Count; i++)
        {
            m_DeathLandCallbackList[i](unit);
        }
    }

    public void DeathPlayer(bool effect = false)
    {
        if(m_State != State.Run)
        {
            Debug.Log("ゲーム中以外で即死させたい？");
            return;
        }

        bool restart = false;

        if(DebugManager.UseDebugMode())
        {
            restart = true;
        }

        //落下死エフェクト
        if (effect)
        {
            GameObject effecOb = DungeonEffectManager.GetInstance().PlayGui2DEffect(
                    GameId.EffectId.Dungeon_MagicCircle_Reset,
                    m_Unit.transform.position,
                    SSEffect.UpdateMode.Normal,
                    0);
        }

        if (!m_UnitStatus.IsDeath())
        {
            float deathLine = -5.0f + 2.8f;

            if (m_UnitStatus.gameObject.transform.localPosition.y < deathLine)
            {
                m_BonusManager.SetFlag(3, false);
            }

            DamageData ddata = new DamageData();
            DamageCalc damagecalc = new DamageCalc();
            DamageCalc.Option calcOption = new DamageCalc.Option();

            int damage = (int)(m_UnitStatus.MaxHp * 0.333f);

            DamageData.Single single = damagecalc.CalcFixDamage(m_UnitStatus, damage, calcOption);
            single.m_PlayEffect = false;
            ddata.Add(single);
            DamageExecute(ddata);

            if (!m_UnitStatus.IsDeath())
            {
                restart = true;
            }

            UpdateUI();
        }

        if (m_UnitStatus.IsDeath() && m_UnitStatus.IsBoost(UnitStatus.BoostType.Revival))
        {
            DamageData ddata = new DamageData();
            DamageCalc damagecalc = new DamageCalc();
            DamageData.Single single = damagecalc.RecoveryCalc(m_UnitStatus, m_UnitStatus);
            single.m_Damage = (int)(m_UnitStatus.MaxHp * m_UnitStatus.GetBoostParam(UnitStatus.BoostType.Revival));

            if (single.m_Damage <= 0)
            {
                single.m_Damage = 1;
            }
            single.m_PlayEffect = false;
            ddata.Add(single);
            DamageExecute(ddata);

            restart = true;

            m_UnitStatus.CountDownCondition(UnitStatus.BoostType.Revival);

            UpdateUI();
        }


        if (restart)
        {
            Restart();
            m_State = State.Run;
        }
        else
        {
            GameOver();
        }
    }

    //画面内のアイテムを吸い込み取得する
    private void GetAllVacuumItem()
    {
        List<GameObject> itemObjcts = m_MapGenerator.GetItemObjectList();

        for (int i = 0; i < itemObjcts.Count; i++)
        {
            GameObject itemOb = itemObjcts[i];
            if (itemOb == null) continue;

            VacuumItem vacuum = itemOb.GetComponent<VacuumItem>();
            if (!vacuum) continue;

            //取得演出
            EffectId id = EffectId.Dungeon_Hit_ItemGet;
            Vector3 pos = itemOb.transform.position;
            BoxCollider boxCollider = itemOb.GetComponent<BoxCollider>();
            if (boxCollider != null) {
                pos += boxCollider.center;
            }

            PlayGui2DEffect(id, pos);

            vacuum.Get();
        }
    }

    /// <summary>
    /// ゲームクリア状態の時のアニメーション再生
    /// </summary>
    /// <returns></returns>
    public IEnumerator CoResultEffect(bool clear)
    {

        //スローだと成功演出が台無しなので、スローを解除
        Time.timeScale = 1.0f;

        m_AttackArea.UpdateHideViewCondition(true);

        //最後の重複入力を防ぐ
        m_GameEndFlag = true;

        GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Result);

        //画面内にいるアイテムを取得演出付きで取得して、エネミーを削除する
        DestroyObjectsAll(true, true, false);
        


        m_ScrollMap.SetStopFlag(true);

        m_OperateEffectCanvas.transform.DestroyChildren();

        m_Player.ResultAction();

        m_Player.enabled = false;


        GameObject deadEffectOb = null;

        if (!clear)
        {
            // レジューム用データのセーブ
            SaveResumeData();

            Vector3 deathPos = m_Unit.transform.position;
            CapsuleCollider collider = m_Unit.GetComponent<CapsuleCollider>();
            if (collider != null)
            {
                deathPos += collider.center;
            }
            
            //システムを使って演出を作った場合、
            //演出停止をしない限り、シーン遷移内で要素が残ってしまって
            //何かの拍子でエラーになるのでこちらを使っている
            deadEffectOb = DungeonEffectManager.GetInstance().PlayGui2DEffect(
                GameId.EffectId.Dungeon_Death_01,
                deathPos,
                SSEffect.UpdateMode.UnscaledTime);
            SSEffect effect = deadEffectOb.GetComponent<SSEffect>();
            effect.SetAutoDestroyFlag(false);


            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_018, -1, 1.0f, false);


            m_Unit.RendererSwitch(false);

            yield return new WaitForSeconds(0.5f);
        }

        bool retryMode = false;
        if (clear)
        {
            //まだ取ってないアイテムを吸い込む
            GetAllVacuumItem();

            m_ResultConnection = StartCoroutine(CoSendResult());

            //止めて当たり判定切る
            StopStageObject();

            m_AttackArea.Stop();

            if (m_ScrollSpeedEffect != null)
            {
                m_ScrollSpeedEffect.GetComponent<SSEffect>().SetFade(0.0f, 0.3f);
            }

            if (m_PinchEffect != null)
            {
                m_PinchEffect.GetComponent<SSEffect>().SetFade(0.0f, 0.3f);
            }

            EventManager eventManager = Instantiate(m_EventManagerPrefab).GetComponent<EventManager>();
            eventManager.transform.SetParent(transform, false);
            eventManager.AddEvent(EventManager.EventType.Dungeon_Event, "goal", m_Unit, m_MainCamera, m_MainLight, m_GravityPower);

            float moveDistance = 20;
            int moveFrame = (int)((moveDistance / 6) * 60);
            float moveTime = moveFrame / 60.0f;
            iTween.MoveAdd(m_Unit, iTween.Hash("z", moveDistance, "easeType", "linear", "time", moveTime));

            while (!eventManager.IsEmpty())
            {
                eventManager.ManualUpdate();
                yield return null;
            }

            Destroy(eventManager.gameObject);

        }
        else
        {
            int id = 71;

            GameObject ob = DungeonEffectManager.GetInstance().Play2DEffect(id, DungeonEffectManager.ZType.UIFront, new Vector3(0.0f, 0.0f, 0.0f), SSEffect.UpdateMode.UnscaledTime, 0, 0.0f);

            SSEffect effect = ob.GetComponent<SSEffect>();
            effect.SetAutoDestroyFlag(false);

            if (deadEffectOb)
            {
                SSEffect deadEffect = deadEffectOb.GetComponent<SSEffect>();
                while (deadEffect.CheckPlay())
                {
                    yield return null;
                }
            }

            while (effect.CheckPlay())
            {
                yield return null;
            }

            Destroy(deadEffectOb);
            Destroy(ob);

            m_State = State.RestartConfirm;
            Time.timeScale = 0.0f;
            CreateRestartConfirmWindow();

        }

        if ((!retryMode) && (m_ResultConnection != null)) {
                yield return m_ResultConnection;
        }
    }

    public IEnumerator CoResultEnd()
    {
        m_ResumeSaveData.ResetResumeData();
        m_ResumeSaveData.DeleteResumePlayerPrefs();

        Coroutine connection = StartCoroutine(CoSendResult());

        Time.timeScale = 1.0f;

        int id = 72;
        GameObject ob = DungeonEffectManager.GetInstance().Play2DEffect(id, DungeonEffectManager.ZType.UIFront, new Vector3(0.0f, 0.0f, 0.0f), SSEffect.UpdateMode.UnscaledTime, 0, 0.0f);

        SSEffect effect = ob.GetComponent<SSEffect>();
        effect.SetAutoDestroyFlag(false);

        while (effect.CheckPlay())
        {
            yield return null;
        }

        m_EndFadeAnime = false;
        m_FadeObject.CrossFadeAlpha(1.0f, 0.0f, true);
        Destroy(ob);

        //コネクション終了を待つ = ダンジョン終了準備
        yield return connection;

        //失敗してたら強制ログアウトさせるため遷移のところで止める
        if (!CheckSendResult())
        {
            CreateResultErrorMessage();
            while (true)
            {
                yield return null;
            }
        }

        m_State = State.DungeonEnd;
    }

    public IEnumerator CoGiveUp()
    {
        m_ResumeSaveData.ResetResumeData();
        m_ResumeSaveData.DeleteResumePlayerPrefs();


        Coroutine connection = StartCoroutine(CoSendResult());

        //コネクション終了を待つ = ダンジョン終了準備
        yield return connection;

        //失敗してたら強制ログアウトさせるため遷移のところで止める
        if (!CheckSendResult())
        {
            CreateResultErrorMessage();

            while(true)
            {
                yield return null;
            }
        }

        m_GameEndFlag = true;
        m_ScrollMap.SetStopFlag(true);

        m_State = State.DungeonEnd;
    }

    private void Restart()
    {
        m_Player.HitStop(0.0f, Vector3.zero);

        Vector3 pos = m_Unit.transform.position;
        pos.x = 0.0f;
        pos.y = m_Player.LastHitLandY;

        int selectIdY = 0;
        pos = m_MapGenerator.GetResetMapHeight(pos, ref selectIdY);
        m_Unit.transform.position = pos;
        m_Unit.GetComponent<Rigidbody>().velocity = Vector3.zero;
        m_Unit.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        //魔法陣エフェクト
        DungeonEffectManager effectManager = DungeonEffectManager.GetInstance();
        GameObject effectOb = effectManager.Play2DEffect(60, DungeonEffectManager.ZType.GameObjectFront, m_Unit.transform.position, SSEffect.UpdateMode.Normal);

        Canvas effectCanvas = effectManager.EffectCanvas_Pinball;
        UITraceObject trace = effectOb.AddComponent<UITraceObject>();
        trace.Init(MainCamera, m_Unit, effectCanvas.worldCamera);

        pos.y = 0.0f;
        m_MapGenerator.ResetMap(6, pos, selectIdY, 4.0f, -1);
        m_Unit.GetComponentInChildren<LandCheck>().Restart();

    }

    public void OnClick_BombButton()
    {
        StartCoroutine(OnClick_SkillEffect());
    }

    IEnumerator OnClick_SkillEffect()
    {
        //スキル使用中は演出で主人公が穴に落ちるのを防ぐため重力がtrueになるのを防ぐ
        DungeonOperateManager dungeonoperatemanager = GetComponent<DungeonOperateManager>();
        if (dungeonoperatemanager.mType != DungeonOperateManager.Type.Run)
        {
            yield break;
        }

        if(m_UnitStatus.IsDeath())
        {
            yield break;
        }

        m_UnitStatus.gutsMode = true;
        m_IsSkill = true;

        int skillId = UserData.GetActiveSkillId();
        DungeonSkillData skillData = m_SkillManager.GetSkill(skillId, 0);

        string effectName = "evoluta";
        if (skillData != null) 
        {
            effectName = skillData.ParamData.m_EffectName;
        }

        Time.timeScale = 0;
        GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.EventWait);

        yield return null;

        Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_UseSkill, 1.0f, -1);


        EventManager eventManager = Instantiate(m_EventManagerPrefab).GetComponent<EventManager>();
        eventManager.transform.SetParent(transform, false);
        eventManager.AddEvent(EventManager.EventType.SkillEffect_Active, effectName, m_Unit, m_MainCamera, m_MainLight, m_GravityPower);

        while (!eventManager.IsEmpty())
        {
            eventManager.ManualUpdate();
            yield return null;
        }

        Destroy(eventManager.gameObject);

        GameObject bullet = null;
 
        for (int i = 0; i < 10; i++)
        {
            int useSkillId = skillId + i;

            DungeonSkillData useSkillData = m_SkillManager.GetSkill(useSkillId, 0);

            if (useSkillData == null)
            {
                continue;
            }

            //スキル番号ごとの威力、効果時間の上乗せ値
            float addPower = m_UnitStatus.GetBoostParam((UnitStatus.BoostType)(90 + i));
            float addTime = m_UnitStatus.GetBoostParam((UnitStatus.BoostType)(110 + i));

            //種類によってはスキルIDを加算するだけの設定のものがあり
            //それ以外は、ターンにごとに同じスキルを発射
            if (useSkillData.ParamData.m_MovementType == SkillDatabase.MovementType.AddSkill)
            {
                if (bullet != null)
                {
                    bullet.GetComponent<Bullet>().AddSkillId(useSkillId, addPower, addTime);
                }
            }
            else
            {
                bullet = m_SkillManager.UseActiveSkill(useSkillId, m_Player.gameObject, null, UnitStatus.CreateType.Active, addPower, addTime);

                if (useSkillData.ParamData.m_DamageType == SkillDatabase.DamageType.RandomSkill)
                {
                    break;
                }
            }
        }

        yield return null;

        int cost = skillData.ParamData.m_Cost;
        cost -= (int)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.SkillCostDown);

        if (cost < m_Player.BombOneGaugeCost)
        {
            cost = m_Player.BombOneGaugeCost;
        }

        if (DebugManager.UseSkillCostFree())
        {
            cost = 0;
        }

        m_Player.DecBombEnergy(cost);

        UpdateUI();

        GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Run);

        System.GC.Collect();
        Time.timeScale = 1;

        m_SkillActiveCount++;
        m_UnitStatus.gutsMode = false;

        m_IsSkill = false;

        yield return null;

    }

    public void OnClick_PauseButton(GameObject ob)
    {
        if(GetComponent<DungeonOperateManager>().mType != DungeonOperateManager.Type.Run)
        {
            return;
        }

        float range = 3.0f;
        if (m_GoalLine <= m_ScrollMap.GetMoveDistance() + range)
        {
            return;
        }

		if (m_UnitStatus == null || m_UnitStatus.IsDeath () == true)
		{
			return;
		}

        if (! m_Pause && !m_IsSkill)
        {
            CreatePauseConfirmWindow();
            Time.timeScale = 0;
            GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Pause);
            ob.GetComponent<Lib.ImageSwap>().Swap();
            m_Pause = true;
        }
    }


    public void OnClick_ResultButton(int keyId)
    {
        bool flag = false;
        for (int i = 0; i < m_ResultUIList.Count; i++)
        {
            DungeonResultUIControl resultUI = m_ResultUIList[i].GetComponent<DungeonResultUIControl>();
            if (resultUI == null) continue;

            if (resultUI.m_OnClickResultButton == false)
            {
                resultUI.m_OnClickResultButton = true;
                flag = true;
            }
        }

        if (flag)
        {
            Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001, -1, 1.0f, false);
        }
    }

    public void ResultEnd()
    {
        m_EndBgmFade = false;
        m_EndFadeAnime = false;
        m_EndFadeAnimeResult = true;

        m_State = State.DungeonEnd;

    }

    public void OnClick_JumpArea()
    {
        if (m_GameEndFlag)
        {
            return;
        }

        if(m_Player == null)
        {
            return;
        }

        int columnNo = m_Player.Jump();

        //ジャンプ演出
        if (1 < columnNo)
        {
            Vector3 pos = m_Unit.transform.position;
            pos.y += 0.8f;
            DungeonEffectManager.GetInstance().PlayGui2DEffect(EffectId.Dungeon_DoubleJump, pos, SSEffect.UpdateMode.UnscaledTime);
        }
    }

    /// <summary>
    /// 攻撃エリアタップイベント
    /// </summary>
    public void OnClick_AttackArea(PointerEventData eventData)
    {
        if (m_GameEndFlag)
        {
            return;
        }

        if (m_Player == null)
        {
            return;
        }

        if (!m_Player.UseAttack())
        {
            return;
        }

        Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_004, -1, 1.0f, false);

        //ダメージボイス
        Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_Attack, 1.0f, -1);

        //エリア内ターゲットは配列として取る
        HashSet<Collider> set = m_AttackArea.GetList();

        if (set.Count == 0)
        {

            float intervalRate = 1.0f;

            UserData userData = UserData.GetInstance();
            switch(userData.UnderBody.m_Rarity)
            {
                case 1:
                    {
                        intervalRate = 0.85f;
                    }
                    break;
                case 2:
                    {
                        intervalRate = 0.70f;
                    }
                    break;
                case 3:
                    {
                        intervalRate = 0.55f;
                    }
                    break;
            }
            m_Player.SetAttackInterval(1.0f * intervalRate);
            GetComponent<HitMarkControl>().Play(HitMarkControl.Type.Miss, m_AttackArea.transform);
            return;
        }

        //ターゲットによって
        //会心の一撃が現れた対象を探索
        HashSet<Collider> criticalSet = m_AttackArea.GetCriticalList();

        //エリア内ターゲットに対応してダメージ処理
        DamageData ddata = new DamageData();


        var enumlator = set.GetEnumerator();

        bool checkEnemy = false;

        while (enumlator.MoveNext())
        {
            bool cri = false;

            {
                var criEnum = criticalSet.GetEnumerator();
                while (criEnum.MoveNext())
                {
                    if (criEnum.Current == enumlator.Current)
                    {
                        cri = true;
                        break;
                    }
                }
            }


            UnitStatus target = enumlator.Current.gameObject.GetComponent<UnitStatus>();

            //攻撃範囲無効状態の場合は攻撃を無効にしておく
            if (target.IsBoost(UnitStatus.BoostType.InvalidAttackLineDamage))
            {
                continue;
            }

            checkEnemy = true;

            m_SkillManager.UseAttackAreaAttackedSkill(enumlator.Current.gameObject);

            DamageCalc damagecalc = new DamageCalc();
            DamageCalc.Option calcOption = new DamageCalc.Option();
            calcOption.m_Critical = cri;
            calcOption.m_AtkUpRate = m_Player.GetComboBonusAtkRate();
            DamageData.Single single = damagecalc.Calc(m_UnitStatus, target, calcOption);
            single.m_PlayEffect = true;
            single.m_CriticalEffect = cri;
            ddata.Add(single);
        }

        if (checkEnemy)
        {
            GetComponent<HitMarkControl>().Play(HitMarkControl.Type.Hit, m_AttackArea.transform);
        }

        DamageExecute(ddata);

        UpdateUI();

    }

    public void Battle_NormalAttack(UnitStatus attack, UnitStatus target, DamageCalc.Option option = default(DamageCalc.Option))
    {

        DamageData ddata = new DamageData();
        DamageCalc damagecalc = new DamageCalc();
        DamageData.Single single = damagecalc.Calc(attack, target, option);
        single.m_PlayEffect = true;
        ddata.Add(single);

        DamageExecute(ddata);

        UpdateUI();

        //プレイヤーが死んだらゲーム終了処理
        if (CheckGameOver())
        {
            //ゲームオーバー演出開始
            DeathPlayer();
        }

    }

    public void DeadlineDamage(UnitStatus target)
    {
        if (target != null)
        {
            bool forceFlag = false;

            if (4000 <= target.m_UnitId && target.m_UnitId < 4999)
            {
                forceFlag = true;
            }

            if (target.IsNotBoxAttack())
            {
                forceFlag = true;
            }


            //ボスエネミーは演出無し
            if (forceFlag)
            {
                CallDeathUnitCallback(target.gameObject);
                target.SetHp(0);
                UnityEngine.Object.Destroy(target.gameObject);
                return;
            }
        }


        StartCoroutine(CoDeadlineDamage(target));
    }

    IEnumerator CoDeadlineDamage(UnitStatus target)
    {
        GameObject effectObject = DungeonEffectManager.GetInstance().Play2DEffect(130, DungeonEffectManager.ZType.GameObjectFront, new Vector3(-4.7f, 1.25f, 0.0f), SSEffect.UpdateMode.Normal, 0, 0.0f);
        effectObject.transform.localScale = effectObject.transform.localScale * 0.5f;

        yield return new WaitForSeconds(0.5f);

        DamageCalc.Option calcOption = new DamageCalc.Option();
        calcOption.m_NotKnockback = true;
        calcOption.m_DefDownRate = 0.5f;
        calcOption.m_DamageCutRate += m_UnitStatus.GetBoostParam(UnitStatus.BoostType.CutDeadLineDamage);
        Battle_NormalAttack(target, m_UnitStatus, calcOption);

        if (target != null)
        {
            CallDeathUnitCallback(target.gameObject);
            target.SetHp(0);
            UnityEngine.Object.Destroy(target.gameObject);
        }

    }


    //衝突したオブジェクトが 設置物なら そこで死亡処理を行います
    //死亡にかかわらず、ぶつかった時に使いたい処理があれば実装
    //massなどのパラメーター変動がある場合は同じように処理
    private bool CheckCollisionEvent(GameObject eventUnit, GameObject col)
    {
        if (eventUnit.CompareTag("Player") || eventUnit.CompareTag("Enemy"))
        {
            UnitStatus status = eventUnit.GetComponent<UnitStatus>();
            if (status.IsCollisionList(col))
            {
                return true;
            }

            status.AddCollisionList(col);
        }

        if (col.CompareTag("Player") || col.CompareTag("Enemy"))
        {
            UnitStatus status = col.GetComponent<UnitStatus>();
            if (status.IsCollisionList(eventUnit))
            {
                return true;
            }

            status.AddCollisionList(eventUnit);
        }

        return false;
    }



    //衝突即死処理のための設定を行う
    public void UnitCollisionEvent(GameObject eventUnit, Collision col)
    {
        //ゲーム終了したら常に無効
        if (m_GameEndFlag)
        {
            return;
        }

        //ゴールしたら判定を行わない
        if (CheckGameClear())
        {
            return;
        }

        if (CheckCollisionEvent(eventUnit, col.gameObject))
        {
            return;
        }

        //双方NULLチェック
        if (eventUnit == null && col.gameObject == null)
        {
            return;
        }

        if (eventUnit.CompareTag("Player") && !m_hitWall && col.gameObject.CompareTag("Wall"))
        {
            m_UnitAnimation.SetWind(m_WindDirection, m_WindPower * 6.8f);
            m_hitWall = true;
        }


        //ピンボールモードのエネミーが壁に当たった時に指定された回復を行う
        if (0.0f < m_UnitStatus.GetBoostParam(UnitStatus.BoostType.BoundHeal))
        {
            if (eventUnit.CompareTag("Enemy"))
            {
                Enemy enemy = eventUnit.GetComponent<Enemy>();

                if (enemy!= null && enemy.IsPinballMode)
                {
                    DamageData data = new DamageData();
                    DamageCalc damagealc = new DamageCalc();
                    int healNum = (int)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.BoundHeal);
                    DamageData.Single single = new DamageData.Single();
                    single = damagealc.CalcFixRecovery(m_UnitStatus, healNum);
                    data.Add(single);
                    DamageExecute(data);
                }
            }
        }


        //プレイヤーがエネミーに当たった時に主人公の該当コンディションを確認して、ダメージ処理を書く
        if ((eventUnit.CompareTag("Player") && col.gameObject.CompareTag("Enemy")) || (eventUnit.CompareTag("Enemy") && col.gameObject.CompareTag("Player")))
        {
            if (eventUnit.CompareTag("Player"))
            {
                UnitStatus status = eventUnit.GetComponent<UnitStatus>();
                UnitStatus def = col.gameObject.GetComponent<UnitStatus>();
                //エネミー側のスキル発動を行いたいので 作成
                Enemy enemy = col.gameObject.GetComponent<Enemy>();

                if(status.ContactThrough())
                {
                    return;
                }
                if (def.ContactThrough())
                {
                    return;
                }

                m_SkillManager.UseCollisionSkill(eventUnit, col.gameObject);

                DamageData data = new DamageData();
                DamageCalc damagealc = new DamageCalc();
                DamageCalc.Option calcOption = new DamageCalc.Option();
                calcOption.m_ItemDropDisable = true;

                DamageData.Single single = damagealc.Calc(status, def, calcOption);
                data.Add(single);
                single.m_PlayEffect = true;

                //Enemyの側のダメージ計算
                if (!def.IsBoost(UnitStatus.BoostType.NoCollisionAttack))
                {
                    single = damagealc.Calc(def, status, calcOption);
                    data.Add(single);
                    single.m_PlayEffect = false;
                }

                DamageExecute(data);
                UpdateUI();

                //プレイヤーが死んだらゲーム終了処理
                if (CheckGameOver())
                {
                    //ゲームオーバー演出開始 DeathPlayer内で処理する
                    DeathPlayer();
                }
            }
            else
            {
                UnitStatus status = col.gameObject.GetComponent<UnitStatus>();
                UnitStatus def = eventUnit.GetComponent<UnitStatus>();
                //エネミー側のスキル発動を行いたいので 作成
                Enemy enemy = eventUnit.GetComponent<Enemy>();

                if (status.ContactThrough())
                {
                    return;
                }
                if (def.ContactThrough())
                {
                    return;
                }

                m_SkillManager.UseCollisionSkill(eventUnit, col.gameObject);

                DamageData data = new DamageData();
                DamageCalc damagealc = new DamageCalc();
                DamageCalc.Option calcOption = new DamageCalc.Option();
                calcOption.m_ItemDropDisable = true;

                DamageData.Single single = damagealc.Calc(status, def, calcOption);
                data.Add(single);
                single.m_PlayEffect = true;

                //Enemyの側のダメージ計算
                if (!def.IsBoost(UnitStatus.BoostType.NoCollisionAttack))
                {
                    single = damagealc.Calc(def, status, calcOption);
                    data.Add(single);
                    single.m_PlayEffect = false;
                }

                DamageExecute(data);

                UpdateUI();

                //プレイヤーが死んだらゲーム終了処理
                if (CheckGameOver())
                {
                    //ゲームオーバー演出開始 DeathPlayer内で処理する
                    DeathPlayer();
                }
            }
        }
        else
        {
            //追加した新スキル用で衝突する場合の処理
            //エネミー用 アイテム用 弾用 で分けている場合は片方の条件が成り立たないので成り立たせる
            m_SkillManager.UseCollisionSkill(eventUnit, col.gameObject);

            //エネミー同士がぶつかった時のピンボールモードの演出
            if (eventUnit.CompareTag("Enemy") && col.gameObject.CompareTag("Enemy"))
            {
                UnitStatus status = eventUnit.GetComponent<UnitStatus>();
                UnitStatus def = col.gameObject.GetComponent<UnitStatus>();
                Enemy enemy = status.GetComponent<Enemy>();
                Enemy defenemy = def.GetComponent<Enemy>();

                //ダメージ計算を拡張し、もしピンボールモード以外のエネミー対象でエフェクトはどうするか聞いて、
                DamageData data = new DamageData();

                if (enemy.IsPinballMode && !status.IsBoost(UnitStatus.BoostType.NoCollisionAttack_EnemyOnly))
                {
                    DamageCalc damagealc = new DamageCalc();
                    DamageCalc.Option calcOption = new DamageCalc.Option();
                    calcOption.m_AtkUpRate = m_PinballAddAtkUpRate;
                    DamageData.Single single = damagealc.Calc(status, def, calcOption);
                    single.m_NotAddComboCount = true;
                    data.Add(single);
                }

                if (defenemy.IsPinballMode && !def.IsBoost(UnitStatus.BoostType.NoCollisionAttack_EnemyOnly))
                {
                    DamageCalc damagealc = new DamageCalc();
                    DamageCalc.Option calcOption = new DamageCalc.Option();
                    calcOption.m_AtkUpRate = m_PinballAddAtkUpRate;

                    DamageData.Single single = damagealc.Calc(def, status, calcOption);
                    single.m_NotAddComboCount = true;
                    data.Add(single);
                }

                DamageExecute(data);

                Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_008_02, -1, 1.0f, false);
            }

            //プレイヤーが爆弾に当たった時に演出を作り主人公を止める
            if (eventUnit.CompareTag("Player") && col.gameObject.CompareTag("Block") || eventUnit.CompareTag("Block") && col.gameObject.CompareTag("Player"))
            {
                DeathPlayer();
                UpdateUI();
            }

            if (eventUnit.CompareTag("Bullet") && col.gameObject.CompareTag("Block"))
            {
                Destroy(eventUnit);
            }

            if (eventUnit.CompareTag("Block") && col.gameObject.CompareTag("Bullet"))
            {
                Destroy(col.gameObject);
            }

            //エネミーとブロックの接触 効果音再生
            if (eventUnit.CompareTag("Enemy"))
            {
                Enemy enemy = eventUnit.GetComponent<Enemy>();

                if (enemy.IsStartAction)
                {
                    Transform topTrans = eventUnit.GetComponent<Transform>().parent;

                    if (topTrans != null)
                    {
                        if (eventUnit.gameObject.layer == LayerMask.NameToLayer("Pinball"))
                        {

                            Vector3 velocity = eventUnit.GetComponent<Rigidbody>().velocity;

                            if (Mathf.Abs(velocity.x) <= 2.0f)
                            {
                                Vector3 addAdd = new Vector3(velocity.x >= 0.0f ? 3.0f : -3.0f, 0.0f, 0.0f);
                                addAdd.x += velocity.x * 2.0f;
                                eventUnit.GetComponent<Rigidbody>().velocity += addAdd;
                            }
                            if (Mathf.Abs(velocity.y) <= 1.5f)
                            {
                                Vector3 addAdd = new Vector3(0.0f, velocity.y >= 0.0f ? 2.0f : -2.0f, 0.0f);
                                addAdd.y += velocity.y * 2.0f;
                                eventUnit.GetComponent<Rigidbody>().velocity += addAdd;
                            }
                        }

                        bool checkFlag = false;

                        if(col.gameObject.layer == LayerMask.NameToLayer("PinballWall"))
                        {
                            checkFlag = true;
                        }
                        else if (col.gameObject.CompareTag("Land") || col.gameObject.CompareTag("Wall"))
                        {
                            checkFlag = true;
                        }

                        if (checkFlag)
                        {
                            if (enemy.SeInterval <= 0.0f)
                            {
                                Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_008_01, -1, 1.0f, false);
                                eventUnit.GetComponent<Enemy>().SeInterval = 0.075f;
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// ぶつかった対象とプレイヤーが離れた時の対象外処理
    /// </summary>
    /// <param name="eventUnit"></param>
    /// <param name="col"></param>
    public void UnitCollisionExit(GameObject eventUnit, Collision col)
    {
            //壁とぶつかって落ちて来る時の風効果
            if (m_hitWall && eventUnit.CompareTag("Player") && col.gameObject.CompareTag("Wall"))
            {
                m_UnitAnimation.SetWind(m_WindDirection, m_WindPower);
                m_hitWall = false;
            }
    }

    /// <summary>
    /// ユニット同士のトリガー接触処理
    /// ピンボールモードのエネミーが接触した相手にダメージを与える
    /// </summary>
    public void UnitTriggerEvent(GameObject eventUnit, Collider col)
    {
        if(m_GameEndFlag)
        {
            return;
        }

        if (CheckCollisionEvent(eventUnit, col.gameObject))
        {
            return;
        }



        UnitStatus status = eventUnit.GetComponent<UnitStatus>();
        UnitStatus def = col.gameObject.GetComponent<UnitStatus>();

        Enemy enemy = status.GetComponent<Enemy>();
        Enemy defenemy = def.GetComponent<Enemy>();
        DamageData data = new DamageData();

        if (enemy.IsPinballMode)
        {
            DamageCalc damagealc = new DamageCalc();
            DamageData.Single single = damagealc.Calc(status, def);
            data.Add(single);
        }

        if (defenemy.IsPinballMode)
        {
            DamageCalc damagealc = new DamageCalc();
            DamageData.Single single = damagealc.Calc(def, status);
            data.Add(single);
        }

        DamageExecute(data);
    }


    public void BulletCollisionEvent(GameObject bullet, Collider collider)
    {
        if (m_GameEndFlag)
        {
            return;
        }


        //プレイヤー弾とエネミーの場合の処理
        //今はエネミーだけにあたるものと決めています もし プレイヤーに当たる敵の弾を作る場合は変更してください

        Bullet bulletData = bullet.GetComponent<Bullet>();

        if (0 < bulletData.m_SkillList.Count)
        {
            bool flagUse = false;

            for (int keyId = 0; keyId < bulletData.m_SkillList.Count; keyId++)
            {
                DungeonSkillData skillData = m_SkillManager.GetSkill(bulletData.m_SkillList[keyId].m_SkillId);
                

                //存在しないIDを取得した場合は、正しく設定できていないので除外
                if (skillData == null)
                {
                    continue;
                }

                //生成するというタイプは、他の処理 新たに弾を発射するタイプが有るので通り過ぎる
                if(skillData.ParamData.m_DamageType == SkillDatabase.DamageType.CreateObject)
                {
                    continue;
                }

                //弾発射時に対象にしている陣営と衝突する陣営を比べる
                bool useFlag = false;

                switch (skillData.ParamData.m_TargetSideType)
                {
                    case SkillDatabase.TargetSideType.Player:
                        {
                            if (collider.gameObject.CompareTag("Player"))
                            {
                                useFlag = true;
                            }
                        }
                        break;
                    case SkillDatabase.TargetSideType.Enemy:
                        {
                            if (collider.gameObject.CompareTag("Enemy"))
                            {
                                useFlag = true;
                            }
                        }
                        break;
                    case SkillDatabase.TargetSideType.Self:
                        {
                            if (bulletData.User != null && collider.gameObject == bulletData.User)
                            {
                                useFlag = true;
                            }
                        }
                        break;
                    case SkillDatabase.TargetSideType.Target:
                        {
                            if (bulletData.Target != null && collider.gameObject == bulletData.Target)
                            {
                                useFlag = true;
                            }
                        }
                        break;
                }

                //弾攻撃処理
                //スキルの種類によって演出を変える場合は、下の方に書いたものを環境依存に合わせて変更を
                if (useFlag)
                {
                    //衝突 ダメージ鯖版
                    UnitStatus attStatus = bullet.GetComponent<UnitStatus>();
                    UnitStatus defstatus = collider.gameObject.GetComponent<UnitStatus>();

                    DamageData ddata = new DamageData();
                    DamageCalc damagecalc = new DamageCalc();
                    DamageCalc.Option calcOption = new DamageCalc.Option();
                    DamageData.Single single;
                    float damagePower = skillData.ParamData.m_DamagePower;
                    damagePower += bulletData.m_SkillList[keyId].m_AddPower;

                    if (skillData.ParamData.m_DamageType == SkillDatabase.DamageType.HpRecovery_AtkCalc
                        || skillData.ParamData.m_DamageType == SkillDatabase.DamageType.HpDamage_AtkCalc)
                    {
                        damagePower = bulletData.Atk * damagePower;
                    }

                    float lifeTime = skillData.ParamData.m_LifeTime;
                    lifeTime += bulletData.m_SkillList[keyId].m_AddTime;


                    switch (skillData.ParamData.m_DamageType)
                    {
                        case SkillDatabase.DamageType.HpDamage:
                        case SkillDatabase.DamageType.HpSlipDamage:
                        case SkillDatabase.DamageType.HpDamage_AtkCalc:
                            {
                                attStatus.m_Atk = (int)damagePower;
                                single = damagecalc.Calc(attStatus, defstatus, calcOption);
                                single.m_PlayEffect = true;
                                if (skillData.ParamData.m_DamageType == SkillDatabase.DamageType.HpSlipDamage)
                                {
                                    single.m_NotHitStop = true;
                                }
                                ddata.Add(single);
                                DamageExecute(ddata);

                            }
                            break;
                        case SkillDatabase.DamageType.HpDamage_HpRate:
                        case SkillDatabase.DamageType.HpSlipDamage_HpRate:
                            {
                                int damage = (int)(defstatus.MaxHp * damagePower);

                                if (damage < 1)
                                {
                                    damage = 1;
                                }
                                single = damagecalc.CalcFixDamage(defstatus, damage, calcOption);
                                single.m_PlayEffect = true;
                                if (skillData.ParamData.m_DamageType == SkillDatabase.DamageType.HpSlipDamage_HpRate)
                                {
                                    single.m_NotHitStop = true;
                                }
                                ddata.Add(single);
                                DamageExecute(ddata);

                            }
                            break;
                        case SkillDatabase.DamageType.HpRecovery:
                        case SkillDatabase.DamageType.HpRecovery_AtkCalc:
                        case SkillDatabase.DamageType.HpRecovery_HpRate:
                        case SkillDatabase.DamageType.HpRecovery_HpRate_MaxDiff:
                            {
                                if (skillData.ParamData.m_DamageType == SkillDatabase.DamageType.HpRecovery_HpRate)
                                {
                                    damagePower = (int)(defstatus.MaxHp * damagePower);
                                }
                                else if (skillData.ParamData.m_DamageType == SkillDatabase.DamageType.HpRecovery_HpRate_MaxDiff)
                                {
                                    int diff = defstatus.MaxHp - defstatus.Hp;
                                    damagePower = (int)(diff * damagePower);
                                }

                                attStatus.m_Atk = (int)damagePower;
                                single = damagecalc.RecoveryCalc(attStatus, defstatus, calcOption);
                                single.m_PlayEffect = true;
                                ddata.Add(single);
                                DamageExecute(ddata);

                            }
                            break;
                        case SkillDatabase.DamageType.SetCondition:
                            {
                                if (0.0f < skillData.ParamData.m_OptionParam)
                                {
                                    defstatus.AddCondition((int)skillData.ParamData.m_OptionParam, damagePower, lifeTime, bulletData.m_Type);
                                }
                            }
                            break;

                        case SkillDatabase.DamageType.CancelDebuffCondition:
                            {
                                defstatus.CancelDebuffCondition();
                            }
                            break;

                        case SkillDatabase.DamageType.AddGold:
                        case SkillDatabase.DamageType.AddGold_Comb:
                            {
                                //ゴールド獲得エフェクト
                                EffectId effectId = EffectId.Dungeon_SkillEffect_02;

                                Vector3 pos = defstatus.transform.position;
                                CapsuleCollider capsule = defstatus.GetComponent<CapsuleCollider>();

                                if(capsule != null)
                                {
                                    pos += capsule.center;
                                }

                                PlayGui2DEffect(effectId, pos);

                                if (skillData.ParamData.m_DamageType == SkillDatabase.DamageType.AddGold_Comb)
                                {
                                    defstatus.AddGold(damagePower * m_Player.ComboCount);
                                }
                                else
                                {
                                    defstatus.AddGold(damagePower);
                                }
                            }
                            break;
                        case SkillDatabase.DamageType.ToughnessDamage:
                            {
                                calcOption.m_ToughnessDamage = (int)damagePower;
                                single = damagecalc.Calc(attStatus, defstatus, calcOption);
                                single.m_Damage = 0;
                                single.m_NotAddComboCount = true;
                                single.m_HideDamageView = true;
                                single.m_PlayEffect = true;
                                ddata.Add(single);

                                DamageExecute(ddata);

                            }
                            break;
                        case SkillDatabase.DamageType.KnockBack:
                            {
                                
                                calcOption.m_Knockback = new Vector3(damagePower, 0.0f, 0.0f);
                                single = damagecalc.Calc(attStatus, defstatus, calcOption);
                                single.m_Damage = 0;
                                single.m_NotAddComboCount = true;
                                single.m_HideDamageView = true;
                                single.m_PlayEffect = true;
                                ddata.Add(single);
                                
                                DamageExecute(ddata);
                            }
                            break;
                        case SkillDatabase.DamageType.AddComboBonus:
                            {
                                m_Player.AddComboBonusCount((int)damagePower);
                            }
                            break;
                        case SkillDatabase.DamageType.RandomSkill:
                            {
                                //自分IDの後ろにスキルが生成されている場合、スキルが存在する数を検索
                                int max = 0;
                                for (int i = 1; i < 10; i++)
                                {
                                    if (m_SkillManager.GetSkill(skillData.SkillId + i) == null)
                                    {
                                        break;
                                    }
                                    max++;
                                }

                                int rand = UnityEngine.Random.Range(1, max + 1);

                                DungeonSkillData useSkillData = m_SkillManager.GetSkill(skillData.SkillId + rand);

                                bulletData.AddSkillId(useSkillData.SkillId, useSkillData.ParamData.m_DamagePower, useSkillData.ParamData.m_LifeTime);

                            }
                            break;
                    }

                    flagUse = true;
                }
            }

            //当たった弾は消す
            //貫通する場合は消さない
            if (flagUse)
            {
                UnitObjectData obj = bullet.GetComponent<UnitObjectData>();
                if (obj != null && obj.m_NotBreak)
                {

                }
                else
                {
                    Destroy(bullet);
                }
            }
        }

        //旧型
        else if (bullet.tag == "EnemyBullet")
        {
            if (collider.gameObject.CompareTag("Player"))
            {
                //衝突 ダメージ鯖版
                UnitStatus status = bullet.GetComponent<UnitStatus>();
                UnitStatus def = collider.gameObject.GetComponent<UnitStatus>();

                DamageData data = new DamageData();
                DamageCalc damagealc = new DamageCalc();
                DamageData.Single single = damagealc.Calc(status, def);
                single.m_PlayEffect = true;
                data.Add(single);

                DamageExecute(data);

                //ダメージを与えたら消す
                Destroy(status.gameObject);
                Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_028, -1, 1.0f, false);

                //プレイヤーが死んだらゲーム終了処理
                if (CheckGameOver())
                {
                    //ゲームオーバー演出開始 DeathPlayer内で処理する
                    DeathPlayer();
                }
            }
        }
        else if (collider.gameObject.CompareTag("Enemy"))
        {

            //衝突 ダメージ鯖版
            UnitStatus status = bullet.GetComponent<UnitStatus>();
            UnitStatus def = collider.gameObject.GetComponent<UnitStatus>();

            DamageData data = new DamageData();
            DamageCalc damagealc = new DamageCalc();
            DamageData.Single single = damagealc.Calc(status, def);
            single.m_PlayEffect = true;
            data.Add(single);

            DamageExecute(data);

            //ダメージを与えたら消す
            Destroy(status.gameObject);
            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_028, -1, 1.0f, false);
        }

        UpdateUI();

        //プレイヤーが死んだらゲーム終了処理
        if (CheckGameOver())
        {
            //ゲームオーバー演出開始 DeathPlayer内で処理する
            DeathPlayer();
        }
    }


    /// <summary>
    /// アイテム取得処理
    /// </summary>
    public void ItemTriggerEvent(GameObject itemObject, Collider col)
    {
        if (m_GameEndFlag)
        {
            return;
        }

        //プレイヤーが取得した時だけ
        if (!col.gameObject.CompareTag("Player"))
        {
            return;
        }

        Item item = itemObject.GetComponent<Item>();

        //武器変更
        m_AttackArea.ChangeAttackData((short)item.ChangeWeaponId);

        //状態変化
        if (item.m_ItemData.m_AddCondition != 0)
        {
            m_UnitStatus.AddCondition(item.m_ItemData.m_AddCondition, item.m_ItemData.m_AddConditionPower, item.m_ItemData.m_AddConditionTime, UnitStatus.CreateType.Etc);
        }

        //経験値
        if (item.m_ItemData.m_AddExp != 0)
        {
            m_UnitStatus.AddExp(item.m_ItemData.m_AddExp, item.m_ItemData.m_AddExpPower);
            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_ADD_001, -1, 1.0f, false);
            Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_ExpItemGet, 1.0f, -1);
        }

        //ゴールド
        if (item.m_ItemData.m_AddGold != 0.0f)
        {
            m_UnitStatus.AddGold(item.m_ItemData.m_AddGold);
            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_009, -1, 1.0f, false);
        }

        //マナ
        if (item.m_ItemData.m_AddMana != 0.0f)
        {
            m_Player.AddBombEnergy((int)item.m_ItemData.m_AddMana);
            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_010, -1, 1.0f, false);
            Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_RecorveryItemGet, 1.0f, -1);
        }

        //HP回復
        if (item.m_ItemData.m_RecoveryHp != 0.0f)
        {
            DamageData data = new DamageData();
            DamageData.Single single = new DamageData.Single();
            single.m_DefStatus = m_UnitStatus;
            single.m_Type = DamageData.Type.HPRecovery;
            single.m_Damage = (int)item.m_ItemData.m_RecoveryHp;
            single.m_PlayEffect = true;
            data.Add(single);
            DamageExecute(data);
            Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_RecorveryItemGet, 1.0f, -1);
        }

        //取得演出
        EffectId id = EffectId.Dungeon_Hit_ItemGet;
        Vector3 pos = itemObject.transform.position;
        BoxCollider boxCollider = itemObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            pos += boxCollider.center;
        }

        PlayGui2DEffect(id, pos);

        Destroy(itemObject);

        UpdateUI();
    }


    /// <summary>
    /// プレイヤースキルUIを更新します。
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoInitUI()
    {
        if (m_EventPointFlg)
        {
            m_UpdateUIData.m_EventPointIcon.gameObject.SetActive(true);
        }
        else
        {
            m_UpdateUIData.m_EventPointIcon.gameObject.SetActive(false);
        }

        Lib.FileWork work = null;

        work = Utility.GetLoadStatusIconInfo(StatusType.IconImageName.appeal.ToString());
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        m_UpdateUIData.m_AppealIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo(StatusType.IconImageName.dance.ToString());
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        m_UpdateUIData.m_DanceIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo(StatusType.IconImageName.acting.ToString());
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        m_UpdateUIData.m_ActingIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo(StatusType.IconImageName.song.ToString());
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_UpdateUIData.m_SingerIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo(StatusType.IconImageName.gold.ToString());
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        m_UpdateUIData.m_GoldIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo(StatusType.IconImageName.eventpoint.ToString());
        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        m_UpdateUIData.m_EventPointIcon.sprite = work.Sprite;

        //スキル画像更新
        int skillId = UserData.GetActiveSkillId();

        DungeonSkillData skillData = m_SkillManager.GetSkill(skillId);

        if (skillData != null)
        {
            if (skillData.ParamData.m_IconName != null)
            {
                work = Utility.GetLoadSkillIconInfo(skillData.ParamData.m_IconName);
                while (!work.IsLoadEnd())
                {
                    yield return null;
                }
                m_UpdateUIData.m_ActiveSkillIcon.sprite = work.Sprite;
                m_UpdateUIData.m_ActiveSkillIconBase.sprite = work.Sprite;
                m_UpdateUIData.m_ActiveSkillIconGauge.Init(BarGauge.Type.FillAmount, 0.0f);
            }

            if(skillData.ParamData.m_MovementType == SkillDatabase.MovementType.ActiveAuto)
            {
                m_UpdateUIData.m_ActiveSkillIconFrame.sprite = m_AutoSkillImage;
                m_UpdateUIData.m_ActiveSkillIconActiveFrame.sprite = m_AutoSkillImage_Active;
                m_UpdateUIData.m_ActiveSkillIconEffect.sprite = m_AutoSkillImage_Active;
            }

        }

        if (PlayerPrefs.GetInt(TutorialType.Home.ToString()) == 0)
        {
            m_UpdateUIData.m_FloorText.text = "STAGE:0";
        }
        else
        {
            m_UpdateUIData.m_FloorText.text = string.Format("STAGE:{0}", m_Floor);
        }
    }


    /// <summary>
    /// プレイヤースキルUIを更新します。
    /// </summary>
    /// <returns></returns>
    public void UpdateUI(bool setMode = false)
    {
        m_UpdateUIData.m_HPText.text = string.Format("{0,3}/{1,3}", m_UnitStatus.Hp, m_UnitStatus.MaxHp);

        BarGauge hpBarGauge = m_Unit.GetComponent<BarGauge>();
        if (hpBarGauge != null)
        {
            if (setMode)
            {
                hpBarGauge.SetBar(m_UnitStatus.HpRate);
            }
            else
            {
                hpBarGauge.UpdateBar(m_UnitStatus.HpRate);
            }
        }


        if (m_UnitStatus.Hp < m_UnitStatus.MaxHp)
        {
            m_BonusManager.SetFlag(2, false);
        }


        //スキルゲージ アクティブの場合
        if (m_ActiveSkill != null)
        {
            bool flag = false;

            //必要なMAXゲージのゲージを更新
            int gageNum = 0;

            if (m_ActiveSkill != null)
            {
                gageNum = m_ActiveSkill.ParamData.m_Cost;
            }

            gageNum -= (int)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.SkillCostDown);

            if (gageNum < m_Player.BombOneGaugeCost)
            {
                gageNum = m_Player.BombOneGaugeCost;
            }

            if (DebugManager.UseSkillCostFree())
            {
                gageNum = 0;
            }

            if (m_ActiveSkill != null && gageNum <= m_Player.BombEnergy)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            float originWidth = 23 + 9 * (gageNum / m_Player.BombOneGaugeCost);

            if (m_UpdateUIData.m_ManaCostGauge.sizeDelta.x != originWidth)
            {
                if (gageNum == 0)
                {
                    m_UpdateUIData.m_ManaCostGauge.sizeDelta = new Vector2(0, 0);
                }
                else
                {
                    m_UpdateUIData.m_ManaCostGauge.sizeDelta = new Vector2(originWidth, 22);
                }
            }

            if (m_ActiveSkill.ParamData.m_MovementType == SkillDatabase.MovementType.ActiveAuto)
            {
                m_BombButton.transform.FindChild("SkillButton_Active").gameObject.SetActive(flag);
                m_UpdateUIData.m_ActiveSkillIconEffect.gameObject.SetActive(flag);
            }
            else
            {
                m_BombButton.transform.FindChild("SkillButton_Active").gameObject.SetActive(flag);
                m_UpdateUIData.m_ActiveSkillIconEffect.gameObject.SetActive(flag);
            }

            //スキル所持数計算
            m_UpdateUIData.m_ActiveSkillIconGauge.UpdateBar((float)m_Player.BombEnergy / (float)gageNum);
            
        }

        m_UpdateUIData.m_ManaText.text = (m_Player.BombEnergy / m_Player.BombOneGaugeCost ).ToString();


        m_UpdateUIData.m_ExpDance.text = string.Format("+{0,2}", m_UnitStatus.DanceExp);
        m_UpdateUIData.m_ExpSinger.text = string.Format("+{0,2}", m_UnitStatus.SingerExp);
        m_UpdateUIData.m_ExpAppeal.text = string.Format("+{0,2}", m_UnitStatus.AppealExp);
        m_UpdateUIData.m_ExpActing.text = string.Format("+{0,2}", m_UnitStatus.ActingExp);
        m_UpdateUIData.m_Gold.text = string.Format("+{0,2}", m_UnitStatus.Gold);
        m_UpdateUIData.m_EventPoint.text = string.Format("+{0,2}", m_UnitStatus.ExpPoint);

        if (m_SpeedGauge != null)
        {
            m_SpeedGauge.UpdateBar(m_ScrollMap.SpeedRate());

        }


    }

    /// <summary>
    /// ダメージデータをまとめて適用する
    /// ダメージ、回復、撃破処理と、それに伴う演出と効果音を行う
    /// </summary>
    /// gameObjectがnullは無視
    public void DamageExecute(DamageData data, bool force = false)
    {
        //リザルト中は常にダメージ無効
        if (!force)
        {
            if (m_State == State.Result || CheckGameClear())
            {
                return;
            }
        }

        bool checkSeDamage = false;
        bool voiceDamage = false;
        bool seHeal = false;

        List<DamageData.Single> list = data.List;

        for (int i = 0; i < list.Count; i++)
        {
            GameObject statusOb = list[i].m_DefStatus.gameObject;

            UnitStatus status = statusOb.GetComponent<UnitStatus>();
            Rigidbody rigid = statusOb.GetComponent<Rigidbody>();


            if (list[i].m_Type != DamageData.Type.HPRecovery)
            {
                if (status.IsBoost(UnitStatus.BoostType.InvalidDamage))
                {
                    status.CountDownCondition(UnitStatus.BoostType.InvalidDamage);

                    list[i].m_KnockBack = new Vector3(0, 0, 0);
                    list[i].m_Damage = 0;
                    list[i].m_ToughnessDamage = 0;
                }
            }


            switch (list[i].m_Type)
            {
                case DamageData.Type.HPDamage:
                    {
                        bool canDamage = true;
                        //無敵モード状態の場合はダメージを受けない
                        if (DebugManager.UseInvincible())
                        {
                            Enemy enemy = status.GetComponent<Enemy>();
                            if(enemy == null)
                            {
                                canDamage = false;
                            }
                        }
                        //無敵モード状態の場合はダメージを受けない
                        if (DebugManager.UseEnemyInvincible())
                        {
                            Enemy enemy = status.GetComponent<Enemy>();
                            if (enemy != null)
                            {
                                canDamage = false;
                            }
                        }

                        //ダメージを受けれる場合はダメージ受付
                        if(canDamage)
                        {
                            int after = status.Hp - list[i].m_Damage;

                            status.SetHp(after);
                            int toughness = status.Toughness - list[i].m_ToughnessDamage;
                            status.SetToughness(toughness);

                            checkSeDamage = true;

                            if (status.Type == UnitStatus.UnitType.Player)
                            {
                                voiceDamage = true;
                            }
                        }
                    }
                    break;

                case DamageData.Type.HPRecovery:
                    {
                        int after = status.Hp + list[i].m_Damage;
                        status.SetHp(after);
                        seHeal = true;
                    }
                    break;
                default:
                    {
                        checkSeDamage = true;
                    }
                    break;
            }

            BarGauge gaugeBar = statusOb.GetComponent<BarGauge>();
            if (gaugeBar != null)
            {
                gaugeBar.UpdateBar(status.HpRate);
            }

            if (m_SpeedGauge != null)
            {
                m_SpeedGauge.UpdateBar(m_ScrollMap.SpeedRate());
            }

            Enemy enemy2 = status.GetComponent<Enemy>();

            if (enemy2 != null && !status.IsBoost(UnitStatus.BoostType.InvalidDamage))
            {
                Rigidbody joint = null;
                if (list[i].m_AtkStatus != null)
                {
                    Transform jointTransform = list[i].m_AtkStatus.transform.FindChild("joint");
                    if (jointTransform != null)
                    {
                        joint = jointTransform.GetComponent<Rigidbody>();
                    }
                }
                enemy2.HitStop(list[i].m_ChangePinballMode, joint, list[i].m_KnockBack);
            }

            if (list[i].m_PlayEffect)
            {
                //エフェクト
                EffectId effectId = EffectId.Dungeon_Hit_05;

                if (list[i].m_AtkStatus != null && list[i].m_AtkStatus.Type == UnitStatus.UnitType.Player && status.Type == UnitStatus.UnitType.Enemy)
                {
                    effectId = EffectId.Dungeon_Hit_01;

                    if (list[i].m_CriticalEffect)
                    {
                        effectId = EffectId.Dungeon_Hit_02;
                    }

                }
                if (list[i].m_Type == DamageData.Type.HPRecovery)
                {
                    effectId = EffectId.Dungeon_Heal_01;

                }

                //エフェクト生成
                Vector3 pos = status.transform.position;
                CapsuleCollider capsule = status.GetComponent<CapsuleCollider>();
                if (capsule != null)
                {
                    pos += capsule.center;
                }
                GameObject effectOb = DungeonEffectManager.GetInstance().PlayGui2DEffect(effectId, pos);

                if (effectOb != null && list[i].m_Type == DamageData.Type.HPRecovery)
                {
                    if (m_CanvasObjectEffectBall == null)
                    {
                        m_CanvasObjectEffectBall = GameObject.Find("Canvas-ObjectEffect_Ball");
                    }

                    UITraceObject trace = effectOb.AddComponent<UITraceObject>();
                    trace.Init(GetInstance().MainCamera, status.gameObject, m_CanvasObjectEffectBall.GetComponent<Canvas>().worldCamera);
                    SSEffect effect = effectOb.GetComponent<SSEffect>();
                    effect.SetAutoDestroyFlag(true);
                }

            }


            if (!list[i].m_HideDamageView)
            {
                //ダメージ表記
                GetComponent<DamageView>().Create(list[i].m_DefStatus, list[i], list[i].m_DefStatus.transform.position);
            }

            //エネミーへのダメージはコンボとして数える
            if (status.Type == UnitStatus.UnitType.Enemy)
            {
                if (!list[i].m_NotAddComboCount)
                {
                    if (m_Player.ComboCount % 10 == 9)
                    {
                        //コンボボーナスでゲージを加算する
                        m_Player.AddBombEnergy(m_Player.BombOneGaugeCost);

                        m_UpdateUIData.m_ComboBonus.color = new Color(m_UpdateUIData.m_ComboBonus.color.r, m_UpdateUIData.m_ComboBonus.color.g, m_UpdateUIData.m_ComboBonus.color.b, 1.0f);
                        m_UpdateUIData.m_ComboBonus.CrossFadeAlpha(1.0f, 0.0f, false);
                        m_UpdateUIData.m_ComboBonus.CrossFadeAlpha(0.0f, 1.0f, false);
                    }
                    m_Player.AddComboCount(1);

                    if (m_Player.ComboCount == 50)
                    {
                        if (!m_BonusManager.GetFlag(1))
                        {
                            m_BonusManager.SetFlag(0, true);
                        }
                    }
                    else if(m_Player.ComboCount == 99)
                    {
                        m_BonusManager.SetFlag(1, true);
                        m_BonusManager.SetFlag(0, false);
                    }
                }

            }

            if (status.IsDeath())
            {
                if (enemy2 != null)
                {
                    //撃破時スキル
                    for (int skillId = 0; skillId < enemy2.GetSkillNoListNum(); skillId++)
                    {
                        if(0 < enemy2.GetSkillNo(skillId))
                        {

                            DungeonSkillData skillData = m_SkillManager.GetSkill(enemy2.GetSkillNo(skillId));

                            if (skillData == null)
                            {
                                continue;
                            }

                            if ((int)skillData.ParamData.m_MovementType / 100 == 4)
                            {
                                bool check_flag = false;

                                switch (skillData.ParamData.m_MovementType)
                                {
                                    case SkillDatabase.MovementType.Death:
                                        {
                                            check_flag = true;
                                        }
                                        break;

                                    case SkillDatabase.MovementType.Death_PinballAttack:
                                        {
                                            if (data.List[i].m_AtkStatus != null)
                                            {
                                                Enemy atkEnemy = data.List[i].m_AtkStatus.gameObject.GetComponent<Enemy>();
                                                if (atkEnemy != null && atkEnemy.IsPinballMode)
                                                {
                                                    check_flag = true;
                                                }
                                            }
                                        }
                                        break;
                                }

                                if (check_flag)
                                {
                                    m_SkillManager.UseActiveSkill(enemy2.GetSkillNo(skillId), enemy2.gameObject, null, UnitStatus.CreateType.Etc);
                                }
                            }
                        }

                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_HpRecovery_01))
                    {
                        enemy2.AddDropItem(3080, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_HpRecovery_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_HpRecovery_02))
                    {
                        enemy2.AddDropItem(3081, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_HpRecovery_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_HpRecovery_03))
                    {
                        enemy2.AddDropItem(3082, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_HpRecovery_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_AllExpUp_01))
                    {
                        enemy2.AddDropItem(3070, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_AllExpUp_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_AllExpUp_02))
                    {
                        enemy2.AddDropItem(3071, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_AllExpUp_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_AllExpUp_03))
                    {
                        enemy2.AddDropItem(3072, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_AllExpUp_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_DanceExpUp_01))
                    {
                        enemy2.AddDropItem(3030, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_DanceExpUp_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_DanceExpUp_02))
                    {
                        enemy2.AddDropItem(3031, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_DanceExpUp_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_DanceExpUp_03))
                    {
                        enemy2.AddDropItem(3032, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_DanceExpUp_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_SingerExpUp_01))
                    {
                        enemy2.AddDropItem(3040, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_SingerExpUp_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_SingerExpUp_02))
                    {
                        enemy2.AddDropItem(3041, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_SingerExpUp_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_SingerExpUp_03))
                    {
                        enemy2.AddDropItem(3042, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_SingerExpUp_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_AppealExpUp_01))
                    {
                        enemy2.AddDropItem(3050, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_AppealExpUp_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_AppealExpUp_02))
                    {
                        enemy2.AddDropItem(3051, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_AppealExpUp_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_AppealExpUp_03))
                    {
                        enemy2.AddDropItem(3052, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_AppealExpUp_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_ActingExpUp_01))
                    {
                        enemy2.AddDropItem(3060, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_ActingExpUp_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_ActingExpUp_02))
                    {
                        enemy2.AddDropItem(3061, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_ActingExpUp_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_ActingExpUp_03))
                    {
                        enemy2.AddDropItem(3062, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_ActingExpUp_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_Gold_01))
                    {
                        enemy2.AddDropItem(3010, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_Gold_01), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_Gold_02))
                    {
                        enemy2.AddDropItem(3011, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_Gold_02), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_Gold_03))
                    {
                        enemy2.AddDropItem(3012, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_Gold_03), true);
                    }

                    if (m_UnitStatus.IsBoost(UnitStatus.BoostType.ItemDropRateUp_Random_01))
                    {
                        int rand = UnityEngine.Random.Range(0, 7);

                        short itemId = 3070;
                        switch (rand)
                        {
                            case 0: itemId = 3070; break;
                            case 1: itemId = 3060; break;
                            case 2: itemId = 3050; break;
                            case 3: itemId = 3030; break;
                            case 4: itemId = 3040; break;
                            case 5: itemId = 3010; break;
                            case 6: itemId = 3080; break;
                            default: itemId = 3070; break;
                        }
                        enemy2.AddDropItem(itemId, (short)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.ItemDropRateUp_Random_01), true);
                    }

                    //通常エネミーの撃破数カウント
                    if (1000 <= status.m_UnitId && status.m_UnitId <= 1999)
                    {
                        m_DeathCountEnemy++;
                    }

                    enemy2.SetDeathAction(!list[i].m_ItemDropDisable);
                }
                else
                {
                    //プレイヤー以外は削除
                    Player player = status.GetComponent<Player>();
                    if (player != null)
                    {

                    }
                    else
                    {
                        Destroy(status.gameObject);
                    }
                }
            }
            else
            {
                bool hitStopFlag = true;

                if (status.IsBoost(UnitStatus.BoostType.InvalidDamage))
                {
                    hitStopFlag = false;
                }
                if(list[i].m_Type == DamageData.Type.HPRecovery)
                {
                    hitStopFlag = false;
                }
                if(list[i].m_NotHitStop)
                {
                    hitStopFlag = false;
                }

                if(hitStopFlag)
                {
                    Player player = status.GetComponent<Player>();
                    if (player != null)
                    {
                        player.HitStop(1.5f, list[i].m_KnockBack);
                    }
                }

            }

        }

        //ダメージを受けた タイミングに合わせて音と演出を作ります
        if(seHeal)
        {
            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_010, -1, 1.0f, false);
        }

        if (checkSeDamage)
        {
            Lib.AudioManager.PlaySE(SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_068, -1, 1.0f, false);

            if(voiceDamage)
            {
                //ダメージボイス
                Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_Damage, 1.0f, -1);
            }
        }

    }

    public GameObject GetPlayer()
    {
        return m_Unit;
    }



    public void PlayGui2DEffect(EffectId id, Vector3 pos)
    {
        DungeonEffectManager.GetInstance().PlayGui2DEffect(id, pos);
    }




    /// <summary>
    /// エネミーオブジェクトのリストを取得
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetEnemiesObjectList()
    {
        return m_MapGenerator.GetEnemiesObjectList();
    }



    void UsePassiveSkillEnemies()
    {
        List<GameObject> enemies = m_MapGenerator.GetEnemiesObjectList();

        for (int i = 0; i < enemies.Count; i++)
        {
            Enemy enemy = enemies[i].GetComponent<Enemy>();

            if (!enemy.IsStartAction)
            {
                continue;
            }

            if(enemy.UsePassiveSkill)
            {
                continue;
            }
            for(int j = 0; j < enemy.GetSkillNoListNum(); j++ )
            {
                DungeonSkillData skillData = m_SkillManager.GetSkill(enemy.GetSkillNo(j));

                if (skillData == null)
                {
                    continue;
                }

                if ((int)skillData.ParamData.m_MovementType / 100 != 1)
                {
                    continue;
                }

                switch (skillData.ParamData.m_MovementType)
                {
                    case SkillDatabase.MovementType.Passive:
                        {
                        }
                        break;
                    default:
                        {
                            continue;
                        }

                }

                m_SkillManager.UseActiveSkill(enemy.GetSkillNo(j), enemies[i], null, UnitStatus.CreateType.Passive);
                enemy.UsePassiveSkill = true;

            }
        }
    }

    /// <summary>
    /// リスタート確認画面を作成する
    /// </summary>
    private void CreateRestartConfirmWindow()
    {
        m_RestartUIControl = (Instantiate(m_RestartConfirmPrefab) as GameObject).GetComponent<DungeonRestartUIControl>();
        
        m_RestartUIControl.transform.SetParent(m_OperateCanvas.transform, false);
        m_RestartUIControl.Init(this);
    }

    /// <summary>
    /// リスタート確認画面の選択による挙動変更
    /// </summary>
    /// <param name="restart"></param>
    public void RestartConfirm(bool restart , int restartUseType = 0)
    {
        if (restart)
        {
            StartCoroutine(CoUseReviveTicket(restartUseType));
        }
        else
        {
            DungeonReconUIControl reconConfirmWindow = (Instantiate(m_ReconConfirmPrefab) as GameObject).GetComponent<DungeonReconUIControl>();

            reconConfirmWindow.transform.SetParent(m_OperateCanvas.transform, false);
            reconConfirmWindow.Init(this, DungeonReconUIControl.DungeonReconUIControlMode.Restart);
        }
    }

    public void RestartRecomConfirm(bool recom)
    {
        if (recom)
        {
            StartCoroutine(CoResultEnd());
        }
        else
        {
            m_RestartUIControl.m_UIAniManager.Open(m_RestartUIControl.m_UIAniManager.SlowFadeTime, false);
        }
    }

    public void RestartShopBack()
    {
        m_RestartUIControl.m_UIAniManager.Open(m_RestartUIControl.m_UIAniManager.SlowFadeTime, false);
    }



    /// <summary>
    /// ポーズ確認画面を作成する
    /// </summary>
    private void CreatePauseConfirmWindow()
    {
        m_pauseUIControl = (Instantiate(m_PauseConfirmPrefab) as GameObject).GetComponent<DungeonPauseUIControl>();

        m_pauseUIControl.transform.SetParent(m_SystemCanvas.transform, false);
        m_pauseUIControl.Init(this);
    }

    /// <summary>
    /// ポーズ確認ウィンドウの選択による挙動変更
    /// </summary>
    /// <param name="restart"></param>
    public void ResumeConfirm(bool resume)
    {
        if (resume)
        {
            if (m_State == State.Run)
            {
                System.GC.Collect();
                Time.timeScale = 1;
                GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Run);
                m_UpdateUIData.m_PauseButton.GetComponent<Lib.ImageSwap>().Swap();
                m_Pause = false;
            }
        }
        else
        {
            DungeonReconUIControl reconConfirmWindow = Instantiate(m_ReconConfirmPrefab).GetComponent<DungeonReconUIControl>();
            reconConfirmWindow.transform.SetParent(m_SystemCanvas.transform, false);
            reconConfirmWindow.Init(this, DungeonReconUIControl.DungeonReconUIControlMode.Pause);
        }
    }


    public void RecomConfirm(bool recom)
    {
        if (recom)
        {
            m_pauseUIControl.m_UIAniManager.Close(0.05f, true, true);
            GiveUp();
        }
        else
        {
            m_pauseUIControl.m_UIAniManager.Open(m_pauseUIControl.m_UIAniManager.SlowFadeTime, false);
        }
    }


    IEnumerator CoNextDungeon()
    {
        m_State = State.DungeonEnd;

        yield break;
    }

    IEnumerator CoSendResult()
    {
        //エラー待機中のため一番最初に初期化
        m_ResultConnectionCode = -1;
        m_ResultErrorMessage = false;

        if (PlayerPrefs.GetInt(TutorialType.Home.ToString()) == 0)
        {
            m_ResultConnectionCode = 200;
            yield break;
        }

        // レジューム用データの削除
        m_ResumeSaveData.DeleteResumePlayerPrefs();

        if (!DebugManager.OfflineMode())
        {
            // 倍率を計算しておく
            float bonusRate = 1.0f;
            float bonusAddRateG = 0.0f;
            float bonusAddRateAppeal = 0.0f;
            float bonusAddRateDance = 0.0f;
            float bonusAddRateSinger = 0.0f;
            float bonusAddRateActing = 0.0f;

            int flagNo = 0;
            for (int i = 0; i < m_BonusManager.BonusMax; i++)
            {
                flagNo = m_BonusManager.GetFlagNo(i);

                if (m_BonusManager.GetFlag(flagNo))
                {
                    DungeonResultBonusFlagManager.AddBonusType type = m_BonusManager.GetType(flagNo);

                    switch (type)
                    {
                        case DungeonResultBonusFlagManager.AddBonusType.All:
                            {
                                bonusRate += m_BonusManager.GetBonusRate(flagNo);
                            }
                            break;
                        case DungeonResultBonusFlagManager.AddBonusType.G:
                            {
                                bonusAddRateG += m_BonusManager.GetBonusRate(flagNo);
                            }
                            break;
                        case DungeonResultBonusFlagManager.AddBonusType.Appeal:
                            {
                                bonusAddRateAppeal += m_BonusManager.GetBonusRate(flagNo);
                            }
                            break;
                        case DungeonResultBonusFlagManager.AddBonusType.Dance:
                            {
                                bonusAddRateDance += m_BonusManager.GetBonusRate(flagNo);
                            }
                            break;
                        case DungeonResultBonusFlagManager.AddBonusType.Singer:
                            {
                                bonusAddRateSinger += m_BonusManager.GetBonusRate(flagNo);
                            }
                            break;
                        case DungeonResultBonusFlagManager.AddBonusType.Acting:
                            {
                                bonusAddRateActing += m_BonusManager.GetBonusRate(flagNo);
                            }
                            break;
                    }
                }
            }

            DungeonResultUIControl uiData = new DungeonResultUIControl();

            
            float gold = uiData.Ceil(m_UnitStatus.Gold * (bonusRate + bonusAddRateG));

            float appeal = uiData.Ceil(m_UnitStatus.AppealExp * (bonusRate + bonusAddRateAppeal));
            float dance = uiData.Ceil(m_UnitStatus.DanceExp * (bonusRate + bonusAddRateDance));
            float acting = uiData.Ceil(m_UnitStatus.ActingExp * (bonusRate + bonusAddRateActing));
            float singer = uiData.Ceil(m_UnitStatus.SingerExp * (bonusRate + bonusAddRateSinger));
            float event_p = m_UnitStatus.ExpPoint;


            gold = Mathf.Min(gold, GameId.Defines.m_GETGOLD_MAX); // 単発獲得上限はGETGOLD_MAX
            appeal = Mathf.Min(appeal, GameId.Defines.m_GETEXP_MAX); // 単発獲得上限はGETEXP_MAX
            dance = Mathf.Min(dance, GameId.Defines.m_GETEXP_MAX); // 単発獲得上限はGETEXP_MAX
            acting = Mathf.Min(acting, GameId.Defines.m_GETEXP_MAX); // 単発獲得上限はGETEXP_MAX
            singer = Mathf.Min(singer, GameId.Defines.m_GETEXP_MAX); // 単発獲得上限はGETEXP_MAX

            UserData user = UserData.GetInstance ();

            int now_gold = user.InGameMoney;

            if (GameId.Defines.m_GOLD_MAX < (now_gold + gold))
            {
                gold = GameId.Defines.m_GOLD_MAX - now_gold;
            }

            // 各値の計算
            int now_appeal = user.Appeal;

            if (GameId.Defines.m_EXP_MAX < (now_appeal + appeal))
            {
                appeal = GameId.Defines.m_EXP_MAX - now_appeal;
            }

            int now_dance = user.Dance;

            if (GameId.Defines.m_EXP_MAX < (now_dance + dance))
            {
                dance = GameId.Defines.m_EXP_MAX - now_dance;
            }

            int now_acting  = user.Acting;

            if (GameId.Defines.m_EXP_MAX < (now_acting + acting))
            {
                acting = GameId.Defines.m_EXP_MAX - now_acting;
            }

            int now_singer  = user.Singer;

            if (GameId.Defines.m_EXP_MAX < (now_singer + singer))
            {
                singer = GameId.Defines.m_EXP_MAX - now_singer;
            }


            //現在値が最大値を超えていた場合、負の値になるケースがあるので対応
            if (gold < 0.0f)
            {
                gold = 0.0f;
            }

            if (appeal < 0.0f)
            {
                appeal = 0.0f;
            }

            if (dance < 0.0f)
            {
                dance = 0.0f;
            }

            if (acting < 0.0f)
            {
                acting = 0.0f;
            }

            if (singer < 0.0f)
            {
                singer = 0.0f;
            }

            if (event_p < 0.0f)
            {
                event_p = 0.0f;
            }

            
            m_ConenctionFinished = false;
            m_ConenctionFailed = false;
            while (!m_ConenctionFinished)
            {
                yield return StartCoroutine(CoSendResultConnect( (int)gold, (int)appeal, (int)dance, (int)acting, (int)singer, (int)event_p));

                if(m_ConenctionFailed)
                {
                    yield break;
                }
            }
        }

        m_ResultConnectionCode = 200;


    }


    private IEnumerator CoSendResultConnect( int gold, int appeal, int dance, int acting, int singer, int event_p )
    {
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
        //送信データの登録
        WWWForm postData = new WWWForm();
        postData.AddField("token", PlayerPrefs.GetString("token"));
        postData.AddField("clear", System.Convert.ToInt32(m_StageClearFlag));
        postData.AddField("ingame_money", gold);
        postData.AddField("appeal", appeal);
        postData.AddField("dance", dance);
        postData.AddField("acting", acting);
        postData.AddField("singer", singer);

        Debug.Log(event_p);

        int nodamage = 0;
        if(m_BonusManager.GetFlag(2))
        {
            nodamage = 1;
        }

        int combo = 0;
        if (m_Player.MaxComboCount < m_Player.ComboBonusCount)
        {
            combo = m_Player.ComboCount;

        }
        else
        {
            combo = m_Player.MaxComboCount;
        }

        postData.AddField("enemy", DeathCountEnemy);

        postData.AddField("combo", combo);
        postData.AddField("nodamage", nodamage);
        postData.AddField("distance", (int)m_ScrollMap.GetMoveDistance());
        postData.AddField("skill", m_SkillActiveCount);

        

        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "dungeon/resultDungeon.php", postData, false));

        if (connectionManager.IsConnectionFailed)
        {
            yield return StartCoroutine(CoCheckRetryResult(ErrorCodeList.Code.E132.ToString() + "U"));
            yield break;
        }

        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<DungeonResult> result = null;
        bool checkCatch = false;
        try
        {
            result = packer.Unpack<ConnectionResult<DungeonResult>>(connectionManager.GetResult().bytes);
        }
        catch (FormatException e)
        {
            Debug.LogError(connectionManager.GetResult().text);

            checkCatch = true;
        }

        if (checkCatch)
        {
            yield return StartCoroutine(CoCheckRetryResult(ErrorCodeList.Code.E132.ToString()));
            yield break;
        }

        //失敗
        if (result == null)
        {
            yield return StartCoroutine(CoCheckRetryResult(ErrorCodeList.Code.E132.ToString() + "U"));
            yield break;
        }

        
        if (result.m_Status.m_Code != 200)
        {
            yield return StartCoroutine(CoCheckRetryResult(result.m_Status.m_Code.ToString()));
            yield break;
        }

        m_ResultRank = result.m_Data.m_Rank;
        m_FinishedAudition = result.m_Data.m_FinishedAudition;


        if (string.IsNullOrEmpty(result.m_Data.m_ClearADVData.m_Filename))
        {
            UserData.GetInstance().SetDungeonScenarioName(null);
        }
        else
        {
            UserData.GetInstance().SetDungeonScenarioName(result.m_Data.m_ClearADVData.m_Filename);
        }

        m_ConenctionFinished = true;
    }


    public IEnumerator CoCheckRetryResult(string errorCode)
    {

        SystemViewLayer.SetSystemViewLayer();

        GeneralConfirmWindowUIControl generalConfirmWindow = CreateGeneralConfirmWindow(SystemViewLayer.GetCanvasObj());

        generalConfirmWindow.Title.text = MessageData.m_MSG_INFOTITLE;
        generalConfirmWindow.Message.text = MessageData.m_MSG_CHECK_ERROR_RETRY;
        generalConfirmWindow.SetNoEvent(delegate { ReturnTitle(); });

        while (generalConfirmWindow != null)
        {
            yield return null;
        }

        SystemViewLayer.ClearSystemViewLayer();
    }

    public void ReturnTitle()
    {
        m_ConenctionFailed = true;
        StartCoroutine(SystemViewLayer.CoReturnTitle());

    }

    public bool CheckSendResult()
    {
        if (m_ResultConnectionCode == 200)
        {
            return true;
        }

        return false;
    }

    public void CreateResultErrorMessage()
    {
    }

    IEnumerator CoUseReviveTicket(int restartUseType)
    {
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            //送信データの登録
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("useType", restartUseType);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "dungeon/useReviveTicket.php", postData, false));

            if (connectionManager.IsConnectionFailed)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E131 + "E", false));
                yield break;
            }


            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<byte> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);

                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E131, false));
                yield break;
            }


            if (result == null)
            {
                yield break;
            }


            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            UserData data = UserData.GetInstance();

            switch (restartUseType)
            {
                case 1: data.PaidPoint = data.PaidPoint - 1; break;
                case 2: data.SetReviveTiketNum(data.ReviveTicketNum - 1); break;
            }
        }

        m_ScrollMap.SetStopFlag(false);

        System.GC.Collect();

        m_UnitStatus.SetHp(m_UnitStatus.MaxHp);

        //hpゲージも実行時に再同期
        BarGauge bar = m_Unit.GetComponent<BarGauge>();
        if (bar != null) 
        {
            bar.UpdateBar(m_UnitStatus.HpRate);
        }
        m_Player.HitStop(0.0f, Vector3.zero);

        if(m_SpeedGauge != null)
        {
            m_SpeedGauge.UpdateBar(m_ScrollMap.SpeedRate());
        }

        UpdateUI();

        Time.timeScale = 1.0f;

        m_GameEndFlag = false;
        m_Player.ResultAction();
        m_Player.enabled = true;
        Restart();

        // レジューム用データの更新
        SaveResumeData();

        //復活ボイス
        Lib.AudioManager.PlayVoice(SoundDataName.VoiceBattle_CueSheetName, SoundDataName.VoiceBattle_Revive, 1.0f, -1);

        m_State = State.Run;
        GetComponent<DungeonOperateManager>().ChangeOperateType(DungeonOperateManager.Type.Run);

    }

    void OnApplicationPause(bool pause)
    {
        if (m_State != State.Run)
        {
            return;
        }

        if (pause)
        {
            if (!m_Pause)
            {
                OnClick_PauseButton(m_UpdateUIData.m_PauseButton);
            }
        }
    }

    void OnApplicationFocus(bool flag)
    {
        OnApplicationPause(!flag);
    }

    private static DungeonSceneManger m_Instance = null;
    public static DungeonSceneManger GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = GameObject.FindObjectOfType<DungeonSceneManger>();
        }
        return m_Instance;
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    /// <summary>
    /// レジューム用ダンジョンIDリストへ追加する
    /// </summary>
    /// <param name="id"></param>
    public void AddDungeonId(int id)
    {
        if (m_ResumeSaveData.m_ListCount >= m_DungeonIdListMax)
        {
            Debug.Log("AddDungeonId 限界");
            return;
        }

        m_ResumeSaveData.m_DungeonIdList[m_ResumeSaveData.m_ListCount] = id;
        m_ResumeSaveData.m_ListCount++;
    }

    /// <summary>
    /// レジューム用のデータを作成。
    /// 危険な設定コードに触らないことを目的にレジューム用データは完全新規で作る
    /// </summary>
    public void SaveResumeData( bool first = false )
    {
        SetNomalDataToResumeData(first);

        // 保存。 1 作成日 2 作成時間 3 データ
        string tmp = string.Format("{0:D4}{1:D2}{2:D2}", System.DateTime.Now.Year,System.DateTime.Now.Month, System.DateTime.Now.Day);
        int yearMonthDay = int.Parse (tmp);
        tmp = string.Format("{0:D2}{1:D2}{2:D2}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
        int hourMinuteSecond = int.Parse (tmp);

        //2つ保存できるうちの次に保存する個所のID
        if (m_ResumeNextId <= 0 || 2 < m_ResumeNextId)
        {
            m_ResumeNextId = 1;
        }

        int id = m_ResumeNextId;

        string keyA = "ResumeTimeA" + id;
        string keyB = "ResumeTimeB" + id;
        string keyC = "ResumeSave" + id;
        string keyID = "ResumeNewId";

        //次に保存する番号
        if (m_ResumeNextId == 1)
        {
            m_ResumeNextId = 2;
        }
        else if (m_ResumeNextId == 2)
        {
            m_ResumeNextId = 1;
        }


        //一度保存しているIDにも保存できる領域はあるので、足りなくなったら削除する
        PlayerPrefs.DeleteKey(keyA);
        PlayerPrefs.DeleteKey(keyB);
        PlayerPrefs.DeleteKey(keyC);
        PlayerPrefs.DeleteKey(keyID);

        SaveResumeBinary(keyC, m_ResumeSaveData, yearMonthDay + hourMinuteSecond);
        PlayerPrefs.SetInt(keyA, yearMonthDay);
        PlayerPrefs.SetInt(keyB, hourMinuteSecond);
        PlayerPrefs.SetInt(keyID, id);
    }


    public void SaveResumeBinary<T>(string key, T resumeSaveData, int passKey)
    {
        passKey = CheckCharOverflow(passKey);

        string json = JsonUtility.ToJson(resumeSaveData);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(json);

        for (int i = 0; i < data.Length; i++)
        {
            data[i] = (byte)(data[i] + passKey);
            passKey = CheckCharOverflow(passKey + 2);
        }

        string save = Convert.ToBase64String(data);
        PlayerPrefs.SetString(key, save);
    }

    /// <summary>
    /// レジュームデータのチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckResumeData(int id = -1)
    {


        //「ResumeTimeAX」「ResumeTimeBX」「ResumeSaveX」の3つがそろっていなければ、レジュームデータは無い
        if (id == -1 || id == 1)
        {
            if (PlayerPrefs.HasKey("ResumeTimeA1") && PlayerPrefs.HasKey("ResumeTimeB1") && PlayerPrefs.HasKey("ResumeSave1"))
            {
                return true;
            }
        }

        if (id == -1 || id == 2)
        {
            if (PlayerPrefs.HasKey("ResumeTimeA2") && PlayerPrefs.HasKey("ResumeTimeB2") && PlayerPrefs.HasKey("ResumeSave2"))
            {
                return true;
            }
        }

        return false;
    }

    public int GetResumeDataId()
    {
        bool hasResume1 = false;
        bool hasResume2 = false;

        if (PlayerPrefs.HasKey("ResumeTimeA1") && PlayerPrefs.HasKey("ResumeTimeB1") && PlayerPrefs.HasKey("ResumeSave1"))
        {
            hasResume1 = true;
        }

        if (PlayerPrefs.HasKey("ResumeTimeA2") && PlayerPrefs.HasKey("ResumeTimeB2") && PlayerPrefs.HasKey("ResumeSave2"))
        {
            hasResume2 = true;
        }


        //作成IDから判定
        if (hasResume1 && hasResume2 && PlayerPrefs.HasKey("ResumeNewId"))
        {
            int id = PlayerPrefs.GetInt("ResumeNewId", -1);

            if (id == 1)
            {
                return 1;
            }
            else if (id == 2)
            {
                return 2;
            }
        }

        //0 - 1でだけ判定できるやり方
        if (hasResume1 && !hasResume2)
        {
            return 1;
        }
        else if (!hasResume1 && hasResume2)
        {
            return 2;
        }
        else if (!hasResume1 && !hasResume2)
        {
            return 1;
        }


        int y_m_d1 = PlayerPrefs.GetInt("ResumeTimeA1", -1);
        int h_m_s1 = PlayerPrefs.GetInt("ResumeTimeB1", -1);

        //取り出すのは数値検証しかしないので不要な物は記録しない
        int year1 = 0;
        int month1 = 0;
        int day1 = 0;
        int hour1 = 0;
        int minute1 = 0;
        int second1 = 0;

        GetResumeTime(y_m_d1, h_m_s1, ref year1, ref month1, ref day1, ref hour1, ref minute1, ref second1);


        int y_m_d2 = PlayerPrefs.GetInt("ResumeTimeA2", -1);
        int h_m_s2 = PlayerPrefs.GetInt("ResumeTimeB2", -1);

        //取り出すのは数値検証しかしないので不要な物は記録しない
        int year2 = 0;
        int month2 = 0;
        int day2 = 0;
        int hour2 = 0;
        int minute2 = 0;
        int second2 = 0;

        GetResumeTime(y_m_d2, h_m_s2, ref year2, ref month2, ref day2, ref hour2, ref minute2, ref second2);

        int[] dateTimes = { year1, month1, day1, hour1, minute1, second1 };

        //値の大小計算
        if (year1 < year2)
        {
            return 2;
        }
        else if (year1 > year2)
        {
            return 1;
        }
        else
        {
            if (month1 < month2)
            {
                return 2;
            }
            else if (month1 > month2)
            {
                return 1;
            }
            else
            {
                if (day1 < day2)
                {
                    return 2;
                }
                else if (day1 > day2)
                {
                    return 1;
                }
                else
                {
                    if (hour1 < hour2)
                    {
                        return 2;
                    }
                    else if (hour1 > hour2)
                    {
                        return 1;
                    }
                    else
                    {
                        if (minute1 < minute2)
                        {
                            return 2;
                        }
                        else if (minute1 > minute2)
                        {
                            return 1;
                        }
                        else
                        {
                            if (second1 < second2)
                            {
                                return 2;
                            }
                            else if (second1 > second2)
                            {
                                return 1;
                            }
                            else
                            {
                                //後から保存した方
                                return 1;
                            }
                        }
                    }
                }
            }
        }
    }

    public void GetResumeTime(int yearMonthDay, int hourMinuteSecond, ref int year, ref int month, ref int day, ref int hour, ref int minute, ref int second)
    {
        string tmp1 = yearMonthDay.ToString();
        string tmp2 = hourMinuteSecond.ToString();
        year = System.Convert.ToInt32(tmp1.Substring(0, 4));
        month = System.Convert.ToInt32(tmp1.Substring(4, 2));
        day = System.Convert.ToInt32(tmp1.Substring(6, 2));
        hour = System.Convert.ToInt32(tmp2.Substring(0, 2));
        minute = System.Convert.ToInt32(tmp2.Substring(2, 2));
        second = System.Convert.ToInt32(tmp2.Substring(4, 2));
    }


    public ResumeSaveData m_ResumeSaveData = new ResumeSaveData();

    /// <summary>
    /// レジューム用ダンジョンデータをまとめて格納する構造体
    /// Intentを初期化で消去しても残す用のデータ
    /// </summary>
    [System.Serializable]
    public class ResumeSaveData
    {
        public int m_ListCount;
        public int[] m_DungeonIdList = new int[DungeonSceneManger.m_DungeonIdListMax];

        public int m_MoveDistance;
        public float m_PositionY;
        public int m_Hp;
        public int m_Mana;
        public float m_DanceExp;
        public float m_SingerExp;
        public float m_AppealExp;
        public float m_ActingExp;

        public float m_Gold;

        public int m_DeathCountEnemy;

        public bool[] m_BonusList = new bool[16];

        public String m_MapFile;
        public int m_Floor;

        public void DeleteResumePlayerPrefs()
        {
            PlayerPrefs.DeleteKey("ResumeVer");
            PlayerPrefs.DeleteKey("ResumeSave1");
            PlayerPrefs.DeleteKey("ResumeTimeA1");
            PlayerPrefs.DeleteKey("ResumeTimeB1");
            PlayerPrefs.DeleteKey("ResumeSave2");
            PlayerPrefs.DeleteKey("ResumeTimeA2");
            PlayerPrefs.DeleteKey("ResumeTimeB2");
            PlayerPrefs.DeleteKey("ResumeNewId");
        }

        public void ResetResumeData()
        {
            for (int i = 0; i < DungeonSceneManger.m_DungeonIdListMax; i++)
            {
                m_DungeonIdList[i] = -1;
            }
            m_ListCount = 0;
            m_MoveDistance = -1;
            m_Hp = -1;
            m_Mana = -1;
            m_DanceExp = -1;
            m_SingerExp = -1;
            m_AppealExp = -1;
            m_ActingExp = -1;
            m_Gold = -1;

            for (int i = 0; i < 16; i++)
            {
                m_BonusList[i] = false;
            }
        }
    }
    

    private float m_ResumeSaveBorderDistance = 10;
    private float m_ResumeSaveBorder = 10;

    private const float m_ResumeSaveLimit = 15.0f;


    /// <summary>
    /// ふつうのデータを レジューム用データへ書き込みを行う
    /// </summary>
    public void SetNomalDataToResumeData( bool first = false )
		{
        if (first)
        {
            //ここで書かれるのは1フレーム目の場合
            m_ResumeSaveData.m_MoveDistance = 0;
            m_ResumeSaveData.m_PositionY = 0.0f;
        }
        else
        {
            m_ResumeSaveData.m_MoveDistance = (int)GetMoveDistance();
            m_ResumeSaveData.m_PositionY = m_UnitStatus.transform.position.y;

            if(GoalLine - m_ResumeSaveData.m_MoveDistance <= m_ResumeSaveLimit)
            {
                m_ResumeSaveData.m_MoveDistance = GoalLine - (int)m_ResumeSaveLimit;
            }
        }
        m_ResumeSaveData.m_Hp = m_UnitStatus.Hp;
        m_ResumeSaveData.m_Mana = m_Player.BombEnergy;

        m_ResumeSaveData.m_DeathCountEnemy = m_DeathCountEnemy;

        int defMaxGold = 200;

        if (0.0f < m_ResumeSaveData.m_DanceExp && defMaxGold < Mathf.Abs(m_UnitStatus.m_DanceExp - m_ResumeSaveData.m_DanceExp))
        {
            int disExp = (int)Mathf.Min(m_ResumeSaveData.m_DanceExp, m_UnitStatus.m_DanceExp);
            m_ResumeSaveData.m_DanceExp = disExp;
            m_UnitStatus.m_DanceExp = disExp;
        }
        else
        {
            m_ResumeSaveData.m_DanceExp = m_UnitStatus.m_DanceExp;
        }

        if (0.0f < m_ResumeSaveData.m_SingerExp && defMaxGold < Mathf.Abs(m_UnitStatus.m_SingerExp - m_ResumeSaveData.m_SingerExp))
        {
            int disExp = (int)Mathf.Min(m_ResumeSaveData.m_SingerExp, m_UnitStatus.m_SingerExp);
            m_ResumeSaveData.m_SingerExp = disExp;
            m_UnitStatus.m_SingerExp = disExp;
        }
        else
        {
            m_ResumeSaveData.m_SingerExp = m_UnitStatus.m_SingerExp;
        }

        if (0.0f < m_ResumeSaveData.m_AppealExp && defMaxGold < Mathf.Abs(m_UnitStatus.m_AppealExp - m_ResumeSaveData.m_AppealExp))
        {
            int disExp = (int)Mathf.Min(m_ResumeSaveData.m_AppealExp, m_UnitStatus.m_AppealExp);
            m_ResumeSaveData.m_AppealExp = disExp;
            m_UnitStatus.m_AppealExp = disExp;
        }
        else
        {
            m_ResumeSaveData.m_AppealExp = m_UnitStatus.m_AppealExp;
        }

        if (0.0f < m_ResumeSaveData.m_ActingExp && defMaxGold < Mathf.Abs(m_UnitStatus.m_ActingExp - m_ResumeSaveData.m_ActingExp))
        {
            int disExp = (int)Mathf.Min(m_ResumeSaveData.m_ActingExp, m_UnitStatus.m_ActingExp);
            m_ResumeSaveData.m_ActingExp = disExp;
            m_UnitStatus.m_ActingExp = disExp;
        }
        else
        {
            m_ResumeSaveData.m_ActingExp = m_UnitStatus.m_ActingExp;
        }

        //お金も上振れを防ぐ
        int defMaxGold2 = 20000;
        if (defMaxGold2 < Mathf.Abs(m_UnitStatus.m_Gold - m_ResumeSaveData.m_Gold))
        {
            int disGold = (int)Mathf.Min(m_ResumeSaveData.m_Gold, m_UnitStatus.m_Gold);
            m_ResumeSaveData.m_Gold = disGold;
            m_UnitStatus.m_Gold = disGold;
        }
        else
        {
            m_ResumeSaveData.m_Gold = m_UnitStatus.m_Gold;
        }

        //ボーナス
        for (int i = 0; i < 16; i++)
        {
            m_ResumeSaveData.m_BonusList[i] = m_BonusManager.GetFlag(m_BonusManager.GetFlagNo(i));
        }

        //マップ再開用 フロアと種類保存
        m_ResumeSaveData.m_MapFile = m_MapFile;
        m_ResumeSaveData.m_Floor = m_Floor;
    }

    /// <summary>
    /// レジューム用データを ふつうのデータ へ 書き込みを行う
    /// </summary>
    public void SetResumeDataToNomalData()
    {
        m_ScrollMap.MoveDistance = m_ResumeSaveData.m_MoveDistance;
        m_ScrollMap.SetStageTransform(-m_ResumeSaveData.m_MoveDistance);

        m_GenerateBorder = m_ResumeSaveData.m_MoveDistance;
        m_ResumeSaveBorder = m_ResumeSaveData.m_MoveDistance;
    }

    /// <summary>
    /// レジュームの挙動
    /// </summary>
    public bool LoadResumeData()
    {
        int id = GetResumeDataId();

        string keyA = "ResumeTimeA" + id;
        string keyB = "ResumeTimeB" + id;
        string keyC = "ResumeSave" + id;

        int y_m_d = PlayerPrefs.GetInt(keyA, -1);
        int h_m_s = PlayerPrefs.GetInt(keyB, -1);

        ResumeSaveData loadData = LoadResumeBinary<ResumeSaveData>(keyC, y_m_d + h_m_s);

        //読み込めなかった場合はレジュームしない
        if (loadData == null)
        {
            return false;
        }

        m_ResumeSaveData = loadData;


        //レジューム時にマップデータが違っていた場合はレジュームしない
        if( m_ResumeSaveData.m_MapFile != m_MapFile || m_ResumeSaveData.m_Floor != m_Floor )
        {
            return false;
        }


        //その他データレジューム
        SetResumeDataToNomalData();


        //次に書き込むデータの待機場所
        if(id == 0)
        {
            m_ResumeNextId = 1;
        }
        else if(id == 1)
        {
            m_ResumeNextId = 2;
        }


        return true;
    }

    public T LoadResumeBinary<T>(string key, int passKey)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return default(T);
        }

        passKey = CheckCharOverflow(passKey);

        string load = PlayerPrefs.GetString(key);
        byte[] data = Convert.FromBase64String(load);

        for (int i = 0; i < data.Length; i++)
        {
            data[i] = (byte)(data[i] - passKey);
            passKey = CheckCharOverflow(passKey + 2);
        }

        T t;
        try
        {
            t = JsonUtility.FromJson<T>(System.Text.Encoding.UTF8.GetString(data));
        }
        catch (ArgumentException)
        {
            return default(T);
        }

        return t;
    }

    private int CheckCharOverflow(int baseNum)
    {
        for (; 65535 < baseNum;)
        {
            baseNum -= (65535);
        }

        for (; baseNum < 0; )
        {
            baseNum += (65535);
        }

        return baseNum;
    }

    public GeneralWindowUIControl CreateGeneralWindow()
    {
        GameObject windowObject = Instantiate(m_GeneralWindow) as GameObject;
        windowObject.transform.SetParent(m_PopUpCanves.transform, false);
        GeneralWindowUIControl generalWindow = windowObject.GetComponent<GeneralWindowUIControl>();
        return generalWindow;
    }

    public GeneralConfirmWindowUIControl CreateGeneralConfirmWindow( GameObject overrideCanvasSetting = null)
    {
        GameObject windowObject = Instantiate(m_GeneralConfirmWindow) as GameObject;
        if (overrideCanvasSetting != null)
        {
            windowObject.transform.SetParent(overrideCanvasSetting.transform, false);
        }
        else
        {
            windowObject.transform.SetParent(m_PopUpCanves.transform, false);
        }

        GeneralConfirmWindowUIControl GeneralConfirmWindow = windowObject.GetComponent<GeneralConfirmWindowUIControl>();
        return GeneralConfirmWindow;
    }

    public GameObject GetPopUpCanvas()
    {
        return m_PopUpCanves.gameObject;
    }

    public void OpenShopWindow(DungeonRestartUIControl restartUI)
    {
        m_ShopWindow = (Instantiate(m_ShopObject) as GameObject).GetComponent<DungeonShopWindow>();
        m_ShopWindow.transform.SetParent(m_PopUpCanves.transform, false);
        m_ShopWindow.Init(this, restartUI);
    }

    public void CloseConfirmUiData(DungeonRestartUIControl restartUI)
    {
        m_RestartUIControl.m_UIAniManager.Open(m_RestartUIControl.m_UIAniManager.SlowFadeTime, false);
    }
}

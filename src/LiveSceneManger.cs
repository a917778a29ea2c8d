/*
 * Runs one live from loading to return: Update drives a state machine whose Init step starts
 * CoInit, and CoInit jumps the state to LiveStart when loading ends. Loading fetches the live
 * list, picks the chosen song and stage, installs the song's files, dresses the unit and binds
 * audio. LiveStart builds an EventManager for the live script. Run then updates it and
 * LiveEventManager each frame until the script empties. The script's SystemCommand calls open and
 * close the window in which the music game runs and the pause menu can be tapped. LiveEnd runs
 * CoEndAction, which fades out, frees the live's audio and loads Home.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/* ライブシーンマネージャー
 * Runs the Live scene: reads the live chosen in Home (Live* PlayerPrefs), dresses the unit, plays
 * the live script through EventManager (EventType.Live) with LiveEventManager's timed events, starts
 * the music game (LiveGameManager) when the script starts the song, and returns to Home when the
 * script ends or the player gives up: to its live menu, or its top menu after the dungeon's story.
 */
public class LiveSceneManger : MonoBehaviour
{
    /// <summary>シーンの状態管理用</summary>
    enum State
    {
        Init,               //初期化
        InitWait,           //初期化待機
        LiveStart,          //ライブ開始
        Run,                //ライブ中
        LiveEnd,            //ライブ終了
        NextSceneWait,      //次へのシーン遷移待機中
    }

    /// <summary>ライブスクリプトの SystemCommand (P1)</summary>
    enum SystemCommandId
    {
        MusicStart = 0,     //曲の開始: 音楽ゲーム開始、メニュー操作可
        MusicEnd = 1,       //曲の終了: 音楽ゲーム停止、メニュー操作不可
    }

    /// <summary>
    /// Update advances this with ++, so the State members must keep their declared order.
    /// </summary>
    [SerializeField]    private State m_State;
    /// <summary>
    /// True from a pause until CoResume's countdown ends; it blocks new taps and a second pause.
    /// </summary>
    [SerializeField]    private bool m_Pause;

    /// <summary>
    /// Used offline and until live/getLiveInfo.php answers: the live that LiveGameManager's chart
    /// belongs to (music id 1).
    /// </summary>
    [SerializeField]    private BGMData m_BGMData = new BGMData { m_Id = 1, m_CpkName = "bgm_001", m_SheetName = "bgm_001", m_QueName = "Bgm_001_BW", m_LiveScriptFileName = "blackorwhite" };
    /// <summary>
    /// An empty file name is what LiveEventInit gets offline, or until the server answers.
    /// </summary>
    [SerializeField]    private LiveStageData m_StageData = new LiveStageData { m_Id = 0, m_FileName = string.Empty };

    [SerializeField]    private GameObject m_EventManagerPrefab;
    private EventManager m_EventManager;

    [SerializeField]    private LiveGameManager m_LiveGameManager;
    [SerializeField]    private LiveEventManager m_LiveEventManager;

    [Header("ユニット関係")]
    [SerializeField]    private GameObject m_Unit;
    private PlayerModelManager m_UnitModel;

    [Header("メニューボタン")]
    [SerializeField]    private GameObject m_PauseButton;
    [SerializeField]    private float m_ButtonOpenTime = 3.0f;   //タップで開いてから閉じるまでの秒数
    /// <summary>
    /// Seconds left before the tapped menu button closes; zero or below means closed.
    /// </summary>
    private float m_ButtonOpenTimer;
    /// <summary>
    /// True only between the script's MusicStart and MusicEnd commands; taps and pausing are
    /// ignored outside that window.
    /// </summary>
    private bool m_ButtonEnable;

    [Header("Pause")]
    [SerializeField]    private GameObject m_PauseConfirmPrefab;
    [SerializeField]    private Canvas m_SystemCanvas;
    private LivePauseUIControl m_pauseUIControl;

    [Header("その他")]
    [SerializeField]    private Camera m_MainCamera;
    [SerializeField]    private GameObject m_MainLight;
    [SerializeField]    private Image m_FadeObject;

    void Awake()
    {
        // 音楽ゲームは曲の開始まで止めておく
        m_LiveGameManager.enabled = false;
    }

    void Start()
    {
        m_PauseButton.SetActive(false);
        // The script fades the stage in (CrossFadeAlpha).
        m_FadeObject.canvasRenderer.SetAlpha(1.0f);
    }

    void Update()
    {
        switch (m_State)
        {
            case State.Init:
                StartCoroutine(CoInit());
                // Init becomes InitWait, so CoInit is started only once; CoInit itself sets
                // LiveStart when it finishes.
                m_State++;
                break;
            case State.InitWait:
                break;

            case State.LiveStart:
                LiveStart();
                m_State++;
                break;

            case State.Run:
                UpdateRun();
                break;

            case State.LiveEnd:
                StartCoroutine(CoEndAction());
                m_State++;
                break;
            case State.NextSceneWait:
                break;
        }
    }

    private IEnumerator CoInit()
    {
        yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.FullScreen, LoadWait.InputType.Lock));

        // ホームで選んだライブ
        int musicId = PlayerPrefs.GetInt("LiveMusicId", -1);
        // The -1 defaults match no list entry, so with no saved choice the first song and stage
        // are used online. Offline both ids go unused.
        int stageId = PlayerPrefs.GetInt("LiveStageId", -1);

        // Offline the whole server block is skipped and the serialized defaults above stay in use.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "live/getLiveInfo.php", postData, true));

            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<LiveData> result = null;
            try
            {
                // A body that fails to decode shows E154, a null result shows E154U, and any
                // status but 200 shows "E" plus that code, for example E500.
                result = packer.Unpack<ConnectionResult<LiveData>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E154, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E154 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // An id that is not in the list (the dungeon story sends stage 0) takes the first
            // entry, as the live menu does.
            m_BGMData = result.m_Data.m_BGMList[0];
            foreach (BGMData bgm in result.m_Data.m_BGMList)
            {
                if (bgm.m_Id == musicId) m_BGMData = bgm;
            }
            m_StageData = result.m_Data.m_StageList[0];
            foreach (LiveStageData stage in result.m_Data.m_StageList)
            {
                if (stage.m_Id == stageId) m_StageData = stage;
            }

            // 曲データ取得
            postData = new WWWForm();
            // Asks only for the files tagged with the chosen song's cpk name, for example
            // bgm_001.cpk.
            postData.AddField("request_type", 2);
            postData.AddField("tag", m_BGMData.m_CpkName + ".cpk");
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "/version/getFileVersionList.php", postData, false));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }
            ConnectionResult<FileVersionData[]> versions = null;
            try
            {
                versions = packer.Unpack<ConnectionResult<FileVersionData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E128, false));
                yield break;
            }
            if (versions == null || versions.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + (versions == null ? ErrorCodeList.Code.E128 + "U" : "E" + versions.m_Status.m_Code), false));
                yield break;
            }
            // The installer is told the file count before each file is queued with its version and
            // MD5.
            Lib.FileInstall.ReadyInstall(versions.m_Data.Length);
            foreach (FileVersionData file in versions.m_Data)
            {
                Lib.FileInstall.Install(DataPath.ResourceServerAddress + "media/" + DataPath.Platform + "/" + file.m_Filename, DataPath.FileInstallPath + file.m_Filename, file.m_Version, file.m_MD5);
            }
            // Waits for as long as IsInstalled() reports true, and leaves the coroutine at once if
            // IsInstallFailed() reports a failure.
            while (Lib.FileInstall.IsInstalled())
            {
                if (Lib.FileInstall.IsInstallFailed())
                {
                    yield break;
                }
                yield return null;
            }
        }
        // The bar moves in steps: 0.30 after the data, 0.60 after the model, 0.80 after the audio,
        // and 1.00 after the live events.
        LoadWait.UpdateBar(0.30f);

        // ライブ用の衣装を着せる
        int accessoryId = PlayerPrefs.GetInt("LiveAccessoryId", -1);
        Dictionary<int, string> modelData = new Dictionary<int, string>();
        modelData.Add(PlayerPrefs.GetInt("LiveHeadId", GameId.Defines.m_DEFAULT_COSTUME_ID), PlayerPrefs.GetString("LiveHeadName", GameId.Defines.m_DEFAULT_COSTUME_NAME));
        modelData.Add(PlayerPrefs.GetInt("LiveUpperBodyId", GameId.Defines.m_DEFAULT_COSTUME_UPPERBODY_ID), PlayerPrefs.GetString("LiveUpperBodyName", GameId.Defines.m_DEFAULT_COSTUME_NAME));
        modelData.Add(PlayerPrefs.GetInt("LiveUnderBodyId", GameId.Defines.m_DEFAULT_COSTUME_UNDERBODY_ID), PlayerPrefs.GetString("LiveUnderBodyName", GameId.Defines.m_DEFAULT_COSTUME_NAME));
        // Dictionary.Add throws on a repeated key, so the four parts need distinct ids. With no
        // accessory (an id of 0 or below) the key is -1.
        modelData.Add((accessoryId > 0) ? accessoryId : -1, PlayerPrefs.GetString("LiveAccessoryName", string.Empty));

        m_UnitModel = m_Unit.GetComponent<PlayerModelManager>();
        m_UnitModel.Init(modelData);
        while (m_UnitModel.Loading)
        {
            yield return null;
        }
        LoadWait.UpdateBar(0.60f);

        //音データ準備
        Lib.AudioManager.BindFile(SoundDataName.SoundInstallPath + m_BGMData.m_CpkName + ".cpk");
        Lib.AudioManager.BindFile(SoundDataName.SystemSEPck.m_InstallPath);
        Lib.AudioManager.BindFile(SoundDataName.LiveGameSEPck.m_InstallPath);
        // The cue sheets below are added only after every bind has finished.
        while (Lib.AudioManager.IsBinding())
        {
            yield return null;
        }
        Lib.AudioManager.AddCueSheet(m_BGMData.m_SheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.System_SE_CueSheetName);
        Lib.AudioManager.AddCueSheet(SoundDataName.LiveGame_SE_CueSheetName);
        LoadWait.UpdateBar(0.80f);

        // ライブイベント(パーティクル・ステージ移動・歌声)
        yield return StartCoroutine(m_LiveEventManager.LiveEventInit(m_BGMData.m_LiveScriptFileName, m_StageData.m_FileName));

        LoadWait.UpdateBar(1.00f);
        LoadWait.LoadEnd();

        // Set directly rather than by ++, because Update leaves InitWait alone.
        m_State = State.LiveStart;
    }

    /// <summary>
    /// ライブスクリプトを開始する
    /// </summary>
    private void LiveStart()
    {
        // Built only after loading, so the script starts with the unit, audio and stage ready.
        // SetParent with false keeps the prefab's local transform.
        m_EventManager = Instantiate(m_EventManagerPrefab).GetComponent<EventManager>();
        m_EventManager.transform.SetParent(transform, false);
        m_EventManager.AddEvent(EventManager.EventType.Live, m_BGMData.m_LiveScriptFileName, m_Unit, m_MainCamera, m_MainLight);
    }

    private void UpdateRun()
    {
        // The script and the timed events are stepped by hand here, and only in the Run state.
        m_EventManager.ManualUpdate();
        m_LiveEventManager.LiveEventUpdate();

        // タップで開いたメニューボタンを閉じる
        if (0.0f < m_ButtonOpenTimer)
        {
            // Counts in scaled time. At m_ButtonOpenTime 3.0 the button closes about three game
            // seconds after the last tap.
            m_ButtonOpenTimer -= Time.deltaTime;
            if (m_ButtonOpenTimer <= 0.0f)
            {
                m_PauseButton.SetActive(false);
            }
        }

        // スクリプトが終わったらライブ終了
        if (m_EventManager.IsEmpty())
        {
            // Reached both at the natural end of the script and when PauseConfirm(false) sets
            // LiveEnd directly.
            m_State = State.LiveEnd;
        }
    }

    /// <summary>
    /// ライブスクリプトからのシステムコマンド
    /// </summary>
    public void SystemCommand(int command)
    {
        // Any int that is not 0 or 1 falls to the default case and is only logged.
        switch ((SystemCommandId)command)
        {
            case SystemCommandId.MusicStart:
                // The music game plays the song itself and times its notes on it.
                if (DebugManager.UseLiveGameOn())
                {
                    m_LiveGameManager.enabled = true;
                }
                else
                {
                    Lib.AudioManager.PlayBGM(m_BGMData.m_SheetName, m_BGMData.m_QueName, false);
                }
                // 歌唱タイミングの基準
                m_UnitModel.Restart();
                // The model restarts first, and its top animator then becomes LiveEventManager's
                // time base.
                m_LiveEventManager.TimeInit(m_UnitModel.GetTopObjectAnimator());
                // From here until MusicEnd, taps can open the menu button and pause the game.
                m_ButtonEnable = true;
                break;

            case SystemCommandId.MusicEnd:
                m_LiveGameManager.enabled = false;
                m_ButtonEnable = false;
                // A zero timer and a hidden button close any menu that is open now, so none
                // lingers after the song.
                m_ButtonOpenTimer = 0.0f;
                m_PauseButton.SetActive(false);
                break;

            default:
                Debug.LogError("SystemCommand Not Found : " + command);
                break;
        }
    }

    /// <summary>
    /// キャラをタップした位置にメニューボタンを開く
    /// </summary>
    public void ButtonSetOpen(Vector3 pos)
    {
        // Ignores taps outside Run, during a pause, or outside the song window.
        if (m_State != State.Run || m_Pause || !m_ButtonEnable)
        {
            return;
        }

        m_PauseButton.transform.position = pos;
        m_PauseButton.SetActive(true);
        // A new tap moves the button and restarts the full countdown.
        m_ButtonOpenTimer = m_ButtonOpenTime;
    }

    public void OnClick_PauseButton()
    {
        if (m_State != State.Run || m_Pause || !m_ButtonEnable)
        {
            return;
        }

        // The BGM is paused and timeScale is set to 0, which freezes the scaled timers, so the
        // countdown in CoResume must use unscaled time.
        Lib.AudioManager.PauseBGM(true);
        Time.timeScale = 0;
        // Setting m_Pause first makes the guards above and OnApplicationPause reject re-entry
        // while the window is open.
        m_Pause = true;
        m_ButtonOpenTimer = 0.0f;
        m_PauseButton.SetActive(false);

        CreatePauseConfirmWindow();
    }

    /// <summary>
    /// ポーズ確認画面を作成する
    /// </summary>
    private void CreatePauseConfirmWindow()
    {
        m_pauseUIControl = (Instantiate(m_PauseConfirmPrefab) as GameObject).GetComponent<LivePauseUIControl>();

        // false keeps the prefab's own layout under the system canvas.
        m_pauseUIControl.transform.SetParent(m_SystemCanvas.transform, false);
        m_pauseUIControl.Init(this);
    }

    /// <summary>
    /// ポーズ確認ウィンドウの選択: 続ける(true) か 諦める(false)
    /// </summary>
    public void PauseConfirm(bool resume)
    {
        // Choices made after the live has left Run are ignored.
        if (m_State != State.Run)
        {
            return;
        }

        if (resume)
        {
            // The window is passed in because the field is cleared below, before the countdown
            // runs.
            StartCoroutine(CoResume(m_pauseUIControl));
        }
        else
        {
            // CoEndAction restores the time scale and the BGM.
            m_State = State.LiveEnd;
        }
        m_pauseUIControl = null;
    }

    /// <summary>
    /// Counts down on the pause window's numbers (index 2, 1, 0 shows 3, 2, 1), one second each in
    /// unscaled time, then restarts time and the song. Numbers the window no longer has are skipped.
    /// </summary>
    private IEnumerator CoResume(LivePauseUIControl pauseUI)
    {
        for (int i = pauseUI.CountDown.Length - 1; 0 <= i; --i)
        {
            if (!pauseUI.CountDown[i])
            {
                continue;
            }
            SetActiveCountDown(pauseUI, i, true);
            yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(1.0f));
            SetActiveCountDown(pauseUI, i, false);
        }

        // If the live ended during the countdown, CoEndAction owns the time scale and the BGM, so
        // they are left alone here.
        if (m_State != State.Run)
        {
            yield break;
        }
        System.GC.Collect();
        Time.timeScale = 1;
        Lib.AudioManager.PauseBGM(false);
        // Cleared last, so taps and pausing stay blocked until the song has resumed.
        m_Pause = false;
    }

    private void SetActiveCountDown(LivePauseUIControl pauseUI, int index, bool active)
    {
        // The three arrays share indexes, so the two circle arrays must be at least as long as
        // CountDown. Null entries are skipped.
        foreach (GameObject[] list in new GameObject[][] { pauseUI.CountDown, pauseUI.CountDownCircle, pauseUI.CountDownCircleBack })
        {
            if (list[index])
            {
                list[index].SetActive(active);
            }
        }
    }

    /// <summary>
    /// Lets the live script fade the full-screen image that Start set opaque.
    /// </summary>
    public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
    {
        m_FadeObject.CrossFadeAlpha(alpha, duration, ignoreTimeScale);
    }

    /// <summary>
    /// 終了処理: フェードアウトして、ホームに戻る
    /// </summary>
    private IEnumerator CoEndAction()
    {
        // StartCoroutine runs up to this yield and returns, Update moves the state to
        // NextSceneWait, and teardown only begins on the next frame.
        yield return null;

        m_LiveGameManager.enabled = false;
        m_PauseButton.SetActive(false);

        float time = 0.5f;
        // A live given up from the pause menu still has its BGM paused; unpausing it lets the
        // fade-out act on it.
        Lib.AudioManager.PauseBGM(false);
        Lib.AudioManager.FadeOutBGM_All(time);
        // ignoreTimeScale is true because timeScale may still be 0 after giving up. The extra 0.01
        // s in the wait lets the fade finish.
        m_FadeObject.CrossFadeAlpha(1.0f, time, true);
        yield return StartCoroutine(WaitForSecondsUnscaleTime.Wait(time + 0.01f));

        // イベント終了
        Destroy(m_EventManager.gameObject);
        m_LiveEventManager.LiveEventEnd();

        //音再生中は待つ
        while (Lib.AudioManager.IsPlayingVoice())
        {
            yield return null;
        }

        //音開放
        Lib.AudioManager.RemoveCueSheet(m_BGMData.m_SheetName);
        Lib.AudioManager.RemoveCueSheet(SoundDataName.LiveGame_SE_CueSheetName);
        Lib.AudioManager.UnBindFile(SoundDataName.SoundInstallPath + m_BGMData.m_CpkName + ".cpk");
        Lib.AudioManager.UnBindFile(SoundDataName.LiveGameSEPck.m_InstallPath);

        //ファイル開放
        Lib.FileManager.UnLoad();

        //ゲーム再開
        Time.timeScale = 1.0f;

        // ライブメニューから始めたライブなら、ホームはライブメニューから始める (ダンジョンのストーリーからはトップメニュー)
        PlayerPrefs.SetInt(GameId.Defines.m_LiveModeBack, UserData.GetInstance().GetLiveDreamEndingAdv() ? 0 : 1);
        UserData.GetInstance().SetLiveDreamEndingAdv(false);
        LoadWait.AutoLoad(SceneName.Home);
    }

    void OnApplicationPause(bool pause)
    {
        // Pauses only if the game is not paused already. OnClick_PauseButton's own guard also
        // drops this outside the song window.
        if (pause && !m_Pause)
        {
            OnClick_PauseButton();
        }
    }

    void OnApplicationFocus(bool flag)
    {
        // Losing focus pauses the game just as the application pausing does. Regaining focus
        // passes false, which does nothing.
        OnApplicationPause(!flag);
    }

    private static LiveSceneManger m_Instance = null;
    /// <summary>
    /// Found once by search, then cached until OnDestroy.
    /// </summary>
    public static LiveSceneManger GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = GameObject.FindObjectOfType<LiveSceneManger>();
        }
        return m_Instance;
    }

    void OnDestroy()
    {
        // Cleared so that a later Live scene finds its own manager instead of a destroyed one.
        m_Instance = null;
    }
}

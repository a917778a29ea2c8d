/*
 * Runs the title screen. A per-frame phase machine fades the scene in, waits for a start press,
 * and once the title story system reports finished, fades out and loads the next scene. A start
 * press builds a persistent setup object, then shows the terms-of-use panel on a device with no
 * stored id, or logs in with the credentials kept in PlayerPrefs; CreateUser registers a new
 * account from a nickname. Login and account creation both copy the server's account data into
 * PlayerPrefs and the UserData singleton, may ask for a birthday, download the listed asset files,
 * and then start the tutorial story or end the scene. Login can also offer to resume saved dungeon
 * progress and deletes it on the server when declined; the inherit, cache-clearing and web view
 * dialogs hang off the same canvas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleSceneManager : MonoBehaviour
{
    //-------------------------------------------
    // PRIVATE VARIABLE(S) - ASSIGNED PROPERTIES(INITIALIZE ON INSPECTOR)
    //-------------------------------------------
    [SerializeField]
    private Phase m_Phase;

    /// <summary>
    /// Parent for every dialog and input panel this class creates. Its blocksRaycasts is turned on
    /// only after the opening fade in CoInit, so title input stays blocked until then.
    /// </summary>
    [SerializeField]
	private CanvasGroup m_OperateCanvasGroup;

    [SerializeField]
    private GameObject m_AgreeTermsOfUseUIPrefab;

    [SerializeField]
    private GameObject m_NickNameInputUIPrefab;

    [SerializeField]
    private GameObject m_BirthdayInputUIPrefab;

    /// <summary>
    /// Full-screen image whose alpha is cross-faded: to 0 in CoInit to reveal the title, and back
    /// to 1 before each scene load.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image m_FadeObject;

    /// <summary>
    /// Blocks repeat presses of OnClick_Start once a start sequence has begun. CoInit and
    /// ResetCreatingUser clear it. An early exit from the login or user-creation coroutines leaves
    /// it set.
    /// </summary>
    [SerializeField]
    private bool m_CreatingUser = false;

    [SerializeField]
    private UnityEngine.UI.Text m_VersionText;

    [SerializeField]
    private UnityEngine.UI.Text m_DebugVersionText;

    [SerializeField]
    private UnityEngine.UI.Text m_ConnectTo;

    [SerializeField]
    private GameObject m_GeneralWindowPrefab;

    /// <summary>
    /// Shared by the install tips page and the page opened by OnClick_OpenWebView. Each path
    /// creates one only while this is null, and both close paths destroy it and set it back to
    /// null.
    /// </summary>
    [SerializeField]
    private WebViewObject m_WebViewObject;

    [SerializeField]
    private GameObject m_WebViewCanvas;

    [SerializeField]
    private GameObject m_GeneralConfirmWindowLarge;

    /// <summary>
    /// Taken from the login reply and cleared when the resume is declined or its stored version
    /// does not match. CoEndAction sends the player to the Dungeon scene whenever it is true.
    /// </summary>
    [SerializeField]
    private bool m_ResumeFlag = false;

    [SerializeField]
    private GameObject m_GeneralConfirmWindowPrefab;

    /// <summary>
    /// Handle of the server-side resume deletion started by DisableResume, kept so CoLogin can wait
    /// for that request before installing files.
    /// </summary>
    [SerializeField]
    private Coroutine m_ConfirmConnectCoroutine;

    /// <summary>
    /// Stops a second inherit warning from opening; only CloseInheritWindow clears it.
    /// </summary>
    [SerializeField]
    private bool m_IsInheriting = false;

    /// <summary>
    /// Same guard for the clear-cache dialog, cleared by its No button or by the result window's
    /// event.
    /// </summary>
    [SerializeField]
    private bool m_OpenClearCasheWindow = false;

    [SerializeField]
    private GameObject m_InheritInputWindow;

    [SerializeField]
    private GameObject m_SetupAssetDataPrefab;

    /// <summary>
    /// Created on each start press and kept across scene loads; the tag lets the next press find
    /// and replace it.
    /// </summary>
    private GameObject m_SetupAssetData;

    private ISetupSystemData m_SetupAssetDataSetupComponent;
    //-------------------------------------------
    // PRIVATE VARIABLE(S) - RUNTIME
    //-------------------------------------------
    private int m_DeviceScreenWidth          = 0;
    /// <summary>
    /// Together with the width above, cached by SetQuality from stored prefs or, on first run, from
    /// Screen; OnClick_Start writes positive values back to prefs.
    /// </summary>
    private int m_DeviceScreenHeight          = 0;

    /// <summary>
    /// Steps of the title scene as driven by Update: BlackoutInitWait starts CoInit once,
    /// InstallWait idles while it runs, Main polls the story system, NextSceneLoad idles while the
    /// scene changes.
    /// </summary>
    private enum Phase : int
    {
        None = 0,
        BlackoutInitWait = 1,
        InstallWait = 2,
        Main = 3,
        NextSceneLoad = 4,
    }
    //-------------------------------------------
    // PRIVATE METHOD(S) - COMMON(UNITY)
    //-------------------------------------------
    private void Start()
	{
        // The serialized phase is overwritten here, so every scene start runs the init step on the
        // first Update.
        m_Phase = Phase.BlackoutInitWait;
		m_VersionText.text = GameId.Defines.m_VersionString;

        // Resolution and frame rate are applied here in Start, before the fade-in that Update
        // begins.
        this.SetQuality();
        
        // Build info and server name are written only when DebugManager allows it; otherwise these
        // texts keep their inspector content.
        if (DebugManager.ShowDebugVersion())
        {
            m_DebugVersionText.gameObject.SetActive(true);
            m_DebugVersionText.text = "BuildVersion:" + DebugVersion.m_BuildVersion + "  BuildDate:" + DebugVersion.m_BuildDate;
            m_ConnectTo.text = "Server:" + DebugManager.GetServerName();

        }
    }
    
    private void Update()
    {
        switch (m_Phase)
        {
            case Phase.BlackoutInitWait:
                // The phase moves on in the same frame, so CoInit is started just once.
                StartCoroutine(CoInit());
                m_Phase = Phase.InstallWait;
                break;
            case Phase.InstallWait:
                break;
            case Phase.Main:
                // Polled each frame. CoEndAction sets NextSceneLoad before its first yield, and
                // StartCoroutine runs it up to that yield at once, so one end sequence starts.
                if (AdvSceneStarter_TitleScene.GetInstance().IsFinishedAdvSystem == true)
                {
                    StartCoroutine(CoEndAction());
                }
                break;
            case Phase.NextSceneLoad:
                break;

            default:
                break;
        }
    }
    //-------------------------------------------
    // PUBLIC METHOD(S) - COMMON
    //-------------------------------------------
    //-------------------------------------------
    // PUBLIC METHOD(S) - CUSTOM
    //-------------------------------------------
    public void OpenCreateUserWindow()
    {
        // 端末にuserIDが保存されていない時だけ入力ウィンドウ表示
        if (false == PlayerPrefs.GetString("user_id").Equals(string.Empty))
        {
            return;
        }

        // GetString returns an empty string for a missing key, so the nickname panel opens only
        // when no id or an empty id is stored. The panel is parented without keeping world
        // position and receives this manager through Init.
        GameObject obj;
        obj = GameObject.Instantiate<GameObject>(m_NickNameInputUIPrefab);
        obj.transform.SetParent(m_OperateCanvasGroup.transform, false);
        NickNameInputUIControl nickNameInputUIControl;
        nickNameInputUIControl = obj.GetComponent<NickNameInputUIControl>();
        nickNameInputUIControl.Init(this);
    }//OpenCreateUserWindow
    //-------

    public void ResetCreatingUser()
    {
        // Re-opens OnClick_Start after a start sequence has stopped part way.
        m_CreatingUser = false;
    }//ResetCreatingUser
    //-------

    public void OnClick_Start()
    {
        if (m_CreatingUser == true)
        {
            return;
        }

        {
            GameObject existingSetupAssetData;
            // One SetupAssetData object is kept. A copy left from an earlier press or an earlier
            // visit to this scene survives scene loads, so it is found by tag and destroyed before
            // the new one is made.
            existingSetupAssetData = GameObject.FindGameObjectWithTag("SetupAssetData");

            if (existingSetupAssetData != null)
            {
                Destroy(existingSetupAssetData);
            }
        
            m_SetupAssetData = GameObject.Instantiate<GameObject>(m_SetupAssetDataPrefab);
            m_SetupAssetData.tag = "SetupAssetData";

            DontDestroyOnLoad(m_SetupAssetData);

            // The component is looked up by its type-name string and cast, and Init runs right
            // away.
            m_SetupAssetDataSetupComponent = (ISetupSystemData)m_SetupAssetData.GetComponent("ISetupSystemData");
            m_SetupAssetDataSetupComponent.Init();
        }
        

        Lib.AudioManager.PlaySE(SoundDataName.Local_CueSheetName, SoundDataName.Local_SE_144, -1, 1.0f , false);
        // Set after the setup object exists, so a second tap returns at the guard above.
        m_CreatingUser = true;

        // Writes the size cached by SetQuality back to prefs; a zero or negative value is skipped.
        if (0 < m_DeviceScreenWidth)
        {
            PlayerPrefs.SetInt(GameId.Defines.m_DeviceScreenWidth, m_DeviceScreenWidth);
        }
        if (0 < m_DeviceScreenHeight)
        {
            PlayerPrefs.SetInt(GameId.Defines.m_DeviceScreenHeight, m_DeviceScreenHeight);
        }

        // Uses HasKey, not an empty check. With no id key the terms-of-use panel opens and
        // receives this manager. With a stored id the saved credentials go into UserData and the
        // login coroutine starts.
        if (false == PlayerPrefs.HasKey("user_id"))
        {
            GameObject obj;
            obj = GameObject.Instantiate<GameObject>(m_AgreeTermsOfUseUIPrefab);
            obj.transform.SetParent(m_OperateCanvasGroup.transform, false);
            TermsOfUseUIControl termsOfUseUIControl;
            termsOfUseUIControl = obj.GetComponent<TermsOfUseUIControl>();
            termsOfUseUIControl.Init(this);
        }
        else
        {
            UserData userData = UserData.GetInstance();
            userData.UserID     = PlayerPrefs.GetString("user_id");
            userData.Password   = PlayerPrefs.GetString("password");
            userData.Token      = PlayerPrefs.GetString("token");
            userData.NickName   = PlayerPrefs.GetString("nickname");
            StartCoroutine(this.CoLogin());
        }

    }//OnClick_Start
    //-------

    private IEnumerator CoEndAction()
    {
		// The phase changes before the first yield, so Update stops starting further end
		// sequences.
		m_Phase = Phase.NextSceneLoad;

        float fadeTime = 0.5f;
        Lib.AudioManager.FadeOutBGM_All(fadeTime);
		m_FadeObject.CrossFadeAlpha(1.0f, fadeTime, false);
		// Waits the fade length plus 0.01 s (0.51 s) so the screen is fully covered before audio
		// is removed and the scene changes.
		yield return new WaitForSeconds(fadeTime+0.01f);

        Lib.AudioManager.RemoveCueSheet(SoundDataName.Local_CueSheetName);
        PlayerPrefs.SetInt(GameId.Defines.m_LiveModeBack, 0);
        
        // A Home tutorial flag of 0 (including a missing key) or a pending resume loads Dungeon. A
        // flag of 1 with no resume loads Home.
        if (0 == PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString()) || true == m_ResumeFlag)
        {
            //通常の遷移
            LoadWait.AutoLoad(SceneName.Dungeon);
        }
        else
        {
            LoadWait.AutoLoad(SceneName.Home);

        }

        yield return null;
    }

    private IEnumerator CoInit()
	{
		// The local cue sheet is added before the BGM and title call use it; CoEndAction removes
		// it again.
		Lib.AudioManager.AddCueSheet(SoundDataName.Local_CueSheetName, null);
        Lib.AudioManager.PlayBGM(SoundDataName.Local_CueSheetName, SoundDataName.Local_BGM_No01, false);
		float fadeTime = 0.5f;
		m_FadeObject.CrossFadeAlpha(0.0f, fadeTime, false);
		yield return new WaitForSeconds(fadeTime + 0.01f);

        Lib.AudioManager.PlayVoice(SoundDataName.Local_CueSheetName, SoundDataName.Local_TitleCall, 1.0f, -1);
        // Input opens only after the fade and title call. The phase then hands control to Update's
        // Main case, and the start guard is cleared.
        m_OperateCanvasGroup.blocksRaycasts = true;
		m_Phase = Phase.Main;
        m_CreatingUser = false;
        yield return null;
    }

    /// <summary>
    /// Picks the resolution and frame rate from the first-run screen size and a stored quality
    /// level, keeping the device aspect at a fixed render height.
    /// </summary>
    public void SetQuality()
    {
        // First run stores the native Screen size. Later runs use the stored value, so the size
        // from the first launch is the one used.
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenWidth))
        {
            m_DeviceScreenWidth = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenWidth);
        }
        else
        {
            PlayerPrefs.SetInt(GameId.Defines.m_DeviceScreenWidth, Screen.width);
            m_DeviceScreenWidth = Screen.width;
        }
        
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenHeight))
        {
            m_DeviceScreenHeight = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenHeight);
        }
        else
        {
            PlayerPrefs.SetInt(GameId.Defines.m_DeviceScreenHeight, Screen.height);
            m_DeviceScreenHeight = Screen.height;
        }

        // Both keys exist after the two blocks above, so these end up holding the stored size.
        int calcWidth = Screen.width;
        int calcHeight = Screen.height;

        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenWidth))
        {
            calcWidth = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenWidth);
        }

        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenHeight))
        {
            calcHeight = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenHeight);
        }

        bool isRotation = false;

        // 端末が縦持ちの時はHeightを変更
        if (calcWidth < calcHeight)
        {
            // The math works in landscape terms: a portrait 1080x1920 becomes 1920x1080, and
            // isRotation records the swap.
            int temp = calcHeight;
            calcHeight = calcWidth;
            calcWidth = temp;

            isRotation = true;
        }


        // For 1920x1080 this gives about 1.778.
        float aspectRatio = (float)calcWidth / (float)calcHeight;
        
        // 端末のサイズを横から逆算して変更
        int w = (int)(GameId.Defines.m_ScreenHeight * aspectRatio);
        // Height is fixed at GameId.Defines.m_ScreenHeight and width follows the aspect. If that
        // height were 720, w = (int)(720 × 1.778) = 1280.
        int h = GameId.Defines.m_ScreenHeight;
        
        // 回転値があった時は、回転させて設定
        if (isRotation)
        {
            // On a portrait device both the native and the scaled sizes are swapped back: native
            // 1080x1920, scaled 720x1280.
            int temp = calcHeight;
            calcHeight = calcWidth;
            calcWidth = temp;

            temp = h;
            h = w;
            w = temp;
        }
        
        // Defaults to 1.0 when nothing is stored. The float is truncated for the switch, so 1.5
        // falls to the default case.
        float qualitySettings = 1.0f;

        if (PlayerPrefs.HasKey(GameId.Defines.m_QualitySettings))
        {
            qualitySettings = PlayerPrefs.GetFloat(GameId.Defines.m_QualitySettings);
        }

        switch ((int)qualitySettings)
        {
            // Level 0: 30 fps with vSyncCount 2 at three quarters of the scaled size, using
            // integer division (720x1280 gives 540x960). Level 2: 60 fps at native size. Any other
            // level: 30 fps at the scaled size.
            case 0:
                QualitySettings.vSyncCount = 2;
                Application.targetFrameRate = 30;
                Screen.SetResolution(w * 3 / 4, h * 3 / 4, true);
                break;

            case 2:
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 60;
                Screen.SetResolution(calcWidth, calcHeight, true);
                break;

            default:
                QualitySettings.vSyncCount = 2;
                Application.targetFrameRate = 30;
                Screen.SetResolution(w, h, true);
                break;
        }
        // Stores the level, so the key exists from the first run on.
        PlayerPrefs.SetFloat(GameId.Defines.m_QualitySettings, qualitySettings);

        return;

    }//SetQuality

    private IEnumerator CoInstall()
	{
        // In offline mode nothing is downloaded and the coroutine ends after one frame.
        if (false == DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData;
            postData = new WWWForm();
            postData.AddField("request_type", 1);
            postData.AddField("tag", "title");
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "/version/getFileVersionList.php", postData, true));
            // An early exit here ends only this coroutine; the caller waiting on it resumes with
            // its next step.
            if (true == connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<FileVersionData[]> result = null;
            try
            {
                // The reply is MessagePack. A format error shows E162, a null result E162 with a U
                // suffix, and any status other than 200 shows E plus that code. The other server
                // calls in this class follow the same pattern with their own codes.
                result = packer.Unpack<ConnectionResult<FileVersionData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E162, false));
                yield break;
            }

            if (null == result)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E162 + "U", false));
                yield break;
            }
            else if (200 != result.m_Status.m_Code)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }


            // A full-screen load view with input locked covers the download.
            yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.FullScreen, LoadWait.InputType.Lock));

            int installFileNum = result.m_Data.Length;

            // The file count is given to the installer before any Install call.
            Lib.FileInstall.ReadyInstall(result.m_Data.Length);

            yield return new WaitForSeconds(1.0f);

            // The stored screen size, or 0 when missing, is passed to the web view for its margin
            // ratios.
            int deviceWidth = 0;
            int deviceHeight = 0;

            if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenWidth))
            {
                deviceWidth = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenWidth);
            }

            if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenHeight))
            {
                deviceHeight = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenHeight);
            }

            // The tips page is created only when no web view exists. An existing one, such as one
            // opened by OnClick_OpenWebView, only gets the tips margins and keeps its page.
            if (m_WebViewObject == null)
            {
                m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
                m_WebViewObject.Init(
                    (msg) =>
                    {
                        Debug.Log(msg);
                    }
                    , false);

                m_WebViewObject.LoadURL(DataPath.APIServerAddress + "info/tips.php");
                m_WebViewObject.SetMarginsByRatio(0.02f, 0.05f, 0.58f, 0.7f, deviceWidth, deviceHeight, true);
                m_WebViewObject.SetVisibility(true);
            }
            else
            {
                m_WebViewObject.SetMarginsByRatio(0.02f, 0.05f, 0.58f, 0.7f, deviceWidth, deviceHeight, true);

            }



            // Every listed file is queued from the resource server path plus its file name to the
            // same name under the install path, with its version and MD5.
            foreach (FileVersionData verData in result.m_Data)
            {
                string SourcePath = DataPath.ResourceServerAddress + "media/ios/";
                Lib.FileInstall.Install(SourcePath + verData.m_Filename, DataPath.FileInstallPath + verData.m_Filename, verData.m_Version, verData.m_MD5);
            }

            // The loop runs while IsInstalled() returns true. GetProgress is scaled by 0.01, so a
            // value of 50 fills half the bar.
            while (Lib.FileInstall.IsInstalled() == true)
            {
                LoadWait.UpdateBar(Lib.FileInstall.GetProgress() * 0.01f);

                // On failure the load view closes, and StopAllCoroutines ends every coroutine on
                // this behaviour, including the login or create coroutine waiting here, so neither
                // reaches the story or the scene change. CoInstallFailed is started afterwards, so
                // it keeps running.
                if (true == Lib.FileInstall.IsInstallFailed())
                {
                    LoadWait.LoadEnd();

                    StopAllCoroutines();

                    StartCoroutine(CoInstallFailed());
                    yield break;
                }
                yield return null;
            }

            // The tips web view is hidden and destroyed, and the field is cleared so a later web
            // view can be created.
            if (m_WebViewObject != null)
            {
                m_WebViewObject.SetVisibility(false);
                Destroy(m_WebViewObject.gameObject);
                m_WebViewObject = null;
            }
            LoadWait.LoadEnd();
        }

        yield return null;
    }//CoInstall
    //-------

    private IEnumerator CoInstallFailed()
    {
        GeneralWindowUIControl generalWindowUIData;
        // Waits until the info window is destroyed (Unity's == treats a destroyed object as null).
        // It then fades out, resets audio and reloads the Title scene.
        generalWindowUIData             = this.CreateGeneralWindow();
        generalWindowUIData.Title.text  = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text= MessageData.m_MSG_INSTALL_FAILED;
        while (true)
        {
            if (null == generalWindowUIData)
            {
                break;
            }
            yield return null;
        }
        
        m_Phase = Phase.NextSceneLoad;
        float fadeTime = 0.5f;
        Lib.AudioManager.FadeOutBGM_All(fadeTime);
        m_FadeObject.CrossFadeAlpha(1.0f, fadeTime, false);
        yield return new WaitForSeconds(fadeTime + 0.01f);
        Lib.AudioManager.Reset();

        LoadWait.AutoLoad(SceneName.Title);
    }

    public void CreateUser(string name)
    {
        // Public entry that takes the chosen nickname and runs account creation as a coroutine on
        // this behaviour.
        StartCoroutine(CoCreateUser(name));
    }
    //-------

    private IEnumerator CoCreateUser(string name)
    {
        if (false == DebugManager.OfflineMode())
        {   
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // Push registration runs first, under a locked load view, so its RegisterId can go
            // into the request.
            yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));
            yield return StartCoroutine(PushNotificationManager.GetInstance().CoRegister(false));
            LoadWait.LoadEnd();

            WWWForm postData;
            postData = new WWWForm();

            // The platform field is sent as the fixed string android.
            string platform = "android";
            postData.AddField("platform", platform);
            postData.AddField("nickname", name);
            postData.AddField("notification_id", PushNotificationManager.GetInstance().RegisterId);
            Debug.Log(PushNotificationManager.GetInstance().RegisterId);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/createUser.php", postData, true));
            if (true == connectionManager.IsConnectionFailed)
            {
                yield break;
            }
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<LoginData> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<LoginData>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                // Account-creation errors use E105, with a U suffix for a null result.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E105, false));
                yield break;
            }

            if (null == result)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E105 + "U", false));
                yield break;
            }
            else if (200 != result.m_Status.m_Code)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // The new credentials go both to PlayerPrefs and to the UserData singleton; each
            // costume part is copied by id and file name.
            UserData data = UserData.GetInstance();
            PlayerPrefs.SetString("user_id", result.m_Data.m_UserID);
            PlayerPrefs.SetString("password", result.m_Data.m_Password);
            PlayerPrefs.SetString("token", result.m_Data.m_Token);
            PlayerPrefs.SetString("nickname", result.m_Data.m_NickName);

            data.Head.m_CostumeID = result.m_Data.m_Head_data.m_CostumeID;
            data.Head.m_FileName = result.m_Data.m_Head_data.m_FileName;

            data.UpperBody.m_CostumeID = result.m_Data.m_Upperbody_data.m_CostumeID;
            data.UpperBody.m_FileName = result.m_Data.m_Upperbody_data.m_FileName;

            data.UnderBody.m_CostumeID = result.m_Data.m_Underbody_data.m_CostumeID;
            data.UnderBody.m_FileName = result.m_Data.m_Underbody_data.m_FileName;

            data.Accessory.m_CostumeID = result.m_Data.m_Accessory_data.m_CostumeID;
            data.Accessory.m_FileName = result.m_Data.m_Accessory_data.m_FileName;

            
            data.UserID = result.m_Data.m_UserID;
            data.Password = result.m_Data.m_Password;
            data.Token = result.m_Data.m_Token;
            data.NickName = result.m_Data.m_NickName;
            data.SocialID = result.m_Data.m_SocialID;
            // Saved before the birthday panel and the install, so the account survives if a later
            // step stops.
            PlayerPrefs.Save();

            /* 誕生日入力パネル */
            GameObject runtimeObj;
            runtimeObj = GameObject.Instantiate<GameObject>(m_BirthdayInputUIPrefab);
            runtimeObj.transform.SetParent(m_OperateCanvasGroup.transform, false);
            BirthdayInputUIControl birthdayInputUIControl;
            birthdayInputUIControl = runtimeObj.GetComponent<BirthdayInputUIControl>();
            birthdayInputUIControl.Init();

            // Continues only after the birthday panel has destroyed itself.
            while(true)
            {
                if(null == runtimeObj)
                {
                    break;
                }
                yield return null;
            }

        }
        else
        {
            // Offline mode stores fixed placeholder ids and skips the server.
            PlayerPrefs.SetString("user_id", "offline_user");
            PlayerPrefs.SetString("nickname", "offline_user");
            PlayerPrefs.Save();
        }

        // Once the account exists, files install and the tutorial story starts. Update's Main case
        // then runs CoEndAction when the story system reports finished.
        yield return StartCoroutine(this.CoInstall());

        AdvSceneStarter_TitleScene.GetInstance().StartAdvSystem("scene_tutorial_0001");

        yield return null;
    }//CoCreateUser
    //-------
    private IEnumerator CoLogin()
    {
        // Clears the dungeon-origin flag before login.
        UserData.GetInstance().SetViaDungeon(false);

        bool finishedAudition = false;

        bool endTutorial = false;

        if (false == DebugManager.OfflineMode())
        {
            // When no DungeonFloor01_10 value is stored, one is rebuilt from older per-floor keys.
            // i runs 1 to 10 and checks DungeonFloor02 through DungeonFloor11, keeping the last i
            // whose key exists. With only DungeonFloor02 and DungeonFloor05 present, the result is
            // 4. A result of 0 writes nothing.
            if (!PlayerPrefs.HasKey(GameId.TutorialType.DungeonFloor01_10.ToString()))
            {
                int existCount = 0;
                for (int i = 1; 10 >= i; i++)
                {
                    if (PlayerPrefs.HasKey(string.Format("DungeonFloor{0:D2}", i + 1)))
                    {
                        existCount = i;
                    }
                }
                if (0 != existCount)
                {
                    PlayerPrefs.SetInt(GameId.TutorialType.DungeonFloor01_10.ToString(), existCount);
                }
            }

            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));
            yield return StartCoroutine(PushNotificationManager.GetInstance().CoRegister(false));
            LoadWait.LoadEnd();

            WWWForm postData;
            postData = new WWWForm();

            // Local tutorial progress is sent along; GetInt gives 0 for a missing key.
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("tutorial_dungeon", PlayerPrefs.GetInt(GameId.TutorialType.Dungeon.ToString()));
            postData.AddField("tutorial_idolrankup", PlayerPrefs.GetInt(GameId.TutorialType.IdolRankUp.ToString()));
            postData.AddField("tutorial_live", PlayerPrefs.GetInt(GameId.TutorialType.Live.ToString()));
            postData.AddField("tutorial_dungeon_floor", PlayerPrefs.GetInt(GameId.TutorialType.DungeonFloor01_10.ToString()));
            postData.AddField("notification_id", PushNotificationManager.GetInstance().RegisterId);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/login.php", postData, true));
            if (true == connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<LoginData> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<LoginData>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                // Login errors use E123, with a U suffix for a null result.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E123, false));
                yield break;
            }

            if (null == result)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E123 + "U", false));
                yield break;
            }
            else if (0 > result.m_Status.m_Code)
            {
                // A negative status is shown as a ban message with the code in red rich-text
                // markup. Any other status that is not 200 gets the usual error.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_BANTITLE, ErrorCodeList.Ban + "<color=#d20000>E" + result.m_Status.m_Code + "</color>", false));
                yield break;
            }
            else if (200 != result.m_Status.m_Code)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            UserData data = UserData.GetInstance();
            PlayerPrefs.SetString("user_id", result.m_Data.m_UserID);
            PlayerPrefs.SetString("password", result.m_Data.m_Password);
            PlayerPrefs.SetString("token", result.m_Data.m_Token);
            PlayerPrefs.SetString("nickname", result.m_Data.m_NickName);

            // Unlike CoCreateUser, each costume part here is filled through SetInfoData.
            data.Head.SetInfoData(result.m_Data.m_Head_data);
            data.UpperBody.SetInfoData(result.m_Data.m_Upperbody_data);
            data.UnderBody.SetInfoData(result.m_Data.m_Underbody_data);
            data.Accessory.SetInfoData(result.m_Data.m_Accessory_data);

            data.UserID = result.m_Data.m_UserID;
            data.Password = result.m_Data.m_Password;
            data.NickName = result.m_Data.m_NickName;
            data.SocialID = result.m_Data.m_SocialID;
            data.Token = result.m_Data.m_Token;
            data.InheritCode = result.m_Data.m_InheritCode;
            data.NicknameNextUpdate = result.m_Data.m_NicknameNextUpdate;



            // Server tutorial flags overwrite the local ones. Each is converted with
            // Convert.ToInt32 for PlayerPrefs, and DungeonFloor01_10 is stored as received.
            TutorialTypeData tutorialData = result.m_Data.m_Tutorial;
            PlayerPrefs.SetInt(GameId.TutorialType.Main.ToString(), System.Convert.ToInt32(tutorialData.m_Main));
            PlayerPrefs.SetInt(GameId.TutorialType.Home.ToString(), System.Convert.ToInt32(tutorialData.m_Home));
            PlayerPrefs.SetInt(GameId.TutorialType.Menu.ToString(), System.Convert.ToInt32(tutorialData.m_Menu));
            PlayerPrefs.SetInt(GameId.TutorialType.Audition.ToString(), System.Convert.ToInt32(tutorialData.m_Audition));
            PlayerPrefs.SetInt(GameId.TutorialType.Costume.ToString(), System.Convert.ToInt32(tutorialData.m_Costume));
            PlayerPrefs.SetInt(GameId.TutorialType.Contents.ToString(), System.Convert.ToInt32(tutorialData.m_Contents));
            PlayerPrefs.SetInt(GameId.TutorialType.Dungeon.ToString(), System.Convert.ToInt32(tutorialData.m_Dungeon));
            PlayerPrefs.SetInt(GameId.TutorialType.Gacha.ToString(), System.Convert.ToInt32(tutorialData.m_Gacha));
            PlayerPrefs.SetInt(GameId.TutorialType.AuditionEnd.ToString(), System.Convert.ToInt32(tutorialData.m_AuditionEnd));
            PlayerPrefs.SetInt(GameId.TutorialType.DungeonSelect.ToString(), System.Convert.ToInt32(tutorialData.m_DungeonSelect));
            PlayerPrefs.SetInt(GameId.TutorialType.AuditionOperate.ToString(), System.Convert.ToInt32(tutorialData.m_AuditionOperate));
            PlayerPrefs.SetInt(GameId.TutorialType.GShop.ToString(), System.Convert.ToInt32(tutorialData.m_GShop));
            PlayerPrefs.SetInt(GameId.TutorialType.BeforeLiveAdv.ToString(), System.Convert.ToInt32(tutorialData.m_BeforeLiveAdv));
            PlayerPrefs.SetInt(GameId.TutorialType.AfterLiveAdv.ToString(), System.Convert.ToInt32(tutorialData.m_AfterLiveAdv));
            PlayerPrefs.SetInt(GameId.TutorialType.IdolRankUp.ToString(), System.Convert.ToInt32(tutorialData.m_IdolRankUp));
            PlayerPrefs.SetInt(GameId.TutorialType.Live.ToString(), System.Convert.ToInt32(tutorialData.m_Live));
            PlayerPrefs.SetInt(GameId.TutorialType.DemoLiveAdv.ToString(), System.Convert.ToInt32(tutorialData.m_DemoLiveAdv));
            PlayerPrefs.SetInt(GameId.TutorialType.Preset.ToString(), System.Convert.ToInt32(tutorialData.m_CostumePreset));
            PlayerPrefs.SetInt(GameId.TutorialType.DungeonFloor01_10.ToString(), tutorialData.m_DungeonFloor01_10);
            PlayerPrefs.SetInt(GameId.TutorialType.Friend.ToString(), System.Convert.ToInt32(tutorialData.m_Friend));
            PlayerPrefs.SetInt(GameId.TutorialType.VipShop.ToString(), System.Convert.ToInt32(tutorialData.m_VipShop));

            PlayerPrefs.Save();

            // The birthday panel appears only when the server asks for it, and login waits until
            // the panel is destroyed.
            if (true == result.m_Data.m_InputBirthday)
            {
                GameObject obj;
                obj = GameObject.Instantiate<GameObject>(m_BirthdayInputUIPrefab);
                obj.transform.SetParent(m_OperateCanvasGroup.transform, false);
                BirthdayInputUIControl birthdayInputUIControl;
                birthdayInputUIControl = obj.GetComponent<BirthdayInputUIControl>();
                birthdayInputUIControl.Init();
                while (true)
                {
                    if (null == obj)
                    {
                        break;
                    }
                    yield return null;
                }
            }

            // In offline mode these keep their earlier values: the two locals stay false, and the
            // resume flag stays as previously set.
            m_ResumeFlag = result.m_Data.m_Resume;
            finishedAudition = result.m_Data.m_FinishedAudition;
            endTutorial = result.m_Data.m_HomeEndTutorial;
        }

        if (m_ResumeFlag)
        {
            // A missing ResumeVer reads as -1. A resume saved under any API version other than the
            // current one is deleted locally and on the server and is not offered.
            int VersionCode = PlayerPrefs.GetInt("ResumeVer", -1);
            if (VersionCode != GameId.Defines.m_APIVersionCode)
            {
                this.DisableResume();
                m_ResumeFlag = false;
            }
        }

        if (m_ResumeFlag)
        {
            GeneralConfirmWindowUIControl confirmWindow;
            // Offers the resume, with a different message when the audition has finished. No
            // clears the flag and deletes the resume data; the loop waits until either button
            // destroys the window.
            confirmWindow = GameObject.Instantiate<GameObject>(m_GeneralConfirmWindowPrefab).GetComponent<GeneralConfirmWindowUIControl>();
            confirmWindow.transform.SetParent(m_OperateCanvasGroup.transform, false);
            confirmWindow.Title.text = MessageData.m_MSG_INFOTITLE;
            
            if (true == finishedAudition)
            {
                confirmWindow.Message.text = MessageData.m_MSG_IS_AVAILABLE_RESUME_FINISH_AUDITION;
            }
            else
            {
                confirmWindow.Message.text = MessageData.m_MSG_IS_AVAILABLE_RESUME;
            }
            

            confirmWindow.SetNoEvent(new UnityEngine.Events.UnityAction(this.OnClick_DisableResume));

            while (true)
            {
                if (null == confirmWindow)
                {
                    break;
                }
                yield return null;
            }

            // If No started the server deletion, it is awaited before installing.
            if (null != m_ConfirmConnectCoroutine)
            {
                yield return m_ConfirmConnectCoroutine;
            }
        }

        
        yield return StartCoroutine(this.CoInstall());


        // With the Home tutorial still 0, resume keys are removed locally only. If the tutorial is
        // unfinished, the story restarts and Update later runs CoEndAction. Otherwise the flag
        // becomes 1, so CoEndAction routes to Home unless a resume is still flagged.
        if (0 == PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString()))
        {
            DisableResume(true);

            if (false == endTutorial)
            {
                Debug.Log("NotClearTutorial");
                AdvSceneStarter_TitleScene.GetInstance().StartAdvSystem("scene_tutorial_0001");
                yield break;
            }
            else
            {
                /* 1周チュートリアルを全て抜けている場合 */
                PlayerPrefs.SetInt(GameId.TutorialType.Home.ToString(), 1);
            }
        }

        yield return StartCoroutine(CoEndAction());
    }//CoLogin

    public GeneralWindowUIControl CreateGeneralWindow()
    {
        // Dialogs are parented without keeping world position, so they keep the prefab's local
        // layout under the operate canvas.
        GameObject gameObject;
        gameObject = GameObject.Instantiate<GameObject>(m_GeneralWindowPrefab);
        gameObject.transform.SetParent(m_OperateCanvasGroup.transform, false);
        return gameObject.GetComponent<GeneralWindowUIControl>();
    }

    public GeneralConfirmWindowUIControl CreateGeneralConfirmWindowLarge()
    {
        GameObject gameObject;
        gameObject = GameObject.Instantiate<GameObject>(m_GeneralConfirmWindowLarge);
        gameObject.transform.SetParent(m_OperateCanvasGroup.transform, false);
        return gameObject.GetComponent<GeneralConfirmWindowUIControl>();
    }
    
    //resume 削除
    public void OnClick_DisableResume()
    {
        // Used as the No action of the resume prompt. It also clears the in-memory flag, so
        // CoEndAction no longer routes by it.
        m_ResumeFlag = false;
        this.DisableResume();
    }//OnClick_DisableResume
    //-------
    public void DisableResume(bool resetKeyOnly = false)
    {
        // Removes the eight local resume keys. With resetKeyOnly the server copy is left alone.
        PlayerPrefs.DeleteKey("ResumeVer");
        PlayerPrefs.DeleteKey("ResumeSave1");
        PlayerPrefs.DeleteKey("ResumeTimeA1");
        PlayerPrefs.DeleteKey("ResumeTimeB1");
        PlayerPrefs.DeleteKey("ResumeSave2");
        PlayerPrefs.DeleteKey("ResumeTimeA2");
        PlayerPrefs.DeleteKey("ResumeTimeB2");
        PlayerPrefs.DeleteKey("ResumeNewId");
        if (true == resetKeyOnly)
        {
            return;
        }
        // The handle is stored so CoLogin can wait for the server deletion to finish.
        m_ConfirmConnectCoroutine = StartCoroutine(this.CoDeleteResumeData());
    }//DisableResume
    //-------
    private IEnumerator CoDeleteResumeData()
    {
        // Posts the stored token to delete the server-side resume data. Errors use E130, with a U
        // suffix for a null result.
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

        WWWForm postData;
        postData = new WWWForm();
        postData.AddField("token", PlayerPrefs.GetString("token"));
        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "dungeon/deleteResumeData.php", postData, true));
        if (true == connectionManager.IsConnectionFailed)
        {
            yield break;
        }
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<byte> result = null;
        try
        {
            result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
        }
        catch (System.FormatException e)
        {
            Debug.LogError(connectionManager.GetResult().text);
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E130, false));
            yield break;
        }

        if (null == result)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E130 + "U", false));
            yield break;
        }
        else if (200 != result.m_Status.m_Code)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
            yield break;
        }

        yield break;
    }//CoDeleteResumeData


    public void OpenInheritWindow()
    {
        // Only one inherit flow at a time. The warning window's event opens the inherit input
        // panel, which receives this manager.
        if (m_IsInheriting)
        {
            return;
        }

        m_IsInheriting = true;

        GeneralWindowUIControl generalWindowUIData;
        generalWindowUIData = this.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_WARNING;
        generalWindowUIData.Message.text = MessageData.m_MSG_CHANGE_OS;
        generalWindowUIData.SetEvent(new UnityEngine.Events.UnityAction(() =>
        {
            GameObject runtimeObj;
            runtimeObj = GameObject.Instantiate<GameObject>(m_InheritInputWindow);
            runtimeObj.transform.SetParent(m_OperateCanvasGroup.transform, false);
            runtimeObj.GetComponent<InheritInputUIControl>().Init(this);
        }
        ));
    }

    public void CloseInheritWindow()
    {
        m_IsInheriting = false;
    }

    public void OpenClearCacheWindow()
    {
        // Only one clear-cache flow at a time. Yes clears the cache and shows the result; No
        // resets the guard.
        if (m_OpenClearCasheWindow)
        {
            return;
        }

        m_OpenClearCasheWindow = true;

        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f, false);

        GeneralConfirmWindowUIControl generalWindowUIData;
        generalWindowUIData = this.CreateGeneralConfirmWindowLarge();
        generalWindowUIData.Title.text = MessageData.m_MSG_CLEAR_CACHE_TITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_CLEAR_CACHE;
        generalWindowUIData.SetYesEvent(new UnityEngine.Events.UnityAction(() =>
        {
            OpenClearCacheEnterWindow();
        }
        ));
        generalWindowUIData.SetNoEvent(new UnityEngine.Events.UnityAction(() =>
        {
            m_OpenClearCasheWindow = false;
        }
        ));
    }

    void OpenClearCacheEnterWindow()
    {
        // Caching.CleanCache reports success as a bool, which is only logged. The result window
        // shows the same message either way and resets the guard from its event.
        bool result = Caching.CleanCache();

        Debug.Log("キャッシュ削除" + result.ToString());


        GeneralWindowUIControl generalWindowUIData;
        generalWindowUIData = this.CreateGeneralWindow();
        generalWindowUIData.Title.text = null;
        generalWindowUIData.Message.text = MessageData.m_MSG_CLEAR_CACHE_2;
        generalWindowUIData.SetEvent(new UnityEngine.Events.UnityAction(() =>
        {
            m_OpenClearCasheWindow = false;
        }
        ));
    }


    public void OnClick_OpenWebView(string url)
    {

        int deviceWidth = 0;
        int deviceHeight = 0;

        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenWidth))
        {
            deviceWidth = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenWidth);
        }
        
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenHeight))
        {
            deviceHeight = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenHeight);
        }

        // A new web view loads the given URL. When one already exists, only its margins change and
        // the URL is not loaded.
        if (m_WebViewObject == null)
        {
            m_WebViewCanvas.SetActive(true);
            m_WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
            m_WebViewObject.Init(
                (msg) =>
                {
                    Debug.Log(msg);
                }
                , false);


            m_WebViewObject.LoadURL(url);
            // Leaves a top margin of 0.1 of the stored screen size and no other margins.
            m_WebViewObject.SetMarginsByRatio(0.0f, 0.1f, 0.0f, 0.0f, deviceWidth, deviceHeight, false);
            m_WebViewObject.SetVisibility(true);


        }
        else
        {

            m_WebViewObject.SetMarginsByRatio(0.0f, 0.1f, 0.0f, 0.0f, deviceWidth, deviceHeight, false);
        }


    }
    public void OnClick_CloseWebView()
    {
        if (m_WebViewObject != null)
        {
            // Destroys the web view and hides its canvas; nothing happens when none is open.
            m_WebViewObject.SetVisibility(true);
            Destroy(m_WebViewObject.gameObject);
            m_WebViewObject = null;
            m_WebViewCanvas.SetActive(false);
        }
    }
}

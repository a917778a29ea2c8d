/*
 * Drives an in-game debug menu whose panels are switched by a current phase. The top panel's
 * buttons either pick a sub-panel or toggle global debug mode. Each sub-panel's handlers flip
 * flags held statically in DebugManager and rewrite the pressed button's label with the new value.
 * Every OnClick_ handler ends with UpdateView, which activates the single panel that matches
 * m_Phase. Init must run for the menu to follow the debug view state, because it registers
 * ChangeDebugMode, which shows or hides the whole menu. Other public methods clear saved data or
 * the asset cache, cycle development servers, quit after choosing online or offline mode, mark
 * tutorials finished and fetch another account's login data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

using MsgPack;

using Extensions;

public class DebugMenu : MonoBehaviour
{
    // Enum types
    enum Phase
    {
        /// <summary>
        /// Each phase except Audio maps to one panel GameObject in UpdateView; Audio leaves the
        /// current panel state untouched.
        /// </summary>
        Top,
        Dungeon,
        Home,
        Audio,
        Title,
        Live,
    }

    /// <summary>
    /// The top-menu buttons pass these values as ints to OnClick_TopMenu, so the declaration order
    /// must match the button setup.
    /// </summary>
    enum TopId
    {
        UseDebugMode,
        Dungeon,
        Home,
        Audio,
        Title,
        Web,
        Live,
    }

    /// <summary>
    /// These values are received as ints by OnClick_DungeonMenu, so reordering members changes
    /// which action each dungeon button triggers.
    /// </summary>
    enum DungeonId
    {
        Back,
        GameSpeed,
        JumpPower,
        SkillReLoad,
        SkillLoadStandAlone,
        SkillCostFree,
        AutoAttack,
        Invincible,
        PlayerParam,
        FloorSelect,
        Dying,
        ExpBoost,
        EnemyInvincible,
    }

    /// <summary>
    /// The explicit values are the ints the home buttons must send; an int with no matching member
    /// falls through the switch and only refreshes the view.
    /// </summary>
    enum HomeId
    {
        Back = 0,
        EndTutorial = 1,
        CheckAuditionResult = 6, // オーディション結果確認モード設定
        GachaEffectType = 10,
        LiveGameOn = 20,
        LiveGameAuto = 21,
        LiveGameAjust = 22,
    }
    /// <summary>
    /// Tracks which development server ChangeServer last selected; Default is only the starting
    /// state and is never chosen again once the cycle begins.
    /// </summary>
    enum ServerType
    {
        Default,
        Server_1,
        Server_2,
    }
    // Members
    // -----
    Phase m_Phase;

    /// <summary>
    /// Instance-side manager, used for callback registration and for the slider-driven setters,
    /// while the toggles go through DebugManager's static methods.
    /// </summary>
    [SerializeField]
    DebugManager m_Manager;
    [SerializeField]
    GameObject m_DebugMenuObject;
    [SerializeField]
    GameObject m_TopObject;
    [SerializeField]
    GameObject m_HomeObject;
    [SerializeField]
    GameObject m_DungeonObject;
    [SerializeField]
    GameObject m_TitleObject;
    [SerializeField]
    GameObject m_LiveObject;

    [SerializeField]
    Scrollbar m_GameSpeedBar;
    [SerializeField]
    Scrollbar m_JumpBar;

    /// <summary>
    /// Read through DebugDungeonBg; it is only a configured value and this class never changes it.
    /// </summary>
    [SerializeField]
    int m_DebugDungeonBg = 10;

    [SerializeField]
    InputField m_IdInput;

    // ダンジョンデバッグ用フラグ設定
    [SerializeField]
    InputField m_DungeonFloorInput;

    [SerializeField]
    Scrollbar m_LiveGameAjustBar;

    [SerializeField]
    bool m_DebugDungeonBgFlag;
    public bool DebugDungeonBgFlag { get { return m_DebugDungeonBgFlag; } }

    public int DebugDungeonBg { get { return m_DebugDungeonBg; } }

    /// <summary>
    /// Starts from the Inspector value and is advanced by ChangeServer on each call while the
    /// development server is enabled.
    /// </summary>
    [SerializeField]
    ServerType m_ServerType;
    [SerializeField]
    Text m_ServerTypeText;

    // Methods
    // -----
    // 初期化処理
    public void Init()
    {

        // Without this registration ChangeDebugMode is never invoked, so m_DebugMenuObject keeps
        // whatever active state it had in the scene.
        m_Manager.AddCallback(ChangeDebugMode);

    }

    // トップメニューの入力処理
    public void OnClick_TopMenu(int id)
    {
        // The cast is unchecked, so an id outside TopId simply matches no case and only UpdateView
        // runs.
        TopId selectId = (TopId)id;
        switch (selectId)
        {
            case TopId.UseDebugMode:
                // Toggles by reading the current flag and writing its negation, then reads it
                // again so the label shows the value actually stored.
                DebugManager.SetDebugModeFlag(!DebugManager.UseDebugMode());

                // The label is found by the child name "DebugMode", so renaming that button object
                // in the hierarchy breaks this lookup.
                Transform DebugModeButtonTran = m_TopObject.transform.FindChildObject("DebugMode");
                Text text = DebugModeButtonTran.GetComponentInChildren<Text>();
                text.text = "DebugMode : "+DebugManager.UseDebugMode();
                break;

            case TopId.Dungeon:
                m_Phase = Phase.Dungeon;
                break;

            case TopId.Home:
                m_Phase = Phase.Home;
                break;

            case TopId.Audio:
                break;

            case TopId.Title:
                m_Phase = Phase.Title;
                break;

            // Opens the browser page without changing m_Phase, so the top panel stays visible.
            case TopId.Web:
                OpenDebugPage();
                break;

            case TopId.Live:
                m_Phase = Phase.Live;
                break;


        }
        // Runs for every id, including Audio and UseDebugMode, which leave the phase unchanged and
        // just re-apply the same panel.
        UpdateView();
    }

    // ダンジョンデバッグの決定処理
    public void OnClick_DungeonMenu(int id)
    {
        // As in the top menu, an unknown id matches no case and the handler only refreshes the
        // view.
        DungeonId selectId = (DungeonId)id;

        switch (selectId)
        {
            case DungeonId.Back:
                m_Phase = Phase.Top;
                break;

            case DungeonId.GameSpeed:
                // Pushes the slider's current value, a float from 0 to 1, into the manager only
                // when the button is pressed; moving the bar alone changes nothing.
                m_Manager.SetGameSpeedCorrect(m_GameSpeedBar.value);
                
                break;

            case DungeonId.JumpPower:
                m_Manager.SetJumpCorrect(m_JumpBar.value);
                break;

            case DungeonId.SkillReLoad:
                // Each toggle below follows the same pattern: negate the stored flag, then relabel
                // the child with the matching name using the value read back.
                DebugManager.SetSkillReLoad(!DebugManager.UseSkillReLoad());
                Transform SkillReLoadButtonTran = m_DungeonObject.transform.FindChildObject("SkillReLoad");
                Text text1 = SkillReLoadButtonTran.GetComponentInChildren<Text>();
                text1.text = "スキル演出解放(リロード) : " + DebugManager.UseSkillReLoad();
                break;

            case DungeonId.SkillLoadStandAlone:
                DebugManager.SetSkillLoadStandAlone(!DebugManager.UseSkillLoadStandAlone());
                Transform SkillLoadStandAloneButtonTran = m_DungeonObject.transform.FindChildObject("SkillLoadStandAlone");
                Text text2 = SkillLoadStandAloneButtonTran.GetComponentInChildren<Text>();
                text2.text = "スキルスクリプトの特殊読み込み : " + DebugManager.UseSkillLoadStandAlone();
                break;

            case DungeonId.SkillCostFree:

                DebugManager.SetSkillCostFree(!DebugManager.UseSkillCostFree());

                Transform SkillCostFreeButtonTran = m_DungeonObject.transform.FindChildObject("SkillCostFree");
                Text text3 = SkillCostFreeButtonTran.GetComponentInChildren<Text>();
                text3.text = "スキルコスト０:" + DebugManager.UseSkillCostFree();
                break;

            case DungeonId.AutoAttack:
                DebugManager.SetAutoAttack(!DebugManager.UseAutoAttack());
                Transform AutoAttackButtonTran = m_DungeonObject.transform.FindChildObject("AutoAttack");
                Text text4 = AutoAttackButtonTran.GetComponentInChildren<Text>();
                text4.text = "オートアタック:" + DebugManager.UseAutoAttack();
                break;

            case DungeonId.Invincible:
                DebugManager.SetInvincible(!DebugManager.UseInvincible());
                Transform InvincibleButtonTran = m_DungeonObject.transform.FindChildObject("Invincible");
                Text text5 = InvincibleButtonTran.GetComponentInChildren<Text>();
                text5.text = "無敵:" + DebugManager.UseInvincible();
                break;

            case DungeonId.PlayerParam:
                DebugManager.SetPlayerParam(!DebugManager.UsePlayerParam());
                Transform PlayerParamButtonTran = m_DungeonObject.transform.FindChildObject("PlayerParam");
                Text texttex = PlayerParamButtonTran.GetComponentInChildren<Text>();
                texttex.text = "プレイヤー情報:" + DebugManager.UsePlayerParam();
                break;

            case DungeonId.FloorSelect:
                // An empty field skips the floor change and leaves the label as it was.
                if (string.IsNullOrEmpty(m_DungeonFloorInput.text))
                {
                    break;
                }
                // int.Parse throws on non-numeric text such as "3a", in which case neither the
                // floor nor the label is updated.
                DebugManager.SetDungeonFloor(int.Parse(m_DungeonFloorInput.text));
                Transform FloorButtonTran = m_DungeonObject.transform.FindChildObject("FloorSelect");
                Text text6 = FloorButtonTran.GetComponentInChildren<Text>();
                text6.text = "階層選択:" + DebugManager.UseDungeonFloor();
                break;

            case DungeonId.Dying:
                // Reaches the dungeon scene's player data through its singleton, so this button
                // only makes sense while a dungeon scene is loaded.
                DungeonSceneManger.GetInstance().PlayerData.DebugSetDyingHp();
                break;

            case DungeonId.ExpBoost:
                // Unlike the other toggles, the switching is done inside ChangeExpBoost, and the
                // label then shows the resulting state.
                DebugManager.ChangeExpBoost();
                Transform ExpBootButtonTran = m_DungeonObject.transform.FindChildObject("ExpBoost");
                Text text7 = ExpBootButtonTran.GetComponentInChildren<Text>();
                text7.text = "特訓値ブースト:" + DebugManager.UseExpBoost();
                break;

            case DungeonId.EnemyInvincible:
                DebugManager.SetEnemyInvincible(!DebugManager.UseEnemyInvincible());
                Transform EnemyInvincibleButtonTran = m_DungeonObject.transform.FindChildObject("EnemyInvincible");
                Text text8 = EnemyInvincibleButtonTran.GetComponentInChildren<Text>();
                text8.text = "敵無敵:" + DebugManager.UseEnemyInvincible();
                break;


        }

        UpdateView();
    }

    public void OnClick_HomeMenu(int id)
    {
        // The switch matches the explicit HomeId values, so a button must send 6 for the audition
        // check, for example, not its position in the list.
        HomeId selectId = (HomeId)id;

        switch (selectId)
        {

            case HomeId.Back:
                m_Phase = Phase.Top;
                break;

            case HomeId.CheckAuditionResult:
                DebugManager.SetAuditionResultCheckMode(true);
                // Looks up the object named "SceneManager" and switches it to the audition result
                // menu, so this only works in the home scene where that object carries a
                // HomeSceneManager.
                GameObject.Find("SceneManager").GetComponent<HomeSceneManager>().ChangeMenu((int)GameId.MenuID.AuditionResult);
                DebugManager.ChangeDebugView();
                break;

            case HomeId.EndTutorial:
                EndAllTutorial();
                break;

            case HomeId.GachaEffectType:
                // Cycles the gacha effect type through 0, 1, 2 and 3; for example, a stored 3
                // becomes 4, and 4 % 4 gives 0.
                int type = DebugManager.GachaEffectType();

                type++;
                type %= 4;

                m_Manager.SetGachaEffectType(type);
                Transform debugButtonTran = m_HomeObject.transform.FindChildObject("GachaEffectType");
                Text text = debugButtonTran.GetComponentInChildren<Text>();
                text.text = "DebugMode : " + DebugManager.UseDebugMode();

                // Values 0 through 3 map to no preference, N, R and SR; the modulo keeps type
                // inside this range.
                switch (type)
                {
                    case 0:
                        text.text = "ガチャ演出=指定なし";
                        break;
                    case 1:
                        text.text = "ガチャ演出=N";
                        break;
                    case 2:
                        text.text = "ガチャ演出=R";
                        break;
                    case 3:
                        text.text = "ガチャ演出=SR";
                        break;
                }


                break;

            case HomeId.LiveGameOn:
                DebugManager.SetLiveGameOn(!DebugManager.UseLiveGameOn());
                Transform LiveGameOnButtonTran = m_HomeObject.transform.FindChildObject("LiveGameOn");
                Text text1 = LiveGameOnButtonTran.GetComponentInChildren<Text>();
                text1.text = "ライブゲーム:" + DebugManager.UseLiveGameOn();
                break;

            case HomeId.LiveGameAuto:
                DebugManager.SetLiveGameAuto(!DebugManager.UseLiveGameAuto());
                Transform LiveGameAutoButtonTran = m_HomeObject.transform.FindChildObject("LiveGameAuto");
                Text text2 = LiveGameAutoButtonTran.GetComponentInChildren<Text>();
                text2.text = "ライブＧオート:" + DebugManager.UseLiveGameAuto();
                break;

            case HomeId.LiveGameAjust:
                // Like the dungeon sliders, the adjustment value is only sent when this button is
                // clicked.
                m_Manager.SetLiveGameAjust(m_LiveGameAjustBar.value);
                break;


        }

        UpdateView();
    }

    public void OnClick_LiveMenu(string categoty)
    {

        // This handler matches category names as strings, not enum ids, so the button's argument
        // must exactly equal the child object name used for the label lookup.
        switch (categoty)
        {

            case "VRMode":
                DebugManager.SetLiveVRMode(!DebugManager.GetLiveVRMode());
                Transform LiveVRModeButtonTran = m_LiveObject.transform.FindChildObject("VRMode");
                Text text1 = LiveVRModeButtonTran.GetComponentInChildren<Text>();
                text1.text = "VRモード:" + DebugManager.GetLiveVRMode();
                break;

            case "VRModeDebug":
                DebugManager.SetLiveVRModeDebug(!DebugManager.GetLiveVRModeDebug());
                Transform LiveVRModeDebugButtonTran = m_LiveObject.transform.FindChildObject("VRModeDebug");
                Text text2 = LiveVRModeDebugButtonTran.GetComponentInChildren<Text>();
                text2.text = "VRモード中に\n拡縮&スライド移動が可能:" + DebugManager.GetLiveVRModeDebug();
                break;
            case "VRModeFullScreen":
                DebugManager.SetLiveVRModeFullScreen(!DebugManager.GetLiveVRModeFullScreen());
                Transform LiveVRModeFullScreenTran = m_LiveObject.transform.FindChildObject("VRModeFullScreen");
                Text text3 = LiveVRModeFullScreenTran.GetComponentInChildren<Text>();
                text3.text = "VRモード中に\nひとつの画面で見る:" + DebugManager.GetLiveVRModeFullScreen();
                break;

        }
        UpdateView();
    }
    // 表示更新
    void UpdateView()
    {
        // Each case turns every panel off except the one for the current phase, so only one panel
        // is visible at a time.
        switch (m_Phase)
        {
            case Phase.Top:
                m_TopObject.SetActive(true);
                m_HomeObject.SetActive(false);
                m_DungeonObject.SetActive(false);
                m_TitleObject.SetActive(false);
                m_LiveObject.SetActive(false);
                break;
            case Phase.Dungeon:
                m_TopObject.SetActive(false );
                m_HomeObject.SetActive(false);
                m_DungeonObject.SetActive(true );
                m_TitleObject.SetActive(false);
                m_LiveObject.SetActive(false);
                break;
            case Phase.Home:
                m_TopObject.SetActive(false);
                m_HomeObject.SetActive(true);
                m_DungeonObject.SetActive(false);
                m_TitleObject.SetActive(false);
                m_LiveObject.SetActive(false);
                break;
            // Audio has no panel of its own, so the panels keep their previous active states.
            case Phase.Audio:
                break;
            case Phase.Title:
                m_TopObject.SetActive(false);
                m_HomeObject.SetActive(false);
                m_DungeonObject.SetActive(false);
                m_TitleObject.SetActive(true);
                m_LiveObject.SetActive(false);
                // Each time the title panel opens, its data-source label is refreshed from
                // DebugManager so it reflects the current setting.
                Transform useDataTypeButtonTran = m_TitleObject.transform.FindChildObject("UseDataType");
                UpdateUseDataTypeText(useDataTypeButtonTran.gameObject, DebugManager.UseLocalData());
                break;
            case Phase.Live:
                m_TopObject.SetActive(false);
                m_HomeObject.SetActive(false);
                m_DungeonObject.SetActive(false);
                m_TitleObject.SetActive(false);
                m_LiveObject.SetActive(true);
                break;
        }
    }

    // インスタンス取得
    static DebugMenu m_Instance;
    /// <summary>
    /// Lazily finds the scene's DebugMenu on first use and caches it; it returns null if none
    /// exists, and the search is repeated on later calls until one is found.
    /// </summary>
    public static DebugMenu GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = GameObject.FindObjectOfType<DebugMenu>();
        }
        return m_Instance;
    }

    public void ChangeDebugMode( DebugManager manager )
    {
        // Called through the callback registered in Init; the passed manager is not used, and the
        // menu's visibility follows DebugManager's debug-view flag.
        bool flag = DebugManager.UseDebugView();

        m_DebugMenuObject.SetActive( flag );
    }

    // デバッグサーバー切り替え
    public void ChangeServer()
    {
        // When the development server flag is off, the call does nothing: addresses, label and
        // m_ServerType all stay the same.
        if ( DebugManager.GetDevelopServer() )
        {
            switch( m_ServerType )
            {
                // Server selection cycles Default to 1, 1 to 2, and 2 back to 1; both the API and
                // resource addresses change together with the label.
                case ServerType.Default:
                    {
                        DataPath.APIServerAddress = DataPath.DevAPIServerAddress_1;
                        DataPath.ResourceServerAddress = DataPath.DevRecourceServerAddress_1;
                        m_ServerTypeText.text = "Server:1";
                        m_ServerType = ServerType.Server_1;
                        break;
                    }
                case ServerType.Server_1:
                    {
                        DataPath.APIServerAddress = DataPath.DevAPIServerAddress_2;
                        DataPath.ResourceServerAddress = DataPath.DevRecourceServerAddress_2;
                        m_ServerTypeText.text = "Server:2";
                        m_ServerType = ServerType.Server_2;
                        break;
                    }
                case ServerType.Server_2:
                    {
                        DataPath.APIServerAddress = DataPath.DevAPIServerAddress_1;
                        DataPath.ResourceServerAddress = DataPath.DevRecourceServerAddress_1;
                        m_ServerTypeText.text = "Server:1";
                        m_ServerType = ServerType.Server_1;
                        break;
                    }
            }
        }
    }
    public void EndAllTutorial()
    {
        // Every listed tutorial is marked done by storing 1 under the name of its enum member;
        // PlayerPrefs.Save is not called here, so the values persist through Unity's normal
        // saving.
        PlayerPrefs.SetInt(GameId.TutorialType.Main.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Home.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Menu.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Audition.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Costume.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Contents.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Dungeon.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Gacha.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.AuditionEnd.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.DungeonSelect.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.AuditionOperate.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.GShop.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.BeforeLiveAdv.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.AfterLiveAdv.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.IdolRankUp.ToString(), 1);
        PlayerPrefs.SetInt(GameId.TutorialType.Live.ToString(), 1);
    }

    public void OnUseDataType( GameObject ob )
    {
        // Computes the inverted setting first so the label can be drawn with the new value before
        // DebugManager stores it.
        bool flag = !DebugManager.UseLocalData();

        UpdateUseDataTypeText( ob, flag );

        DebugManager.SetUseDataType( flag );
    }

    void UpdateUseDataTypeText( GameObject ob, bool flag )
    {
        Text text = ob.GetComponentInChildren<Text>();
        // A button without a Text child is left unlabelled, and the setting itself still changes
        // in OnUseDataType.
        if( text == null )
        {
            return;
        }
        if( flag )
        {
            text.text = "データ参照：ローカル";
        }
        else
        {
            text.text = "データ参照：サーバー";
        }
    }

    //SAVEDATAクリア
    public void OnClearPrefs()
    {
        // Removes every PlayerPrefs key, including stored login data such as the token used by
        // OpenDebugPage.
        PlayerPrefs.DeleteAll();
        Debug.Log("ユーザーデータ削除");
    }

    //アセットキャッシュクリア
    public void OnClearCache()
    {
        // CleanCache returns whether the clear succeeded, and that bool is appended to the log
        // line.
        Debug.Log("アセットキャッシュ削除" + Caching.CleanCache());
    }

    //オンラインモードに変更
    public void OnChangeOnlineMode()
    {
        // The online switch wipes all preferences before writing the mode, whereas the offline
        // switch below keeps the existing ones.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("debug_network", "online");
        // Saving before Application.Quit makes sure the mode key is on disk when the next launch
        // reads it.
        PlayerPrefs.Save();
        Application.Quit();
    }

    //オフラインモードに変更
    public void OnChangeOfflineMode()
    {
        PlayerPrefs.SetString("debug_network", "offline");
        PlayerPrefs.Save();
        Application.Quit();
    }

    //アカウント引き継ぎコード発行処理(サーバーモードのみ)
    public void PullAcount()
    {
        StartCoroutine(CoPullAcount());
    }

    IEnumerator CoPullAcount()
    {
        // In offline mode the request is skipped entirely and the coroutine ends after one frame.
        if (DebugManager.OfflineMode() == false)
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            // The id is parsed from the input field, so an empty or non-numeric entry throws
            // before any request is sent.
            postData.AddField("id", int.Parse(m_IdInput.text));

            // Waits for the request coroutine to finish, then checks the connection manager's
            // failure flag before using its result.
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "debug/pullAccount.php", postData, true));
            if (connectionManager.IsConnectionFailed) yield break;

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<LoginData> result = null;
            // The body is MessagePack-encoded; if it can't be unpacked, the raw text is logged and
            // no preferences are changed.
            try
            {
                result = packer.Unpack<ConnectionResult<LoginData>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.Log("Failed Jack Account");
                Debug.Log(connectionManager.GetResult().text);
                yield break;
            }

            // Only status code 200 copies the returned credentials; any other code just logs the
            // failure.
            if (result.m_Status.m_Code == 200)
            {
                // Overwrites the stored user id, password, token and nickname, so later logins and
                // OpenDebugPage use the fetched account.
                PlayerPrefs.SetString("user_id", result.m_Data.m_UserID);
                PlayerPrefs.SetString("password", result.m_Data.m_Password);
                PlayerPrefs.SetString("token", result.m_Data.m_Token);
                PlayerPrefs.SetString("nickname", result.m_Data.m_NickName);
                Debug.Log("Success Jack Account");

            }
            else
            {
                Debug.Log("Failed Jack Account");
            }

        }

        // Yields one more frame at the end so both the online and offline paths finish the same
        // way.
        yield return null;
    }

    /// <summary>
    //管理画面表示
    /// </summary>
    public void OpenDebugPage()
    {
        //トークン取得
        string token = PlayerPrefs.GetString("token");
        // GetString returns an empty string when no token is stored, which is the case handled in
        // the else branch.
        if(token.Equals(string.Empty) == false)
        {
            // The token is appended to the query string as it is, without URL encoding.
            Application.OpenURL(DataPath.APIServerAddress + "debug/debugpage.php" + "?token=" + token);
        }else
        {
            Debug.Log("UserToken Not Found");
        }
    }

}

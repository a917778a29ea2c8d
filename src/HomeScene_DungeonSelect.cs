/*
 * Runs the dungeon selection screen of the home scene. ManualStart clears the list and starts
 * CoLoadDungeonData, which blocks input while it fetches dungeons, BGM options and costume data
 * from the server as MessagePack (or builds one sample dungeon offline). It then reselects the
 * dungeon saved in PlayerPrefs and may play a first-visit tutorial. SetDungeonData rebuilds the
 * stage icons for a dungeon and works out the entry floor, stamina and gold, and
 * OnClick_StageSelect recomputes these when an icon is tapped. OpenConfirmWindow opens a single
 * entry popup whose BGM dropdown previews and saves the pick. EnterDungeon posts the choice with
 * rental values, handles error statuses with windows, saves resume data and then hands over to the
 * Dungeon scene using the popup's model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MsgPack;
using System;
using UnityEngine.UI;
using static GameId;
using Lib;

public class HomeScene_DungeonSelect : MonoBehaviour
{
    public HomeScene_DungeonSelect()
    {
    }

    /// <summary>
    /// ステート
    /// </summary>
    private enum State
    {
        TopMenu,    // 一覧
        Confirm,    // 確認
    }

    // ボタン押下後の処理識別用ID
    private enum TopButtonId
    {
        /// <summary>
        /// Numbering starts at 1, so ChangeState is 2; these are the int values OnClick_TopButton
        /// receives.
        /// </summary>
        Start = 1,
        ChangeState,
    }

    //===============================================================
    // メンバ変数
    //===============================================================
    [SerializeField]
    private State m_State;                          // 現在のステート

    [SerializeField]
    private GameObject m_UIMain;                    // UIのルート

    /// <summary>
    /// Dungeons in the order received from the server; m_SelectDungeonIndex indexes this list and
    /// ChangeSelectNextDungeon wraps around it.
    /// </summary>
    [SerializeField]
    private List<DungeonSelectData> m_DungeonData = new List<DungeonSelectData>();

    [SerializeField]
    private GameObject m_ConfirmPrefab;             // 確認ウィンドウのPrefab

    //===============================================================
    // プロパティ
    //===============================================================
    private HomeSceneManager Manager
    {
        get
        {
            // Looked up once on first access and cached, so HomeSceneManager must sit on the same
            // GameObject as this component.
            if (m_Manager == null)
            {
                m_Manager = GetComponent<HomeSceneManager>();
            }
            return m_Manager;
        }
    }
    private HomeSceneManager m_Manager;                         // HomeSceneManager

    /// <summary>
    /// Index into m_DungeonData of the dungeon currently shown, kept in step with the dungeon last
    /// passed to SetDungeonData.
    /// </summary>
    [SerializeField]
    private int m_SelectDungeonIndex = 0;

    [SerializeField]
    private StageData m_SelectStageData;

    [SerializeField][Header("ダンジョン情報")]
    private Text m_DungeonTitle;

    [SerializeField]
    private Text m_RequiredStamina;

    [SerializeField]
    private Text m_RequiredGold;

    [SerializeField]
    private GameObject m_StageSelect;

    /// <summary>
    /// Keys are indices into the shown dungeon's m_StageData for entries of select type 1 or 2, and
    /// values are their icons; rebuilt by SetDungeonData and read by OnClick_StageSelect.
    /// </summary>
    [SerializeField]
    private Dictionary<int, GameObject> m_StageSelectIcon = new Dictionary<int,GameObject>();

    /// <summary>
    /// Index into the shown dungeon's m_StageData of the chosen stage, used to look up its gold
    /// cost.
    /// </summary>
    [SerializeField]
    private int         m_SelectStageId;

    /// <summary>
    /// Floor parsed back from the chosen icon's "Value" text; shown in the confirmation window and
    /// sent as entry_floor.
    /// </summary>
    [SerializeField]
    private int         m_SelectStageFloor;

    /// <summary>
    /// Stamina and gold for the chosen stage, computed by SetDungeonData or OnClick_StageSelect and
    /// shown in the confirmation window; the stamina is also sent to the server.
    /// </summary>
    [SerializeField]
    private int         m_SelectStageStamina;

    [SerializeField]
    private int         m_SelectStageGold;

    [SerializeField]
    private GameObject  m_StageSelectIconPrefab;

    [SerializeField]
    private GameObject  m_StageRetryIconPrefab;

    /// <summary>
    /// Button for the stage entry of select type 0; its "Value" child holds that entry's floor as
    /// text.
    /// </summary>
    [SerializeField]
    private GameObject  m_NextStageIcon;

    [SerializeField]
    private GameObject  m_StageSelectFlag;

    [SerializeField]
    private GameObject  m_NextStageFlag;

    /// <summary>
    /// True when the select type 0 entry is chosen; sent as select_type 1, otherwise 0.
    /// </summary>
    [SerializeField]
    private bool m_SelectNextStage = true;

    /// <summary>
    /// Set to the entry confirmation or the status 426 confirmation; OpenConfirmWindow opens
    /// nothing while this refers to a live object. Unity's == reports a destroyed object as null,
    /// so once the window is destroyed opening works again.
    /// </summary>
    [SerializeField]
    private GameObject m_ActiveConfirmWindow;

    [SerializeField]
    private GameObject m_DungeonEntryConfirmPrefab;

    [SerializeField]
    private GameObject m_DungeonEntryConfirm;

    [SerializeField]
    private Button m_EnterDungeonButton;

    [SerializeField]
    private Button m_SpecialStageButton;

    [SerializeField]
    private Text m_SpecialStageButtonText;

    [SerializeField]
    private Image m_SpecialStageSubImage;

    private bool m_SelectSpecialStage = false;

    [SerializeField]
    private Image m_DungeonPreviewImage;

    [SerializeField]
    private List<BGMData> m_BGMList = new List<BGMData>();

    [SerializeField]
    private RentalData m_PlayerCostumeData = new RentalData();

    [SerializeField]
    private List<RentalData> m_RentalCostumeList = new List<RentalData>();

    [SerializeField]
    private GameObject m_PowerfulEnemmyIconObj;

    /// <summary>
    /// Image name used in place of a pre-release dungeon's own preview filename.
    /// </summary>
    [SerializeField][Disable]
    private string m_PreparedImageName = "000";

    //===============================================================
    // パブリック関数
    //===============================================================
    public void ManualStart()
    {
        m_UIMain.SetActive(true);
        m_State = State.TopMenu;

        m_PowerfulEnemmyIconObj.SetActive(false);

        // CoLoadDungeonData turns this and m_NextStageIcon back on as soon as it starts.
        m_StageSelect.SetActive(false);

        m_NextStageIcon.SetActive(false);

        // Cleared first because CoLoadDungeonData appends to the list; without this each reopen
        // would add the dungeons again.
        m_DungeonData.Clear();
        StartCoroutine(CoLoadDungeonData());
    }

    // シーンから離れる時に使用されるManualEnd
    public void ManualEnd()
    {
        m_PowerfulEnemmyIconObj.SetActive(false);

        m_UIMain.SetActive(false);

        m_StageSelect.SetActive(false);

        m_NextStageIcon.SetActive(false);
    }
    // ステート変更
    private void ChangeState(State next)
    {
        // Both switches have empty cases, so the call only records the new state in m_State.
        switch (m_State)
        {
            case State.TopMenu:
                break;
            case State.Confirm:
                break;
        }
        m_State = next;
        switch (m_State)
        {
            case State.TopMenu:
                break;
            case State.Confirm:
                break;
        }
    }

    // ボタン押下時
    public void OnClick_TopButton(int id)
    {
        switch ((TopButtonId)id)
        {
            case TopButtonId.Start:
            // Unknown ids fall into the same branch as Start and open the entry confirmation.
            default:
                OpenConfirmWindow();
                break;

            case TopButtonId.ChangeState:
                ChangeSelectNextDungeon();
                break;
        }
    }


    // ダンジョン進入確認ウィンドウ表示処理
    private void OpenConfirmWindow()
    {
        if (m_ActiveConfirmWindow != null)
        {
            // 表示可能ウィンドウは1つだけ
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        UserData userData = UserData.GetInstance();
 
        m_DungeonEntryConfirm = GameObject.Instantiate(m_DungeonEntryConfirmPrefab) as GameObject;
        m_ActiveConfirmWindow = m_DungeonEntryConfirm;
        // Parented with worldPositionStays false so the prefab keeps its own local layout under
        // the popup canvas; sibling index 0 puts it first among that canvas's children, so later
        // siblings draw over it.
        m_DungeonEntryConfirm.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
        m_DungeonEntryConfirm.transform.SetSiblingIndex(0);
        DungeonEnterConfirmUIControl entryConfirmUI = m_DungeonEntryConfirm.GetComponent<DungeonEnterConfirmUIControl>();
        entryConfirmUI.SetDisableSE(true);

        // For example floor 31 gives "NEXT>>31F".
        entryConfirmUI.NextFloor.text = string.Format("NEXT>>{0}F", m_SelectStageFloor);
        entryConfirmUI.ConsumeStamina.text = "消費スタミナ : <color=#" + GameId.Defines.m_StaminaColorHex + ">" + m_SelectStageStamina.ToString() + "</color>";
        // N0 formats with group separators and no decimals, e.g. 3200 becomes "3,200" in an
        // English culture; the color tags rely on rich text in the Text component.
        entryConfirmUI.ConsumeG.text = "消費G : <color=#" + GameId.Defines.m_GColorHex + ">" + m_SelectStageGold.ToString("N0") + "</color>";
        // Declining the entry puts the home BGM back in place of any preview.
        entryConfirmUI.SetNoEvent(() => 
        {
            StopPreviewBGM();
        }
        );

        entryConfirmUI.RentalCostumeList = m_RentalCostumeList;
        entryConfirmUI.PlayerCostumeData = m_PlayerCostumeData;
        // -1 means no saved choice; the saved value is compared with BGM ids, so it is an id, not
        // a dropdown index.
        int selectPrefsBGMID = -1; 
        if (PlayerPrefs.HasKey("Dungeon_BGMID"))
        {
            selectPrefsBGMID = PlayerPrefs.GetInt("Dungeon_BGMID");
        }
        int selectID = -1;
        for (int i = 0;i < m_BGMList.Count;i++)
        {
            Dropdown.OptionData option = new Dropdown.OptionData(m_BGMList[i].m_Title);
            // Remembers the dropdown index whose BGM id matches the saved one; if ids repeat, the
            // last match wins.
            if (selectPrefsBGMID != -1 && selectPrefsBGMID == m_BGMList[i].m_Id)
            {
                selectID = i;
            }
            entryConfirmUI.BGMSelect.options.Add(option);
        }
        // Without a saved or matching id the first entry is chosen, so m_BGMList must not be empty
        // here.
        if (selectID != -1)
        {
            entryConfirmUI.BGMSelect.captionText.text = m_BGMList[selectID].m_Title;
            entryConfirmUI.BGMSelect.value = selectID;
        }
        else
        {
            entryConfirmUI.BGMSelect.captionText.text = m_BGMList[0].m_Title;
            entryConfirmUI.BGMSelect.value = 0;
        }
        // Added after value is set, so the initial selection does not start a preview; later
        // changes play the title shown in the caption and save its id through StartPlayPreBGM.
        entryConfirmUI.BGMSelect.onValueChanged.AddListener((int a) =>
        {
            StartPlayPreBGM(entryConfirmUI.BGMSelect.captionText.text);
        }
        );

        
        // Called last, after every text, list and the dropdown have been filled.
        entryConfirmUI.Init(this);
    }
  
    private void ChangeSelectNextDungeon()
    {
        // Steps one dungeon forward and wraps; e.g. with 3 dungeons, index 2 goes to 0.
        m_SelectDungeonIndex++;
        if (m_SelectDungeonIndex >= m_DungeonData.Count)
        {
            m_SelectDungeonIndex = 0;
        }

        // A dungeon with id 9999 is passed over unless DebugManager.getTestDungeon() is true; only
        // one further step is taken, with the same wraparound.
        if (m_DungeonData[m_SelectDungeonIndex].m_DungeonID == 9999)
        {
            if (DebugManager.getTestDungeon() == false)
            {
                m_SelectDungeonIndex++;
                if (m_SelectDungeonIndex >= m_DungeonData.Count)
                {
                    m_SelectDungeonIndex = 0;
                }
            }
        }

        SetDungeonData(m_DungeonData[m_SelectDungeonIndex]);

        // The label names the kind of the dungeon after the newly selected one, without the 9999
        // check; e.g. with [normal, special] and index 0 selected it reads "スペシャル".
        int next = m_SelectDungeonIndex + 1;
        if (next >= m_DungeonData.Count)
        {
            next = 0;
        }
        if (m_DungeonData[next].m_IsSpecial == true)
        {
            m_SpecialStageButtonText.text = "スペシャル";
        }
        else
        {
            m_SpecialStageButtonText.text = "ノーマル";
        }
    }

    public void StartPlayPreBGM(string title)
    {
        // Matches by title, the text shown in the dropdown caption; the first match saves its id
        // under "Dungeon_BGMID" for OpenConfirmWindow to restore. If nothing matches, nothing is
        // saved or played.
        int select = -1;
        for (int i = 0;i < m_BGMList.Count;i++)
        {
            if (title.Equals(m_BGMList[i].m_Title))
            {
                PlayerPrefs.SetInt("Dungeon_BGMID",m_BGMList[i].m_Id);
                select = i;
                break;
            }
        }
        if (select != -1)
        {
            StartCoroutine(CoPlayPreBGM(select));
        }
    }

    //RoadBGMCoroutine
    private IEnumerator CoPlayPreBGM(int id)
    {
        // id is a position in m_BGMList, not the BGM's m_Id.
        string cpkPath = SoundDataName.SoundInstallPath + m_BGMList[id].m_ShortCpkName + ".cpk";
        // The cpk is bound and its cue sheet added only when not already bound; the loop yields
        // each frame until binding ends, so the cue sheet is registered only after the file is
        // available.
        if (AudioManager.CheckBindFile(cpkPath) == false)
        {
            AudioManager.BindFile(cpkPath);
            while (AudioManager.IsBinding())
            {
                yield return (null);
            }
            AudioManager.AddCueSheet(m_BGMList[id].m_ShortSheetName);
        }

        AudioManager.PlayBGM(m_BGMList[id].m_ShortSheetName, m_BGMList[id].m_ShortQueName,true);
    }

    private void StopPreviewBGM()
    {
        // Restores the home scene's BGM in place of the preview.
        AudioManager.PlayBGM(SoundDataName.Home_BGM_CueSheetName, SoundDataName.Home_BGM_No02, true);
    }

    private IEnumerator CoLoadDungeonData()
    {
        // Input on the operable canvas group stays off for the whole load and the optional
        // tutorial, and is turned back on at the end.
        Manager.OperateCanvasGroup.interactable = false;
        Manager.OperateCanvasGroup.blocksRaycasts = false;

        m_StageSelect.SetActive(true);
        m_NextStageIcon.SetActive(true);

        // Offline mode skips the server and builds a single sample dungeon below.
        if (DebugManager.OfflineMode() == false)
        {
            var connetionManager = GameObject.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connetionManager.Request(
                            DataPath.APIServerAddress + "dungeon/getDungeonList.php",
                            postData,
                            true
                        ));

            // Nothing more is done here when the request fails.
            if (connetionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<DungeonSelectInfo> result = null;
            try
            {
                // The body is MessagePack. A FormatException logs the raw text and shows error
                // E152, a null result shows E152 with a "U" suffix, and any status other than 200
                // shows "E" plus that code.
                result = packer.Unpack<ConnectionResult<DungeonSelectInfo>>(connetionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connetionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E152, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E152 + "U", false));
                yield break;
            }
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            List<string> loadPreviewImageList = new List<string>();
            loadPreviewImageList.Add(m_PreparedImageName);

            for (int i = 0;i < result.m_Data.m_DungeonData.Length;i++)
            {
                // Pre-release dungeons load the prepared image instead of their own preview.
                if (result.m_Data.m_DungeonData[i].m_IsPreRerease)
                {
                    result.m_Data.m_DungeonData[i].m_Filename = m_PreparedImageName;
                }
                Lib.FileWork work = null;
                work = Utility.GetDungeonPreviewImageInfo(result.m_Data.m_DungeonData[i].m_Filename);
                // Previews load one at a time: the coroutine waits frame by frame until each
                // FileWork finishes before adding the dungeon, so the list keeps the server's
                // order.
                while (work.IsLoadEnd() == false)
                {
                    yield return (null);
                }
                result.m_Data.m_DungeonData[i].m_Sprite = work.Sprite;
                m_DungeonData.Add(result.m_Data.m_DungeonData[i]);
            }
            m_BGMList.Clear();
            for (int i = 0; i < result.m_Data.m_BGMData.Length; i++)
            {
                m_BGMList.Add(result.m_Data.m_BGMData[i]);
            }
            m_RentalCostumeList.Clear();
            // Entry 0 is taken as the player's own costume data and the rest become the rental
            // list, so the array needs at least one element.
            m_PlayerCostumeData = result.m_Data.m_RentalCostumeData[0];
            for (int i = 1; i < result.m_Data.m_RentalCostumeData.Length; i++)
            {
                m_RentalCostumeList.Add(result.m_Data.m_RentalCostumeData[i]);
            }
        }
        else
        {
            // Sample data: index 0 is the select type 0 entry at floor 1 with cost 0.
            DungeonSelectData test = new DungeonSelectData();

            test.m_DungeonID = 0;
            test.m_IsSpecial = false;
            test.m_RequiredStamina = 5;
            test.m_Title = "ノーマルダンジョン";
            test.m_StageData = new StageData[11];
            test.m_StageData[0] = new StageData();
            test.m_StageData[0].m_SelectType = 0;
            test.m_StageData[0].m_Floor = 1;
            test.m_StageData[0].m_Cost = 0;
            test.m_StageData[1] = new StageData();
            test.m_StageData[1].m_SelectType = 2;
            test.m_StageData[1].m_Floor = 32;
            test.m_StageData[1].m_Cost = 320;

            // i from 0 to 9 writes indices 1 to 10 as select type 1, with floors 1, 11, ..., 91
            // and costs 0, 10, ..., 90.
            for (int i = 0;i <= 9;i++)
            {
                test.m_StageData[i + 1] = new StageData();
                test.m_StageData[i + 1].m_SelectType = 1;
                test.m_StageData[i + 1].m_Floor = (i * 10) + 1;
                test.m_StageData[i + 1].m_Cost = i * 10;
            }
            m_DungeonData.Add(test);
        }

        // Reselects the dungeon saved by SetDungeonData on the last visit. If its id is no longer
        // in the list, or nothing was saved, the first dungeon is shown, so m_DungeonData must
        // have at least one entry.
        if (PlayerPrefs.HasKey("LastSelectDungeonID"))
        {
            int lastSelectDungeonId = PlayerPrefs.GetInt("LastSelectDungeonID");
            bool alreadySetFlag = false;
            for (int i = 0;i < m_DungeonData.Count;i++)
            {
                if (m_DungeonData[i].m_DungeonID == lastSelectDungeonId)
                {
                    SetDungeonData(m_DungeonData[i]);
                    m_SelectDungeonIndex = i;
                    alreadySetFlag = true;
                    break;
                }
            }
            if (!alreadySetFlag)
            {
                SetDungeonData(m_DungeonData[0]);
                m_SelectDungeonIndex = 0;
            }
        }
        else
        {
            SetDungeonData(m_DungeonData[0]);
            m_SelectDungeonIndex = 0;
        }


        bool tutorialFlag = false;
        // GetInt returns 0 when the key is missing, so this runs on the first visit; the key is
        // then set to 1 so it does not run again.
        if (PlayerPrefs.GetInt(GameId.TutorialType.DungeonSelect.ToString()) == 0)
        {
            var finishDBTutorial = Manager.CoEndTutorial(GameId.TutorialType.DungeonSelect);
            yield return StartCoroutine(finishDBTutorial);
            PlayerPrefs.SetInt(GameId.TutorialType.DungeonSelect.ToString(), 1);
            // Reads the last value the tutorial coroutine yielded; only a bool true leads to the
            // tutorial below.
            tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
        }
        if (tutorialFlag)
        {
            // D2 pads to two digits, giving "dungeon_select_01".
            string tutorialName = string.Format("dungeon_select_{0:D2}", 1);
            yield return StartCoroutine(Manager.CoTutorial(tutorialName));
        }


        // Reached only when loading completes; the error exits above return before this line.
        Manager.OperateCanvasGroup.interactable = true;
        Manager.OperateCanvasGroup.blocksRaycasts = true;
        yield return null;
    }

    private void AddTestSpecialStageData()
    {
        DungeonSelectData test = new DungeonSelectData();

        test.m_DungeonID = 1;
        test.m_IsSpecial = true;
        test.m_RequiredStamina = 5;
        test.m_Title = "スペシャルダンジョン";
        test.m_StageData = new StageData[4];
        test.m_StageData[0] = new StageData();
        test.m_StageData[0].m_SelectType = 0;
        test.m_StageData[0].m_Floor = 1;
        test.m_StageData[0].m_Cost = 0;

        for (int i = 0; i < 3; i++)
        {
            test.m_StageData[i + 1] = new StageData();
            test.m_StageData[i + 1].m_SelectType = 1;
            test.m_StageData[i + 1].m_Floor = (i * 10) + 1;
            test.m_StageData[i + 1].m_Cost = i * 10;
        }
        m_DungeonData.Add(test);
    }

    private void SetDungeonData(DungeonSelectData data)
    {
        // m_PowerfulEnemmyIconObj is shown only for special dungeons.
        if (data.m_IsSpecial == true)
        {
            m_PowerfulEnemmyIconObj.SetActive(true);
        }
        else
        {
            m_PowerfulEnemmyIconObj.SetActive(false);
        }
        // Old icons are destroyed and the dictionary emptied first, so switching dungeons neither
        // stacks icons nor throws on duplicate keys in Add below.
        m_StageSelect.transform.DestroyChildren();
        m_StageSelectIcon.Clear();
        m_DungeonTitle.text = data.m_Title;
        m_DungeonPreviewImage.sprite = data.m_Sprite;
        // A pre-release dungeon shows only its title and preview. The flags, the next icon, the
        // stamina row (grandparent of its text) and the gold row (parent of its text) are hidden,
        // entry is disabled, and its stage data is not read.
        if (data.m_IsPreRerease == true)
        {
            m_StageSelectFlag.SetActive(false);
            m_NextStageFlag.SetActive(false);
            m_NextStageIcon.SetActive(false);
            m_RequiredStamina.gameObject.transform.parent.gameObject.transform.parent.gameObject.SetActive(false);
            m_RequiredGold.gameObject.transform.parent.gameObject.SetActive(false);
            m_EnterDungeonButton.interactable = false;
        }
        else
        {
            m_StageSelectFlag.SetActive(true);
            m_NextStageFlag.SetActive(true);
            m_NextStageIcon.SetActive(true);
            m_RequiredStamina.gameObject.transform.parent.gameObject.transform.parent.gameObject.SetActive(true);
            m_RequiredGold.gameObject.transform.parent.gameObject.SetActive(true);
            m_EnterDungeonButton.interactable = true;
            // next starts true, so the select type 0 entry is the default choice and is
            // highlighted below.
            bool next = true;
            for (int i = 0; i < data.m_StageData.Length; i++)
            {
                switch (data.m_StageData[i].m_SelectType)
                {
                    case 0: //next
                        m_NextStageIcon.transform.FindChild("Value").GetComponent<Text>().text = data.m_StageData[i].m_Floor.ToString();
                        // Listeners are cleared first because this button persists across calls;
                        // otherwise each call would add another handler.
                        m_NextStageIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                        // Copied per iteration because a for loop variable is shared by every
                        // lambda created in the loop.
                        int tempId = i;
                        m_NextStageIcon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            OnClick_StageSelect(tempId, true);
                        }
                        );
                        if (next == true)
                        {
                            m_SelectStageId = i;
                        }
                        break;
                    // Types 1 and 2 differ only in the prefab used; both are keyed by their index
                    // in m_StageData.
                    case 1:
                        GameObject stage = CreateStageSelectIcon(i, data.m_StageData[i].m_Floor);
                        m_StageSelectIcon.Add(i, stage);
                        break;
                    case 2:
                        stage = CreateStageRetryIcon(i, data.m_StageData[i].m_Floor);
                        m_StageSelectIcon.Add(i, stage);
                        break;
                }
            }

            // Resets all stage icons to their unselected look.
            foreach (var stage in m_StageSelectIcon)
            {
                stage.Value.GetComponent<ImageSwap>().SetSwapCondition(false);
                stage.Value.transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(false);
            }

            m_StageSelectFlag.GetComponent<ImageSwap>().SetSwapCondition(!next);

            //次ステージ設定
            m_NextStageFlag.GetComponent<ImageSwap>().SetSwapCondition(next);

            m_NextStageIcon.GetComponent<ImageSwap>().SetSwapCondition(next);
            m_NextStageIcon.transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(next);
            // The floor is read back from the icon text, so that text must stay a plain integer
            // for int.Parse.
            m_SelectStageFloor = int.Parse(m_NextStageIcon.transform.FindChild("Value").GetComponent<Text>().text);

            if (!next)
            {
                m_SelectStageFloor = int.Parse(m_StageSelectIcon[m_SelectStageId].transform.FindChild("Value").GetComponent<Text>().text);
                m_StageSelectIcon[m_SelectStageId].GetComponent<ImageSwap>().SetSwapCondition(!next);
                m_StageSelectIcon[m_SelectStageId].transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(!next);
            }

            // Stamina rises by m_AddStamina every m_StaminaUpFloor floors using integer division.
            // For example, with base 5, step 10 and add 2, floor 1 gives 5 and floor 31 gives 5 +
            // 3 × 2 = 11. m_StaminaUpFloor must not be 0.
            m_SelectStageStamina = (data.m_RequiredStamina) + ((m_SelectStageFloor - 1) / data.m_StaminaUpFloor) * data.m_AddStamina;
            m_RequiredStamina.text = m_SelectStageStamina.ToString();
            // Gold comes from the cost stored on the stage entry at m_SelectStageId.
            m_RequiredGold.text = (data.m_StageData[m_SelectStageId].m_Cost).ToString("N0");
            m_SelectStageGold = data.m_StageData[m_SelectStageId].m_Cost;
            m_SelectNextStage = next;
        }


        // Saved so that CoLoadDungeonData reselects this dungeon on the next visit.
        PlayerPrefs.SetInt("LastSelectDungeonID",data.m_DungeonID);
        // m_SpecialStageButton is enabled and its sub image hidden only when there is more than
        // one dungeon.
        if (m_DungeonData.Count > 1)
        {
            m_SpecialStageButton.interactable = true;
            m_SpecialStageSubImage.enabled = false;
        }
    }

    /// <summary>
    /// Built under m_StageSelect with worldPositionStays false. The floor goes into the "Value"
    /// child, which the selection code parses back. id is a parameter, so each icon's handler keeps
    /// its own index.
    /// </summary>
    private GameObject CreateStageRetryIcon(int id, int floor)
    {
        GameObject newIcon = GameObject.Instantiate(m_StageRetryIconPrefab) as GameObject;
        newIcon.transform.SetParent(m_StageSelect.transform, false);

        newIcon.transform.FindChild("Value").GetComponent<Text>().text = floor.ToString();

        newIcon.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick_StageSelect(id, false);
        }
        );
        return (newIcon);
    }

    /// <summary>
    /// Same as CreateStageRetryIcon, but built from m_StageSelectIconPrefab.
    /// </summary>
    private GameObject CreateStageSelectIcon(int id, int floor)
    {
        GameObject newIcon = GameObject.Instantiate(m_StageSelectIconPrefab) as GameObject;
        newIcon.transform.SetParent(m_StageSelect.transform, false);

        newIcon.transform.FindChild("Value").GetComponent<Text>().text = floor.ToString();

        newIcon.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick_StageSelect(id, false);
        }
        );
        return (newIcon);
    }
    
    private void OnClick_StageSelect(int id,bool selectedNextStage)
    {

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        // m_NextStageFlag is swapped on when the select type 0 entry is chosen, and
        // m_StageSelectFlag otherwise.
        m_StageSelectFlag.GetComponent<ImageSwap>().SetSwapCondition(!selectedNextStage);
        m_NextStageFlag.GetComponent<ImageSwap>().SetSwapCondition(selectedNextStage);

        foreach(var stage in m_StageSelectIcon)
        {
            stage.Value.GetComponent<ImageSwap>().SetSwapCondition(false);
            stage.Value.transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(false);
        }

        // Every icon, the next icon included, is cleared before the chosen one is highlighted, so
        // only one stays highlighted.
        m_NextStageIcon.GetComponent<ImageSwap>().SetSwapCondition(false);
        m_NextStageIcon.transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(false);
        if (selectedNextStage == true)
        {
            m_NextStageIcon.GetComponent<ImageSwap>().SetSwapCondition(true);
            m_NextStageIcon.transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(true);
            m_SelectStageFloor = int.Parse(m_NextStageIcon.transform.FindChild("Value").GetComponent<Text>().text);
            // Same stamina formula as SetDungeonData, applied to the current dungeon.
            m_SelectStageStamina = (m_DungeonData[m_SelectDungeonIndex].m_RequiredStamina) + ((m_SelectStageFloor - 1) / m_DungeonData[m_SelectDungeonIndex].m_StaminaUpFloor) * m_DungeonData[m_SelectDungeonIndex].m_AddStamina;
            // Choosing the select type 0 entry sets gold to 0 and leaves m_SelectStageId
            // unchanged.
            m_RequiredGold.text = "0";
            m_SelectStageGold = 0;
        }
        else
        {
            // id comes from the icon's own handler, which was created for that key.
            GameObject selectStage = m_StageSelectIcon[id];
            selectStage.GetComponent<ImageSwap>().SetSwapCondition(true);
            selectStage.transform.FindChild("Value").gameObject.GetComponent<TextColorSwap>().SetSwapCondition(true);
            m_SelectStageId = id;
            m_SelectStageFloor = int.Parse(selectStage.transform.FindChild("Value").GetComponent<Text>().text);
            m_SelectStageStamina = (m_DungeonData[m_SelectDungeonIndex].m_RequiredStamina) + ((m_SelectStageFloor - 1) / m_DungeonData[m_SelectDungeonIndex].m_StaminaUpFloor) * m_DungeonData[m_SelectDungeonIndex].m_AddStamina;
            m_RequiredGold.text = (m_DungeonData[m_SelectDungeonIndex].m_StageData[m_SelectStageId].m_Cost).ToString("N0");
            m_SelectStageGold = m_DungeonData[m_SelectDungeonIndex].m_StageData[m_SelectStageId].m_Cost;
        }
        m_SelectNextStage = selectedNextStage;
        m_RequiredStamina.text = m_SelectStageStamina.ToString();
    }

    /// <summary>
    /// Plays the start sound and voice, then sends the entry with the rental values passed in.
    /// </summary>
    public void EnterDungeon(int rentalDataId,int rentalCostumeId,int rentalCostumeLevel)
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_146);
        AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName,SoundDataName.VoiceHome_DungeonStart,1,-1);
        StartCoroutine(CoEnterDungeon(rentalDataId, rentalCostumeId, rentalCostumeLevel));
    }

    // ダンジョン進入
    private IEnumerator CoEnterDungeon(int rentalDataId, int rentalCostumeId, int rentalCostumeLevel)
    {
        if (DebugManager.OfflineMode() == false)
        {
            var connetionManager = GameObject.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // select_type is 1 for the select type 0 entry and 0 for an icon, from Convert.ToInt32
            // on the bool.
            postData.AddField("dungeon_id", m_DungeonData[m_SelectDungeonIndex].m_DungeonID);
            postData.AddField("entry_floor", m_SelectStageFloor);
            postData.AddField("select_type", Convert.ToInt32(m_SelectNextStage));
            postData.AddField("stage_stamina", m_SelectStageStamina);
            postData.AddField("rental_data_id", rentalDataId);
            postData.AddField("rental_costume_id", rentalCostumeId);
            postData.AddField("rental_costume_level", rentalCostumeLevel);

            yield return StartCoroutine(connetionManager.Request(
                            DataPath.APIServerAddress + "dungeon/enterDungeon.php",
                            postData,
                            true
                        ));

            if (connetionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();
            ConnectionResult<DungeonEntry> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<DungeonEntry>>(connetionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connetionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E153, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + ErrorCodeList.Code.E153 + "U", false));
                yield break;
            }
            // Statuses 410, 422, 426 and 428 get their own windows and stop the entry; other
            // non-200 codes get the generic error below.
            if (result.m_Status.m_Code == 410)
            {
                GeneralWindowUIControl window = Manager.CreateGeneralWindow();
                window.Title.text = MessageData.m_MSG_INFOTITLE;
                window.Message.text = ErrorCodeList.E410;

                yield break;
            }
            if (result.m_Status.m_Code == 422)
            {
                GeneralWindowUIControl window = Manager.CreateGeneralWindow();
                window.Title.text = MessageData.m_MSG_INFOTITLE;
                window.Message.text = ErrorCodeList.E422;
                // Waits until the window is destroyed, which Unity's null check reports as false,
                // then returns to the home menu.
                while (window)
                {
                    yield return null;
                }
                Manager.ChangeMenu((int)GameId.MenuID.Home);

                yield break;

            }
            if (result.m_Status.m_Code == 426)
            {
                GeneralConfirmWindowUIControl generalConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();
                // Recorded so that OpenConfirmWindow stays closed while this window exists; Yes
                // moves to the stamina recovery menu.
                m_ActiveConfirmWindow = generalConfirmWindowUIData.gameObject;
                generalConfirmWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalConfirmWindowUIData.Message.text = ErrorCodeList.E426;
                generalConfirmWindowUIData.SetYesEvent(() =>
                {
                    Manager.ChangeMenu((int)GameId.MenuID.RecoverStamina);
                }
                );

                yield break;

            }
            if (result.m_Status.m_Code == 428)
            {
                GeneralWindowUIControl window = Manager.CreateGeneralWindow();
                window.Title.text = MessageData.m_MSG_INFOTITLE;
                window.Message.text = ErrorCodeList.E428;

                yield break;

            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }
            UserData data = UserData.GetInstance();

            // After a 200 response, stores the API version, the audition title, the player's four
            // stats and the in-game money under Resume keys.
            PlayerPrefs.SetInt("ResumeVer", GameId.Defines.m_APIVersionCode);
            PlayerPrefs.SetString("Resume_AuditionName", result.m_Data.m_AuditionTitle);
            PlayerPrefs.SetInt("Resume_Appeal", data.Appeal);
            PlayerPrefs.SetInt("Resume_Dance", data.Dance);
            PlayerPrefs.SetInt("Resume_Acting", data.Acting);
            PlayerPrefs.SetInt("Resume_Singer", data.Singer);
            PlayerPrefs.SetInt("Resume_IngameMoney", result.m_Data.m_IngameMoney);
        }
        // Offline mode comes straight here. m_DungeonEntryConfirm must already exist, as created
        // by OpenConfirmWindow; its Model goes to the manager before the change to the Dungeon
        // scene starts.
        DungeonEnterConfirmUIControl entryConfirmUI = m_DungeonEntryConfirm.GetComponent<DungeonEnterConfirmUIControl>();

        Manager.SetGoAndReturnDungeonAnimManager(entryConfirmUI.Model);
        StartCoroutine(Manager.CoEndAction(SceneName.Dungeon));
        yield return null;
    }
}

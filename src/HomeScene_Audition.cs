/*
 * Drives the audition tab of the home screen. It fetches the audition list from the server, or
 * builds twenty dummy entries offline, and turns each entry into a banner in a scrolling list
 * filtered to All or Special. Clicking a banner opens a detail view filled from a second request,
 * where the player can enter, change costume or withdraw; entry and costume change first hand off
 * to the costume selection menu through the manager, and AuditionEntry and AuditionChangeCostume
 * are the public calls that send those requests with the chosen costume. ManualStart and ManualEnd
 * bracket the tab's life, and the coroutines share m_AuditionList, m_SelectAudition and m_State.
 * Network calls and asset loads are coroutines started on this component, so ManualEnd's
 * StopAllCoroutines cancels any still in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static GameId;
using MsgPack;
using Lib;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Must sit on the same GameObject as HomeSceneManager, whose canvas group, windows, tutorial
/// coroutines and menu switching it relies on throughout.
/// </summary>
public class HomeScene_Audition : MonoBehaviour
{
    /// <summary>
    /// One audition as shown in the list and the detail view. CoCreateAuditionList fills it from
    /// the server's AuditionData, taking m_Rank from the difficulty and m_TimeLimit from the end
    /// time string, which is displayed as-is; CoAuditionExit later flips m_Entry and m_CanEntry
    /// locally after a withdrawal.
    /// </summary>
    [Serializable]
    public class Data
    {
        public string m_Name;                  // 名前
        public string m_SubTitle;              // サブタイトル
        /// <summary>
        /// Server audition id; sent as audition_id in the detail, entry, costume and exit requests,
        /// and compared with Manager.SelectAuditionId and with the local audition id.
        /// </summary>
        public int m_Id;                       // ID
        /// <summary>
        /// When the Special category is shown, only records with this set get a banner.
        /// </summary>
        public bool m_Special;                 // 特殊フラグ
        public int m_BannerId;                 // バナーID
        /// <summary>
        /// Compared with the player's in-game money before entry is offered, and subtracted locally
        /// once the server accepts the entry.
        /// </summary>
        public int m_Cost;                     // 費用
        public int m_Rank;                     // ランク
        public bool m_Entry;                   // エントリー状態
        public bool m_CanEntry;                // エントリー可能状態
        /// <summary>
        /// While set, the banner is locked whatever the other two flags say.
        /// </summary>
        public bool m_Calculating;             // 集計中状態
        /// <summary>
        /// Cast to AuditionParamType for the banner, and matched against that enum in the detail
        /// view to pick the label, colour and icon file names.
        /// </summary>
        public int m_JudgeType;                // 判定タイプ
        public string m_TimeLimit;             // 期限
        public bool m_End;                     // 終了フラグ
        /// <summary>
        /// Passed through to the banner's image load together with the special flag.
        /// </summary>
        public int m_FriendNum;                // 閲覧中のフレンド人数
        /// <summary>
        /// These four reward fields are only passed to the banner; the detail view takes its
        /// rewards from the detail reply instead.
        /// </summary>
        public int m_RewardItemType;           // 報酬アイテムタイプ
        public int m_RewardId;                 // 報酬アイテム管理ID
        public int m_RewardNum;                // 報酬アイテム数
        public string m_RewardFileName;        // 報酬アイテムファイル名
    }

    /// <summary>
    /// Current screen state. ChangeState reads it to decide which UI to hide, so it has to change
    /// only through ChangeState for the panels to stay in step.
    /// </summary>
    [SerializeField]
    private State m_State;

    /// <summary>
    /// Values match the ids passed to OnClick_LoadCategory: 0 shows every audition, 1 only special
    /// ones.
    /// </summary>
    private enum RefineType
    {
        All,
        Special,
    }
    /// <summary>
    /// Category currently shown; CoLoadCategory sets it and CoAuditionExit rebuilds the list with
    /// it.
    /// </summary>
    [SerializeField]
    private RefineType m_SelectType;

    /// <summary>
    /// Prefab for one banner; it must carry AuditionItem and Button components, which
    /// CoCreateAuditionBanner reads directly after instantiating it.
    /// </summary>
    [Header("プレハブ情報")]
    [SerializeField]
    private GameObject m_AuditionItemPrefab;

    [Header("UI情報")]
    [SerializeField]
    private GameObject m_TopUI;
    [SerializeField]
    private GameObject m_AuditionSelectUI;
    /// <summary>
    /// Layout parent of the banners; its own parent must hold the ScrollRect that CoLoadCategory
    /// scrolls back to the top.
    /// </summary>
    [SerializeField]
    private GameObject m_AuditionListParent;
    [SerializeField]
    private GameObject m_AuditionDetailUI;
    /// <summary>
    /// Shared detail view, filled by CoLoadAuditionDetail and adjusted in place by entry and
    /// withdrawal.
    /// </summary>
    [SerializeField]
    private AuditionDetailUIControl m_AuditionDetailUIControl;
    /// <summary>
    /// Visible only in the AuditionDetail state.
    /// </summary>
    [SerializeField]
    private GameObject m_BackButton_ToAudition;
    private HomeSceneManager m_Manager;
    /// <summary>
    /// Looked up lazily on this GameObject and cached; if no HomeSceneManager is there, the lookup
    /// repeats on every access and callers receive null.
    /// </summary>
    private HomeSceneManager Manager
    {
        get
        {
            if (m_Manager == null)
            {
                m_Manager = GetComponent<HomeSceneManager>();
            }
            return m_Manager;
        }
    }

    /// <summary>
    /// Audition whose detail load last completed; entry, costume change and withdrawal all take its
    /// id, and entry also its cost.
    /// </summary>
    [SerializeField]
    private Data m_SelectAudition;

    /// <summary>
    /// Audition records in server order. CoCreateAuditionList only appends to it, and ManualEnd
    /// empties it.
    /// </summary>
    [SerializeField]
    private List<Data> m_AuditionList = new List<Data>();

    /// <summary>
    /// Window opened by OnClick_AuditionDetail. Once Unity destroys it, the reference compares
    /// equal to null and the detail buttons respond again.
    /// </summary>
    [SerializeField]
    private GameObject m_ActiveConfirmWindow;

    /// <summary>
    /// Tab visuals for All and Special; CoLoadCategory turns both off and whitens both labels
    /// before highlighting the selected one.
    /// </summary>
    [SerializeField]
    private ImageSwap m_AllSwitch;
    [SerializeField]
    private Text m_AllText;
    [SerializeField]
    private ImageSwap m_SpecitalSwitch;
    [SerializeField]
    private Text m_SpecialText;

    /// <summary>
    /// Entry point when the tab opens. Switching to InitWait first hides any list or detail UI left
    /// from the previous state, and neither shows again until CoInit reaches Select.
    /// </summary>
    public void ManualStart()
    {
        // UIの表示設定
        m_TopUI.SetActive(true);
        ChangeState(State.InitWait);

        StartCoroutine(CoInit());
    }
    
    /// <summary>
    /// Tears the tab down when leaving it; everything shown by ManualStart and ChangeState is
    /// hidden again.
    /// </summary>
    public void ManualEnd()
    {
        // Stops CoInit, banner building, detail loads and any request started from this component,
        // so no late reply writes into the cleared list or UI.
        StopAllCoroutines();

        // Clearing here is what keeps the next ManualStart from appending a second copy of every
        // audition.
        m_AuditionList.Clear();
        m_AuditionListParent.transform.DestroyChildren();

        m_TopUI.SetActive(false);

        // m_State is left as it was, so the next ChangeState hides that state's UI once more
        // before showing the new one.
        m_AuditionSelectUI.SetActive(false);
        m_AuditionDetailUI.SetActive(false);
        m_BackButton_ToAudition.SetActive(false);
    }

    /// <summary>
    /// Appends one Data per audition to m_AuditionList. A connection failure, an unreadable reply,
    /// a null reply or a non-200 status stops it without adding anything; all but the connection
    /// failure show an error message. CoInit then carries on with whatever the list holds.
    /// </summary>
    private IEnumerator CoCreateAuditionList()
    {
        if(DebugManager.OfflineMode())
        {
            // Offline dummies: for i from 0 to 19, id is i+1, cost is 100 + 1000*i (100 for the
            // first, 19100 for the last), rank is 2*i and the judge type cycles 1, 2, 3, 4. None
            // is special, so the Special category shows no banners offline.
            int createNum = 20;
            for(int i = 0; i < createNum; i++)
            {
                Data data = new Data();
                data.m_Id = i + 1;
                data.m_Name = "オーディション : " + data.m_Id.ToString();
                data.m_Entry = false;
                data.m_CanEntry = true;
                data.m_Calculating = false;
                data.m_Cost = (100 + 1000 * i);
                data.m_Rank = i * 2;
                data.m_JudgeType = (i % 4) + 1;
                data.m_TimeLimit = "10/01 12:00";
            
                m_AuditionList.Add(data);
            }
        }
        else
        {
            // The request is started on this component and waited on here until its reply arrives
            // or fails.
            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

            var postData = new WWWForm();
            // Every request in this class posts the token saved in PlayerPrefs.
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(
                connectManager.Request(DataPath.APIServerAddress + "audition/auditionInfo.php", postData, true)
            );
            if (connectManager.IsConnectionFailed)
            {
                yield break;
            }

            // The reply body is MessagePack; a FormatException means it was not, and the raw text
            // is logged to show what came back.
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<AuditionData[]> fields = null;
            try
            {
                fields = packer.Unpack<ConnectionResult<AuditionData[]>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectManager.GetResult().text);
                // Each request here has its own error code: E134 for the list, with a trailing U
                // when unpacking yields null, and E plus the server status for any other non-200
                // reply.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E134));
                yield break;
            }

            if (fields == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E134 + "U"));
                yield break;
            }

            if (fields.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + fields.m_Status.m_Code));
                yield break;
            }

            // Field names differ between the server record and Data: m_Difficulty becomes m_Rank,
            // m_EndTime becomes m_TimeLimit, and the reward id and count are renamed.
            for(int i = 0; i < fields.m_Data.Length; i++)
            {
                Data data = new Data();
                data.m_Id = fields.m_Data[i].m_AuditionID;
                data.m_Name = fields.m_Data[i].m_AuditionName;
                data.m_SubTitle = fields.m_Data[i].m_SubTitle;
                data.m_Special = fields.m_Data[i].m_Special;
                data.m_BannerId = fields.m_Data[i].m_BannerID;
                data.m_Entry = fields.m_Data[i].m_Entry;
                data.m_Calculating = fields.m_Data[i].m_Calculating;
                data.m_CanEntry = fields.m_Data[i].m_CanEntry;
                data.m_JudgeType = fields.m_Data[i].m_JudgeType;
                data.m_Cost = fields.m_Data[i].m_Cost;
                data.m_Rank = fields.m_Data[i].m_Difficulty;
                data.m_TimeLimit = fields.m_Data[i].m_EndTime;
                data.m_FriendNum = fields.m_Data[i].m_FriendNum;
                data.m_RewardItemType = fields.m_Data[i].m_RewardItemType;
                data.m_RewardId = fields.m_Data[i].m_RewardItemID;
                data.m_RewardNum = fields.m_Data[i].m_RewardItemNum;
                data.m_RewardFileName = fields.m_Data[i].m_RewardFileName;

                m_AuditionList.Add(data);
            }
        }
    }

    private IEnumerator CoInit()
    {
        // Input is blocked for the whole init, including the network fetch and tutorial, and is
        // only re-enabled at the end; if a yield break in the list fetch ends early, the steps
        // after it still run because that coroutine only returns, not this one.
        Manager.OperateCanvasGroup.interactable = false;
        Manager.OperateCanvasGroup.blocksRaycasts = false;

        // オーディションリスト生成
        yield return(StartCoroutine(CoCreateAuditionList()));

        // カテゴリーロード
        yield return(StartCoroutine(CoLoadCategory(0)));

#region DBチュートリアル
        bool tutorialFlag = false;
        // チュートリアルのまだ見てない場合、見ておくべき
        if(PlayerPrefs.GetInt(TutorialType.Audition.ToString()) == 0)
        {
            // CoEndTutorial is held as its own enumerator so that its final Current value can be
            // read after it finishes.
            IEnumerator finishDBTutorial = Manager.CoEndTutorial(TutorialType.Audition);
            yield return StartCoroutine(finishDBTutorial);
            // The flag is written before the tutorial plays, so the audition tutorial is requested
            // from the server at most once per device even if the player quits mid-tutorial.
            PlayerPrefs.SetInt(TutorialType.Audition.ToString(), 1);

            // The tutorial coroutine's last yielded value is read as the result; after a failed
            // request it is not a bool, and no tutorial plays.
            tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
        }
        if(tutorialFlag)
        {
            // Formats to audition_01, the one tutorial scenario played here.
            string tutorialName = string.Format("audition_{0:D2}", 1);
            yield return StartCoroutine(Manager.CoTutorial(tutorialName));
        }
#endregion DBチュートリアル

        // Runs whether or not the audition tutorial just played.
        HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.Audition_02);

        // The list is shown before any jump to a detail view, so Back from that detail lands on a
        // visible list.
        ChangeState(State.Select);

        // 他画面からオーディションタブに来たかどうか
        if(Manager.SelectAuditionId != GameId.Defines.m_AUDITION_NONE)
        {
            // When another screen asked for a specific audition, the matching banner's click is
            // replayed, click sound included; an id not in the list opens nothing.
            for(int i = 0; i < m_AuditionList.Count; i++)
            {
                // The loop does not break, so if the list held duplicate ids each match would
                // start its own detail load.
                if(m_AuditionList[i].m_Id == Manager.SelectAuditionId)
                {
                    // OnClick_TopMenu starts the detail load without waiting, so input is
                    // re-enabled below while that load may still be running.
                    OnClick_TopMenu(m_AuditionList[i]);
                }
            }
            // Reset so the next visit to the tab opens on the list rather than on the same detail.
            Manager.SelectAuditionId = GameId.Defines.m_AUDITION_NONE;
        }

        Manager.OperateCanvasGroup.interactable = true;
        Manager.OperateCanvasGroup.blocksRaycasts = true;
    }

    // オーディションバナー生成関数
    public IEnumerator CoCreateAuditionBanner(Data data, System.Action<GameObject> callback)
    {
        // Builds one banner unparented, waits for its images and only then hands it to callback;
        // CoLoadCategory relies on that order to parent it.
        GameObject ob = Instantiate(m_AuditionItemPrefab);
        AuditionItem item = ob.GetComponent<AuditionItem>();

        // オーディション名設定
        item.AuditionName.text = data.m_Name;

        // サブタイトル名設定
        item.AuditionSubTitle.text = data.m_SubTitle;

        // 費用設定
        item.UseMoney.text = data.m_Cost.ToString();

        // 期限設定
        item.TimeLimit.text = data.m_TimeLimit;

        // ランク設定
        item.SetAuditionRankIcon(data.m_Rank);
        // This appends rather than assigns, so the prefab's own Tier text acts as a prefix to the
        // rank number.
        item.Tier.text += data.m_Rank.ToString();

        // The Button on the banner root is the only click target; the status chosen below decides
        // whether it gets a listener or is disabled.
        Button button = ob.GetComponent<Button>();
        // エントリー状態で制御
        AuditionStatus status;
        // Order matters: a calculating audition is locked even if the player entered it, and an
        // entered audition stays clickable even when it no longer accepts entries.
        if(data.m_Calculating)
        {
            status = AuditionStatus.Calc;
            // Disabling the Button component rather than the object keeps the banner visible while
            // clicks are ignored.
            button.enabled = false;
        }
        else if(data.m_Entry)
        {
            status = AuditionStatus.Entry;
            // The listener wraps this banner's Data together with OnClick_TopMenu, so a click
            // opens that audition's detail.
            button.onClick.AddListener(new ManualEventData<Data>(data, OnClick_TopMenu).OnEvent);
        }
        else if(data.m_CanEntry)
        {
            status = AuditionStatus.Open;
            button.onClick.AddListener(new ManualEventData<Data>(data, OnClick_TopMenu).OnEvent);
        }
        else
        {
            status = AuditionStatus.Close;
            button.enabled = false;
        }
        
        // The status is passed on with the judge type and reward fields so the item can draw its
        // badges; the banner is not handed back until this finishes.
        yield return StartCoroutine(
            item.CoLoadImageData(
                data.m_BannerId, data.m_Special, data.m_FriendNum, (AuditionParamType)data.m_JudgeType,
                status, data.m_RewardItemType, data.m_RewardId, data.m_RewardFileName, data.m_RewardNum
            )
        );

        callback(ob);
    }

    private void ChangeState(State next)
    {
        // The old state's UI is hidden before the new state's is shown; states with no case here,
        // such as None and InitWait, hide and show nothing.
        switch(m_State)
        {
            case State.Select:
                m_AuditionSelectUI.SetActive(false);
                m_BackButton_ToAudition.SetActive(false);
                break;
            case State.AuditionDetail:
                m_AuditionDetailUI.SetActive(false);
                m_BackButton_ToAudition.SetActive(false);
                break;
        }

        m_State = next;

        switch(next)
        {
            case State.Select:
                m_AuditionSelectUI.SetActive(true);
                m_BackButton_ToAudition.SetActive(false);
                break;
            // Only the detail state shows the back button to the list.
            case State.AuditionDetail:
                m_AuditionDetailUI.SetActive(true);
                m_BackButton_ToAudition.SetActive(true);

                // オーディション詳細では停止しない
                HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.Audition_03);
                break;
        }
    }

    public void OnClick_LoadCategory(int id)
    {
        // Clicking the category already shown does nothing, which avoids rebuilding every banner
        // and replaying the sound.
        if(id == (int)m_SelectType)
            return;
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        StartCoroutine(CoLoadCategory(id));
    }

    /// <summary>
    /// Rebuilds the banner list for category id. An id other than 0 or 1 highlights neither tab
    /// and, since only Special filters anything, shows every audition.
    /// </summary>
    private IEnumerator CoLoadCategory(int id)
    {
        // 表示状態の変更
        m_SelectType = (RefineType)id;
        m_AllSwitch.SetSwapCondition(false);
        m_SpecitalSwitch.SetSwapCondition(false);
        m_AllText.color = Color.white;
        m_SpecialText.color = Color.white;

        switch(m_SelectType)
        {
            case RefineType.All:
                m_AllSwitch.SetSwapCondition(true);
                m_AllText.color = Utility.HexToColor32(Defines.m_GColorHex);
                break;
            case RefineType.Special:
                m_SpecitalSwitch.SetSwapCondition(true);
                m_SpecialText.color = Utility.HexToColor32(Defines.m_GColorHex);
                break;
        }

        // すべての子を削除
        m_AuditionListParent.transform.DestroyChildren();

        // Refineでリフレッシュ
        for(int i = 0; i < m_AuditionList.Count; i++)
        {
            // Example: with Special selected and three auditions of which only the second is
            // special, one banner is built.
            if((m_SelectType == RefineType.Special) &&
                (!m_AuditionList[i].m_Special))
            {
                continue;
            }

            GameObject ob = null;
            // Banners are built one at a time; each waits for its images before the next is
            // created, so the list fills in order and ob is set before it is parented.
            yield return (StartCoroutine(CoCreateAuditionBanner(m_AuditionList[i], delegate(GameObject arg) { ob = arg; })));
            // worldPositionStays is false so the banner takes the layout parent's local space
            // instead of keeping the position it was instantiated at.
            ob.transform.SetParent(m_AuditionListParent.transform, false);
        }

        // 1 is the top of a vertical ScrollRect, so every category switch starts the list from the
        // first banner.
        m_AuditionListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        // Gives one more frame before returning to callers such as CoInit and CoAuditionExit,
        // which wait on this.
        yield return null;
    }

    /// <summary>
    /// Returns to the list without rebuilding it; the banners built earlier stay as they were.
    /// </summary>
    public void OnClick_BackButton_ToAuditionList()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        ChangeState(State.Select);
    }

    /// <summary>
    /// Handles the detail view's buttons: 0 for entry, 1 for costume change, 2 for withdrawal; any
    /// other id does nothing. Each case opens one window and records it, and no request is sent
    /// here; the work happens in the window's Yes handler or after costume selection.
    /// </summary>
    public void OnClick_AuditionDetail(int id)
    {
        // ウィンドウが表示されているとき入力を制限する
        if(m_ActiveConfirmWindow != null) 
        {
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        GeneralWindowUIControl generalWindowUIData = null;
        GeneralConfirmWindowUIControl generalConfirmWindowUIData = null;
        switch(id)
        {
            case 0:
                // エントリー
                if(UserData.GetInstance().InGameMoney < m_SelectAudition.m_Cost)
                {
                    // お金ない
                    generalWindowUIData = Manager.CreateGeneralWindow();
                    // The check is strict: money equal to the cost passes, so 1000 money and a
                    // cost of 1000 go on to the confirmation.
                    generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                    generalWindowUIData.Message.text = MessageData.m_MSG_AUDITION_NOT_ENOUGH_G;
                    m_ActiveConfirmWindow = generalWindowUIData.gameObject;
                }
                else
                {
                    // AuditionID of -1 means the player is in no audition; otherwise the player
                    // must withdraw from the current one before a new entry is offered.
                    if(UserData.GetInstance().AuditionID != GameId.Defines.m_AUDITION_NONE)
                    {
                        // エントリー中のオーディションがある
                        generalConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();
                        generalConfirmWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                        generalConfirmWindowUIData.Title.lineSpacing = 0.6f;
                        generalConfirmWindowUIData.Message.text = MessageData.m_MSG_AUDITION_EXIT_2;
                        generalConfirmWindowUIData.SetYesEvent(delegate {
                            // Yes withdraws from the player's current audition, which is not the
                            // selected one, and only then offers entry to the selected one.
                            AuditionExitAndOpenConfirmWindowSelectAudition(UserData.GetInstance().AuditionID);
                        });
                        m_ActiveConfirmWindow = generalConfirmWindowUIData.gameObject;
                    }
                    else
                    {
                        // 服の変更を行うか
                        generalConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();
                        generalConfirmWindowUIData.Title.text = m_SelectAudition.m_Name + "\n" + m_SelectAudition.m_SubTitle;
                        generalConfirmWindowUIData.Title.lineSpacing = 0.6f;
                        // The message reads part A, then the cost, then part B.
                        generalConfirmWindowUIData.Message.text = MessageData.m_MSG_AUDITION_ENTER_CONFIRM_A + m_SelectAudition.m_Cost.ToString() + MessageData.m_MSG_AUDITION_ENTER_CONFIRM_B;
                        generalConfirmWindowUIData.SetYesEvent(delegate {
                            // Entry leaves this menu for costume selection; nothing is sent to the
                            // server at this point.
                            ChangeAuditionCostumeSelect(AuditionCostumeSelectType.Entry);
                        });
                        m_ActiveConfirmWindow = generalConfirmWindowUIData.gameObject;
                    }
                }
                break;
            case 1:
                // 服の変更を行うか
                generalConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();
                generalConfirmWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalConfirmWindowUIData.Message.text = MessageData.m_MSG_AUDITION_CHANGE_COSTUME;
                generalConfirmWindowUIData.SetYesEvent(delegate {
                    // Costume change takes the same route to costume selection, marked as Change
                    // instead of Entry.
                    ChangeAuditionCostumeSelect(AuditionCostumeSelectType.Change);
                });
                m_ActiveConfirmWindow = generalConfirmWindowUIData.gameObject;
                break;
            case 2:
                // エントリー中断
                generalConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();
                generalConfirmWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalConfirmWindowUIData.Message.text = MessageData.m_MSG_AUDITION_EXIT;
                // Yes calls AuditionExit, which withdraws from the selected audition.
                generalConfirmWindowUIData.SetYesEvent(AuditionExit);
                m_ActiveConfirmWindow = generalConfirmWindowUIData.gameObject;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shared by banner clicks and CoInit's reopen; the detail loads in its own coroutine, so the
    /// caller never waits for it.
    /// </summary>
    public void OnClick_TopMenu(Data audition)
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        StartCoroutine(CoLoadAuditionDetail(audition));
    }
    /// <summary>
    /// Fills the shared detail UI for audition, then switches to the detail state. Static fields
    /// and the judge-type icon and frame are set in every mode; online, a detail request adds the
    /// entry limit, judges and rewards. A connection failure or bad reply ends the coroutine before
    /// the state change, so the screen stays where it was.
    /// </summary>
    public IEnumerator CoLoadAuditionDetail(Data audition)
    {
        AuditionDetailUIControl uiData = m_AuditionDetailUIControl;

        // 静的な部分
        uiData.Title.text = audition.m_Name;
        uiData.AuditionTitle.text = audition.m_SubTitle;
        uiData.Cost.text = audition.m_Cost.ToString();
        uiData.TimeLimit.text = audition.m_TimeLimit.ToString();
        uiData.Tier.text = "Rank：" + audition.m_Rank.ToString();

        // paramType stays empty for a judge type outside 1 to 4, which makes the icon and frame
        // names below end in an underscore.
        string paramType = string.Empty;
        Color32 textColor = Color.white;
        switch(audition.m_JudgeType)
        {
            case (int)AuditionParamType.Appeal:
                uiData.JudgeTypeName.text = "魅力";
                paramType = AuditionParamType.Appeal.ToString().ToLower();
                textColor = Utility.HexToColor32(Defines.m_TypeAppealColorHex);
                break;
            case (int)AuditionParamType.Dance :
                uiData.JudgeTypeName.text = "ダンス";
                paramType = AuditionParamType.Dance.ToString().ToLower();
                textColor = Utility.HexToColor32(Defines.m_TypeDanceColorHex);
                break;
            case (int)AuditionParamType.Acting:
                uiData.JudgeTypeName.text = "演技力";
                paramType = AuditionParamType.Acting.ToString().ToLower();
                textColor = Utility.HexToColor32(Defines.m_TypeActingColorHex);
                break;
            case (int)AuditionParamType.Singer:
                uiData.JudgeTypeName.text = "歌唱力";
                paramType = AuditionParamType.Singer.ToString().ToLower();
                textColor = Utility.HexToColor32(Defines.m_TypeSingerColorHex);
                break;
        }
        // The suffix is added after the switch, so a known type reads as its name followed by it,
        // drawn in that type's colour.
        uiData.JudgeTypeName.text += "重視";
        uiData.JudgeTypeName.color = textColor;

        bool useLocalDataFlag = DebugManager.UseLocalData();

        // 審査値ステータスの画像取得
        string assetBundleName = "ui/common";
        // For Appeal, paramType is appeal and the file is icon_appeal in the ui/common bundle, or
        // the Resources path ui/common/icon_appeal when local data is used.
        string loadFileName = string.Format("icon_{0}", paramType.ToString());

        FileWork work = null;
        if(!useLocalDataFlag)
        {
            work = FileManager.Load(assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW);
        }
        else 
        {
	        string filePath = assetBundleName + "/" + loadFileName;
	        work = FileManager.Load(filePath, AssetFileType.Prefab, AssetFileStrageType.Resources);
        }
        // Loading is polled once per frame until the file manager reports completion.
        while(!work.IsLoadEnd())
	        yield return null;
        // Both icon and frame are taken from the Image on a loaded prefab, so those prefabs must
        // carry an Image component.
        uiData.JudgeTypeIcon.sprite = work.Prefab.GetComponent<Image>().sprite;

        // 審査値の枠画像取得
        assetBundleName = "ui/audition";
        // Same pattern for the frame, for example AuditionFrame_appeal in the ui/audition bundle.
        loadFileName = string.Format("AuditionFrame_{0}", paramType.ToString());

        if (!useLocalDataFlag)
        {
            work = FileManager.Load(assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW);
        }
        else
        {
	        string filePath = assetBundleName + "/" + loadFileName;
	        work = FileManager.Load(filePath, AssetFileType.Prefab, AssetFileStrageType.Resources);
        }
        while(!work.IsLoadEnd())
	        yield return null;
        uiData.AuditionFrame.sprite = work.Prefab.GetComponent<Image>().sprite;

        // An entered audition shows withdrawal and costume change instead of entry, the choices
        // that OnClick_AuditionDetail handles as ids 2 and 1.
        if(audition.m_Entry)
        {
            uiData.RetireButton.SetActive(true);
            uiData.ChangeButton.SetActive(true);
            uiData.EntryButton.SetActive(false);
        }
        else
        {
            uiData.RetireButton.SetActive(false);
            uiData.ChangeButton.SetActive(false);
            uiData.EntryButton.SetActive(true);
        }

        // In offline mode the entry limit, judges and rewards are left as they were from any
        // earlier audition; only the static fields above are refreshed.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

            var postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // audition_id selects which audition's detail the server returns.
            postData.AddField("audition_id", audition.m_Id);

            yield return StartCoroutine(
                connectManager.Request(DataPath.APIServerAddress + "audition/auditionDetail.php", postData, true)
            );
            if (connectManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<AuditionData> fields = null;
            try
            {
                fields = packer.Unpack<ConnectionResult<AuditionData>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E135));
                yield break;
            }

            if (fields == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E135 + "U"));
                yield break;
            }

            if (fields.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + fields.m_Status.m_Code));
                yield break;
            }
            
            // 受付人数
            if(fields.m_Data.m_CanEntryNum != Defines.m_AUDITION_ENTRY_LIMIT_INF)
            {
                // The server's sentinel for no limit is shown as text, so EntryLimit may hold a
                // non-number afterwards.
                uiData.EntryLimit.text = fields.m_Data.m_CanEntryNum.ToString();
            }
            else
            {
                uiData.EntryLimit.text = " 制限無し"; 
            }
            // ボタンの制御
            if(!audition.m_Entry && fields.m_Data.m_CanEntryNum == 0)
            {
                // Entry is disabled only when the player is not entered and no slots remain; a
                // count of 0 while already entered leaves it interactable, though the entry button
                // is hidden then.
                uiData.EntryButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                uiData.EntryButton.GetComponent<Button>().interactable = true;
            }

            // 配布物
            uiData.RewardNum.text = "x" + fields.m_Data.m_RewardItemNum.ToString();

            // 審査員
            for(int i = 0; i < Defines.m_AUDITION_JUDGE_MAX_NUM; i++)
            {
                // Indices 0, 1 and 2 map to the first, second and third judge slots, and the
                // reply's judge array is read at each index up to the judge maximum.
                Image targetImage = null;
                Text targetText = null;
                Text targetComment = null;

                switch(i)
                {
                    case 0:
                        targetImage = uiData.FirstJudgeIcon;
                        targetText = uiData.FirstJudgeName;
                        targetComment = uiData.FirstJudgeComment;
                        break;
                    case 1:
                        targetImage = uiData.SecondJudgeIcon;
                        targetText = uiData.SecondJudgeName;
                        targetComment = uiData.SecondJudgeComment;
                        break;
                    case 2:
                        targetImage = uiData.ThirdJudgeIcon;
                        targetText = uiData.ThirdJudgeName;
                        targetComment = uiData.ThirdJudgeComment;
                        break;
                }

                // If a judge type is not 1 to 4, paramType keeps its previous value, which may be
                // the audition's own type or the prior judge's.
                switch(fields.m_Data.m_Judges[i].m_JudgeType)
                {
                    case 1:
                        paramType = AuditionParamType.Appeal.ToString().ToLower();
                        break;
                    case 2:
                        paramType = AuditionParamType.Dance.ToString().ToLower();
                        break;
                    case 3:
                        paramType = AuditionParamType.Acting.ToString().ToLower();
                        break;
                    case 4:
                        paramType = AuditionParamType.Singer.ToString().ToLower();
                        break;
                }
                paramType = paramType.ToLower();

                // 審査員アイコン設定
                FileWork loadIconData = Utility.GetAuditionIconInfo("judge_" + paramType);
                while(!loadIconData.IsLoadEnd())
                    yield return(null);
                targetImage.sprite = loadIconData.Sprite;

                // Name and comment are copied straight from the reply with no fallback.
                targetText.text = fields.m_Data.m_Judges[i].m_Name;
                targetComment.text = fields.m_Data.m_Judges[i].m_Comment;
            }

            // 賞品
            uiData.FirstRewardItemText.text = "1位報酬：";
            // Item counts are prefixed with x, so a count of 3 shows as x3.
            uiData.FirstRewardItemName.text = fields.m_Data.m_FirstRewardItemName;
            uiData.FirstRewardItemNum.text = "x" + fields.m_Data.m_FirstRewardItemNum;

            uiData.SecondRewardItemText.text = "2位報酬：";
            uiData.SecondRewardItemName.text = fields.m_Data.m_SecondRewardItemName;
            uiData.SecondRewardItemNum.text = "x" + fields.m_Data.m_SecondRewardItemNum;

            uiData.ThirdRewardItemText.text = "3位報酬：";
            uiData.ThirdRewardItemName.text = fields.m_Data.m_ThirdRewardItemName;
            uiData.ThirdRewardItemNum.text = "x" + fields.m_Data.m_ThirdRewardItemNum;

            // アドバイス
            uiData.SetRewardLockIcon(false);
            // On each load the advice area's name and type texts are blanked and its lock icon
            // turned off.
            uiData.RewardItemName.text = string.Empty;
            uiData.RewardType.text = string.Empty;

            // 各賞品アイコンの生成
            SetRewardIcon(fields.m_Data.m_FirstRewardItemType, fields.m_Data.m_FirstRewardItemID, fields.m_Data.m_FirstRewardFileName, fields.m_Data.m_FirstRewardItemName, uiData.FirstRewardIcon);
            // SetRewardIcon starts its loads without waiting, so reward icons may appear after the
            // view has already switched to detail.
            SetRewardIcon(fields.m_Data.m_SecondRewardItemType, fields.m_Data.m_SecondRewardItemID, fields.m_Data.m_SecondRewardFileName, fields.m_Data.m_SecondRewardItemName, uiData.SecondRewardIcon);
            SetRewardIcon(fields.m_Data.m_ThirdRewardItemType, fields.m_Data.m_ThirdRewardItemID, fields.m_Data.m_ThirdRewardFileName, fields.m_Data.m_ThirdRewardItemName, uiData.ThirdRewardIcon);
        }

        // The selected audition is recorded only after a successful load, so a failed detail
        // request leaves the earlier selection and state in place.
        m_SelectAudition = audition;
        ChangeState(State.AuditionDetail);
    }

    /// <summary>
    /// Only Select and AuditionDetail own any UI; None and InitWait show neither panel.
    /// </summary>
    private enum State
    {
        None,
        InitWait,
        Select,
        AuditionDetail,
    }
    /// <summary>
    /// Picks an icon from the reward's item category and starts loading it into imageObj. Costume
    /// rewards get their bundle and file from DataPath; ADV, PV and voice sheets use icon_item_adv,
    /// icon_item_pv and icon_item_voice; any other category uses icon_item_ plus the reward file
    /// name; all but costumes come from icon/item.
    /// </summary>
    public void SetRewardIcon(int rewardItemType, int rewardItemID, string rewardFileName, string rewardItemName, Image imageObj)
    {
        string iconAssetBundlePath;
        string iconFileName;

        // アイテムタイプに合わせてアイコンを取得
        if(rewardItemType == (int)ItemCategory.CostumeOuter)
        {
            iconAssetBundlePath = DataPath.GetCostumeIconAssetBundleName(rewardItemID, rewardFileName);
            iconFileName = DataPath.GetCostumeIconFileName(rewardItemID, rewardFileName);
        }
        else if(rewardItemType == (int)ItemCategory.ADVSheet)
        {
            iconAssetBundlePath = "icon/item";
            iconFileName = string.Format("icon_item_{0}", "adv");
        }
        else if(rewardItemType == (int)ItemCategory.PVSheet)
        {
            iconAssetBundlePath = "icon/item";
            iconFileName = string.Format("icon_item_{0}", "pv");
        }
        else if(rewardItemType == (int)ItemCategory.VoiceSheet)
        {
            iconAssetBundlePath = "icon/item";
            iconFileName = string.Format("icon_item_{0}", "voice");
        }
        else
        {
            iconAssetBundlePath = "icon/item";
            iconFileName = string.Format("icon_item_{0}", rewardFileName);
        }
        // The path gets the file name appended, since CoLoadIconFile uses the full path alone for
        // Resources loading and the bundle name plus file for WWW loading.
        iconAssetBundlePath = iconAssetBundlePath + "/" + iconFileName;

        // Not awaited; the sprite is replaced whenever the load ends.
        StartCoroutine(CoLoadIconFile(imageObj, iconAssetBundlePath, iconFileName));
    }

    // オーディションに参加する
    public void AuditionEntry(AuditionCostumeData costumeData)
    {
        // Started on this component, so ManualEnd can still cancel it.
        StartCoroutine(CoAuditionEntry(costumeData));
    }

    /// <summary>
    /// Sends the entry, with the four costume part ids, for the selected audition. Already-entered
    /// and participant replies show their own notices and stop; success updates local money, stats
    /// and audition id, and once the player closes the notice it either plays the scenario the
    /// server returned or goes to the main menu.
    /// </summary>
    private IEnumerator CoAuditionEntry(AuditionCostumeData costumeData)
    {
        // Entry waits for a selected audition, since the id and cost come from it; the wait never
        // ends if none is ever chosen.
        while(m_SelectAudition == null)
        {
            yield return(null);
        }

        string auditionAdvScenarioName = null;
        if(!DebugManager.OfflineMode())
        {
            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();
            
            var postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("audition_id", m_SelectAudition.m_Id);
            // Each costume part id is posted as its own field; the costume change request uses the
            // same four.
            postData.AddField("head_id", costumeData.m_HeadId);
            postData.AddField("upperbody_id", costumeData.m_UpperbodyId);
            postData.AddField("underbody_id", costumeData.m_UnderbodyId);
            postData.AddField("accessory_id", costumeData.m_AccessoryId);

            yield return StartCoroutine(
                connectManager.Request(DataPath.APIServerAddress + "audition/auditionEntry.php", postData, true)
            );
            if(connectManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<ADVData[]> fields = null;
            try
            {
                fields = packer.Unpack<ConnectionResult<ADVData[]>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E141));
                yield break;
            }

            if (fields == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E141 + "U"));
                yield break;
            }

            // ステータスコードによる分岐
            if(fields.m_Status.m_Code == (int)AuditionEntryResult.Already)
            {
                // These two statuses are checked before the generic non-200 branch, so they show a
                // plain notice instead of the error message.
                GeneralWindowUIControl window = Manager.CreateGeneralWindow();
                window.Title.text = MessageData.m_MSG_INFOTITLE;
                window.Message.text = ErrorCodeList.E410;
                yield break;
            }
            else if(fields.m_Status.m_Code == (int)AuditionEntryResult.Participant)
            {
                GeneralWindowUIControl window = Manager.CreateGeneralWindow();
                window.Title.text = MessageData.m_MSG_INFOTITLE;
                window.Message.text = ErrorCodeList.E427;
                yield break;
            }
            else if (fields.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + fields.m_Status.m_Code));
                yield break;
            }

            // A 200 reply must contain at least one ADVData element; the first element's file name
            // is the scenario played after entry.
            auditionAdvScenarioName = fields.m_Data[0].m_Filename;
            // Logs the scenario name and every item name and count in the reply; nothing else here
            // reads the item entries.
            Debug.Log("通信確認：" + fields.m_Data[0].m_Filename);
            for (int i = 0; i < fields.m_Data.Length; i++)
            {
                Debug.Log(fields.m_Data[i].m_Itemname + "：" + fields.m_Data[i].m_Itemnum);
            }
            
            // ローカル情報操作
            UserData userData = UserData.GetInstance();
            // The local audition id now marks the player as entered, which OnClick_AuditionDetail
            // checks before it offers another entry.
            userData.SetAuditionID(m_SelectAudition.m_Id);
            // Entering an audition resets all four local stats to zero and subtracts the cost
            // locally without re-reading the server balance.
            userData.SetAppeal(0);
            userData.SetDance(0);
            userData.SetActing(0);
            userData.SetSinger(0);
            userData.InGameMoney = userData.InGameMoney - m_SelectAudition.m_Cost;

            // HomeUIControl is found in the scene and refreshed along with the detail view so both
            // show the updated local data.
            HomeUIControl ui = GameObject.FindObjectOfType<HomeUIControl>();
            ui.UpdateUI();
            m_AuditionDetailUIControl.UpdateUI();

            // エントリー受付数を減算
            int entryCount;
            // Only numeric text is decremented; the unlimited text fails to parse and is left
            // alone, so 5 remaining becomes 4 while unlimited stays unlimited.
            if(!m_AuditionDetailUIControl.EntryLimit.text.Equals(string.Empty) && (int.TryParse(m_AuditionDetailUIControl.EntryLimit.text, out entryCount)))
            {
                entryCount--;
                m_AuditionDetailUIControl.EntryLimit.text = entryCount.ToString();
            }
        }

        // 参加ボイスの再生
        AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_JoinAudition);
        // Also reached in offline mode, where no local data changed before this notice.
        GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_ENTER_AUDITION;

        // The window reference turns null through Unity's destroyed-object comparison once the
        // player closes it; only then does the next scene start.
        while(generalWindowUIData != null)
        {
            yield return null;
        }

        {
            // With no scenario name, including in offline mode, the player is returned to the main
            // menu instead.
            if(!string.IsNullOrEmpty(auditionAdvScenarioName))
            {
                // The manager is set on the scenario starter before the scenario is started with
                // the returned file name.
                AdvSceneStarter_HomeScene_Audition.GetInstance().HomeSceneManager = Manager;
                AdvSceneStarter_HomeScene_Audition.GetInstance().StartAdvSystem(auditionAdvScenarioName);
            }
            else
            {
                Manager.ChangeMenu((int)SceneId.HomeScene_MainMenu);
            }

            yield return null;
        }
    }

    // オーディションの服装を変更する
    public void AuditionChangeCostume(AuditionCostumeData costumeData)
    {
        StartCoroutine(CoAuditionChangeCostume(costumeData));
    }

    /// <summary>
    /// Sends the new costume for the selected audition. Unlike entry it changes no local fields
    /// itself, relying on the manager's status reload instead; its errors use code E139.
    /// </summary>
    private IEnumerator CoAuditionChangeCostume(AuditionCostumeData costumeData)
    {
        // The click sound plays at once, before the wait and the request.
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        while(m_SelectAudition == null)
        {
            yield return(null);
        }

        if(!DebugManager.OfflineMode())
        {
            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

            var postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("audition_id", m_SelectAudition.m_Id);
            postData.AddField("head_id", costumeData.m_HeadId);
            postData.AddField("upperbody_id", costumeData.m_UpperbodyId);
            postData.AddField("underbody_id", costumeData.m_UnderbodyId);
            postData.AddField("accessory_id", costumeData.m_AccessoryId);

            yield return StartCoroutine(
                connectManager.Request(DataPath.APIServerAddress + "audition/changeCostume.php", postData, true)
            );
            if(connectManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            // The reply's data is unpacked as one byte and never read; only its status decides
            // what happens.
            ConnectionResult<byte> fields = null;
            try
            {
                fields = packer.Unpack<ConnectionResult<byte>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E139));
                yield break;
            }

            if (fields == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E139 + "U"));
                yield break;
            }

            if (fields.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + fields.m_Status.m_Code));
                yield break;
            }
        }

        GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_AUDITION_CHANGED_COSTUME;

        // Status is reloaded while the notice window is still open, so the view reflects the new
        // costume by the time it closes.
        yield return(StartCoroutine(Manager.CoLoadUpdateUserStatus()));

        while(generalWindowUIData != null)
        {
            yield return null;
        }
    }

    // オーディションを中断する
    public void AuditionExit()
    {
        // Exit always uses the currently selected audition, so AuditionExit must only be called
        // after a detail view has set one.
        StartCoroutine(CoAuditionExit(m_SelectAudition.m_Id));
    }

    /// <summary>
    /// Withdraws from exitAuditionId, which differs from the selected audition in the
    /// exit-then-enter path. On success, or offline, it marks that audition open in the list,
    /// rebuilds the banners, clears the local audition id and refreshes the home and detail UIs.
    /// </summary>
    private IEnumerator CoAuditionExit(int exitAuditionId)
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        if(!DebugManager.OfflineMode())
        {
            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

            var postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // Only the audition id is posted besides the token; no costume data is needed to
            // withdraw.
            postData.AddField("audition_id", exitAuditionId);

            yield return StartCoroutine(
                connectManager.Request(DataPath.APIServerAddress + "audition/auditionExit.php", postData, true)
            );
            if(connectManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<byte> fields = null;
            try
            {
                fields = packer.Unpack<ConnectionResult<byte>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E142));
                yield break;
            }

            if (fields == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message +"E" + ErrorCodeList.Code.E142 + "U"));
                yield break;
            }

            // If the server says the player is not in this audition, the local list is left
            // unchanged and the player is sent to the main menu after closing the notice.
            if (fields.m_Status.m_Code == (int)AuditionExitResult.Not)
            {
                GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = ErrorCodeList.E422;

                // Waits on Unity's implicit bool of the window, which turns false once the window
                // is destroyed.
                while(generalWindowUIData)
                    yield return null;

                Manager.ChangeMenu((int)SceneId.HomeScene_MainMenu);
                yield break;
            }
            else if (fields.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + fields.m_Status.m_Code));
                yield break;
            }
        }

        // 対象のオーディションのエントリー情報を更新
        for(int i = 0; i < m_AuditionList.Count; i++)
        {
            // Every record with this id is updated, not just the first one found.
            if(m_AuditionList[i].m_Id == exitAuditionId)
            {
                // After withdrawing, the audition is marked open again locally so its banner
                // becomes clickable without fetching the list again.
                m_AuditionList[i].m_Entry = false;
                m_AuditionList[i].m_CanEntry = true;
            }
        }

        // 一覧を再取得
        yield return(StartCoroutine(CoLoadCategory((int)m_SelectType)));

        // ユーザーデータ情報の画面反映
        UserData.GetInstance().SetAuditionID(GameId.Defines.m_AUDITION_NONE);

        // The local id is cleared after the banners are rebuilt, and both UI refreshes run after
        // that.
        HomeUIControl ui = GameObject.FindObjectOfType<HomeUIControl>();
        ui.UpdateUI();

        // FindObjectOfType returns only active objects, so this step expects the detail UI to be
        // showing.
        AuditionDetailUIControl auditionDetailUIControl = GameObject.FindObjectOfType<AuditionDetailUIControl>();
        auditionDetailUIControl.UpdateUI();

        // エントリー受付数を加算
        int entryCount;
        // Same rule as on entry, reversed: a numeric limit goes up by one, for example 4 becomes
        // 5, and the unlimited text is left alone.
        if(!m_AuditionDetailUIControl.EntryLimit.text.Equals(string.Empty) && (int.TryParse(m_AuditionDetailUIControl.EntryLimit.text, out entryCount)))
        {
            // Applied to whatever EntryLimit currently shows in the detail view.
            entryCount++;
            m_AuditionDetailUIControl.EntryLimit.text = entryCount.ToString();
        }

        yield return null;
    }

    /// <summary>
    /// Loads a sprite into imageObj, polling once per frame until the file manager reports
    /// completion.
    /// </summary>
    private IEnumerator CoLoadIconFile(Image imageObj, string assetBundleName, string fileName)
    {
        FileWork work = null;

        if(!DebugManager.UseLocalData())
        {
            work = FileManager.Load(assetBundleName, fileName, AssetFileType.Sprite, AssetFileStrageType.WWW);
        }
        else 
        {
	        string filePath = assetBundleName;
	        work = FileManager.Load(filePath, AssetFileType.Sprite, AssetFileStrageType.Resources);
        }

        while(!work.IsLoadEnd())
	        yield return null;
        imageObj.sprite = work.Sprite;

        yield break;
    }

    private void ChangeAuditionCostumeSelect(AuditionCostumeSelectType entryType)
    {
        // The id is stored on the manager so that when the costume screen returns, CoInit can
        // reopen this audition's detail view.
        Manager.SelectAuditionId = m_SelectAudition.m_Id;
        // Entry or Change, stored beside the id for the costume selection menu opened next.
        Manager.AuditionCostumeSelectType = entryType;

        Manager.ChangeMenu((int)SceneId.CostumeItemSelectScene);
    }

    /// <summary>
    /// Exit-then-enter path, used by the entry confirmation when the player is already in another
    /// audition.
    /// </summary>
    private void AuditionExitAndOpenConfirmWindowSelectAudition(int exitAuditionId)
    {
        StartCoroutine(CoAuditionExitAndOpenConfirmWindowSelectAudition(exitAuditionId));
    }

    /// <summary>
    /// Withdraws from the current audition, then reopens the entry confirmation for the selected
    /// one; the confirmation is shown even if the withdraw request ended early.
    /// </summary>
    private IEnumerator CoAuditionExitAndOpenConfirmWindowSelectAudition(int exitAuditionId)
    {
        // Waited on, so after a successful withdrawal the list and local audition id are already
        // updated when the new confirmation appears.
        yield return StartCoroutine(CoAuditionExit(exitAuditionId));

        GeneralConfirmWindowUIControl generalConfirmWindowUIData = null;
        generalConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();
        // m_SelectAudition is still the audition chosen for entry; the withdrawal only changed the
        // exited audition's list record.
        generalConfirmWindowUIData.Title.text = m_SelectAudition.m_Name + "\n" + m_SelectAudition.m_SubTitle;
        generalConfirmWindowUIData.Title.lineSpacing = 0.6f;
        generalConfirmWindowUIData.Message.text = MessageData.m_MSG_AUDITION_ENTER_CONFIRM_A + m_SelectAudition.m_Cost.ToString() + MessageData.m_MSG_AUDITION_ENTER_CONFIRM_B;
        // Yes goes to costume selection for entry, the same as the direct entry confirmation.
        generalConfirmWindowUIData.SetYesEvent(delegate {
            ChangeAuditionCostumeSelect(AuditionCostumeSelectType.Entry);
        });

        yield return null;
    }

    /// <summary>
    /// Returns the audition from the last completed detail load.
    /// </summary>
    public Data GetSelectedAuditionData()
    {
        return m_SelectAudition;
    }
}

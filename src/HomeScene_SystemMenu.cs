using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MsgPack;
using Soomla;
using Soomla.Store;
using Lib;

/// <summary>
/// Lives on the same GameObject as HomeSceneManager, because the Manager property finds it with
/// GetComponent. Every public OnClick_ and Set method is meant to be wired to a UI event, and most
/// of the real work runs as coroutines started on this component, so disabling or destroying it
/// halts any load or purchase that is in progress.
/// </summary>
public class HomeScene_SystemMenu : MonoBehaviour
{
    /// <summary>
    /// One value per page. None is set only by CoStart before the first page is chosen, and
    /// ChangeState's hide step has no branch for it, so leaving None hides nothing.
    /// </summary>
    public enum State
    {
        None,
        TopMenu,
        Present,
        Shop,
        Help,
        HistoryItem,
        Inventory,
        Option,
        Friend
    }

    /// <summary>
    /// The page currently shown. After CoStart it changes only through ChangeState, which reads the
    /// old value to decide what to hide before it overwrites it.
    /// </summary>
    [SerializeField]
    private State m_State;

    // サブメニュ UI

    [SerializeField]
    List<GameObject> m_StartUI = new List<GameObject>();

    /// <summary>
    /// Each per-page list below is switched on by that page's loader coroutine (or by ChangeState
    /// directly for TopMenu), switched off when ChangeState leaves the page, and all of them are
    /// switched off together by ManualEnd.
    /// </summary>
    [SerializeField]
    [Tooltip("トップ専用の UI を登録する")]
    List<GameObject> m_TopMenuUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("プレゼント専用の UI を登録する")]
    List<GameObject> m_PresentUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("ショップ専用の UI を登録する")]
    List<GameObject> m_ShopUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("ヘルプ専用の UI を登録する")]
    List<GameObject> m_HelpUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("獲得履歴専用の UI を登録する")]
    List<GameObject> m_HistoryItemUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("インベントリ専用の UI を登録する")]
    List<GameObject> m_InventoryUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("オプション専用の UI を登録する")]
    List<GameObject> m_OptionUI = new List<GameObject>();
    [SerializeField]
    [Tooltip("フレンド専用の UI を登録する")]
    List<GameObject> m_FriendUI = new List<GameObject>();

    /// <summary>
    /// Instantiated fresh each time the Serial entry of the top menu is chosen; nothing here keeps
    /// a reference to the window or prevents a second one from opening.
    /// </summary>
    [SerializeField]
    GameObject m_SerialInputWindowPrefab;

    /// <summary>
    /// Ends up visible on every sub-page and hidden on the top menu; ChangeState recomputes its
    /// state on every transition.
    /// </summary>
    [SerializeField]
    GameObject m_BackButton_ToSystemMenu;

    /// <summary>
    /// Objects that only make sense when presents exist; OnLoad_Present shows them when the list is
    /// non-empty and hides them in the empty case, always opposite to m_NoPresentText.
    /// </summary>
    [SerializeField]
    List<GameObject> m_NoPresentHideObj = new List<GameObject>();

    /// <summary>
    /// Reference to a general message window opened from this class. While it is non-null (a
    /// destroyed window compares equal to null in Unity), nickname change, user ID display, the
    /// friend invite window and createFriendNotice refuse to open another, and the friend
    /// coroutines wait on it before reloading.
    /// </summary>
    [SerializeField]
    GeneralWindowUIControl m_GeneralWindowUIData;

    /// <summary>
    /// The inheriting-code window. ShowInheritingCode opens nothing while it is still alive, and
    /// CoUpdateInheritCode writes the new code into its message and toggles its Back object.
    /// </summary>
    [SerializeField]
    GeneralConfirmWindowUIControl m_GeneralConfirmWindowUIData;

    /// <summary>
    /// Decision slot for CoUpdateInheritCode: set by EnableUpdateInheritCode when the re-issue
    /// confirm is accepted, or directly when no code exists yet, and reset to false once the flow
    /// finishes.
    /// </summary>
    [SerializeField]
    bool m_UpdateInheritCode = false;

    /// <summary>
    /// Holder of the HomeUIControl whose SystemNoticeBig and SystemNoticeSmall badges are switched
    /// by SystemMenuSync and RefreshPresentNum.
    /// </summary>
    [SerializeField]
    GameObject m_HomeUIControl;

    /// <summary>
    /// Cache behind the Manager property. Several methods read this field directly instead of the
    /// property, so they rely on Manager having been read at least once before; CoStart does that
    /// on its first line.
    /// </summary>
    HomeSceneManager m_Manager;

    /// <summary>
    /// Handle of the running page loader. ChangeState stops it before starting the next one, so a
    /// slow loader for the page just left cannot keep adding items; coroutines started elsewhere,
    /// such as reloads after a purchase, are not held here and are not stopped.
    /// </summary>
    Coroutine m_SubMenuLoad;

    // プレゼント情報

    [System.Serializable]
    public class PresentButtonEvent
    {
        /// <summary>
        /// Present ID captured per list item, so each button's listener reports its own present
        /// rather than a shared loop variable.
        /// </summary>
        public int m_Id;
        public HomeScene_SystemMenu m_SceneManager;

        /// <summary>
        /// One instance is created per present row in OnLoad_Present and handed to that row's
        /// Button.
        /// </summary>
        public PresentButtonEvent(int id, HomeScene_SystemMenu scene)
        {
            m_Id = id;
            m_SceneManager = scene;
        }

        /// <summary>
        /// Bound to the row's onClick; forwards the captured ID to OnClick_GetPresent on the owning
        /// menu.
        /// </summary>
        public void OnClick()
        {
            m_SceneManager.OnClick_GetPresent(m_Id);
        }
    }

    /// <summary>
    /// Badge that shows the number of unclaimed presents; hidden whenever the server reports zero.
    /// </summary>
    [SerializeField]
    GameObject m_PresentInfo;

    /// <summary>
    /// Text inside the present badge, set to the server count as a decimal string.
    /// </summary>
    [SerializeField]
    UnityEngine.UI.Text m_PresentNum;

    /// <summary>
    /// Shown only when the present list came back empty or null.
    /// </summary>
    [SerializeField]
    GameObject m_NoPresentText;

    /// <summary>
    /// Content parent for present rows. Its parent carries the ScrollRect that OnLoad_Present
    /// resets to the top, and the history and inventory loaders reset this same ScrollRect as well.
    /// </summary>
    [SerializeField]
    [Header("プレゼント情報")]
    GameObject m_PresentListObject;
    [SerializeField]
    GameObject m_PresentItemPrefab;

    // ショップ情報

    public enum PayType
    {
        /// <summary>
        /// Value 0 of the integer ShopItemData.m_PayType; the older confirm branch in
        /// OnClick_BuyItem tests m_PayType == 0 directly for this case.
        /// </summary>
        RealMoney,
        /// <summary>
        /// Value 1 of m_PayType: the item is paid for with the in-game currency through
        /// CoBuyIngameItem.
        /// </summary>
        Evoluta
    }

    /// <summary>
    /// Per-item click target for the shop list; it is attached only to items that CheckSoldOut did
    /// not mark as sold out.
    /// </summary>
    [System.Serializable]
    public class ShopItemButtonEvent
    {
        /// <summary>
        /// Server item ID, not the list position; OnClick_BuyItem searches m_ShopItemList for it to
        /// recover the position.
        /// </summary>
        public int m_Id;
        public PayType m_PayType;
        public HomeScene_SystemMenu m_SceneManager;

        public ShopItemButtonEvent(int id, PayType payType, HomeScene_SystemMenu scene)
        {
            m_Id = id;
            m_PayType = payType;
            m_SceneManager = scene;
        }

        /// <summary>
        /// Bound to the shop row's onClick and forwards ID and pay type to OnClick_BuyItem.
        /// </summary>
        public void OnClick()
        {
            m_SceneManager.OnClick_BuyItem(m_Id, m_PayType);
        }
    }

    /// <summary>
    /// Content parent for shop rows; cleared and rebuilt on every CoLoad_ShopItem run, with its
    /// parent's ScrollRect reset to the top afterwards.
    /// </summary>
    [SerializeField]
    [Header("ショップ情報")]
    GameObject m_ShopListObject;
    [SerializeField]
    GameObject m_ShopItemPrefab;
    /// <summary>
    /// Extra entry placed first in the shop list; the Button on its first child opens an external
    /// web page through OnClick_ASCTPage.
    /// </summary>
    [SerializeField]
    GameObject m_ShopASCTPrefab;
    /// <summary>
    /// Row objects created by the latest shop load, in the same order as m_ShopItemList; cleared at
    /// the start of each load and refreshed with ManualUpdate after a purchase.
    /// </summary>
    List<GameObject> m_ShopItemObjList = new List<GameObject>();
    /// <summary>
    /// Confirm window used by OnClick_BuyItem for item IDs of 11 and above.
    /// </summary>
    [SerializeField]
    GameObject m_ShopBuyConfirmPrefab;
    /// <summary>
    /// Window used for item IDs below 11, for both pay types.
    /// </summary>
    [SerializeField]
    GameObject m_VipShopBuyConfirmPrefab;
    [SerializeField]
    GameObject m_OldVipShopBuyConfirmPrefab;
    /// <summary>
    /// Server shop data in list order. The purchase coroutines receive a position in this list
    /// rather than an item ID, so it must not be reordered between opening a confirm window and
    /// buying.
    /// </summary>
    [SerializeField]
    List<ShopItemData> m_ShopItemList = new List<ShopItemData>();
    /// <summary>
    /// Out-value of CoCheckPayLimit: CoBuyEvoluta clears it, runs the check, and continues only if
    /// the check set it to true on a 200 reply.
    /// </summary>
    [SerializeField]
    bool m_CheckPayLimit;
    /// <summary>
    /// Set once the four Soomla store events have been assigned, so later shop loads do not assign
    /// them again; the assignments use =, which replaces any handler already stored there.
    /// </summary>
    [SerializeField]
    bool m_isAliveStoreEvent = false;

    // ヘルプ情報
    public class HelpData
    {
    }
    /// <summary>
    /// Content parent for help rows, emptied and refilled by CoLoadHelpInfo.
    /// </summary>
    [SerializeField]
    [Header("ヘルプ情報")]
    GameObject m_HelpListObject;
    /// <summary>
    /// Full-screen help image; hidden when the help page loads and when OnClick_HelpImage is
    /// called.
    /// </summary>
    [SerializeField]
    GameObject m_HelpItemImageObject;
    [SerializeField]
    GameObject m_HelpItemPrefab;
    /// <summary>
    /// Help rows to create, one instance each and in this order; each prefab's HelpItemData, if
    /// any, decides what a tap does.
    /// </summary>
    [SerializeField]
    List<GameObject> m_HelpItemPrefabList = new List<GameObject>();
    /// <summary>
    /// Reset to false every time the help page loads; exposed through
    /// IsOnClick_HelpItem_TypeTutorial for other scripts to set and read.
    /// </summary>
    bool m_IsOnClick_HelpItem_TypeTutorial = false;

    /// <summary>
    /// Content parent for item-history rows.
    /// </summary>
    [SerializeField]
    GameObject m_HistoryItemListObject;
    [SerializeField]
    GameObject m_HistoryBaseItemPrefab;

    /// <summary>
    /// Content parent for inventory rows.
    /// </summary>
    [SerializeField]
    GameObject m_InventoryItemListObject;
    [SerializeField]
    GameObject m_InventoryBaseItemPrefab;

    // オプション情報
    readonly int m_MinVolume = 0;
    /// <summary>
    /// Volume sliders run in whole steps up to this value, and PlayerPrefs hold value /
    /// m_MaxVolume, so a slider at 7 is stored as 0.7 and a stored 0.4 shows as 4.
    /// </summary>
    readonly int m_MaxVolume = 10;
    /// <summary>
    /// Default slider step used by ResetVolume: 5 / 10 gives 0.5 for each audio category.
    /// </summary>
    readonly int m_DefaultVolume = 5;
    /// <summary>
    /// Quality range constants; the quality code itself switches on GameId.QualityType values read
    /// from PlayerPrefs.
    /// </summary>
    readonly int m_MinQuality = 0;
    readonly int m_MaxQuality = 2;
    readonly int m_DefaultQuality = 1;

    /// <summary>
    /// BGM slider; its handler SetBGMVolume converts the step to a fraction, applies it and stores
    /// it.
    /// </summary>
    [SerializeField]
    [Header("オプション情報")]
    Slider m_BGMVolumeSlider;
    /// <summary>
    /// Shows the BGM slider's step as a plain number.
    /// </summary>
    [SerializeField]
    Text m_BGMVolume;

    /// <summary>
    /// SE slider; SetSEVolume applies it to both the SE and System categories.
    /// </summary>
    [SerializeField]
    Slider m_SEVolumeSlider;
    [SerializeField]
    Text m_SEVolume;

    /// <summary>
    /// Voice slider handled by SetVoiceVolume.
    /// </summary>
    [SerializeField]
    Slider m_VoiceVolumeSlider;
    [SerializeField]
    Text m_VoiceVolume;

    [SerializeField]
    Text m_Quality;
    /// <summary>
    /// The three quality buttons use ImageSwap as a selected marker: CoLoadOption and
    /// CoChangeQuolity always set exactly one of them to true.
    /// </summary>
    [SerializeField]
    Button m_LowQualityButton;
    [SerializeField]
    Button m_DefaultQualityButton;
    [SerializeField]
    Button m_HighQualityButton;

    /// <summary>
    /// Off and On buttons for push notifications, marked through ImageSwap like the quality
    /// buttons.
    /// </summary>
    [SerializeField]
    Button m_PNSOffButton;
    [SerializeField]
    Button m_PNSOnButton;

    /// <summary>
    /// Busy flag of CoChangeQuolity; SetQuality ignores calls while it is set so the
    /// fade-and-resize sequence cannot overlap itself.
    /// </summary>
    bool m_IsQualityChangeCoroutinRun;

    /// <summary>
    /// Busy flag of CoChangePNSState; SetPNSState ignores calls while a register or unregister is
    /// running.
    /// </summary>
    [SerializeField]
    bool m_IsPNSStateCoroutinRun;

    /// <summary>
    /// Prefab of the nickname change window opened by ChangeNickName.
    /// </summary>
    [SerializeField]
    GameObject m_NickNameChangeWindow;
    /// <summary>
    /// Open nickname window; while it is non-null ChangeNickName returns at once, so only one can
    /// be open.
    /// </summary>
    NickNameChangeUIControl m_NickNameChangeUIData;

    // フレンド情報
    [SerializeField]
    [Header("フレンド情報")]
    GameObject m_FriendInviteInfo;
    /// <summary>
    /// Text in the friend invite badge, set from the unchecked invite count during SystemMenuSync.
    /// </summary>
    [SerializeField]
    Text m_FriendInviteNum;

    /// <summary>
    /// Content parent for the current page of friend rows.
    /// </summary>
    [SerializeField]
    GameObject m_FriendListParent;

    /// <summary>
    /// Caption swapped to true on the invite tab and false on the accepted tab.
    /// </summary>
    [SerializeField]
    ImageSwap m_FriendCaption;
    /// <summary>
    /// Page indicator written by CoLoadFriendList.
    /// </summary>
    [SerializeField]
    Text m_FriendListPageNum;
    [SerializeField]
    Text m_FriendNumText;
    /// <summary>
    /// Accepted-friend count shown in m_FriendNumText. It is taken from the list size when the
    /// accepted list loads, then adjusted by one after each accept and after each delete on the
    /// accepted tab.
    /// </summary>
    [SerializeField]
    int m_FriendNum = 0;
    /// <summary>
    /// Next and previous page buttons; CoLoadFriendList sets their interactable state from the
    /// current page and the page count, and the page-change methods rely on that.
    /// </summary>
    [SerializeField]
    Button m_FriendListPageNextButton;
    [SerializeField]
    Button m_FriendListPagePrevButton;
    [SerializeField]
    Button m_FriendRequestButton;

    /// <summary>
    /// Tab buttons for the accepted and invite lists; the selected tab's text takes the colour from
    /// GameId.Defines.m_GColorHex and the other is set to white.
    /// </summary>
    [SerializeField]
    Button m_FriendListButton;
    [SerializeField]
    Text m_FriendListButtonText;

    [SerializeField]
    Button m_FriendInviteListButton;
    [SerializeField]
    Text m_FriendInviteListButtonText;

    /// <summary>
    /// Row prefab for each friend or invite; its FriendListUserUIControl fills itself from one
    /// FriendData.
    /// </summary>
    [SerializeField]
    GameObject m_FriendInviteBasePrefab;

    /// <summary>
    /// Prefab of the friend invite code window, opened at most once at a time.
    /// </summary>
    [SerializeField]
    GameObject m_FriendInviteWindowPrefab;
    [SerializeField]
    FriendInviteCodeInputUIControl m_FriendInviteWindowUIControl;

    /// <summary>
    /// Costume preview prefab; the open preview is kept in m_PreviewFriendCostumeWindow and blocks
    /// another preview until it is destroyed.
    /// </summary>
    [SerializeField]
    GameObject m_PreviewFriendCostumePrefab;
    [SerializeField]
    GameObject m_PreviewFriendCostumeWindow;

    /// <summary>
    /// Whole list for the current tab as returned by the server; pages are cut from it on the
    /// client, ten rows at a time.
    /// </summary>
    [SerializeField]
    List<FriendData> m_FriendListData = new List<FriendData>();

    /// <summary>
    /// One-based current page, reset to 1 when the friend page opens and when the tab changes.
    /// </summary>
    [SerializeField]
    int m_NowFriendListPage = 1;
    /// <summary>
    /// Rows per page; page arithmetic in CoLoadFriendList uses it for both the slice bounds and the
    /// page count.
    /// </summary>
    int m_FRIEND_PAGE_MAX_ELEMENT = 10;

    /// <summary>
    /// Busy flag of CoLoadFriendList; page buttons and tab changes ignore taps while a page is
    /// still being built.
    /// </summary>
    [SerializeField]
    bool m_LoadingFriendList = false;
    /// <summary>
    /// Guard shared by the accept and delete confirm flows and their server coroutines, so one
    /// friend edit runs at a time.
    /// </summary>
    [SerializeField]
    bool m_EditingFriendList = false;

    public enum FriendListType
    {
        /// <summary>
        /// Sent to the server as friend_list_type 0.
        /// </summary>
        Accepted,
        /// <summary>
        /// Sent as friend_list_type 1; rows on this tab are created with their list base disabled.
        /// </summary>
        Invite
    }
    /// <summary>
    /// Current tab; decides which list is requested, which confirm and notice texts are used, and
    /// whether the friend count changes on delete.
    /// </summary>
    [SerializeField]
    FriendListType m_NowFriendListType;

    // サウンド
    bool m_IsPlaySE_OnClick_TopMenu = true;

    //private variable.
    private HomeSceneManager Manager
    {
        // Looks the manager up on first use and caches it in m_Manager.
        get
        {
            if (m_Manager == null)
            {
                m_Manager = GetComponent<HomeSceneManager>();
            }
            return m_Manager;
        }
    }

    // public method.

    //*****************************************************************
    /// <summary>
    /// ゲーム的な動作開始に使用する
    /// </summary>
    //*****************************************************************
    public void ManualStart()
    {
        // Entry point called from outside; nothing on the menu is shown and input is not
        // re-enabled until CoStart completes.
        StartCoroutine(CoStart());
    }

    /// <summary>
    /// Input is blocked for the whole start sequence: tutorial check, then server sync, then the
    /// top menu, unless a page was asked for meanwhile. A tap cannot reach a half-built menu.
    /// </summary>
    IEnumerator CoStart()
    {
        Manager.OperateCanvasGroup.interactable = false;
        Manager.OperateCanvasGroup.blocksRaycasts = false;
        // Starting from None means the first ChangeState has no old page lists to hide.
        m_State = State.None;

        {
            bool tutorialFlag = false;
            // The flag key is the tutorial type's name; GetInt gives 0 for a missing key, so the
            // first visit on this device triggers the check, and the key is set to 1 afterwards
            // whatever the server answered, so it happens only once.
            if (PlayerPrefs.GetInt(GameId.TutorialType.Menu.ToString()) == 0)
            {
                var finishDBTutorial = Manager.CoEndTutorial(GameId.TutorialType.Menu);
                yield return StartCoroutine(finishDBTutorial);
                PlayerPrefs.SetInt(GameId.TutorialType.Menu.ToString(), 1);
                // The last value yielded by CoEndTutorial is taken as its answer; only a boxed
                // true starts the tutorial, while null or any non-bool value counts as no.
                tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
            }

            if (tutorialFlag)
            {
                // D2 pads the index to two digits, giving "menu_01".
                string tutorialName = string.Format("menu_{0:D2}", 1);
                // Not awaited: the tutorial runs alongside the server sync below instead of
                // delaying it.
                StartCoroutine(Manager.CoTutorial(tutorialName));
            }
        }
        // The shared start UI is turned on before the sync so its badges exist when SystemMenuSync
        // toggles them.
        foreach (var obj in m_StartUI)
        {
            obj.SetActive(true);
        }
        // Awaited so the badges are set before the top menu appears; on any failure the sync just
        // returns and start-up continues.
        yield return StartCoroutine(SystemMenuSync());
        if (m_State == State.None)
        {
            ChangeState(State.TopMenu);
        }

        Manager.OperateCanvasGroup.interactable = true;
        Manager.OperateCanvasGroup.blocksRaycasts = true;
    }

    IEnumerator SystemMenuSync()
    {
        // Offline mode skips the request entirely and leaves every badge as it was.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            // Every request in this class authenticates with the token saved in PlayerPrefs under
            // "token" (the friend edit calls post only the friend ID).
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/systemMenuSync.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                // On connection failure the badges are left untouched and the start sequence
                // carries on.
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<UserInfo> result = null;
            try
            {
                // A malformed reply throws FormatException; the handler below logs the raw text
                // and shows error E170.
                result = packer.Unpack<ConnectionResult<UserInfo>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E170, false));
                yield break;
            }
            if (result == null)
            {
                Debug.LogError(connectionManager.GetResult().text);
                // Same code as the format error plus a "U" suffix, which tells a null unpack
                // result apart from a parse failure; the other request methods use the same
                // pattern.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E170 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                Debug.LogError(connectionManager.GetResult().text);
                // A non-200 status is shown as "E" followed by the status number.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // A reply with no data leaves every badge unchanged.
            if (result.m_Data != null)
            {
                HomeUIControl uiData = m_HomeUIControl.GetComponent<HomeUIControl>();

                // Either count being non-zero lights both notice marks; for example 3 presents and
                // 0 invites shows the present badge with "3", hides the invite badge and turns
                // both notices on, while 0 and 0 hides all four.
                if (result.m_Data.m_NumPresent != 0 || result.m_Data.m_UnCheckFriendInviteNum != 0)
                {
                    if (result.m_Data.m_NumPresent != 0)
                    {
                        m_PresentInfo.SetActive(true);
                        m_PresentNum.text = result.m_Data.m_NumPresent.ToString();
                    }
                    else
                    {
                        m_PresentInfo.SetActive(false);
                    }
                    if (result.m_Data.m_UnCheckFriendInviteNum != 0)
                    {
                        m_FriendInviteInfo.SetActive(true);
                        m_FriendInviteNum.text = result.m_Data.m_UnCheckFriendInviteNum.ToString();
                    }
                    else
                    {
                        m_FriendInviteInfo.SetActive(false);
                    }
                    uiData.SystemNoticeBig.SetActive(true);
                    uiData.SystemNoticeSmall.SetActive(true);
                }
                else
                {
                    m_PresentInfo.SetActive(false);
                    m_FriendInviteInfo.SetActive(false);
                    uiData.SystemNoticeBig.SetActive(false);
                    uiData.SystemNoticeSmall.SetActive(false);
                }
            }
        }

        yield break;
    }

    IEnumerator RefreshPresentNum()
    {
        // Present-only variant of SystemMenuSync, with the same offline skip and error handling
        // but error code E166.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "present/getPresentNum.php", postData, true));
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
            catch (System.FormatException e)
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

            HomeUIControl uiData = m_HomeUIControl.GetComponent<HomeUIControl>();

            // Only the present count is considered here, so with zero presents the notice marks go
            // off even if the invite badge is still showing.
            if (result.m_Data != 0)
            {
                m_PresentInfo.SetActive(true);
                m_PresentNum.text = result.m_Data.ToString();

                uiData.SystemNoticeBig.SetActive(true);
                uiData.SystemNoticeSmall.SetActive(true);
            }
            else
            {
                m_PresentInfo.SetActive(false);

                uiData.SystemNoticeBig.SetActive(false);
                uiData.SystemNoticeSmall.SetActive(false);
            }
        }

        yield break;
    }

    /// <summary>
    /// Hides the start UI and every page list. m_State and any running loader are left as they are,
    /// so the next ChangeState still hides the old page's list first.
    /// </summary>
    public void ManualEnd()
    {
        foreach (var obj in m_StartUI)
        {
            obj.SetActive(false);
        }

        foreach (var obj in m_TopMenuUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_PresentUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_ShopUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_HelpUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_HistoryItemUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_InventoryUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_OptionUI)
        {
            obj.SetActive(false);
        }
        foreach (var obj in m_FriendUI)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// OnClick_TopMenu sets the backing flag back to true after every click, so writing false mutes
    /// only the next top-menu click's sound.
    /// </summary>
    public bool IsPlaySE_OnClick_TopMenu
    {
        get { return m_IsPlaySE_OnClick_TopMenu; }
        set { m_IsPlaySE_OnClick_TopMenu = value; }
    }

    /// <summary>
    /// トップメニューのボタンを押した時にシーン変更を行う
    /// </summary>
    /// <param name="id"></param>
    public void OnClick_TopMenu(int id)
    {
        // Plays the click sound unless a caller suppressed it through IsPlaySE_OnClick_TopMenu.
        if (m_IsPlaySE_OnClick_TopMenu)
        {
            AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        }

        // シーン変更
        AdvSceneStarter_HomeScene.GetInstance().ChangeScene((GameId.MenuID)id);

        // The int comes from the button and is cast to GameId.MenuID; Serial opens a window
        // without changing state, and any other unlisted ID changes nothing here after the
        // ChangeScene call.
        switch ((GameId.MenuID)id)
        {
            case GameId.MenuID.Present:
                ChangeState(State.Present);
                break;
            case GameId.MenuID.Shop:
                ChangeState(State.Shop);
                break;
            case GameId.MenuID.Help:
                ChangeState(State.Help);
                break;
            case GameId.MenuID.Serial:
                CreateSerialInputWindow();
                break;
            case GameId.MenuID.HistoryItem:
                ChangeState(State.HistoryItem);
                break;
            case GameId.MenuID.Inventory:
                ChangeState(State.Inventory);
                break;
            case GameId.MenuID.Option:
                ChangeState(State.Option);
                break;
            case GameId.MenuID.FriendList:
                ChangeState(State.Friend);
                break;
            default:
                break;
        }

        // Restores the sound flag whatever branch ran.
        m_IsPlaySE_OnClick_TopMenu = true;
    }

    /// <summary>
    /// Back button handler: plays the click sound and returns to the top menu, which hides the
    /// current page and cancels its loader.
    /// </summary>
    public void OcClick_BackButton_ToSystemMenu()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        ChangeState(State.TopMenu);
    }

    /// <summary>
    /// Opens a new serial input window on the operate canvas and hands it the scene manager.
    /// </summary>
    void CreateSerialInputWindow()
    {
        var instance = Instantiate(m_SerialInputWindowPrefab);
        // worldPositionStays false keeps the prefab's local layout under the canvas instead of
        // preserving its world position.
        instance.transform.SetParent(Manager.GetOperateCanvas().transform, false);
        var script = instance.GetComponent<SerialInputUIControl>();
        script.Init(Manager);
    }
    // private method.

    void ChangeState(State state)
    {
        // The back button is switched on first; the hide loop below turns it off again for each
        // object it hides, and the show step sets the final value, so it ends hidden on TopMenu
        // and shown on every other page. A page whose UI list is empty never runs those loops, so
        // the earlier setting is kept.
        m_BackButton_ToSystemMenu.SetActive(true);
        // Hides the lists of the page being left; None has no branch and hides nothing.
        switch (m_State)
        {
            case State.TopMenu:
                foreach (var obj in m_TopMenuUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Present:
                foreach (var obj in m_PresentUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Shop:
                foreach (var obj in m_ShopUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Help:
                foreach (var obj in m_HelpUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.HistoryItem:
                foreach (var obj in m_HistoryItemUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Inventory:
                foreach (var obj in m_InventoryUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Option:
                foreach (var obj in m_OptionUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Friend:
                foreach (var obj in m_FriendUI)
                {
                    obj.SetActive(false);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
        }

        // The new state is recorded before its loader starts, so a loader that checks m_State sees
        // the page it belongs to.
        m_State = state;
        // Stops the previous page's loader so it cannot keep filling a page that is now hidden;
        // coroutines it started itself keep running.
        if (m_SubMenuLoad != null)
        {
            StopCoroutine(m_SubMenuLoad);
        }

        // TopMenu is activated directly; every other page delegates both activation and content to
        // its loader, whose handle is kept for the next transition.
        switch (m_State)
        {
            case State.TopMenu:
                foreach (var obj in m_TopMenuUI)
                {
                    obj.SetActive(true);
                    m_BackButton_ToSystemMenu.SetActive(false);
                }
                break;
            case State.Present:
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(OnLoad_Present());
                break;
            case State.Shop:
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(CoLoad_ShopItem());
                break;
            case State.Help:
                // The help page also plays a voice line when entered, as the inventory page does
                // below.
                AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_SystemMenuHelp);
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(CoLoadHelpInfo());
                break;
            case State.HistoryItem:
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(CoLoadHistoryItemInfo());
                break;
            case State.Inventory:
                AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_SelectItemList);
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(CoLoadInventoryInfo());
                break;
            case State.Option:
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(CoLoadOption());
                break;
            case State.Friend:
                m_BackButton_ToSystemMenu.SetActive(true);
                m_SubMenuLoad = StartCoroutine(CoLoadFriend());
                break;
        }
    }

    //プレゼントボックス用関数
    public IEnumerator OnLoad_Present()
    {
        // Shows the present page lists first so the empty list is visible while the request runs.
        foreach (var obj in m_PresentUI)
        {
            obj.SetActive(true);
        }

        // Clears the rows of any earlier load; CoGetPresent calls this method again after a
        // present is claimed.
        m_PresentListObject.transform.DestroyChildren();

        // Offline mode fills 100 placeholder rows with fixed text and no icon or click listener.
        if (DebugManager.OfflineMode())
        {
            for (int i = 0; i < 100; i++)
            {
                var ob = Instantiate(m_PresentItemPrefab);
                var item = ob.GetComponent<PresentItem>();
                item.Message.text = "サンプル";
                item.ReceiveDate.text = "2015年09月08日";
                ob.transform.SetParent(m_PresentListObject.transform, false);
            }
        }
        else
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "present/presentInfo.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<PresentData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<PresentData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E103, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E103 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            //プレゼントのリストを登録
            if (result.m_Data != null && result.m_Data.Length != 0)
            {
                m_NoPresentText.SetActive(false);
                foreach (var obj in m_NoPresentHideObj)
                {
                    obj.SetActive(true);
                }
                for (int i = 0; i < result.m_Data.Length; i++)
                {
                    var ob = Instantiate(m_PresentItemPrefab);
                    var item = ob.GetComponent<PresentItem>();
                    item.Message.text = result.m_Data[i].m_Message;
                    item.ReceiveDate.text = "受取期限：" + result.m_Data[i].m_ReceivedDate;
                    item.NumItem.text = "x" + result.m_Data[i].m_NumItem;

                    // Icons load one at a time and each row waits for its own sprite before the
                    // next row is created, so a long list fills in gradually.
                    var loadSpriteCoroutine = Utility.CoLoadItemIcon(result.m_Data[i].m_ItemID, result.m_Data[i].m_FileName, result.m_Data[i].m_ItemType);
                    yield return StartCoroutine(loadSpriteCoroutine);
                    // The sprite is read from the loader's last yielded value.
                    item.Icon.sprite = (Sprite)loadSpriteCoroutine.Current;

                    var button = ob.GetComponent<Button>();
                    var buttonEvent = new PresentButtonEvent(result.m_Data[i].m_PresentID, this);
                    // Each row gets its own PresentButtonEvent carrying that row's present ID.
                    button.onClick.AddListener(buttonEvent.OnClick);

                    // The row is parented only after its icon is set, so it never appears without
                    // one.
                    ob.transform.SetParent(m_PresentListObject.transform, false);
                }
            }
            else
            {
                m_NoPresentText.SetActive(true);
                foreach (var obj in m_NoPresentHideObj)
                {
                    obj.SetActive(false);
                }
            }
        }
        // Scrolls back to the top (1 is the top for verticalNormalizedPosition); this is skipped
        // when an error returns early.
        m_PresentListObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    //プレゼントを受け取るための関数
    public IEnumerator CoGetPresent(int id)
    {
        // In offline mode claiming does nothing except wait a frame.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("present_id", id);
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "present/getPresent.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<ADVData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<ADVData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E104, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E104 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }
            // Each returned entry's file name is queued as a scenario on the present ADV starter.
            if (result.m_Data != null)
            {
                for (int i = 0; i < result.m_Data.Length; i++)
                {
                    Debug.Log(result.m_Data[i].m_Filename);
                    Debug.Log(result.m_Data[i].m_Itemname);
                    AdvSceneStarter_HomeScene_SystemMenu_Present.GetInstance().SetScenarioName(result.m_Data[i].m_Filename);
                }
            }
            // The ADV system starts only if at least one scenario has been queued.
            if (AdvSceneStarter_HomeScene_SystemMenu_Present.GetInstance().StockScenarioNum > 0)
            {
                AdvSceneStarter_HomeScene_SystemMenu_Present.GetInstance().StartAdvSystem();
            }

            //通知チェック
            yield return StartCoroutine(SystemMenuSync());

            // Empties the list at once before the awaited reload, which also clears it.
            m_PresentListObject.transform.DestroyChildren();
            // This reload runs outside m_SubMenuLoad, so a page change does not cancel it.
            yield return StartCoroutine(OnLoad_Present());
        }

        yield return null;
    }

    /// <summary>
    /// Each tap starts its own CoGetPresent; nothing here waits for an earlier claim to finish.
    /// </summary>
    public void OnClick_GetPresent(int id)
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        StartCoroutine(CoGetPresent(id));
    }


    // ショップ用関数
    IEnumerator CoLoad_ShopItem()
    {
        // Row references are cleared before rebuilding so the list matches only the rows of this
        // load.
        m_ShopItemObjList.Clear();

        foreach (var obj in m_ShopUI)
        {
            obj.SetActive(true);
        }
        m_ShopListObject.transform.DestroyChildren();

        if (!DebugManager.OfflineMode())
        {
            // The store callbacks are assigned only on the first online shop load.
            if (!m_isAliveStoreEvent)
            {
                StoreEvents.OnUnexpectedStoreError = onUnexpectedStoreError;
                StoreEvents.OnMarketPurchase = onMarketPurchase;
                StoreEvents.OnMarketPurchaseCancelled = onMarketPurchaseCancelled;
                StoreEvents.OnMarketPurchaseStarted = onMarketPurchaseStarted;
                m_isAliveStoreEvent = true;
            }

            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "shop/getShopList.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<ShopItemData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<ShopItemData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E102, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E102 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // The external-page entry is always the first row of the list.
            var ob = Instantiate(m_ShopASCTPrefab);
            ob.transform.SetParent(m_ShopListObject.transform, false);
            var button = ob.transform.GetChild(0).GetComponent<Button>();
            button.onClick.AddListener(OnClick_ASCTPage);

            // Data is rebuilt in the same order as the row objects, so position i in
            // m_ShopItemList and m_ShopItemObjList refers to the same item, and OnClick_BuyItem's
            // list index depends on that.
            m_ShopItemList.Clear();
            for (int i = 0; i < result.m_Data.Length; i++)
            {
                // isItem keeps its default of false here, so no currency icon is added and the
                // price is not shifted.
                ob = CreateShopItem(result.m_Data[i].m_ItemName, result.m_Data[i].m_PriceName, result.m_Data[i].m_IconFileName, result.m_Data[i]);

                button = ob.GetComponent<Button>();

                // A sold-out row shows its SoldOut marker and gets no click listener, so tapping
                // it does nothing.
                if (CheckSoldOut(result.m_Data[i]))
                {
                    //ボタンの校舎を変える
                    var shopItemScript = ob.GetComponent<ShopItem>();
                    shopItemScript.SoldOut.SetActive(true);
                    shopItemScript.ManualUpdate();
                }
                else
                {
                    var shopItemScript = ob.GetComponent<ShopItem>();
                    shopItemScript.SoldOut.SetActive(false);
                    shopItemScript.ManualUpdate();
                    //ボタン校舎を直す
                    var buttonEvent = new ShopItemButtonEvent(result.m_Data[i].m_ItemId, (PayType)result.m_Data[i].m_PayType, this);
                    button.onClick.AddListener(buttonEvent.OnClick);
                }

                // Added in both branches so sold-out items still keep the two lists aligned.
                m_ShopItemList.Add(result.m_Data[i]);
                m_ShopItemObjList.Add(ob);
            }
        }
        else
        {
            // Offline mode shows five placeholder rows with null data and prices of 120 times the
            // position; the third row reads "￥360".
            int createNum = 5;
            for (int i = 0; i < createNum; i++)
            {
                var ob = CreateShopItem("EVOLUTA" + (i + 1) + "コ", "￥" + 120 * (i + 1), "evoluta", null);
            }
        }
        // Scrolls to the top; reached only when the load did not return early with an error.
        m_ShopListObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        yield break;
    }

    /// <summary>
    /// Static so it can be called without the menu; decides from the UserData singleton whether
    /// buying one more pack would pass a holding cap.
    /// </summary>
    public static bool CheckSoldOut(ShopItemData itemData)
    {
        switch ((PayType)itemData.m_PayType)
        {
            case PayType.RealMoney:
                // Sold out when the current amount already exceeds the cap or the amount plus the
                // pack would; with a cap of 99, holding 95 and a pack of 10 gives 105, so the item
                // is blocked.
                if (UserData.GetInstance().PaidPoint > GameId.Defines.m_ShopItem_Max
                    || UserData.GetInstance().PaidPoint + itemData.m_ItemNum > GameId.Defines.m_ShopItem_Max)
                {
                    // For real-money items only the currency pack identified by the "evoluta" icon
                    // name is capped; other real-money items are never sold out here.
                    if (itemData.m_IconFileName == "evoluta")
                    {
                        return true;
                    }
                }
                break;
            case PayType.Evoluta:
                // In-game-currency items are recognised by icon file name; unknown names are never
                // sold out.
                switch (itemData.m_IconFileName)
                {
                    case "staminaticket":
                        if (UserData.GetInstance().RecoverStaminaTicketNum > GameId.Defines.m_ShopItem_Max
                            || UserData.GetInstance().RecoverStaminaTicketNum + itemData.m_ItemNum > GameId.Defines.m_ShopItem_Max)
                        {
                            return true;
                        }
                        break;
                    case "revivalticket":
                        if (UserData.GetInstance().ReviveTicketNum > GameId.Defines.m_ShopItem_Max
                            || UserData.GetInstance().ReviveTicketNum + itemData.m_ItemNum > GameId.Defines.m_ShopItem_Max)
                        {
                            return true;
                        }
                        break;
                    case "addfriendcapacity":
                        // Friend capacity uses its own cap, compares with >= and ignores the pack
                        // size.
                        if (UserData.GetInstance().AddFriendCapacity >= GameId.Defines.m_ShopAddFriendItem_Max)
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Opens an external information page in the system browser through Application.OpenURL.
    /// </summary>
    public void OnClick_ASCTPage()
    {
        Application.OpenURL("https://info.example/asct/");
    }

    /// <summary>
    /// Creates and parents a shop row, sets its data (null for offline placeholders) and texts, and
    /// starts its icon load without waiting.
    /// </summary>
    GameObject CreateShopItem(string itemName, string price, string fileName, ShopItemData itemData, bool isItem = false)
    {
        var ob = Instantiate(m_ShopItemPrefab);
        ob.transform.SetParent(m_ShopListObject.transform, false);
        var item = ob.GetComponent<ShopItem>();
        item.SetShopItemData(itemData);

        item.ItemName.text = itemName;
        item.Price.text = price;
        // Item-type rows get an extra currency icon and push the price right by EvolutaIconOfset
        // in world space.
        if (isItem)
        {
            StartCoroutine(CoLoadItemIcon(item.EvolutaIcon, "evoluta"));
            var newPos = item.Price.rectTransform.position;
            newPos.x += item.EvolutaIconOfset;
            item.Price.rectTransform.position = newPos;
        }
        // Not awaited: the row is returned while its sprite is still loading.
        StartCoroutine(CoLoadItemIcon(item.Icon, fileName));

        return ob;
    }
    /// <summary>
    /// Polls the FileWork once per frame until it reports completion, then assigns its sprite.
    /// </summary>
    IEnumerator CoLoadItemIcon(Image image, string fileName)
    {
        FileWork work = Utility.GetLoadItemIconInfo(fileName);
        while (!(work.IsLoadEnd()))
        {
            yield return null;
        }

        image.sprite = work.Sprite;
    }

    public void OnClick_BuyItem(int id, PayType payType)
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        var userData = UserData.GetInstance();

        // Item IDs of 11 and above use the newer confirm window with a before-and-after stock
        // line; lower IDs use the VIP-style window built further down.
        int newVersionMinimamId = 11;

        if (id >= newVersionMinimamId)
        {
            var buyConfirm = Instantiate(m_ShopBuyConfirmPrefab).GetComponent<ShopBuyConfirmUIControl>();
            ShopItemData itemData = null;
            int listIndex = -1;
            // Linear search for the tapped ID; listIndex is the position later passed to the
            // purchase coroutine.
            for (int i = 0; i < m_ShopItemList.Count; i++)
            {
                if (m_ShopItemList[i].m_ItemId == id)
                {
                    itemData = m_ShopItemList[i];
                    listIndex = i;
                    break;
                }
            }

            //何をどれだけ購入するか挙げる
            int stock = 0;
            string payInfo = string.Empty;
            // Default label for the stock line; only friend capacity replaces it.
            string category = "所持数";
            buyConfirm.Init(itemData.m_IconFileName);
            buyConfirm.Title.text = MessageData.m_MSG_INFOTITLE;
            // The pay type picks both the stock figure shown and which purchase coroutine the yes
            // button starts.
            switch (payType)
            {

                case PayType.RealMoney:
                    // Real-money packs show the paid currency balance and run CoBuyEvoluta.
                    stock = userData.PaidPoint;
                    payInfo = "(" + itemData.m_PriceName + ")";
                    buyConfirm.SetYesEvent(() =>
                    {
                        StartCoroutine(CoBuyEvoluta(listIndex));
                    });
                    break;
                case PayType.Evoluta:
                    switch (itemData.m_IconFileName)
                    {
                        case "staminaticket":
                            stock = userData.RecoverStaminaTicketNum;
                            break;
                        case "revivalticket":
                            stock = userData.ReviveTicketNum;
                            break;
                        case "addfriendcapacity":
                            // Friend capacity shows the total capacity under its own label.
                            stock = userData.TotalFriendCapacity;
                            category = "追加可能数";
                            break;
                        default:
                            break;
                    }
                    // In-game purchases show the currency cost from m_PriceNum and run
                    // CoBuyIngameItem.
                    payInfo = "(EVOLUTA" + itemData.m_PriceNum + "消費)";
                    buyConfirm.SetYesEvent(() =>
                    {
                        StartCoroutine(CoBuyIngameItem(listIndex));
                    });
                    break;
                default:
                    Debug.LogError("未対応の決済タイプ");
                    break;
            }
            // The left and right lines show stock before and after; a stock of 3 and a pack of 5
            // shows 3 on the left and 8 on the right.
            buyConfirm.Message.text = "購入しますか？\n" + itemData.m_ItemName + payInfo;
            buyConfirm.LeftItemTextL.text = category + "：" + stock;
            buyConfirm.LeftItemTextR.text = category + "：" + (stock + itemData.m_ItemNum);

            //ウィンドウ作成

            buyConfirm.transform.SetParent(Manager.GetOperateCanvas().transform, false);
        }
        else
        {
            ShopItemData itemData = null;
            int listIndex = -1;
            for (int i = 0; i < m_ShopItemList.Count; i++)
            {
                if (m_ShopItemList[i].m_ItemId == id)
                {
                    itemData = m_ShopItemList[i];
                    listIndex = i;
                    break;
                }
            }

            //何をどれだけ購入するか挙げる
            if (itemData.m_PayType == 0)
            {
                var buyConfirm = Instantiate(m_VipShopBuyConfirmPrefab).GetComponent<VIPShopConfirmUIControl>();
                buyConfirm.ConsumeInfo.SetActive(true);
                StartCoroutine(buyConfirm.Init(itemData.m_IconFileName));
                buyConfirm.Title.text = itemData.m_ItemName;

                // Fixed figures for a limited item: stock goes from 1 to 0 and the value from 0 to
                // 1, whatever the user holds.
                buyConfirm.BeforeStock.text = "1";
                buyConfirm.AfterStock.text = "0";
                buyConfirm.Category.text = "本日限定";

                buyConfirm.BeforeValue.text = "0";
                buyConfirm.AfterValue.text = "1";

                buyConfirm.PayIcon.gameObject.SetActive(false);
                // Real-money price shown with a currency suffix, with the pay icon hidden.
                buyConfirm.RequireG.text = itemData.m_PriceNum.ToString() + "円";

                // Info text starts with a tiny sized empty line before the item description.
                buyConfirm.InfoText.text = "<size=5>" + "</size>\n" + itemData.m_Info;


                string Mytext = itemData.m_Info;
                // Counts line breaks as the length lost when they are removed; eight breaks give
                // 8.
                int count = Mytext.Length - Mytext.Replace("\n".ToString(), string.Empty).Length;

                // Each break beyond six adds 30 units of height; 8 breaks give (8 - 6) * 30 = 60,
                // and fewer than 6 leave the extra height at 0.
                if(count >= 6)
                {
                    int SetHeight = (count - 6) * 30;
                    buyConfirm.InfoText.rectTransform.sizeDelta = new Vector2(-15, SetHeight);
                }
                else
                {
                    buyConfirm.InfoText.rectTransform.sizeDelta = new Vector2(-15, 0);
                }
               

                // Yes runs the real-money purchase with the found list position.
                buyConfirm.SetYESEvent(() =>
                {
                    StartCoroutine(CoBuyEvoluta(listIndex));
                });

                buyConfirm.transform.SetParent(Manager.GetOperateCanvas().transform, false);
            }//リアルマネー
            else
            {
                // Non-zero pay type: same window with the currency fields cleared, a count suffix
                // on the price, and the in-game purchase behind yes.
                var buyConfirm = Instantiate(m_VipShopBuyConfirmPrefab).GetComponent<VIPShopConfirmUIControl>();
                buyConfirm.ConsumeInfo.SetActive(true);
                StartCoroutine(buyConfirm.Init(itemData.m_IconFileName));
                buyConfirm.BeforeG.text = "";
                buyConfirm.AfterG.text = "";
                buyConfirm.Title.text = itemData.m_ItemName;

                buyConfirm.BeforeStock.text = "1";
                buyConfirm.AfterStock.text = "0";
                buyConfirm.Category.text = "本日限定";

                buyConfirm.BeforeValue.text = "0";
                buyConfirm.AfterValue.text = "1";

                buyConfirm.PayIcon.gameObject.SetActive(false);

                buyConfirm.RequireG.text = itemData.m_PriceNum.ToString() + "個";

                buyConfirm.InfoText.text = "<size=5>" + "</size>\n" + itemData.m_Info;

                buyConfirm.SetYESEvent(() =>
                {
                    StartCoroutine(CoBuyIngameItem(listIndex));
                });

                buyConfirm.transform.SetParent(Manager.GetOperateCanvas().transform, false);
            }
        }
    }

    /// <summary>
    /// The argument is a position in m_ShopItemList, not an item ID.
    /// </summary>
    IEnumerator CoBuyEvoluta(int id)
    {
        // When the store reports purchases unsupported, a message window is shown and nothing is
        // requested; only the last value given to errorCode is used in the message.
        if (StoreManager.GetInstance().PurchaseNotSupported)
        {
            string errorCode = "not support os";
            errorCode = ErrorCodeList.Code.E20.ToString();
            errorCode = "制限がかかっている可能性があります\n設定を確認してください";
            GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
            generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindowUIData.Message.text = ErrorCodeList.Purchase + errorCode;
            yield break;
        }

        // Offline mode buys nothing.
        if (!DebugManager.OfflineMode())
        {
            // The flag is cleared before the check so a failed or interrupted check leaves it
            // false and stops the purchase.
            m_CheckPayLimit = false;
            yield return StartCoroutine(CoCheckPayLimit(id));
            if (!m_CheckPayLimit)
            {
                yield break;
            }

            if (!DebugManager.DebugShop())
            {
                // Normal path: Soomla is asked to buy by order name, and the outcome arrives later
                // through the store event handlers set in CoLoad_ShopItem, ending in
                // CoVerifyReceipt.
                StoreInventory.BuyItem(m_ShopItemList[id].m_OrderName);
            }
            else
            {

                // Debug-shop path: asks the server to grant the pack directly, with no store
                // involved.
                ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

                WWWForm postData = new WWWForm();
                postData.AddField("token", PlayerPrefs.GetString("token"));
                postData.AddField("item_id", m_ShopItemList[id].m_ItemId);

                yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "shop/buyEvoluta.php", postData, true));
                if (connectionManager.IsConnectionFailed)
                {
                    yield break;
                }

                ObjectPacker packer = new ObjectPacker();

                StatusData result = null;
                try
                {
                    // This endpoint replies with a bare StatusData rather than a ConnectionResult.
                    result = packer.Unpack<StatusData>(connectionManager.GetResult().bytes);
                }
                catch (System.FormatException e)
                {
                    // No early return here: result stays null, so the null check below shows a
                    // second message and exits.
                    StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "DebugPay", false));
                }
                if (result == null)
                {
                    StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "DebugPayU", false));
                    yield break;
                }

                if (result.m_Code != 200)
                {
                    StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Code, false));
                    yield break;
                }

                GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = "アイテムを\n購入しました。";

                // User status is refreshed before the shop reloads, so CheckSoldOut sees the new
                // balances.
                yield return StartCoroutine(Manager.CoLoadUpdateUserStatus());
                yield return StartCoroutine(CoLoad_ShopItem());

                if (m_ShopItemObjList != null)
                {
                    // After the reload, each row recomputes its display from its data.
                    for (int i = 0; i < m_ShopItemObjList.Count; i++)
                    {
                        m_ShopItemObjList[i].GetComponent<ShopItem>().ManualUpdate();
                    }
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// 自身のエボルタを優先してアイテムを購入する
    /// 足りない時は他人からの支援分を消費して購入処理を行う
    /// </summary>
    /// <returns></returns>
    IEnumerator CoBuyIngameItem(int id)
    {
        if (!DebugManager.OfflineMode())
        {
            GeneralWindowUIControl generalWindowUIData = null;

            // A zero paid balance shows the not-enough message without contacting the server.
            if (UserData.GetInstance().PaidPoint == 0)
            {
                generalWindowUIData = Manager.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_BUY_NOT_ENOUGH_EVOLUTA;
                yield break;
            }

            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // The server gets the item ID stored at the given list position.
            postData.AddField("item_id", m_ShopItemList[id].m_ItemId);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "shop/buyItem.php", postData, true));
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
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E101, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E101 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }
            // A 200 reply can still report failure; any status text other than "Success" shows the
            // not-enough message.
            if (!result.m_Status.m_Status.Equals("Success"))
            {
                generalWindowUIData = Manager.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_BUY_FAILED_NOT_ENOUGH_EVOLUTA;
            }
            else
            {
                generalWindowUIData = Manager.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_BUY_SUCCESS;
            }
        }


        // Outside the online block, so status and shop are refreshed in offline mode too.
        yield return StartCoroutine(Manager.CoLoadUpdateUserStatus());
        yield return StartCoroutine(CoLoad_ShopItem());

        if (m_ShopItemObjList != null)
        {
            for (int i = 0; i < m_ShopItemObjList.Count; i++)
            {
                m_ShopItemObjList[i].GetComponent<ShopItem>().ManualUpdate();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Asks the server whether the order fits the pay limit; its only output is m_CheckPayLimit.
    /// </summary>
    IEnumerator CoCheckPayLimit(int id)
    {
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

        WWWForm postData = new WWWForm();
        postData.AddField("token", PlayerPrefs.GetString("token"));
        Debug.Log(m_ShopItemList[id].m_OrderName);
        // The check is made by order name, the same name later passed to the store.
        postData.AddField("order_name", m_ShopItemList[id].m_OrderName);

        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "shop/checkCanBuyPoint.php", postData, true));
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
        catch (System.FormatException e)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E116, false));
            yield break;
        }
        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E116 + "U", false));
            yield break;
        }

        // 400 means the limit would be exceeded: a message is shown and the flag stays false.
        if (result.m_Status.m_Code == 400)
        {
            GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
            generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindowUIData.Message.text = MessageData.m_MSG_BUY_OVER_PAY_LIMIT;
            yield break;
        }
        else if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
            yield break;
        }

        // Reached only on a 200 reply.
        m_CheckPayLimit = true;
    }

    //課金エラー
    public void onUnexpectedStoreError(int errorCode)
    {
        // Logs the store error and releases the input lock that onMarketPurchaseStarted took.
        SoomlaUtils.LogError("ExampleEventHandler", "error with code: " + errorCode);
        LoadWait.LoadEnd();
    }

    //課金成功
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        // Soomla reports a completed market purchase; its extra data is handed to server
        // verification.
        Debug.Log("purchase");
        StartCoroutine(CoVerifyReceipt(extra));
    }

    public IEnumerator CoVerifyReceipt(Dictionary<string, string> extra)
    {
        // Releases the purchase input lock if it is still held.
        if (LoadWait.IsLoading())
        {
            LoadWait.LoadEnd();
        }

        Debug.Log("VerifyStart");
        ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

        ObjectPacker packer = new ObjectPacker();
        VerifyFormat verify = new VerifyFormat();
        verify.m_UserToken = PlayerPrefs.GetString("token");
        // The extra dictionary must contain both "originalJson" and "signature"; the Dictionary
        // indexer throws KeyNotFoundException if either is missing.
        verify.m_JSON = extra["originalJson"];
        verify.m_Signature = extra["signature"];

        byte[] data = packer.Pack(verify);

        // The platform name is fixed, so receipts always go to the android verification endpoint.
        string platform = "android";
        // The packed VerifyFormat bytes are sent as the request body instead of a form.
        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "verify/" + platform + ".php", data, true));

        if (connectionManager.IsConnectionFailed)
        {
            yield break;
        }

        ConnectionResult<byte> result = null;
        try
        {
            result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
        }
        catch (System.FormatException e)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E109, false));
            yield break;
        }
        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E109 + "U", false));
            yield break;
        }

        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
            yield break;
        }

        // The success message appears only after the server accepted the receipt.
        GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = "アイテムを\n購入しました。";

        // Refreshes balances and rebuilds the shop so sold-out states match the new totals.
        yield return StartCoroutine(Manager.CoLoadUpdateUserStatus());
        yield return StartCoroutine(CoLoad_ShopItem());

        if (m_ShopItemObjList != null)
        {
            for (int i = 0; i < m_ShopItemObjList.Count; i++)
            {
                m_ShopItemObjList[i].GetComponent<ShopItem>().ManualUpdate();
            }
        }

        yield return null;

        Debug.Log("VerifyEnd");
    }

    //課金開始
    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("start");
        // Locks input while the store purchase flow is open; it is released by cancel, error or
        // verification.
        StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));
    }

    //課金キャンセル
    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        // Releases the input lock when the user backs out of the store.
        LoadWait.LoadEnd();
        Debug.Log("cancel");
    }

    // ヘルプ用関数

    public bool IsOnClick_HelpItem_TypeTutorial
    {
        // Plain accessor over the flag that CoLoadHelpInfo resets on every help load.
        get { return m_IsOnClick_HelpItem_TypeTutorial; }
        set { m_IsOnClick_HelpItem_TypeTutorial = value; }
    }

    IEnumerator CoLoadHelpInfo()
    {
        // Shows the help lists and hides the full-screen image before rebuilding the rows.
        foreach (var obj in m_HelpUI)
        {
            obj.SetActive(true);
        }
        m_HelpItemImageObject.SetActive(false);

        // Every help page load starts with the tutorial-click flag cleared.
        m_IsOnClick_HelpItem_TypeTutorial = false;

        var itemList = new List<HelpData>();

        for (int i = 0; i < m_HelpItemPrefabList.Count; i++)
        {
            itemList.Add(new HelpData());
        }

        // Old rows are removed before new ones are created from the prefab list.
        m_HelpListObject.transform.DestroyChildren();

        for (int i = 0; i < m_HelpItemPrefabList.Count; i++)
        {
            // Rows are created in prefab-list order and parented without keeping world position.
            var item = Instantiate(m_HelpItemPrefabList[i]);
            item.transform.SetParent(m_HelpListObject.transform, false);

            HelpItemData data = item.GetComponent<HelpItemData>();

            // Rows without HelpItemData fall back to the generic help tutorial on tap.
            if (data != null)
            {
                // Tutorial rows get this menu as their parent object and their own click handler.
                if (data.IsTutorial())
                {
                    // NOTE:
                    // ベース Scene の SystemMenu を Parent に設定するための記述
                    data.ParentObject = base.gameObject;

                    var itemButton = item.GetComponent<Button>();
                    itemButton.onClick.AddListener(data.OnClick_HelpItem_TypeTutorial);

                    // Walks every TutorialType value to find the row's own; its PlayerPrefs key is
                    // "help_" followed by the value's name.
                    foreach (HelpItemData.TutorialType EnumData in System.Enum.GetValues(typeof(HelpItemData.TutorialType)))
                    {
                        if (EnumData == data.m_Type)
                        {
                            // A stored value above zero keeps the new icon on and zero turns it
                            // off; a missing key is created with 1, so a newly added tutorial row
                            // starts marked as new.
                            if (PlayerPrefs.HasKey("help_" + EnumData.ToString()))
                            {
                                if (0 < PlayerPrefs.GetInt("help_" + EnumData.ToString(), 1))
                                {
                                    data.SetNewIcon(true);
                                }
                                else
                                {
                                    data.SetNewIcon(false);
                                }
                            }
                            else
                            {
                                PlayerPrefs.SetInt("help_" + EnumData.ToString(), 1);
                                data.SetNewIcon(true);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // チュートリアル以外
                    var itemButton = item.GetComponent<Button>();
                    // Non-tutorial rows all run the same generic help tutorial.
                    itemButton.onClick.AddListener(OnClick_HelpItem);
                }
            }
            else
            {
                // ヘルプ情報が見れない場合はヘルプを開く
                var itemButton = item.GetComponent<Button>();
                itemButton.onClick.AddListener(OnClick_HelpItem);
            }
        }
        yield break;
    }

    /// <summary>
    /// Every non-tutorial help row plays the same "dungeon_01" tutorial through the manager.
    /// </summary>
    public void OnClick_HelpItem()
    {
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        string tutorialName = string.Format("dungeon_{0:D2}", 1);
        StartCoroutine(Manager.CoTutorial(tutorialName));
    }

    /// <summary>
    /// Closes the full-screen help image.
    /// </summary>
    public void OnClick_HelpImage()
    {
        m_HelpItemImageObject.SetActive(false);
    }

    public IEnumerator CoLoadHistoryItemInfo()
    {
        // Shows the history lists and clears old rows before the request.
        foreach (var obj in m_HistoryItemUI)
        {
            obj.SetActive(true);
        }

        m_HistoryItemListObject.transform.DestroyChildren();

        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/getItemHistory.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<ItemData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<ItemData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E106, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E106 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // Rows are built in server order, each waiting for its icon before it is parented.
            for (int i = 0; i < result.m_Data.Length; i++)
            {
                var item = Instantiate(m_HistoryBaseItemPrefab).GetComponent<HistoryItemBaseUI>();

                item.ItemName.text = result.m_Data[i].m_ItemName;
                item.ItemNum.text = "x" + result.m_Data[i].m_ItemNum;
                item.GetDate.text = "獲得日:" + result.m_Data[i].m_GetDate;

                var loadSpriteCoroutine = Utility.CoLoadItemIcon(result.m_Data[i].m_ItemID, result.m_Data[i].m_FileName, result.m_Data[i].m_ItemType);
                yield return StartCoroutine(loadSpriteCoroutine);
                item.Icon.sprite = (Sprite)loadSpriteCoroutine.Current;

                item.transform.SetParent(m_HistoryItemListObject.transform, false);
            }
        }
        // Resets the ScrollRect above the present list rather than one above the history list.
        m_PresentListObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    public IEnumerator CoLoadInventoryInfo()
    {
        // Shows the inventory lists and clears old rows before the request.
        foreach (var obj in m_InventoryUI)
        {
            obj.SetActive(true);
        }

        m_InventoryItemListObject.transform.DestroyChildren();

        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/getInventory.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<ItemData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<ItemData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // Same per-row icon wait as the history list, without a date line.
            for (int i = 0; i < result.m_Data.Length; i++)
            {
                var item = Instantiate(m_InventoryBaseItemPrefab).GetComponent<InventoryItemUIControl>();

                item.ItemName.text = result.m_Data[i].m_ItemName;
                item.ItemNum.text = "x" + result.m_Data[i].m_ItemNum;

                var loadSpriteCoroutine = Utility.CoLoadItemIcon(result.m_Data[i].m_ItemID, result.m_Data[i].m_FileName, result.m_Data[i].m_ItemType);
                yield return StartCoroutine(loadSpriteCoroutine);
                item.Icon.sprite = (Sprite)loadSpriteCoroutine.Current;

                item.transform.SetParent(m_InventoryItemListObject.transform, false);
            }
        }
        // Like the history loader, this resets the present list's ScrollRect.
        m_PresentListObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    // オプション用関数

    IEnumerator CoLoadOption()
    {
        // Shows the option lists; each control below is set only if it is assigned and, for
        // volumes, only if a saved value exists.
        foreach (var obj in m_OptionUI)
        {
            obj.SetActive(true);
        }

        // BGM
        if (m_BGMVolumeSlider != null && PlayerPrefs.HasKey(AudioManager.m_BGMVolumeKey))
        {
            // The range is set before the value so the saved value is not clamped to an older
            // range.
            m_BGMVolumeSlider.maxValue = (float)m_MaxVolume;
            m_BGMVolumeSlider.minValue = (float)m_MinVolume;
            m_BGMVolumeSlider.wholeNumbers = true;
            // Stored fractions are scaled to slider steps; 0.7 becomes 7, and wholeNumbers makes
            // the slider round to the nearest step.
            m_BGMVolumeSlider.value = PlayerPrefs.GetFloat(AudioManager.m_BGMVolumeKey) * m_MaxVolume;
            m_BGMVolume.text = m_BGMVolumeSlider.value.ToString();

            // Passes the fraction back to AudioManager, for example step 7 becomes 0.7.
            AudioManager.UpdateBGMVolume(m_BGMVolumeSlider.value / 10);
        }

        // SE
        if (m_SEVolumeSlider != null && PlayerPrefs.HasKey(AudioManager.m_SEVolumeKey))
        {
            m_SEVolumeSlider.maxValue = (float)m_MaxVolume;
            m_SEVolumeSlider.minValue = (float)m_MinVolume;
            m_SEVolumeSlider.wholeNumbers = true;
            m_SEVolumeSlider.value = PlayerPrefs.GetFloat(AudioManager.m_SEVolumeKey) * m_MaxVolume;
            m_SEVolume.text = m_SEVolumeSlider.value.ToString();

            AudioManager.UpdateSEVolume(m_SEVolumeSlider.value / 10);
        }

        // Voice
        if (m_VoiceVolumeSlider != null && PlayerPrefs.HasKey(AudioManager.m_VoiceVolumeKey))
        {
            m_VoiceVolumeSlider.maxValue = (float)m_MaxVolume;
            m_VoiceVolumeSlider.minValue = (float)m_MinVolume;
            m_VoiceVolumeSlider.wholeNumbers = true;
            m_VoiceVolumeSlider.value = PlayerPrefs.GetFloat(AudioManager.m_VoiceVolumeKey) * m_MaxVolume;
            m_VoiceVolume.text = m_VoiceVolumeSlider.value.ToString();

            AudioManager.UpdateVoiceVolume(m_VoiceVolumeSlider.value / 10);
        }

        // 画質
        if (m_LowQualityButton != null
            && m_DefaultQualityButton != null
            && m_HighQualityButton != null)
        {
            // Default is marked first, so a missing or unrecognised stored quality leaves Default
            // selected.
            m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
            m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
            m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
            if (PlayerPrefs.HasKey(GameId.Defines.m_QualitySettings))
            {
                // Quality is stored as a float and truncated to int for the switch.
                int qualityValue = (int)PlayerPrefs.GetFloat(GameId.Defines.m_QualitySettings);

                switch (qualityValue)
                {
                    case (int)GameId.QualityType.Low:
                        m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                        m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        break;

                    case (int)GameId.QualityType.Default:
                        m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                        m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        break;

                    case (int)GameId.QualityType.High:
                        m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                        break;

                    default:
                        m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                        m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                        break;
                }
            }
        }

        //Notification
        if (m_PNSOffButton != null && m_PNSOnButton != null)
        {
            // 通知はデフォルトONで
            int enableNotification = PlayerPrefs.GetInt(PushNotificationManager.m_NotificationActivateKeyName, 1);

            // A missing key is read as 1, so notifications show as on; values other than 0 and 1
            // are logged and leave both buttons unchanged.
            switch (enableNotification)
            {
                case 0:
                    m_PNSOffButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                    m_PNSOnButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                    break;
                case 1:
                    m_PNSOffButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                    m_PNSOnButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                    break;
                default:
                    Debug.LogError("Invalid KeyValue: "
                        + PushNotificationManager.m_NotificationActivateKeyName
                        + "["
                        + enableNotification
                        + "]");
                    break;
            }
        }

        yield return null;
    }

    // 音量をデフォルトに戻す
    public void ResetVolume()
    {
        // Resets all four audio categories, the AudioManager values, the sliders and any saved
        // volume keys to the default.
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        // 音量を戻す
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_BGM, (float)m_DefaultVolume / m_MaxVolume);
        // Each category gets 5 / 10 = 0.5; the System category follows the same default as SE.
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_SE, (float)m_DefaultVolume / m_MaxVolume);
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_Voice, (float)m_DefaultVolume / m_MaxVolume);
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_System, (float)m_DefaultVolume / m_MaxVolume);
        AudioManager.UpdateBGMVolume((float)m_DefaultVolume / m_MaxVolume);
        AudioManager.UpdateSEVolume((float)m_DefaultVolume / m_MaxVolume);
        AudioManager.UpdateVoiceVolume((float)m_DefaultVolume / m_MaxVolume);

        // スライダーの値をデフォルトにセット
        m_BGMVolumeSlider.value = (float)m_DefaultVolume;
        // The SE and Voice sliders are set to step 5, matching the 0.5 volume applied above.
        m_SEVolumeSlider.value = (float)m_DefaultVolume;
        m_VoiceVolumeSlider.value = (float)m_DefaultVolume;

        // 既に値があったらデフォルトにセットしなおしておく
        if (PlayerPrefs.HasKey(AudioManager.m_BGMVolumeKey))
        {
            // Only keys that already exist are rewritten; a missing key stays missing, so
            // CoLoadOption keeps skipping that slider.
            PlayerPrefs.SetFloat(AudioManager.m_BGMVolumeKey, (float)m_DefaultVolume / m_MaxVolume);
        }
        if (PlayerPrefs.HasKey(AudioManager.m_SEVolumeKey))
        {
            PlayerPrefs.SetFloat(AudioManager.m_SEVolumeKey, (float)m_DefaultVolume / m_MaxVolume);
        }
        if (PlayerPrefs.HasKey(AudioManager.m_VoiceVolumeKey))
        {
            PlayerPrefs.SetFloat(AudioManager.m_VoiceVolumeKey, (float)m_DefaultVolume / m_MaxVolume);
        }
    }

    public void SetBGMVolume()
    {
        // Converts the slider step to a fraction; step 3 gives 0.3.
        float value = m_BGMVolumeSlider.value / m_MaxVolume;
        // BGM never goes fully silent: step 0 is raised to 0.01, unlike SE and Voice, and the
        // raised value is what gets stored.
        if (0.01f > value)
        {
            value = 0.01f;
        }
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_BGM, value);
        AudioManager.UpdateBGMVolume(value);
        m_BGMVolume.text = m_BGMVolumeSlider.value.ToString();
        // Saving the clamped 0.01 reloads as 0.1 of a step, which the whole-number slider rounds
        // back to 0.
        PlayerPrefs.SetFloat(AudioManager.m_BGMVolumeKey, value);
        Debug.Log("PlayerPrefs BGM : " + PlayerPrefs.GetFloat(AudioManager.m_BGMVolumeKey));
    }

    public void SetSEVolume()
    {
        // Step to fraction as for BGM, with no lower clamp, so step 0 mutes SE.
        float value = m_SEVolumeSlider.value / m_MaxVolume;
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_SE, value);
        // The SE slider also drives the System category.
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_System, value);
        AudioManager.UpdateSEVolume(value);
        m_SEVolume.text = m_SEVolumeSlider.value.ToString();
        PlayerPrefs.SetFloat(AudioManager.m_SEVolumeKey, value);
        Debug.Log("PlayerPrefs SE : " + PlayerPrefs.GetFloat(AudioManager.m_SEVolumeKey));
    }

    public void SetVoiceVolume()
    {
        // Step to fraction with no clamp; the value is applied, shown and saved.
        float value = m_VoiceVolumeSlider.value / m_MaxVolume;
        CriAtom.SetCategoryVolume(CriDefine.CategoryName_Voice, value);
        AudioManager.UpdateVoiceVolume(value);
        m_VoiceVolume.text = m_VoiceVolumeSlider.value.ToString();
        PlayerPrefs.SetFloat(AudioManager.m_VoiceVolumeKey, value);
        Debug.Log("PlayerPrefs Voice : ");
    }

    public void ChangeNickName()
    {
        // Refuses while a general message window or a nickname window is already open.
        if ((m_GeneralWindowUIData != null) || (m_NickNameChangeUIData != null))
        {
            return;
        }
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        //変更可能日を確認
        string updateLeftDate = "";
        int arrayNowDate = 0;
        int nowMonth = 0;
        int nowDay = 0;
        // The next-change value is split on '-' into year, month and day; an empty value leaves
        // all three at 0, so the comparison below always allows a change.
        if (!String.IsNullOrEmpty(UserData.GetInstance().NicknameNextUpdate))
        {
            string value = UserData.GetInstance().NicknameNextUpdate;
            string[] strArray = value.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            arrayNowDate = int.Parse(strArray[0]);
            nowMonth = int.Parse(strArray[1]);
            nowDay = int.Parse(strArray[2]);

            Debug.Log(UserData.GetInstance().NicknameNextUpdate);
            updateLeftDate = arrayNowDate + "年" + nowMonth + "月" + nowDay + "日";
        }

        //今日の日にちを確認
        DateTime dt = DateTime.Now;

        //変更可能かどうか見る
        if ((dt.Year * 10000 + dt.Month * 100 + dt.Day) < (arrayNowDate * 10000 + nowMonth * 100 + nowDay))
        {
            // Today's date as year*10000 + month*100 + day sorts below the stored one, so the
            // change is not yet allowed and the next possible date is shown; this reads m_Manager
            // directly.
            m_GeneralWindowUIData = m_Manager.CreateGeneralWindow();
            m_GeneralWindowUIData.Title.text = "変更済みです";
            m_GeneralWindowUIData.Message.text = "次回変更可能日" + "\n" + updateLeftDate + "  00時00分～";
        }
        else
        {
            if (m_NickNameChangeUIData != null)
            {
                return;
            }
            // Opens the change window on the operate canvas group's transform and keeps it so it
            // cannot be opened twice.
            var obj = Instantiate(m_NickNameChangeWindow);
            obj.transform.SetParent(Manager.OperateCanvasGroup.transform, false);
            m_NickNameChangeUIData = obj.GetComponent<NickNameChangeUIControl>();
            m_NickNameChangeUIData.Init(m_Manager);

        }
    }

    public void ShowUserID()
    {
        // Refuses while another general window opened here is still open.
        if (m_GeneralWindowUIData != null)
        {
            return;
        }
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_GeneralWindowUIData = Manager.CreateGeneralWindow();

        // The user ID is filled into the message template; the title is cleared.
        string message = string.Format(MessageData.m_MSG_CHECK_USER_ID, UserData.GetInstance().UserID);
        m_GeneralWindowUIData.Title.text = null;
        m_GeneralWindowUIData.Message.text = message;
    }

    public void ShowInheritingCode()
    {
        // Only one inheriting-code window at a time.
        if (m_GeneralConfirmWindowUIData != null)
        {
            return;
        }
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_GeneralConfirmWindowUIData = Manager.CreateGeneralConfirmWindow();

        m_GeneralConfirmWindowUIData.Title.text = null;

        // データベースからデータが来ていなければ表示しない
        if (UserData.GetInstance().InheritCode != string.Empty)
        {
            // When a code is present, the template shows it; otherwise a not-found message is
            // shown instead.
            string message = string.Format(MessageData.m_MSG_INHERIT_INFO, UserData.GetInstance().InheritCode);
            m_GeneralConfirmWindowUIData.Message.text = message;
        }
        else
        {
            m_GeneralConfirmWindowUIData.Message.text = MessageData.m_MSG_INHERITCODE_NOT_FOUND;
        }
        // Yes is relabelled as the issue action and No as close.
        m_GeneralConfirmWindowUIData.YesButtonText.text = "発行";
        m_GeneralConfirmWindowUIData.NoButtonText.text = "閉じる";
        m_GeneralConfirmWindowUIData.DisableOnClickYesClose = true;
        // Issuing runs CoUpdateInheritCode, which may ask for a second confirmation.
        m_GeneralConfirmWindowUIData.SetYesEvent(() =>
        {
            StartCoroutine(CoUpdateInheritCode());
        });
    }

    public IEnumerator CoUpdateInheritCode()
    {
        // Hides the window's Back object while issuing; it is restored at the end or when re-issue
        // is declined.
        m_GeneralConfirmWindowUIData.Back.SetActive(false);

        // An existing code is replaced only after a second confirm; yes sets m_UpdateInheritCode
        // through EnableUpdateInheritCode and no restores Back.
        if (UserData.GetInstance().InheritCode != string.Empty)
        {
            GeneralConfirmWindowUIControl checkUpdateInheritCodeWindow = Manager.CreateGeneralConfirmWindow();
            checkUpdateInheritCodeWindow.Title.text = MessageData.m_MSG_INFOTITLE;
            checkUpdateInheritCodeWindow.Message.text = MessageData.m_MSG_CHECK_UPDATE_INHERITCODE;
            checkUpdateInheritCodeWindow.SetInputGuardTranseparent(false);
            checkUpdateInheritCodeWindow.SetYesEvent(EnableUpdateInheritCode);
            checkUpdateInheritCodeWindow.SetNoEvent(() =>
            {
                m_GeneralConfirmWindowUIData.Back.SetActive(true);
            });

            // Waits until the confirm window is destroyed, since Unity reports a destroyed object
            // as null.
            while (checkUpdateInheritCodeWindow != null)
            {
                yield return null;
            }
        }
        else
        {
            // With no code yet, issuing proceeds without asking.
            m_UpdateInheritCode = true;
        }

        // Declined: the flow ends here, Back having been restored by the no handler.
        if (m_UpdateInheritCode == false)
        {
            yield break;
        }
        if (!DebugManager.OfflineMode())
        {

            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/updateInheritCode.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<string> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<string>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E164, false));
                yield break;
            }
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E164 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // The new code is stored in UserData and written into the still-open window's message.
            UserData.GetInstance().InheritCode = result.m_Data;

            string message = string.Format(MessageData.m_MSG_INHERIT_INFO, UserData.GetInstance().InheritCode);
            m_GeneralConfirmWindowUIData.Message.text = message;

            GeneralWindowUIControl infoWindow = Manager.CreateGeneralWindow();
            infoWindow.Title.text = MessageData.m_MSG_INFOTITLE;
            infoWindow.Message.text = MessageData.m_MSG_CREATE_INHERITCODE;
            infoWindow.SetInputGuardTranseparent(false);
            // Closing the info window opens the warning window from CreateWarningWindow.
            infoWindow.SetEvent(CreateWarningWindow);



            // Waits for the info window to close before restoring Back.
            while (infoWindow != null)
            {
                yield return null;
            }
        }
        // Reached in offline mode too, so Back comes back and the flag is cleared even when
        // nothing was requested.
        m_GeneralConfirmWindowUIData.Back.SetActive(true);
        m_UpdateInheritCode = false;
    }

    void CreateWarningWindow()
    {
        // Follow-up warning shown after a new inheriting code is created.
        var warningWindow = Manager.CreateGeneralWindow();
        warningWindow.Title.text = MessageData.m_MSG_WARNING;
        warningWindow.Message.text = MessageData.m_MSG_CHANGE_OS;
        warningWindow.SetInputGuardTranseparent(false);
    }

    public void EnableUpdateInheritCode()
    {
        // Yes handler of the re-issue confirm; lets CoUpdateInheritCode continue past its wait.
        m_UpdateInheritCode = true;
    }

    /// <summary>
    /// 画面解像度変更
    /// </summary>
    /// <param name="value"></param>
    public void SetQuality(float value)
    {
        // Ignores taps while a resolution change is still fading.
        if (m_IsQualityChangeCoroutinRun)
        {
            // 処理中は実行不可
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        // 画面解像度を変更していない時しか実行しないようにする
        if (PlayerPrefs.HasKey(GameId.Defines.m_QualitySettings))
        {
            // The stored float is truncated and compared with the requested value; equal values do
            // nothing.
            int qualityValue = (int)PlayerPrefs.GetFloat(GameId.Defines.m_QualitySettings);

            if ((int)value == qualityValue)
            {
                return;
            }
        }

        // The coroutine starts first and the new value is saved straight away as the float passed
        // in.
        StartCoroutine(CoChangeQuolity((int)value));
        PlayerPrefs.SetFloat(GameId.Defines.m_QualitySettings, value);
    }

    //画面解像度を変更するCoroutine
    IEnumerator CoChangeQuolity(int value)
    {
        // Blocks SetQuality until the fade-out, resize and fade-in have finished.
        m_IsQualityChangeCoroutinRun = true;

        // Waits one frame so the click sound starts before the screen darkens.
        yield return null;

        // 暗転
        Manager.ScreenFade(1.0f, 0.05f);
        // Gives the fade to black time to finish before the resolution changes.
        yield return new WaitForSeconds(0.2f);

        // Uses the saved device size when present, otherwise the current screen size.
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenWidth))
        {
            screenWidth = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenWidth);
        }
        if (PlayerPrefs.HasKey(GameId.Defines.m_DeviceScreenHeight))
        {
            screenHeight = PlayerPrefs.GetInt(GameId.Defines.m_DeviceScreenHeight);
        }

        bool switchLandScape = false;

        // Works in landscape terms: in portrait the sides are swapped so width is the longer side.
        if (screenWidth < screenHeight)
        {
            int tmp = screenHeight;
            screenHeight = screenWidth;
            screenWidth = tmp;
            switchLandScape = true;
        }

        float screenRate = (float)screenWidth / (float)screenHeight;

        // The standard size keeps the device aspect at the fixed height
        // GameId.Defines.m_ScreenHeight; with a height of 720 and a 2400x1080 screen the rate is
        // about 2.22, giving 1600x720.
        int standardWidth = (int)((float)GameId.Defines.m_ScreenHeight * screenRate);
        int standardHeight = GameId.Defines.m_ScreenHeight;

        // Swaps device and standard sizes back for a portrait screen.
        if (switchLandScape)
        {
            {
                int tmp = screenHeight;
                screenHeight = screenWidth;
                screenWidth = tmp;
            }

            {
                int tmp = standardHeight;
                standardHeight = standardWidth;
                standardWidth = tmp;
            }
        }

        switch (value)
        {
            // Low is 3/4 of the standard size at 30 fps with vSync every second frame; the
            // 1600x720 example becomes 1200x540.
            case (int)GameId.QualityType.Low:
                QualitySettings.vSyncCount = 2;
                Application.targetFrameRate = 30;
                Screen.SetResolution(standardWidth * 3 / 4, standardHeight * 3 / 4, true);
                m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                break;

            // High uses the full device size at 60 fps with vSync every frame.
            case (int)GameId.QualityType.High:
                QualitySettings.vSyncCount = 1;
                Application.targetFrameRate = 60;
                Screen.SetResolution(screenWidth, screenHeight, true);
                m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                break;

            // Default, and any other value, uses the standard size at 30 fps.
            default:
                QualitySettings.vSyncCount = 2;
                Application.targetFrameRate = 30;
                Screen.SetResolution(standardWidth, standardHeight, true);
                m_LowQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_DefaultQualityButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                m_HighQualityButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                break;

        }

        yield return new WaitForSeconds(0.1f);

        // Fades back in after a short wait for the new resolution.
        Manager.ScreenFade(0.0f, 0.05f);

        yield return new WaitForSeconds(0.1f);

        // The busy flag is cleared only after the fade-in wait.
        m_IsQualityChangeCoroutinRun = false;

        yield return null;
    }

    public void SetPNSState(bool value)
    {
        // Ignores taps while a notification change is running.
        if (m_IsPNSStateCoroutinRun)
        {
            // 処理中は実行不可
            return;
        }

        //  現在のステータスを取得して、返り値をbool値に変換して比較して一致していたら何もしない
        int currentState = PlayerPrefs.GetInt(PushNotificationManager.m_NotificationActivateKeyName, 1);
        // Convert.ToInt32 maps the bool to 1 or 0; a missing key counts as 1, so turning on
        // notifications that were never stored does nothing.
        if (System.Convert.ToInt32(value) == currentState)
        {
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        // The sound plays only when the state really changes.
        StartCoroutine(CoChangePNSState(value));
    }

    IEnumerator CoChangePNSState(bool value)
    {
        // Blocks SetPNSState until registration or unregistration has finished.
        m_IsPNSStateCoroutinRun = true;

        if (value)
        {
            // Registration is awaited under an input lock; unregistering runs without one.
            yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));
            yield return StartCoroutine(PushNotificationManager.GetInstance().CoRegister(true));
            LoadWait.LoadEnd();
            
        }
        else
        {
            PushNotificationManager.GetInstance().UnRegister();
        }

        yield return null;

        // The buttons follow the value saved in PlayerPrefs after the call, not the requested one;
        // this read has no default, so a missing key gives 0 and marks Off.
        int enableNotification = PlayerPrefs.GetInt(PushNotificationManager.m_NotificationActivateKeyName);
        Debug.Log("enableNotificationState: "
                + PushNotificationManager.m_NotificationActivateKeyName
                + "["
                + enableNotification
                + "]");
        switch (enableNotification)
        {
            case 0:
                m_PNSOffButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                m_PNSOnButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                break;
            case 1:
                m_PNSOffButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_PNSOnButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                break;
            default:
                Debug.LogError("Invalid KeyValue: "
                    + PushNotificationManager.m_NotificationActivateKeyName
                    + "["
                    + enableNotification
                    + "]");
                break;
        }

        m_IsPNSStateCoroutinRun = false;

        yield return null;
    }


    // フレンド用関数
    IEnumerator CoLoadFriend()
    {
        //ガイド
        {
            // The friend tutorial check mirrors the menu one in CoStart, but here the tutorial is
            // awaited before the page is shown.
            bool tutorialFlag = false;
            if (PlayerPrefs.GetInt(GameId.TutorialType.Friend.ToString()) == 0)
            {
                var finishDBTutorial = Manager.CoEndTutorial(GameId.TutorialType.Friend);
                yield return StartCoroutine(finishDBTutorial);
                PlayerPrefs.SetInt(GameId.TutorialType.Friend.ToString(), 1);
                tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
            }

            if (tutorialFlag)
            {
                // D2 formatting gives "friend_01".
                string tutorialName = string.Format("friend_{0:D2}", 1);
                yield return StartCoroutine(Manager.CoTutorial(tutorialName));
            }
        }

        foreach (var obj in m_FriendUI)
        {
            obj.SetActive(true);
        }

        // Opening the friend page always resets to the first page of the accepted tab.
        m_NowFriendListPage = 1;
        m_FriendListData.Clear();
        m_FriendListButton.GetComponent<ImageSwap>().SetSwapCondition(true);
        m_FriendInviteListButton.GetComponent<ImageSwap>().SetSwapCondition(false);
        m_NowFriendListType = FriendListType.Accepted;
        m_FriendListButtonText.color = Utility.HexToColor32(GameId.Defines.m_GColorHex);
        m_FriendInviteListButtonText.color = Color.white;

        // Awaited so the count below is taken from the fresh list.
        yield return StartCoroutine(CoGetFriendList());

        // 「現在のフレンド数」に更新
        m_FriendNum = m_FriendListData.Count;
        // D2 pads both numbers, so 7 friends of 30 shows as "07/30".
        m_FriendNumText.text = "フレンド：" + m_FriendNum.ToString("D2")
            + "/" + UserData.GetInstance().TotalFriendCapacity.ToString("D2");

        // Builds the first page without waiting; m_LoadingFriendList blocks paging until it is
        // done.
        StartCoroutine(CoLoadFriendList());

        yield return null;
    }

    IEnumerator CoGetFriendList()
    {
        // Offline mode keeps whatever list is already held.
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // The tab is sent as its enum number.
            postData.AddField("friend_list_type", (int)m_NowFriendListType);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "friend/getFriendList.php", postData, true));
            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            ObjectPacker packer = new ObjectPacker();

            ConnectionResult<FriendData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<FriendData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107, false));
                yield break;
            }
            if (result == null)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // The held list is replaced only after a successful reply.
            m_FriendListData.Clear();
            for (int i = 0; i < result.m_Data.Length; i++)
            {
                m_FriendListData.Add(result.m_Data[i]);
            }

            // 招待メニューのとき、ステータス情報更新処理を行うことで、
            // 19時更新処理時に自動承認されたフレンドを消す
            if (m_NowFriendListType == FriendListType.Invite)
            {
                // The resync runs only while the invite badge is showing, so its count is
                // refreshed after invites have been handled.
                if (m_FriendInviteInfo.activeSelf == true)
                {
                    yield return StartCoroutine(SystemMenuSync());
                }
            }
        }
    }

    // フレンド一覧を表示するためのCoroutine
    //(m_FRIEND_PAGE_MAX_ELEMENT)要素ずつ表示する
    IEnumerator CoLoadFriendList()
    {
        // 読み込み中は処理を行わない
        if (m_LoadingFriendList == true)
        {
            // A second call while a page is being built returns at once and draws nothing.
            yield break;
        }

        // 読み込み中にする
        m_LoadingFriendList = true;

        // フレンド一覧を消す
        m_FriendListParent.transform.DestroyChildren();

        // フレンド一覧のページ数を更新（10個ずつ表示）
        int pageMax = m_FriendListData.Count / m_FRIEND_PAGE_MAX_ELEMENT;
        // 最大ページを出す為にフレンド数が10で割り切れる数値以外の場合に
        // もう一ページ追加して全てのデータページを出す
        if ((pageMax * m_FRIEND_PAGE_MAX_ELEMENT - m_FriendListData.Count) != 0)
        {
            // A remainder adds a page: 23 friends give 23 / 10 = 2, then 20 - 23 is not 0, so 3
            // pages; 20 friends stay at 2 and 0 friends give 0.
            pageMax++;
        }


        if (m_FriendListData.Count == 0)
        {
            // An empty list shows a fixed zero indicator instead of page 1 of 0.
            m_FriendListPageNum.text = "ページ" + System.Environment.NewLine + "000/000";
        }
        else
        {
            // D3 pads both numbers, so page 2 of 3 shows as "002/003".
            m_FriendListPageNum.text = "ページ" + System.Environment.NewLine + m_NowFriendListPage.ToString("D3")
                + "/" + pageMax.ToString("D3");
        }

        // ボタンの表示更新

        // 2ページ目以上にいる場合は前ページ移動ボタンを押せるようにする
        if (0 < (m_NowFriendListPage - 1))
        {
            // Previous is enabled from page 2 onward.
            m_FriendListPagePrevButton.interactable = true;
        }
        else
        {
            m_FriendListPagePrevButton.interactable = false;
        }
        // 最大ページ数に達していない場合は次ページ移動ボタンを押せるようにする
        if (m_NowFriendListPage < pageMax)
        {
            // Next is enabled while the current page is below the page count.
            m_FriendListPageNextButton.interactable = true;
        }
        else
        {
            m_FriendListPageNextButton.interactable = false;
        }

        // 招待が開かれている場合はユーザー一覧ベースの無効化を行う

        bool listBaseInvalid = false;
        if (m_NowFriendListType == FriendListType.Invite)
        {
            // Rows on the invite tab are built with their list base disabled.
            listBaseInvalid = true;
        }

        // m_NowFriendListPageに合わせて１０件フレンド一覧をつくる

        for (int i = (m_NowFriendListPage - 1) * m_FRIEND_PAGE_MAX_ELEMENT;
          i < m_NowFriendListPage * m_FRIEND_PAGE_MAX_ELEMENT;
          i++)
        {
            // データがない部分は処理を行わずに終了する
            if (m_FriendListData.Count <= i)
            {
                // Stops at the end of the data on a short last page.
                break;
            }

            // ユーザー一覧データを生成
            var instance = Instantiate(m_FriendInviteBasePrefab);
            FriendListUserUIControl script = instance.GetComponent<FriendListUserUIControl>();
            // Each row waits for its own load before it is parented, so the page fills one row at
            // a time.
            yield return StartCoroutine(script.CoLoadFriendUser(this, m_FriendListData[i], listBaseInvalid));

            instance.transform.SetParent(m_FriendListParent.transform, false);
        }

        yield return null;

        // 処理が終了したので、読み込み中を解除する
        m_LoadingFriendList = false;
    }

    public void FriendListNextPage()
    {
        // No bound check here; the page stays in range because CoLoadFriendList disables Next on
        // the last page.
        if (m_LoadingFriendList == true)
        {
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        // Advances the page, then redraws it.
        m_NowFriendListPage++;

        // フレンド一覧の表示更新を行う
        StartCoroutine(CoLoadFriendList());
    }

    public void FriendListPrevPage()
    {
        // Relies on Prev being disabled on page 1 to keep the page at 1 or above.
        if (m_LoadingFriendList == true)
        {
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        m_NowFriendListPage--;

        // フレンド一覧の表示更新を行う
        StartCoroutine(CoLoadFriendList());
    }

    /// <summary>
    /// Tab button handler that takes the new tab as an int.
    /// </summary>
    public void ChangeFriendListType(int friendListType)
    {
        // ボタン連打で複数動かないように処理を行えないようにする
        if (m_LoadingFriendList == true)
        {
            return;
        }

        // 現在の状態と異なっており、再読み込みボタンが押された場合のみ処理を行う
        if ((int)m_NowFriendListType == friendListType)
        {
            return;
        }

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        // The coroutine repeats both checks because it can also be reached after a frame has
        // passed.
        StartCoroutine(CoChangeFriendListType(friendListType));
    }

    // フレンド一覧タイプ（承認済み、招待）の変更を行う、関数
    IEnumerator CoChangeFriendListType(int friendListType)
    {
        // ボタン連打で複数動かないように処理を行えないようにする
        if (m_LoadingFriendList == true)
        {
            yield break;
        }

        // 現在の状態と異なっており、再読み込みボタンが押された場合のみ処理を行う
        if ((int)m_NowFriendListType == friendListType)
        {
            yield break;
        }

        // 承認済みリストと招待リストのどちらを読み込むかで処理を分ける
        m_NowFriendListPage = 1;
        // Switching tabs always returns to page 1 with an empty list until the fetch finishes.
        m_FriendListData.Clear();
        switch ((FriendListType)friendListType)
        {
            // 承認済みリストの場合
            case FriendListType.Accepted:

                // ボタンの変更
                m_FriendListButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                m_FriendInviteListButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_NowFriendListType = FriendListType.Accepted;

                m_FriendListButtonText.color = Utility.HexToColor32(GameId.Defines.m_GColorHex);
                m_FriendInviteListButtonText.color = Color.white;

                // キャプション変更
                m_FriendCaption.SetSwapCondition(false);

                break;
            case FriendListType.Invite:

                // ボタンの変更
                m_FriendListButton.GetComponent<ImageSwap>().SetSwapCondition(false);
                m_FriendInviteListButton.GetComponent<ImageSwap>().SetSwapCondition(true);
                m_NowFriendListType = FriendListType.Invite;

                m_FriendInviteListButtonText.color = Utility.HexToColor32(GameId.Defines.m_GColorHex);
                m_FriendListButtonText.color = Color.white;

                // キャプション変更
                m_FriendCaption.SetSwapCondition(true);
                break;

            default:
                // An unknown value logs an error, keeps the current tab and still refetches it.
                Debug.LogError("Invalid FriendListType...");
                break;
        }

        // Fetches the list for the tab just selected.
        yield return StartCoroutine(CoGetFriendList());

        // Only the accepted tab updates the friend count.
        if (friendListType == (int)FriendListType.Accepted)
        {
            // フレンド一覧が承認済み一覧だったら、「現在のフレンド数」に更新
            m_FriendNum = m_FriendListData.Count;
            m_FriendNumText.text = "フレンド：" + m_FriendNum.ToString("D2")
                + "/" + UserData.GetInstance().TotalFriendCapacity.ToString("D2");
        }

        // Redraw is not awaited; the loading flag guards it.
        StartCoroutine(CoLoadFriendList());
    }

    public void OnClick_OpenFriendInviteWindow()
    {
        // Refuses while a general window or an invite window is already open.
        if ((m_GeneralWindowUIData != null) || (m_FriendInviteWindowUIControl != null))
        {
            return;
        }
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);
        if (m_FriendInviteWindowUIControl != null)
        {
            return;
        }
        // Opens the invite code window on the operate canvas group and keeps it so it cannot be
        // opened twice.
        var obj = Instantiate(m_FriendInviteWindowPrefab);
        obj.transform.SetParent(Manager.OperateCanvasGroup.transform, false);
        m_FriendInviteWindowUIControl = obj.GetComponent<FriendInviteCodeInputUIControl>();
        m_FriendInviteWindowUIControl.Init(m_Manager);

    }

    /// <summary>
    /// Row handler for delete or decline; ignored while another friend edit is running.
    /// </summary>
    public void OnClick_DeleteFriend(int friend_data_id)
    {
        // 多重起動防止
        if (m_EditingFriendList == true)
        {
            return;
        }

        StartCoroutine(CoCheckDeleteFriend(friend_data_id));
    }

    /// <summary>
    /// Row handler for accepting an invite; ignored while another friend edit is running.
    /// </summary>
    public void OnClick_AcceptFriendRequest(int friend_data_id)
    {
        // 多重起動防止
        if (m_EditingFriendList == true)
        {
            return;
        }

        StartCoroutine(CoCheckAcceptFriend(friend_data_id));
    }

    public void OnClick_PreviewFriendCostume(int friend_data_id)
    {
        // One preview at a time, until the preview window is destroyed.
        if (m_PreviewFriendCostumeWindow != null)
        {
            return;
        }
        int arrayNum = 0;
        // Finds the row's position in the held list by master ID; arrayNum ends at the first
        // match.
        for (; arrayNum < m_FriendListData.Count; arrayNum++)
        {
            if (m_FriendListData[arrayNum].m_FriendDataMasterID == friend_data_id)
            {
                break;
            }
        }

        // 表示内容を作る
        AuditionRankData costumeData = new AuditionRankData();
        costumeData.m_NickName = m_FriendListData[arrayNum].m_NickName;
        costumeData.m_SocialID = m_FriendListData[arrayNum].m_SocialID;
        costumeData.m_Accessory = m_FriendListData[arrayNum].m_Accessory;
        costumeData.m_Upperbody = m_FriendListData[arrayNum].m_Upperbody;
        costumeData.m_Underbody = m_FriendListData[arrayNum].m_Underbody;
        costumeData.m_VoiceData = m_FriendListData[arrayNum].m_VoiceData;

        // プレビューウィンドウを作る
        m_PreviewFriendCostumeWindow = Instantiate(m_PreviewFriendCostumePrefab);
        // The preview is filled before it is parented to the operate canvas.
        m_PreviewFriendCostumeWindow.GetComponent<AuditionRankingPreviewUIControl>().Init(costumeData);
        // Looks the manager up with GetComponent instead of the cached property.
        m_PreviewFriendCostumeWindow.transform.SetParent(GetComponent<HomeSceneManager>().GetOperateCanvas().transform, false);

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
    }

    IEnumerator CoCheckAcceptFriend(int friend_data_id)
    {
        // 多重起動防止
        if (m_EditingFriendList == true)
        {
            yield break;
        }
        // Holds the edit guard while the confirm window is open.
        m_EditingFriendList = true;

        // 確認ウィンドウを作る
        GeneralConfirmWindowUIControl confirmWindow = m_Manager.CreateGeneralConfirmWindow();

        confirmWindow.Title.text = MessageData.m_MSG_INFOTITLE;



        // 名前を取得（ID取り違え防止Ver.）

        string managerName = string.Empty;

        // Takes the nickname of the last row with a matching ID; an ID that is not found leaves
        // the name empty.
        for (int i = 0; i < m_FriendListData.Count; i++)
        {
            if (m_FriendListData[i].m_FriendDataMasterID == friend_data_id)
            {
                managerName = m_FriendListData[i].m_NickName;
            }
        }

        confirmWindow.Message.text = managerName + "\n" + MessageData.m_MSG_FRIEND_CHECK_ACCEPT_INVITE;
        // Yes starts the accept, which first clears the guard so CoAcceptFriend can take it.
        confirmWindow.SetYesEvent(() =>
        {
            StartAcceptFriend(friend_data_id);
        });

        // Waits until the confirm window is destroyed, then clears the guard.
        while (confirmWindow != null)
        {
            yield return null;
        }

        m_EditingFriendList = false;
    }

    IEnumerator CoCheckDeleteFriend(int friend_data_id)
    {
        // 多重起動防止
        if (m_EditingFriendList == true)
        {
            yield break;
        }
        // Holds the edit guard while the delete confirm is open.
        m_EditingFriendList = true;

        // 確認ウィンドウを作る
        GeneralConfirmWindowUIControl confirmWindow = m_Manager.CreateGeneralConfirmWindow();

        confirmWindow.Title.text = MessageData.m_MSG_INFOTITLE;



        // 名前を取得（ID取り違え防止Ver.）

        string managerName = string.Empty;

        for (int i = 0; i < m_FriendListData.Count; i++)
        {
            if (m_FriendListData[i].m_FriendDataMasterID == friend_data_id)
            {
                managerName = m_FriendListData[i].m_NickName;
            }
        }

        // The confirm text depends on the tab: removing a friend or declining an invite.
        switch (m_NowFriendListType)
        {
            case FriendListType.Accepted:
                confirmWindow.Message.text = managerName + "\n" + MessageData.m_MSG_FRIEND_CHECK_DELETE;
                break;
            case FriendListType.Invite:
                confirmWindow.Message.text = managerName + "\n" + MessageData.m_MSG_FRIEND_CHECK_DELETE_INVITE;
                break;
            default:
                Debug.LogError("Invalid FriendListType...");
                break;
        }
        // Yes starts the delete through StartDeleteFriend.
        confirmWindow.SetYesEvent(() =>
        {
            StartDeleteFriend(friend_data_id);
        });

        // コンファームウィンドウが消えるまで待機しておく
        while (confirmWindow != null)
        {
            yield return null;
        }

        m_EditingFriendList = false;
    }

    void StartDeleteFriend(int friend_data_id)
    {
        // Clears the guard held by the confirm coroutine so CoDeleteFriend's own check lets it
        // through; that coroutine sets the guard again.
        m_EditingFriendList = false;
        StartCoroutine(CoDeleteFriend(friend_data_id));
    }
    void StartAcceptFriend(int friend_data_id)
    {
        // Same hand-off as StartDeleteFriend, for accepting.
        m_EditingFriendList = false;
        StartCoroutine(CoAcceptFriend(friend_data_id));
    }

    /// <summary>
    /// Deletes an accepted friend or declines an invite; the same endpoint handles both. A deleted
    /// friend drops the count by one, then the list is reloaded and redrawn.
    /// </summary>
    IEnumerator CoDeleteFriend(int friend_data_id)
    {
        // 多重起動防止
        if (m_EditingFriendList == true)
        {
            yield break;
        }
        // Takes the edit guard for the server call and the redraw that follows.
        m_EditingFriendList = true;

        if (!DebugManager.OfflineMode())
        {
            // 送信処理

            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            // The request carries only the friend record ID.
            postData.AddField("friend_data_id", friend_data_id);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "friend/rejectFriendInvite.php", postData, true));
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
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107, false));
                yield break;
            }
            if (result == null)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107 + "U", false));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // The notice text follows the tab: deleted friend or declined invite.
            switch (m_NowFriendListType)
            {
                case FriendListType.Accepted:
                    createFriendNotice(MessageData.m_MSG_FRIEND_DELETE);
                    break;
                case FriendListType.Invite:
                    createFriendNotice(MessageData.m_MSG_FRIEND_DECLINE_INVITE);
                    break;
                default:
                    Debug.LogError("Invalid FriendListType...");
                    break;
            }

            // 確認用ウィンドウが消滅するまで待機しておく
            // m_GeneralWindowUIDataに変数が入っている時は、中断する
            while (m_GeneralWindowUIData != null)
            {
                // Waits for the notice to be closed before reloading the list.
                yield return null;
            }
        }

        // 消した後表示を更新する
        yield return StartCoroutine(CoGetFriendList());

        // フレンド人数表示を更新
        if (m_NowFriendListType == FriendListType.Accepted)
        {
            // The count drops only on the accepted tab; declining an invite leaves it unchanged.
            m_FriendNum--;
        }
        // The label is rewritten either way with the current count and capacity.
        m_FriendNumText.text = "フレンド：" + m_FriendNum.ToString("D2")
            + "/" + UserData.GetInstance().TotalFriendCapacity.ToString("D2");

        // フレンド一覧を表示しなおす
        StartCoroutine(CoLoadFriendList());

        // Releases the guard after the redraw has been started.
        m_EditingFriendList = false;
    }

    IEnumerator CoAcceptFriend(int friend_data_id)
    {
        // 多重起動防止
        if (m_EditingFriendList == true)
        {
            yield break;
        }
        // Takes the edit guard for the request and the redraw.
        m_EditingFriendList = true;

        // 送信処理
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            WWWForm postData = new WWWForm();
            // Only the friend record ID is posted.
            postData.AddField("friend_data_id", friend_data_id);

            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "friend/acceptFriendInvite.php", postData, true));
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
            catch (System.FormatException e)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107, false));
                yield break;
            }
            if (result == null)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E107 + "U", false));
                yield break;
            }

            // Status 455 shows its own notice, waits for it to close, releases the guard and stops
            // without reloading.
            if (result.m_Status.m_Code == 455)
            {
                createFriendNotice(ErrorCodeList.E455);

                // 確認用ウィンドウが消滅するまで待機しておく
                // m_GeneralWindowUIDataに変数が入っている時は、中断する
                while (m_GeneralWindowUIData != null)
                {
                    yield return null;
                }
                m_EditingFriendList = false;
                yield break;
            }

            // Status 456 is handled the same way as 455 with its own notice.
            if (result.m_Status.m_Code == 456)
            {
                createFriendNotice(ErrorCodeList.E456);

                // 確認用ウィンドウが消滅するまで待機しておく
                // m_GeneralWindowUIDataに変数が入っている時は、中断する
                while (m_GeneralWindowUIData != null)
                {
                    yield return null;
                }
                m_EditingFriendList = false;
                yield break;
            }

            // Any other non-200 status shows the generic error.
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            // The success notice must be closed before the list reloads.
            createFriendNotice(MessageData.m_MSG_FRIEND_ACCEPT_INVITE);

            // 確認用ウィンドウが消滅するまで待機しておく
            // m_GeneralWindowUIDataに変数が入っている時は、中止する
            while (m_GeneralWindowUIData != null)
            {
                yield return null;
            }
        }

        // 一つ消した後表示を更新する
        yield return StartCoroutine(CoGetFriendList());

        // フレンド人数表示を更新
        m_FriendNum++;
        // The count was increased by one before this line, whatever tab is showing.
        m_FriendNumText.text = "フレンド：" + m_FriendNum.ToString("D2")
            + "/" + UserData.GetInstance().TotalFriendCapacity.ToString("D2");

        // フレンド一覧を表示しなおす
        StartCoroutine(CoLoadFriendList());

        // Releases the guard after starting the redraw.
        m_EditingFriendList = false;
    }

    void createFriendNotice(string message)
    {
        // While one notice is open a second call shows nothing, and the friend coroutines wait on
        // this same reference.
        if (m_GeneralWindowUIData != null)
        {
            return;
        }
        // 送信完了ウィンドウを作る
        m_GeneralWindowUIData = m_Manager.CreateGeneralWindow();

        // The notice uses the standard title with the given message.
        m_GeneralWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        m_GeneralWindowUIData.Message.text = message;
    }
}

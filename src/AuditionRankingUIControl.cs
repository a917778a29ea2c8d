/*
 * Shows the ranking panel for one audition. Init wires the close button and the four tab buttons,
 * stores the audition id and starts CoLoadAuditionData. That coroutine loads four status icons and
 * posts the PlayerPrefs token and the id to the ranking endpoint. It then fills the header texts,
 * appends the returned rows to four per-tab lists and selects the Near tab. OnLoadRankingData
 * records the chosen tab, lights its flag and starts CoLoadRankingData, which destroys the current
 * rows and rebuilds them from the matching list, adding one accept-line object at a point set by
 * each row's m_Accept. In offline mode, fixed texts and rows are used instead of the server.
 */
using System;
using Lib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MsgPack;

public class AuditionRankingUIControl : MonoBehaviour
{
    /// <summary>
    /// Read only in the 422 branch of CoLoadAuditionData, to open the general window and reload
    /// user info; Init assigns it.
    /// </summary>
    [SerializeField]
    private HomeSceneManager m_Scene = null;
    /// <summary>
    /// Deactivated in the 422 branch before the error window is created.
    /// </summary>
    [SerializeField]
    private GameObject m_Canvas;

    [SerializeField]
    private Text m_AuditionTitle;
    [SerializeField]
    private Text m_AuditionPeriod;
    [SerializeField]
    private Text m_CalculateTime;
    /// <summary>
    /// Shows m_AcceptLimitRank padded to five digits plus 位, so 123 becomes "00123位".
    /// </summary>
    [SerializeField]
    private Text m_AcceptRank;

    /// <summary>
    /// These four texts show the server's m_RejectAppeal, m_RejectDance, m_RejectActing and
    /// m_RejectSinger values, next to the icons that CoLoadIconData loads.
    /// </summary>
    [SerializeField]
    private Text m_RejectAppeal;
    [SerializeField]
    private Text m_RejectDance;
    [SerializeField]
    private Text m_RejectActing;
    [SerializeField]
    private Text m_RejectSinger;

    /// <summary>
    /// Receives every row and accept line. Its parent must carry the ScrollRect that the last step
    /// of CoLoadRankingData reads, or that step throws.
    /// </summary>
    [SerializeField]
    private GameObject m_RankListParent;
    /// <summary>
    /// m_PlayerRankPrefab is used for rows whose m_Player is true and m_UserRankPrefab for all
    /// others; both must carry AuditionUserRankUIControl, because GetComponent on them is used
    /// without a null check.
    /// </summary>
    [SerializeField]
    private GameObject m_UserRankPrefab;
    [SerializeField]
    private GameObject m_PlayerRankPrefab;
    [SerializeField]
    private GameObject m_AcceptLinePrefab;

    [SerializeField]
    private Image m_AppealIcon;
    [SerializeField]
    private Image m_DanceIcon;
    [SerializeField]
    private Image m_ActingIcon;
    [SerializeField]
    private Image m_SingerIcon;

    /// <summary>
    /// Init hooks each tab button to OnLoadRankingData with its RequestType value.
    /// </summary>
    [SerializeField]
    private Button m_CloseButton;
    [SerializeField]
    private Button m_TopButton;
    [SerializeField]
    private Button m_BorderButton;
    [SerializeField]
    private Button m_NearButton;
    [SerializeField]
    private Button m_FriendButton;

    /// <summary>
    /// OnLoadRankingData sets exactly one of these to true for each of the four known tab values.
    /// </summary>
    [SerializeField]
    private ImageSwap m_TopButtonFlag;
    [SerializeField]
    private ImageSwap m_BorderButtonFlag;
    [SerializeField]
    private ImageSwap m_NearButtonFlag;
    [SerializeField]
    private ImageSwap m_FriendButtonFlag;
    /// <summary>
    /// Posted as audition_id; Init sets it before the load coroutine starts.
    /// </summary>
    [SerializeField]
    private int m_AuditionId;

    [SerializeField]
    private GameObject m_PreviewWindowPrefab;
    /// <summary>
    /// Holds the open preview. While it is non-null, OnClick_PreviewModel refuses to open another;
    /// once Unity destroys the window, the overloaded null check treats it as null again.
    /// </summary>
    [SerializeField]
    private GameObject m_PreviewWindow;

    /// <summary>
    /// Values start at 1 and travel as int from the button lambdas, then are cast back in
    /// OnLoadRankingData; the order is Top, Near, Border, Friend.
    /// </summary>
    public enum RequestType
    {
        Top = 1,
        Near,
        Border,
        Friend,
    }

    /// <summary>
    /// Rows per tab, appended by CoLoadAuditionData in server order and read by CoLoadRankingData;
    /// m_Player picks the prefab and m_Accept places the accept line.
    /// </summary>
    [SerializeField]
    private List<AuditionRankData> m_TopList = new List<AuditionRankData>();
    [SerializeField]
    private List<AuditionRankData> m_BorderList = new List<AuditionRankData>();
    [SerializeField]
    private List<AuditionRankData> m_NearList = new List<AuditionRankData>();
    [SerializeField]
    private List<AuditionRankData> m_FriendList = new List<AuditionRankData>();
    /// <summary>
    /// Current tab. With this Near default, the first OnLoadRankingData(Near) call from
    /// CoLoadAuditionData counts as no change and plays no sound.
    /// </summary>
    [SerializeField]
    private RequestType m_Request = RequestType.Near;

    /// <summary>
    /// Wires the buttons and starts the load. A click on the tab already shown still rebuilds its
    /// list, because each lambda always calls OnLoadRankingData.
    /// </summary>
    public void Init(int auditionId, HomeSceneManager scene)
    {
        m_CloseButton.onClick.AddListener(Exit);
        // Only the Top and Near lists are emptied here, while CoLoadAuditionData appends to all
        // four lists.
        m_TopList.Clear();
        m_NearList.Clear();

        m_TopButton.onClick.AddListener(() =>
        {
            OnLoadRankingData((int)RequestType.Top);
        });
        m_BorderButton.onClick.AddListener(() =>
        {
            OnLoadRankingData((int)RequestType.Border);
        });
        m_NearButton.onClick.AddListener(() =>
        {
            OnLoadRankingData((int)RequestType.Near);
        });
        m_FriendButton.onClick.AddListener(() =>
        {
            OnLoadRankingData((int)RequestType.Friend);
        });

        // Stored before StartCoroutine because CoLoadAuditionData posts this id.
        m_AuditionId = auditionId;
        StartCoroutine(CoLoadAuditionData());
        m_Scene = scene;
    }

    /// <summary>
    /// Selects a tab from its int value, updates the four flags and rebuilds the list.
    /// </summary>
    public void OnLoadRankingData(int requestType)
    {
        // The sound plays only when the tab actually changes; a repeated click is silent but still
        // rebuilds.
        if (m_Request != (RequestType)requestType)
        {
            Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        }
        // A value outside 1..4 matches no case below, so the flags stay as they were;
        // CoLoadRankingData then clears the rows and matches no branch, leaving the list empty.
        m_Request = (RequestType)requestType;

        switch (m_Request)
        {
            case RequestType.Top:
                m_NearButtonFlag.SetSwapCondition(false);
                m_TopButtonFlag.SetSwapCondition(true);
                m_BorderButtonFlag.SetSwapCondition(false);
                m_FriendButtonFlag.SetSwapCondition(false);
                break;
            case RequestType.Near:
                m_NearButtonFlag.SetSwapCondition(true);
                m_TopButtonFlag.SetSwapCondition(false);
                m_BorderButtonFlag.SetSwapCondition(false);
                m_FriendButtonFlag.SetSwapCondition(false);
                break;
            case RequestType.Border:
                m_NearButtonFlag.SetSwapCondition(false);
                m_TopButtonFlag.SetSwapCondition(false);
                m_BorderButtonFlag.SetSwapCondition(true);
                m_FriendButtonFlag.SetSwapCondition(false);
                break;
            case RequestType.Friend:
                m_NearButtonFlag.SetSwapCondition(false);
                m_TopButtonFlag.SetSwapCondition(false);
                m_BorderButtonFlag.SetSwapCondition(false);
                m_FriendButtonFlag.SetSwapCondition(true);
                break;
        }

        // Each call starts a fresh rebuild, even for the same tab.
        StartCoroutine(CoLoadRankingData());
    }

    /// <summary>
    /// Rebuilds the visible list for m_Request, then scrolls once a frame has passed.
    /// </summary>
    public IEnumerator CoLoadRankingData()
    {
        // Clears the previous tab's rows and accept line before adding new ones.
        m_RankListParent.transform.DestroyChildren();

        // On a vertical ScrollRect, 1 is the top of the normalized range. Only the Near and Friend
        // branches lower it, by the player row's index as a fraction of the list length.
        float scrollPos = 1f;

        if (!DebugManager.OfflineMode())
        {
            // Top places one accept line before the first row whose m_Accept differs from row 0,
            // and none if all rows agree. For example, [true, true, false] gives row, row, line,
            // row.
            if (m_Request == RequestType.Top)
            {
                if (m_TopList.Count != 0)
                {
                    var acceptLineFlag = false;
                    var startAcceptFlag = m_TopList[0].m_Accept;
                    for (int i = 0; i < m_TopList.Count; i++)
                    {
                        if (!acceptLineFlag)
                        {
                            if (m_TopList[i].m_Accept != startAcceptFlag)
                            {
                                var acceptLine = Instantiate(m_AcceptLinePrefab);
                                acceptLine.transform.SetParent(m_RankListParent.transform, false);
                                acceptLineFlag = true;
                            }
                        }

                        AuditionUserRankUIControl userRank;
                        // m_Player chooses the prefab. SetParent with false keeps the prefab's
                        // local position, rotation and scale.
                        if (m_TopList[i].m_Player)
                        {
                            userRank = Instantiate(m_PlayerRankPrefab).GetComponent<AuditionUserRankUIControl>();
                        }
                        else
                        {
                            userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                        }
                        userRank.SetUserData(m_TopList[i], this);
                        userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
                    }
                }
            }
            else if (m_Request == RequestType.Near)
            {
                // Near puts the line before row 0 when that row's m_Accept is false, so [false,
                // false] gives line, row, row. Otherwise the line goes before the first false row,
                // or after the last row if every row is true.
                if (m_NearList.Count != 0)
                {
                    var acceptLineFlag = false;
                    var startAcceptFlag = m_NearList[0].m_Accept;
                    for (int i = 0; i < m_NearList.Count; i++)
                    {
                        if (!acceptLineFlag)
                        {
                            // At i = 0 with a false start, this adds the line and sets the flag.
                            // The check below then compares row 0 with itself, so it adds no
                            // second line.
                            if (startAcceptFlag == false)
                            {
                                var acceptLine = Instantiate(m_AcceptLinePrefab);
                                acceptLine.transform.SetParent(m_RankListParent.transform, false);
                                acceptLineFlag = true;
                            }
                            if (m_NearList[i].m_Accept != startAcceptFlag)
                            {
                                var acceptLine = Instantiate(m_AcceptLinePrefab);
                                acceptLine.transform.SetParent(m_RankListParent.transform, false);
                                acceptLineFlag = true;
                            }
                        }

                        AuditionUserRankUIControl userRank;
                        if (m_NearList[i].m_Player)
                        {
                            userRank = Instantiate(m_PlayerRankPrefab).GetComponent<AuditionUserRankUIControl>();
                            // Example: with 10 rows and the player at i = 4, scrollPos = 1 - 4/10
                            // = 0.6. If more than one row has m_Player set, each of them
                            // subtracts.
                            scrollPos -= (float)i / (float)m_NearList.Count;
                        }
                        else
                        {
                            userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                        }
                        userRank.SetUserData(m_NearList[i], this);
                        userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
                    }
                    // Reached when the first row was accepted and every row kept that value, so
                    // the line is placed after the last row.
                    if (!acceptLineFlag)
                    {
                        var acceptLine = Instantiate(m_AcceptLinePrefab);
                        acceptLine.transform.SetParent(m_RankListParent.transform, false);
                    }
                }
            }
            else if (m_Request == RequestType.Border)
            {
                // Border adds the line at the first change, as Top does, and at the end when no
                // change occurs, as Near does. A false first row gets no leading line here, so
                // [false, true] gives row, line, row.
                if (m_BorderList.Count != 0)
                {
                    var acceptLineFlag = false;
                    var startAcceptFlag = m_BorderList[0].m_Accept;
                    for (int i = 0; i < m_BorderList.Count; i++)
                    {
                        if (!acceptLineFlag)
                        {
                            if (m_BorderList[i].m_Accept != startAcceptFlag)
                            {
                                var acceptLine = Instantiate(m_AcceptLinePrefab);
                                acceptLine.transform.SetParent(m_RankListParent.transform, false);
                                acceptLineFlag = true;
                            }
                        }

                        AuditionUserRankUIControl userRank;
                        if (m_BorderList[i].m_Player)
                        {
                            userRank = Instantiate(m_PlayerRankPrefab).GetComponent<AuditionUserRankUIControl>();
                        }
                        else
                        {
                            userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                        }
                        userRank.SetUserData(m_BorderList[i], this);
                        userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
                    }
                    if (!acceptLineFlag)
                    {
                        var acceptLine = Instantiate(m_AcceptLinePrefab);
                        acceptLine.transform.SetParent(m_RankListParent.transform, false);
                    }
                }
            }
            else if (m_Request == RequestType.Friend)
            {
                // Friend follows the same line placement and scroll adjustment as Near.
                if (m_FriendList.Count != 0)
                {
                    var acceptLineFlag = false;
                    var startAcceptFlag = m_FriendList[0].m_Accept;
                    for (int i = 0; i < m_FriendList.Count; i++)
                    {
                        if (!acceptLineFlag)
                        {
                            if (startAcceptFlag == false)
                            {
                                var acceptLine = Instantiate(m_AcceptLinePrefab);
                                acceptLine.transform.SetParent(m_RankListParent.transform, false);
                                acceptLineFlag = true;
                            }
                            if (m_FriendList[i].m_Accept != startAcceptFlag)
                            {
                                var acceptLine = Instantiate(m_AcceptLinePrefab);
                                acceptLine.transform.SetParent(m_RankListParent.transform, false);
                                acceptLineFlag = true;
                            }
                        }

                        AuditionUserRankUIControl userRank;
                        if (m_FriendList[i].m_Player)
                        {
                            userRank = Instantiate(m_PlayerRankPrefab).GetComponent<AuditionUserRankUIControl>();
                            scrollPos -= (float)i / (float)m_FriendList.Count;
                        }
                        else
                        {
                            userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                        }
                        userRank.SetUserData(m_FriendList[i], this);
                        userRank.gameObject.transform.SetParent(m_RankListParent.transform, false);
                    }
                    if (!acceptLineFlag)
                    {
                        var acceptLine = Instantiate(m_AcceptLinePrefab);
                        acceptLine.transform.SetParent(m_RankListParent.transform, false);
                    }
                }
            }
        }
        else
        {
            // In offline mode this runs CoLoadAuditionData, which sets the fixed header texts and
            // ends by calling OnLoadRankingData(Near).
            StartCoroutine(CoLoadAuditionData());
            m_RankListParent.transform.DestroyChildren();
            // Builds one player row, three user rows, an accept line and three more user rows. All
            // of them have rank 1, score 100, nickname "aaaa" and the same three costume ids;
            // scrollPos stays 1, so the view starts at the top.
            AuditionRankData data = new AuditionRankData();
            {
                var userRank = Instantiate(m_PlayerRankPrefab).GetComponent<AuditionUserRankUIControl>();
                data.m_Rank = 1;
                data.m_IdolRank = 1;
                data.m_NickName = "aaaa";
                data.m_Score = 100;
                data.m_Accessory = new CostumeModelInfo();
                data.m_Accessory.m_CostumeID = 1001;
                data.m_Accessory.m_FileName = "default";
                data.m_Upperbody = new CostumeModelInfo();
                data.m_Upperbody.m_CostumeID = 2001;
                data.m_Upperbody.m_FileName = "default";
                data.m_Underbody = new CostumeModelInfo();
                data.m_Underbody.m_CostumeID = 3001;
                data.m_Underbody.m_FileName = "default";
                userRank.SetUserData(data, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
            AuditionRankData a = new AuditionRankData();
            {
                var userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                a.m_Rank = 1;
                a.m_IdolRank = 1;
                a.m_NickName = "aaaa";
                a.m_Score = 100;
                a.m_Accessory = new CostumeModelInfo();
                a.m_Accessory.m_CostumeID = 1001;
                a.m_Accessory.m_FileName = "default";
                a.m_Upperbody = new CostumeModelInfo();
                a.m_Upperbody.m_CostumeID = 2001;
                a.m_Upperbody.m_FileName = "default";
                a.m_Underbody = new CostumeModelInfo();
                a.m_Underbody.m_CostumeID = 3001;
                a.m_Underbody.m_FileName = "default";
                userRank.SetUserData(a, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
            AuditionRankData b = new AuditionRankData();
            {
                var userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                b.m_Rank = 1;
                b.m_IdolRank = 1;
                b.m_NickName = "aaaa";
                b.m_Score = 100;
                b.m_Accessory = new CostumeModelInfo();
                b.m_Accessory.m_CostumeID = 1001;
                b.m_Accessory.m_FileName = "default";
                b.m_Upperbody = new CostumeModelInfo();
                b.m_Upperbody.m_CostumeID = 2001;
                b.m_Upperbody.m_FileName = "default";
                b.m_Underbody = new CostumeModelInfo();
                b.m_Underbody.m_CostumeID = 3001;
                b.m_Underbody.m_FileName = "default";
                userRank.SetUserData(b, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
            AuditionRankData c = new AuditionRankData();
            {
                var userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                c.m_Rank = 1;
                c.m_IdolRank = 1;
                c.m_NickName = "aaaa";
                c.m_Score = 100;
                c.m_Accessory = new CostumeModelInfo();
                c.m_Accessory.m_CostumeID = 1001;
                c.m_Accessory.m_FileName = "default";
                c.m_Upperbody = new CostumeModelInfo();
                c.m_Upperbody.m_CostumeID = 2001;
                c.m_Upperbody.m_FileName = "default";
                c.m_Underbody = new CostumeModelInfo();
                c.m_Underbody.m_CostumeID = 3001;
                c.m_Underbody.m_FileName = "default";
                userRank.SetUserData(c, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
            // The accept line follows the first four rows.
            var acceptLineObj = Instantiate(m_AcceptLinePrefab);
            acceptLineObj.transform.SetParent(m_RankListParent.transform, false);
            AuditionRankData e = new AuditionRankData();
            {
                var userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                e.m_Rank = 1;
                e.m_IdolRank = 1;
                e.m_NickName = "aaaa";
                e.m_Score = 100;
                e.m_Accessory = new CostumeModelInfo();
                e.m_Accessory.m_CostumeID = 1001;
                e.m_Accessory.m_FileName = "default";
                e.m_Upperbody = new CostumeModelInfo();
                e.m_Upperbody.m_CostumeID = 2001;
                e.m_Upperbody.m_FileName = "default";
                e.m_Underbody = new CostumeModelInfo();
                e.m_Underbody.m_CostumeID = 3001;
                e.m_Underbody.m_FileName = "default";
                userRank.SetUserData(e, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
            AuditionRankData g = new AuditionRankData();
            {
                var userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                g.m_Rank = 1;
                g.m_IdolRank = 1;
                g.m_NickName = "aaaa";
                g.m_Score = 100;
                g.m_Accessory = new CostumeModelInfo();
                g.m_Accessory.m_CostumeID = 1001;
                g.m_Accessory.m_FileName = "default";
                g.m_Upperbody = new CostumeModelInfo();
                g.m_Upperbody.m_CostumeID = 2001;
                g.m_Upperbody.m_FileName = "default";
                g.m_Underbody = new CostumeModelInfo();
                g.m_Underbody.m_CostumeID = 3001;
                g.m_Underbody.m_FileName = "default";
                userRank.SetUserData(g, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
            AuditionRankData l = new AuditionRankData();
            {
                var userRank = Instantiate(m_UserRankPrefab).GetComponent<AuditionUserRankUIControl>();
                l.m_Rank = 1;
                l.m_IdolRank = 1;
                l.m_NickName = "aaaa";
                l.m_Score = 100;
                l.m_Accessory = new CostumeModelInfo();
                l.m_Accessory.m_CostumeID = 1001;
                l.m_Accessory.m_FileName = "default";
                l.m_Upperbody = new CostumeModelInfo();
                l.m_Upperbody.m_CostumeID = 2001;
                l.m_Upperbody.m_FileName = "default";
                l.m_Underbody = new CostumeModelInfo();
                l.m_Underbody.m_CostumeID = 3001;
                l.m_Underbody.m_FileName = "default";
                userRank.SetUserData(l, this);
                userRank.transform.SetParent(m_RankListParent.transform, false);
            }
        }
        // Waits one frame before reading the ScrollRect, after the rows above have been created
        // and parented.
        yield return null;
        // Applies scrollPos: 1 shows the top, lower values move toward the bottom, for example 0.6
        // for the Near example above.
        m_RankListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = scrollPos;
    }

    /// <summary>
    /// Opens the preview window for one row's data.
    /// </summary>
    public void OnClick_PreviewModel(AuditionRankData data)
    {
        // Allows one preview at a time; further clicks are ignored until the open window is
        // destroyed.
        if (m_PreviewWindow != null) return;
        m_PreviewWindow = Instantiate(m_PreviewWindowPrefab);
        m_PreviewWindow.GetComponent<AuditionRankingPreviewUIControl>().Init(data);
        // The window is parented under this panel with local layout kept, so Exit destroys it
        // together with the panel.
        m_PreviewWindow.transform.SetParent(transform, false);
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
    }

    /// <summary>
    /// Loads the icons, then the header and row lists, then selects the Near tab; any early yield
    /// break skips that final selection.
    /// </summary>
    private IEnumerator CoLoadAuditionData()
    {
        // The icons finish loading before the request is sent.
        yield return StartCoroutine(CoLoadIconData());
        // Offline mode and audition-result-check mode both skip the server and take the fixed-text
        // branch.
        if (!DebugManager.OfflineMode() && !DebugManager.AuditionResultCheckMode())
        {
            //通信インスタンスを生成
            var connectionManager = FindObjectOfType<ConnectionManager>();

            //POSTデータを用意
            var postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("audition_id", m_AuditionId);

            //サーバーに通信開始 
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "audition/getAuditionRanking.php", postData));

            //通信失敗時の戻り値
            if (connectionManager.IsConnectionFailed) yield break;

            //受け取ったデータを格納
            var packer = new ObjectPacker();
            // Unpack can throw FormatException on a malformed body. The raw text is then logged
            // and the E137 message shown, and no rows are built.
            ConnectionResult<AuditionRankingInfo> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<AuditionRankingInfo>>(connectionManager.GetResult().bytes);
            }
            catch (FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E137));
                yield break;
            }

            // A null result shows the E137 code wrapped as "E" + code + "U".
            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + ErrorCodeList.Code.E137 + "U"));
                yield break;
            }
            //戻り値が正常でない場合
            if (result.m_Status.m_Code == 422)
            {
                // On 422 the canvas is hidden and a general window is opened. The coroutine then
                // waits until that window is destroyed, reloads user info and closes this panel
                // through Exit.
                HomeSceneManager scene = m_Scene;

                //インフォメーションウィンドウを閉じる
                m_Canvas.SetActive(false);

                //エラーウィンドウを開く
                GeneralWindowUIControl window = scene.CreateGeneralWindow();
                window.Title.text = MessageData.m_MSG_INFOTITLE;
                window.Message.text = ErrorCodeList.E422;

                //ウィンドウが閉じられるまで待つ
                while (window != null)
                {
                    // The Unity null check turns true once the window object is destroyed, which
                    // ends this loop.
                    yield return null;
                }

                //ユーザーデータ更新
                yield return StartCoroutine(scene.CoLoadUpdateUserInfo());

                // Exit destroys this object, so the yield break after it only ends the coroutine.
                Exit();
                yield break;
            }
            // Other codes are shown as "E" plus the number appended to ErrorCodeList.Message, so
            // 500 gives "...E500".
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }
            // The title and subtitle are joined inside brackets. A ScrollTitle component is added
            // each time this branch runs.
            m_AuditionTitle.text = "[" + result.m_Data.m_AuditionTitle + result.m_Data.m_AuditionSubTitle + "]";
            m_AuditionTitle.gameObject.AddComponent<ScrollTitle>();

            m_RejectAppeal.text = result.m_Data.m_RejectAppeal.ToString();
            m_RejectDance.text = result.m_Data.m_RejectDance.ToString();
            m_RejectActing.text = result.m_Data.m_RejectActing.ToString();
            m_RejectSinger.text = result.m_Data.m_RejectSinger.ToString();

            m_AcceptRank.text = result.m_Data.m_AcceptLimitRank.ToString("00000") + "位";

            // If TryParse fails, the date is left at DateTime.MinValue and shown as "01/01 00:00".
            DateTime beginDate;
            DateTime.TryParse(result.m_Data.m_BeginDate, out beginDate);
            DateTime endDate;
            DateTime.TryParse(result.m_Data.m_EndDate, out endDate);

            // The period shows both dates as "MM/dd HH:mm", split over two lines with a ～ between
            // them.
            m_AuditionPeriod.text = beginDate.ToString("MM/dd HH:mm") + " ～\n" + endDate.ToString("MM/dd HH:mm");

            // When the string matches this literal exactly, dashes are shown instead of a parsed
            // time.
            if (result.m_Data.m_LastCalculate.Equals("0000-00-00 00:00:00"))
            {
                m_CalculateTime.text = "－－/－－ －－:－－";
            }
            else
            {
                DateTime calculateDate;
                DateTime.TryParse(result.m_Data.m_LastCalculate, out calculateDate);
                m_CalculateTime.text = calculateDate.ToString("MM/dd HH:mm");
            }

            // Rows are appended in the order the server sends them. CoLoadRankingData depends on
            // that order, because it places the accept line at the first change of m_Accept.
            for (var i = 0; i < result.m_Data.m_TopData.Length; i++)
            {
                m_TopList.Add(result.m_Data.m_TopData[i]);
            }
            for (var i = 0; i < result.m_Data.m_NearData.Length; i++)
            {
                m_NearList.Add(result.m_Data.m_NearData[i]);
            }
            for (var i = 0; i < result.m_Data.m_BorderData.Length; i++)
            {
                m_BorderList.Add(result.m_Data.m_BorderData[i]);
            }
            for (var i = 0; i < result.m_Data.m_FriendData.Length; i++)
            {
                m_FriendList.Add(result.m_Data.m_FriendData[i]);
            }
        }
        else
        {
            // Sets fixed header texts and leaves the four lists untouched.
            var result = new AuditionRankingInfo();
            m_AuditionTitle.text = "[xxxオーディション]";
            m_RejectAppeal.text = "100";
            m_RejectDance.text = "100";
            m_RejectActing.text = "100";
            m_RejectSinger.text = "100";
            int rank = 100;
            m_AcceptRank.text = rank.ToString("00000") + "位";
            m_AuditionPeriod.text = "00/00 00:00 ～\n12/01 00:00";
            m_CalculateTime.text = "12/01 00:00";
        }

        // Shows the Near tab first, by way of the same path the tab buttons use.
        OnLoadRankingData((int)RequestType.Near);
    }

    /// <summary>
    /// Loads the appeal, dance, acting and song icons one after another, polling IsLoadEnd once per
    /// frame. A load that never ends holds up the whole audition load.
    /// </summary>
    private IEnumerator CoLoadIconData()
    {
        FileWork work = null;
        work = Utility.GetLoadStatusIconInfo("appeal");
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_AppealIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo("dance");
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_DanceIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo("acting");
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_ActingIcon.sprite = work.Sprite;

        work = Utility.GetLoadStatusIconInfo("song");
        while (!work.IsLoadEnd())
        {
            yield return null;
        }
        m_SingerIcon.sprite = work.Sprite;
    }

    /// <summary>
    /// Called by the close button and by the 422 branch. It plays the sound, then destroys this
    /// object along with its rows and any preview window parented under it.
    /// </summary>
    public void Exit()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
        Destroy(gameObject);
    }
}

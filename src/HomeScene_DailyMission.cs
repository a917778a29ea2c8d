/*
 * Builds the home screen's mission list panel. ManualStart shows the root UI and runs CoInit,
 * which blocks input, fills m_MissionList with generated sample missions, then loads category 0.
 * CoLoadCategory highlights the chosen tab, fetches missions from the server unless offline, and
 * rebuilds the list from the fetched data rather than from m_MissionList. It instantiates one item
 * per mission of the chosen category through CoCreateMissionItem and refreshes the mission notice
 * badges. ManualEnd stops all coroutines, then clears the list and the spawned items.
 */
using UnityEngine;
using System;
using static GameId;
using Lib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
//Unity４.6以降でのGUI関連のクラス群

public class HomeScene_DailyMission : MonoBehaviour
{
	/// <summary>
	/// Root panel that ManualStart shows and ManualEnd hides.
	/// </summary>
	[SerializeField]
	private GameObject m_TopUI;

	//プレハブデータ
	[SerializeField]
	private GameObject m_MissionItemPrefab;


    /// <summary>
    /// Container for spawned mission items; its children are destroyed before each rebuild and on
    /// ManualEnd. Its own parent must carry the ScrollRect that CoLoadCategory resets.
    /// </summary>
    [SerializeField]
    private GameObject m_MissionListParent;


	/// <summary>
	/// ガチャのカテゴリ
	/// </summary>
	private enum ItemCategory
	{
		Mangan = 0,     //万馬券
		ReviveTicket,   //復活チケット
        StaminaTiket,   //スタミナチケット
	}

	private enum RewardCategory
	{
		Gold = 0,
        Costume,
        Item,	
	}

    //カテゴリ記録
    [SerializeField]
    MissionCategory m_SelectCategory;

    //ミッション表
    public class MissionData
    {
        public int m_ID;
        public int m_Category;
        public int m_Num;
        /// <summary>
        /// Current progress; CoCreateMissionItem clamps it to m_Num for display, e.g. 12 of 10
        /// shows as 10.
        /// </summary>
        public int m_NumNow;
        public string m_Name;
        /// <summary>
        /// A value of 10 makes CoCreateMissionItem load a live object icon instead of an item icon.
        /// </summary>
        public int m_RewardType;
        /// <summary>
        /// Selects both the icon folder range and the format of the reward text in
        /// CoCreateMissionItem.
        /// </summary>
        public int m_RewardID;
        public int m_RewardNum;
        public string m_RewardFileName;
        public string m_RewardName;
        /// <summary>
        /// When true, the displayed progress is forced to m_Num whatever m_NumNow holds.
        /// </summary>
        public bool m_Achivement;
    };

    //リスト
    [SerializeField]
    List<MissionData> m_MissionList = new List<MissionData>(); 

    /// <summary>
    /// カテゴリ切り替えのボタン
    /// </summary>
    [Serializable]
    public class CategoryButton
    {
        //スワップ
        public ImageSwap m_Switch;

        //テキスト
        public Text m_Text;
    };

    //カテゴリボタン切り替え
    [SerializeField]
    private CategoryButton[] m_CategoryButton;

    //個別ステータスパネル
    [SerializeField]
    private GameObject m_HomeUIControl;

	// マネージャー
	private HomeSceneManager m_Manager;

    /// <summary>
    /// Called by the owner instead of Unity's Start, so the panel can be opened repeatedly.
    /// </summary>
    public void ManualStart()
    {
        //画面を有効にする
        m_TopUI.SetActive(true);
        
        //初期化
        StartCoroutine(CoInit());
        return;
    }

    /// <summary>
    /// Coroutines are stopped first, so an in-flight load cannot add items after the list and
    /// children are cleared.
    /// </summary>
    public void ManualEnd()
    {
        //動作を止める
        StopAllCoroutines();

        //リストをクリア
        m_MissionList.Clear();

        //画面のミッションアイテムを削除
        m_MissionListParent.transform.DestroyChildren();

        //画面を無効にする
        m_TopUI.SetActive(false);
        return;
    }

	/// <summary>
	/// Lazily fetches and caches the HomeSceneManager on the same GameObject; its CanvasGroup is
	/// used to lock input during loads.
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

    IEnumerator CoInit()
    {
        // Input stays locked across both the sample-data fill and the first category load.
        Manager.OperateCanvasGroup.interactable = false;
        Manager.OperateCanvasGroup.blocksRaycasts = false;

        //ミッション情報をサーバーから取得
        yield return StartCoroutine(CoMissionList());

        //初期ページはデイリーから
        yield return StartCoroutine(CoLoadCategory(0));

        Manager.OperateCanvasGroup.interactable = true;
        Manager.OperateCanvasGroup.blocksRaycasts = true;

        yield return null;
    }

    //デバック用にダミーデータを入れておく
    IEnumerator CoMissionList()
    {
        // Sample missions: i 0–4 go to category 0, 5–7 to 1, 8–9 to 2. For i = 3: progress 9 of
        // 10, reward type 2, reward ID 2, reward count 3*3*3*5 = 135.
        const int dummyNum = 10;
        for (int i = 0; i < dummyNum; i++)
        {
            MissionData data = new MissionData();
            data.m_ID = i;
            data.m_Category = 0;    //デイリーミッション
            if (i > 4) data.m_Category = 1; //レイド
            if (i > 7) data.m_Category = 2; //累計ミッション

            data.m_NumNow = i * 3;
            data.m_Num = 10;
            data.m_Name = "テストミッション:" + i;
            data.m_RewardType = 0; //通貨
            if (i == 2 || i == 3) data.m_RewardType = 2; //万馬券チケットか復活チケット
            data.m_RewardID = 0;
            if( i == 2) data.m_RewardID = 1;
            if (i == 3) data.m_RewardID = 2;
            data.m_RewardNum = i * i * i * 5;
            data.m_RewardFileName = "TestImage";
            data.m_Achivement = false;
            m_MissionList.Add(data);
        }

        yield return null;
    }


    //カテゴリの切り替え
    IEnumerator CoLoadCategory(int category)
    {
        Manager.OperateCanvasGroup.interactable = false;
        Manager.OperateCanvasGroup.blocksRaycasts = false;

        // The int index doubles as the MissionCategory value and as the index into
        // m_CategoryButton, so button order must match the enum order.
        m_SelectCategory = (MissionCategory)category;

        //ページ切り替えボタンの見た目切り替え
        for (int i = 0; i < m_CategoryButton.Length; ++i)
        {
            //スワップ
            if (m_CategoryButton[i].m_Switch != null)
            {
                // Only the button whose index equals the requested category is switched on; all
                // others are reset.
                if (i == category)
                {
                    m_CategoryButton[i].m_Switch.SetSwapCondition(true);
                }
                else
                {
                    m_CategoryButton[i].m_Switch.SetSwapCondition(false);
                }
            }
            //テキスト
            if (m_CategoryButton[i].m_Text != null)
            {
                if (i == category)
                {
                    m_CategoryButton[i].m_Text.color = Utility.HexToColor32(Defines.m_GColorHex);
                }
                else
                {
                    m_CategoryButton[i].m_Text.color = Color.white;
                }
            }


        }


        //サーバーからデータを取得、パネルを生成
        if (!DebugManager.OfflineMode())
        {
            //コネクションマネージャの取得
            var connectionManager = FindObjectOfType<ConnectionManager>();


            //送るパケットのデータ
            var postData = new WWWForm();
            //送る情報
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // Sends the saved login token and waits for the request to finish before reading the
            // result.
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "user/getMissionData.php", postData, true));
            if (connectionManager.IsConnectionFailed)
                yield break;

            //送られてきたデータをコンバータにかける
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<MissionData[]> result = null;
            try
            {
                // A malformed payload throws FormatException; the raw response text is logged and
                // error E167 is shown.
                result = packer.Unpack<ConnectionResult<MissionData[]>>(connectionManager.GetResult().bytes);
            }
            //結果の解析に失敗した場合
            catch (FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);

                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E167, false));

                yield break;
            }

            //結果がなし
            if (result == null)
            {
                // The "U" suffix distinguishes an empty unpack result from a parse failure, both
                // under code E167.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E167 + "U", false));

                yield break;
            }

            //ステータスがおかしかった場合
            if (result.m_Status.m_Code != 200)
            {
                // Any status other than 200 is shown as "E" followed by the server's code.
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));

                yield break;
            }

            //アイテム情報を元に、プレハブからアイテムを生成
            //生成済みのパネルを全て破棄
            m_MissionListParent.transform.DestroyChildren();

            //データから文字、画像を修正
            //同時にミッション情報が変わったか確認
            int total = 0;
            // Every non-null mission adds to the ID sum, whatever its category; only missions of
            // the selected category get a panel.
            for (int i = 0;i < result.m_Data.Length; i++)
            {
                //1個もミッションがなかったら
                if (result.m_Data[i] == null) continue;

                //最新のミッション情報がどうかをチェックするため、サーバー側からもらうデータを合算しておく
                total += result.m_Data[i].m_ID;
                //ミッションカテゴリが違ったら生成飛ばし
                if (m_SelectCategory != (MissionCategory)result.m_Data[i].m_Category) continue;

                GameObject ob = null;
                // The callback assigns ob before the awaited coroutine finishes, so ob is set when
                // the next line runs.
                yield return StartCoroutine(CoCreateMissionItem(result.m_Data[i], (arg) => { ob = arg;}));

                // worldPositionStays false keeps the prefab's local layout under the list
                // container.
                ob.transform.SetParent(m_MissionListParent.transform, false);
            }

            //ホームメニューのミッションパネルの数値データの取得
            var uiData = m_HomeUIControl.GetComponent<HomeUIControl>();

            // PlayerPrefs returns 0 when the key is missing. Example: IDs 1, 2 and 3 give 6; if 5
            // was stored, both notices are shown and 6 is saved. On the next load the totals match
            // and the notices are hidden.
            int oldTotal = PlayerPrefs.GetInt("TotalMissionId");
            if( total != oldTotal)
            {
                uiData.MissionNoticeBig.SetActive(true);
                uiData.MissionNoticeSmall.SetActive(true);

                PlayerPrefs.SetInt("TotalMissionId", total);
            }
            else
            {
                uiData.MissionNoticeBig.SetActive(false);
                uiData.MissionNoticeSmall.SetActive(false);
            }

            //縦スクロールを上に持っていく
            m_MissionListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

            yield return null;
        }

        Manager.OperateCanvasGroup.interactable = true;
        Manager.OperateCanvasGroup.blocksRaycasts = true;
    }



    //ミッションアイテムの生成
    private IEnumerator CoCreateMissionItem(MissionData data, Action<GameObject> callback)
    {
        //クローンの作成
        var ob = Instantiate(m_MissionItemPrefab);

        //ミッションアイテムの取得
        var item = ob.GetComponent<MissionItem>();

        //ミッション名
        item.Name.text = data.m_Name;

        //ミッション達成中の数値取得
        int num = data.m_NumNow;
        // Caps displayed progress so the counter never exceeds the goal.
        if (num > data.m_Num)
        {
            num = data.m_Num;
        }

        //ミッションが達成済みなら
        if (data.m_Achivement)
        {
            num = data.m_Num;
        }



        //フォルダ名を取得
        string edit_category = string.Empty;

        //アイテム
        if (data.m_RewardID < 2000)
        {
            // Reward ID ranges map to icon folders: below 2000 psyllium, 2000–2999 front,
            // 3000–3999 back, 4000–4999 spotlight, 5000–5999 stageset. 6000 or above leaves the
            // folder empty. Example: 2500 gives "front".
            edit_category = "psyllium";
        }
        //フロント
        else if (data.m_RewardID < 3000)
        {
            edit_category = "front";
        }
        //バック
        else if (data.m_RewardID < 4000)
        {
            edit_category = "back";
        }
        //スポットライト
        else if (data.m_RewardID < 5000)
        {
            edit_category = "spotlight";
        }
        //ステージセット
        else if (data.m_RewardID < 6000)
        {
            edit_category = "stageset";
        }

        //ライブオブジェクトの場合
        if (data.m_RewardType == 10)
        {
            Debug.Log(data.m_RewardFileName);
            Debug.Log(edit_category);

            // The loader is polled once per frame until it reports completion, then its sprite is
            // used.
            var work = Utility.GetLoadLiveObjectIcon(data.m_RewardFileName, edit_category);
            while (!work.IsLoadEnd())
            {
                yield return null;
            }
            item.RewardIcon.sprite = work.Sprite;
        }
        //ガシャかチケット
        else
        {
            //報酬アイコンを取得
            yield return StartCoroutine(Utility.CoLoadItemIcon(
                (arg) => { item.RewardIcon.sprite = arg; },
                data.m_RewardID, data.m_RewardFileName, data.m_RewardType));
        }


        //ミッションの達成数
        item.SetNum(num, data.m_Num);

        //報酬文の作成
        string reward = string.Empty;
        // Reward text depends on the ID: 0 and 1 append the amount and "枚", 21 shows only the
        // padded amount next to a small icon, 1000 or above shows the name only, and anything else
        // appends the amount and "個".
        switch (data.m_RewardID)
        {
            //通貨
            case 0:
            case 1:
                //ゴールドとゼニー
                reward = data.m_RewardName + data.m_RewardNum + "枚";
                break;

            //経験値
            case 21:
                //経験値アイコン
                item.SetRewardIconSmall(item.RewardIcon.sprite,true);
                //数値だけ
                reward = "   " + data.m_RewardNum;
                break;

            default:
                //ガチャ、チケット
                if (data.m_RewardID >= 1000)
                {
                    reward = data.m_RewardName;
                }
                //アイテムかもしくはライブオブジェクト
                else
                {
                    reward = data.m_RewardName + data.m_RewardNum + "個";
                }
                break;
        }

        // Written after the icon load, so case 21 can reuse the sprite already assigned.
        item.RewardName.text = "報酬：" + reward;

        //カテゴリの作成
        string category = string.Empty;
        category = CategoryToString(data.m_Category);

        item.Category.text = category;

        //カテゴリ背景色の作成
        yield return StartCoroutine(item.SetCategoryImage((MissionCategory)data.m_Category));

        // The item is handed back only after its icon and category image coroutines have
        // completed.
        callback(ob);
    }

    //カテゴリの取得
    public string CategoryToString(int category)
    {
        // Categories not listed return an empty label.
        string ret = string.Empty;
        switch((MissionCategory)category)
        {
            //デイリーミッション
            case MissionCategory.Daily:
                ret = "デイリー";
                break;
            //レイド
            case MissionCategory.Raid:
                ret = "レイド";
                break;
            //累計ミッション
            case MissionCategory.Total:
                ret = "累計";
                break;

            //チュートリアル
            case MissionCategory.Tutorial:
                ret = "チュートリアル";
                break;
        }
        return ret;
    }

    //カテゴリ切り替え
    public void OnClickLoadCategory(int category)
    {
        // Reselecting the current tab does nothing: no sound and no reload.
        if (category == (int)m_SelectCategory)
            return;

        AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        StartCoroutine(CoLoadCategory(category));
    }

}

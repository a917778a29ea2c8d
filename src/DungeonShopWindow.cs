/*
 * Runs the shop popup shown in the dungeon scene. Init opens it and starts CoLoad_ShopItem, which
 * fetches the item list from the server and builds one row per item; in offline mode it builds
 * five placeholder rows instead. Tapping an available row goes through ShopItemButtonEvent to
 * OnClick_BuyItem. That method shows a confirmation popup whose yes action starts either the
 * real-money flow (CoBuyEvoluta, gated by CoCheckPayLimit) or the in-game currency flow
 * (CoBuyIngameItem). A real-money store purchase finishes later through the store event callbacks,
 * where CoVerifyReceipt sends the receipt to the server before crediting the balance.
 * m_BuyingItemId carries the chosen list position from the start of the purchase to that callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

public class DungeonShopWindow : MonoBehaviour
{

    [SerializeField]
    private DungeonSceneManger m_Scene;
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_Message;
    [SerializeField]
    private GameObject m_ShopListObject;
    [SerializeField]
    private GameObject m_ShopItemPrefab;
    [SerializeField]
    private GameObject m_ShopASCTPrefab;
    [SerializeField]
    private GameObject m_ShopBuyConfirmPrefab;
    /// <summary>
    /// Result flag written by CoCheckPayLimit, because a coroutine cannot return a value;
    /// CoBuyEvoluta sets it to false, waits for the check and then reads it.
    /// </summary>
    [SerializeField]
    private bool m_CheckPayLimit;
    /// <summary>
    /// Set once the store event handlers have been assigned, so later reloads of the list skip
    /// assigning them again.
    /// </summary>
    [SerializeField]
    private bool m_isAliveStoreEvent;
    /// <summary>
    /// Position in m_ShopItemList, not an item id, of the real-money entry being bought;
    /// CoVerifyReceipt reads it to find the amount to credit.
    /// </summary>
    [SerializeField]
    private int m_BuyingItemId;
    [SerializeField, Header("ボタン")]
    private Button m_CloseButton;
    [SerializeField]
    private UIAnimeManager m_UIAnime;

    /// <summary>
    /// Server entries appended by CoLoad_ShopItem; OnClick_BuyItem searches it by m_ItemId, and the
    /// buy coroutines index it by the position found there.
    /// </summary>
    [SerializeField]
    private List<ShopItemData> m_ShopItemList = new List<ShopItemData>();
    /// <summary>
    /// Row objects created by the online load; every completed purchase calls ManualUpdate on each
    /// of them so their display can change.
    /// </summary>
    private List<GameObject> m_ShopItemObjList = new List<GameObject>();

    /// <summary>
    /// Cast directly from the server's numeric m_PayType, so 0 becomes RealMoney and 1 becomes
    /// Evoluta; any other value reaches the default branch in OnClick_BuyItem.
    /// </summary>
    public enum PayType
    {
        RealMoney,
        Evoluta,
    }

    public Text Title { get { return m_Title; } }

    public Text Message { get { return m_Message; } }


    /// <summary>
    /// Must run before the window is used: it wires the close button to both OnClick_Close and the
    /// restart UI reset, then starts the list load; calling it twice adds both listeners twice.
    /// </summary>
    public void Init(DungeonSceneManger scene, DungeonRestartUIControl restartUI)
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_142);

        m_CloseButton.onClick.AddListener(OnClick_Close);
        m_CloseButton.onClick.AddListener(() => 
        {
            restartUI.ResetUI();
        });

        m_Scene = scene;
        m_Title.text = "ショップ";
        m_UIAnime.Open(0.05f);
        this.StartCoroutine(CoLoad_ShopItem());
    }


    /// <summary>
    /// Adds one more close-button listener alongside those added in Init.
    /// </summary>
    public void SetEvent(UnityEngine.Events.UnityAction call)
    {
        m_CloseButton.onClick.AddListener(call);
    }

    /// <summary>
    /// Only closes the popup and returns the scene from the shop; the restart UI reset and any
    /// SetEvent callbacks run as separate listeners on the same click.
    /// </summary>
    public void OnClick_Close()
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001);

        m_UIAnime.Close(0.05f);
        m_Scene.RestartShopBack();
    }

    /// <summary>
    /// Removes the existing rows first, so a reload does not duplicate them on screen. Online, it
    /// posts the saved token and unpacks a MsgPack ConnectionResult&lt;ShopItemData[]&gt;. On a
    /// format exception it shows an error popup with code E158, on a null result E158 plus "U", and
    /// on a non-200 status "E" plus the code.
    /// </summary>
    IEnumerator CoLoad_ShopItem()
    {
        //リストクリア
        m_ShopItemObjList.Clear();

        //すでにあった商品リストを削除
        m_ShopListObject.transform.DestroyChildren();

        //デバッグモードがオフの場合
        if (!DebugManager.OfflineMode())
        {
            // The store delegates are assigned rather than added to, so each assignment replaces
            // any earlier handler.
            if (!m_isAliveStoreEvent)
            {
                StoreEvents.OnUnexpectedStoreError = onUnexpectedStoreError;
                StoreEvents.OnMarketPurchase = onMarketPurchase;
                StoreEvents.OnMarketPurchaseCancelled = onMarketPurchaseCancelled;
                StoreEvents.OnMarketPurchaseStarted = onMarketPurchaseStarted;
                m_isAliveStoreEvent = true;
            }


            //商品リスト取得
            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

            //接続オブジェクト生成
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            // Waiting on the request coroutine guarantees IsConnectionFailed and GetResult
            // describe this request when they are read.
            yield return StartCoroutine(connectManager.Request(DataPath.APIServerAddress + "shop/getShopList.php", postData));

            //通信エラー
            if (connectManager.IsConnectionFailed)
            {
                // A failed connection ends the load without adding rows and without resetting the
                // scroll position.
                yield break;
            }

            //結果
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<ShopItemData[]> result = null;


            //メッセージパックのチェック
            try
            {
                result = packer.Unpack<ConnectionResult<ShopItemData[]>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E158, false));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E158 + "U", false));
                yield break;
            }


            //ステータスチェック
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            //ASCT
            GameObject asctObj = GameObject.Instantiate(m_ShopASCTPrefab);
            asctObj.transform.SetParent(m_ShopListObject.transform, false);
            Button btcPageButton = asctObj.transform.GetChild(0).GetComponent<Button>();
            btcPageButton.onClick.AddListener(OnClick_ASCTPage);

            //生成処理
            for (int i = 0; i < result.m_Data.Length; i++)
            {
                //ショップアイテム生成
                GameObject itemObj = CreateShopItem(result.m_Data[i].m_ItemName, result.m_Data[i].m_PriceName, result.m_Data[i].m_IconFileName, result.m_Data[i]);

                //ボタンイベント追加
                Button btn = itemObj.GetComponent<Button>();

                //売り切れ判定
                if (HomeScene_SystemMenu.CheckSoldOut(result.m_Data[i]))
                {
                    itemObj.GetComponent<ShopItem>().SoldOut.SetActive(true);
                    itemObj.GetComponent<ShopItem>().ManualUpdate();
                }
                else
                {
                    //通常表示
                    itemObj.GetComponent<ShopItem>().SoldOut.SetActive(false);
                    itemObj.GetComponent<ShopItem>().ManualUpdate();

                    // A separate object per row keeps that row's id and pay type, instead of a
                    // listener that reads the shared loop variable after the loop has moved on.
                    ShopItemButtonEvent ev = new ShopItemButtonEvent(result.m_Data[i].m_ItemId, (PayType)result.m_Data[i].m_PayType, this);
                    btn.onClick.AddListener(ev.OnClick);
                }

                //ショップアイテムリストに格納
                m_ShopItemList.Add(result.m_Data[i]);

                m_ShopItemObjList.Add(itemObj);
            }
        }
        else
        {
            //デバッグ用に、生成数
            int createNum = 5;

            // Offline rows use n from 1 to 5 with price 120 × n, so the third row shows ￥360; they
            // get null data and no click handler.
            for (int i = 0; i < createNum; i++)
            {
                //ショップアイテム生成
                GameObject itemObj = CreateShopItem("EVOLUTA" + (i + 1) + "コ", "￥" + 120 * (i + 1), "evoluta", null);
            }
        }

        //スクロール立ち上がりを一番上に設定
        m_ShopListObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    public void OnClick_ASCTPage()
    {
        Application.OpenURL("https://shop.example/asct/");
    }

    /// <summary>
    /// Instantiates a row under the list, hands it the data, sets the name and price texts and
    /// starts the icon load. When isItem is true it also loads the currency icon and shifts the
    /// price text right by EvolutaIconOfset.
    /// </summary>
    private GameObject CreateShopItem(string itemName, string price, string fileName, ShopItemData itemData, bool isItem = false)
    {

        //ショップアイテム生成
        GameObject shopItemObj = GameObject.Instantiate(m_ShopItemPrefab);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position under the new parent.
        shopItemObj.transform.SetParent(m_ShopListObject.transform, false);
        ShopItem shopItem = shopItemObj.GetComponent<ShopItem>();
        //アイテムデータを渡す
        shopItem.SetShopItemData(itemData);

        //名前、値段
        shopItem.ItemName.text = itemName;
        shopItem.Price.text = price;

        if (isItem)
        {
            //エヴォルタアイコン
            StartCoroutine(CoLoadItemIcon(shopItem.EvolutaIcon, "evoluta"));

            //位置調整
            Vector3 pos = shopItem.Price.rectTransform.position;
            pos.x += shopItem.EvolutaIconOfset;
            shopItem.Price.rectTransform.position = pos;
        }

        //アイコン
        StartCoroutine(CoLoadItemIcon(shopItem.Icon, fileName));

        return shopItemObj;
    }

    /// <summary>
    /// Polls the load once per frame until IsLoadEnd is true, then assigns the sprite; there is no
    /// timeout, so a load that never ends leaves the coroutine waiting.
    /// </summary>
    IEnumerator CoLoadItemIcon(Image image, string fileName)
    {
        Lib.FileWork work = Utility.GetLoadItemIconInfo(fileName);

        while (!work.IsLoadEnd())
        {
            yield return null;
        }

        image.sprite = work.Sprite;
    }



    //課金
    public void OnClick_BuyItem(int id, PayType payType)
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

        ShopBuyConfirmUIControl shopBuyControl = GameObject.Instantiate(m_ShopBuyConfirmPrefab).GetComponent<ShopBuyConfirmUIControl>();

        UserData userData = UserData.GetInstance();

        int myNumNow = 0;
        ShopItemData itemData = null;

        // This position, not the server id, is what CoBuyEvoluta and CoBuyIngameItem use as their
        // index.
        int listIndex = -1;

        //リストからデータを検索
        for (int i = 0; i < m_ShopItemList.Count; i++)
        {
            if (m_ShopItemList[i].m_ItemId == id)
            {
                itemData = m_ShopItemList[i];
                listIndex = i;
                break;
            }
        }

        string priceUnit = string.Empty;
        string itemMessage = "所持数";
        shopBuyControl.Init(itemData.m_IconFileName);
        shopBuyControl.Title.text = MessageData.m_MSG_INFOTITLE;

        switch (payType)
        {
            //本物のお金を使って課金
            case PayType.RealMoney:

                // Real-money items add to PaidPoint, so the popup shows that balance before and
                // after.
                myNumNow = userData.PaidPoint;

                priceUnit = "(" + itemData.m_PriceName + ")";

                // The lambda captures listIndex, so the coroutine starts with the position found
                // at the time of the click.
                shopBuyControl.SetYesEvent(() => 
                    {
                        StartCoroutine(CoBuyEvoluta(listIndex));
                    });

                break;

            //ゲーム内のお金を使って課金
            case PayType.Evoluta:

                //アイテム名を振り分け
                switch (itemData.m_IconFileName)
                {
                    //スタミナ回復チケット
                    case "staminaticket":
                        myNumNow = userData.RecoverStaminaTicketNum;

                        break;

                    //復活チケット
                    case "revivalticket":
                        myNumNow = userData.ReviveTicketNum;

                        break;

                    //友達容量追加
                    case "addfriendcapacity":
                        myNumNow = userData.TotalFriendCapacity;
                        // Friend capacity shows a different label than the ticket counts.
                        itemMessage = "追加可能数";

                        break;
                }

                priceUnit = "(EVOLUTA" + itemData.m_PriceNum + "消費)";

                shopBuyControl.SetYesEvent(() =>
                    {
                        StartCoroutine(CoBuyIngameItem(listIndex));
                    });

                break;

            default:
                Debug.LogError("未対応の決済タイプ");
                break;
        }

        //テキストを表記
        shopBuyControl.Message.text = "購入しますか？" + "\n" + itemData.m_ItemName + priceUnit;

        shopBuyControl.LeftItemTextL.text = itemMessage + "：" + myNumNow.ToString();
        // The after-purchase figure is the current count plus m_ItemNum; for example 3 held
        // tickets and a pack of 5 show 3 and 8.
        shopBuyControl.LeftItemTextR.text = itemMessage + "：" + (myNumNow + itemData.m_ItemNum).ToString();

        //親を設定
        shopBuyControl.transform.SetParent(m_Scene.GetPopUpCanvas().transform, false);

    }

    /// <summary>
    /// The parameter is a position in m_ShopItemList. If the store cannot make purchases, only a
    /// message window is shown. Otherwise the limit check must pass before buying, and in offline
    /// mode nothing runs after the position is stored.
    /// </summary>
    IEnumerator CoBuyEvoluta(int id)
    {

        if (StoreManager.GetInstance().PurchaseNotSupported)
        {
            string errorCode = "not support os";
            errorCode = ErrorCodeList.Code.E20.ToString();
            errorCode = "制限がかかっている可能性があります\n設定を確認してください";
            GeneralWindowUIControl generalWindowUIData = m_Scene.CreateGeneralWindow();
            generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindowUIData.Message.text = ErrorCodeList.Purchase + errorCode;
            yield break;
        }

        // Stored before the store purchase starts, because the verification callback receives only
        // receipt data and needs this to know which entry to credit.
        m_BuyingItemId = id;

        if (!DebugManager.OfflineMode())
        {
            //購入上限チェック
            m_CheckPayLimit = false;
            yield return StartCoroutine(CoCheckPayLimit(id));
            if (!m_CheckPayLimit)
            {
                yield break;
            }

            if(!DebugManager.DebugShop())
            {
                // The store purchase finishes asynchronously; the balance is credited only later
                // in CoVerifyReceipt, after onMarketPurchase.
                StoreInventory.BuyItem(m_ShopItemList[id].m_OrderName);
            }
            else
            {
                // The debug-shop path asks the server to grant the purchase directly and credits
                // the balance right away, with no store or receipt step.
                ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

                //接続オブジェクト生成
                WWWForm postData = new WWWForm();
                postData.AddField("token", PlayerPrefs.GetString("token"));
                postData.AddField("item_id", m_ShopItemList[id].m_ItemId);
                yield return StartCoroutine(connectManager.Request(DataPath.APIServerAddress + "shop/buyEvoluta.php", postData));

                //通信エラー
                if (connectManager.IsConnectionFailed)
                {
                    yield break;
                }

                //結果
                MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
                StatusData result = null;

                try
                {
                    result = packer.Unpack<StatusData>(connectManager.GetResult().bytes);
                }
                catch (System.FormatException e)
                {
                    Debug.LogError(connectManager.GetResult().text);
                    StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "DebugPay", false));
                    yield break;
                }

                if (result == null)
                {
                    StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "DebugPayU", false));
                    yield break;
                }

                //ステータスチェック
                if (result.m_Code != 200)
                {
                    StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Code, false));
                    yield break;
                }

                //ウィンドウ生成
                GeneralWindowUIControl generalWindowUIData = m_Scene.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = "アイテムを\n購入しました。";

                //購入金額を所持金に加算
                UserData userData = UserData.GetInstance();
                // Adds the entry's m_ItemNum to the local balance; for example 10 plus a 50-unit
                // pack gives 60.
                userData.PaidPoint += m_ShopItemList[m_BuyingItemId].m_ItemNum;

                //売り切れ判定
                if (m_ShopItemObjList != null)
                {
                    // Each row refreshes itself, which lets a row change its display after the
                    // purchase.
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
    /// Buys an item with the in-game balance through the server and then updates local user data to
    /// match; it does nothing in offline mode.
    /// </summary>
    IEnumerator CoBuyIngameItem(int id)
    {
        if (!DebugManager.OfflineMode())
        {
            GeneralWindowUIControl generalWindowUIData = null;
            // Only a zero balance is blocked locally; any other shortage is reported by the server
            // through the status string checked below.
            if(UserData.GetInstance().PaidPoint == 0)
            {
                generalWindowUIData = m_Scene.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_BUY_NOT_ENOUGH_EVOLUTA;
                yield break;
            }

            ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

            //接続オブジェクト生成
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("item_id", m_ShopItemList[id].m_ItemId);
            yield return StartCoroutine(connectManager.Request(DataPath.APIServerAddress + "shop/buyItem.php", postData));

            //通信エラー
            if (connectManager.IsConnectionFailed)
            {
                yield break;
            }

            //結果
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<byte> result = null;

            //メッセージパックのチェック
            try
            {
                // The expected payload is a ConnectionResult<byte>; only its status fields are
                // used.
                result = packer.Unpack<ConnectionResult<byte>>(connectManager.GetResult().bytes);
            }
            catch (System.FormatException e)
            {
                Debug.LogError(connectManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E157, false));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E157 + "U", false));
                yield break;
            }

            //ステータスチェック
            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
                yield break;
            }

            //エヴォルタ足りない
            if (!result.m_Status.m_Status.Equals("Success"))
            {
                generalWindowUIData = m_Scene.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_BUY_FAILED_NOT_ENOUGH_EVOLUTA;
            }
            else
            {
                generalWindowUIData = m_Scene.CreateGeneralWindow();
                generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
                generalWindowUIData.Message.text = MessageData.m_MSG_BUY_SUCCESS;
            }

            //データ反映
            UserData userData = UserData.GetInstance();

            //エヴォルタを減らす
            userData.PaidPoint -= m_ShopItemList[id].m_PriceNum;

            //アイテム名を振り分け
            switch (m_ShopItemList[id].m_IconFileName)
            {
                //スタミナ回復チケット
                case "staminaticket":
                    userData.SetRecoverStaminaTiketNum(userData.RecoverStaminaTicketNum + m_ShopItemList[id].m_ItemNum);

                    break;

                //復活チケット
                case "revivalticket":
                    userData.SetReviveTiketNum(userData.ReviveTicketNum + m_ShopItemList[id].m_ItemNum);

                    break;

                //友達容量追加
                case "addfriendcapacity":
                    // Friend capacity raises both the total and the purchased-extra counters by
                    // the same amount.
                    userData.TotalFriendCapacity += m_ShopItemList[id].m_ItemNum;
                    userData.AddFriendCapacity += m_ShopItemList[id].m_ItemNum;

                    break;
            }

            //売り切れ判定
            if (m_ShopItemObjList != null)
            {
                for (int i = 0; i < m_ShopItemObjList.Count; i++)
                {
                    m_ShopItemObjList[i].GetComponent<ShopItem>().ManualUpdate();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Asks the server whether this order may be bought and sets m_CheckPayLimit to true only on a
    /// 200 status. A 400 status shows the ErrorCodeList.E400 text; other failures show E160 or "E"
    /// plus the code. A failed connection leaves the flag false without a message here.
    /// </summary>
    IEnumerator CoCheckPayLimit(int id)
    {
        ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();

        //接続オブジェクト生成
        WWWForm postData = new WWWForm();
        postData.AddField("token", PlayerPrefs.GetString("token"));
        postData.AddField("order_name", m_ShopItemList[id].m_OrderName);

        yield return StartCoroutine(connectManager.Request(DataPath.APIServerAddress + "shop/checkCanBuyPoint.php", postData));

        //通信エラー
        if (connectManager.IsConnectionFailed)
        {
            yield break;
        }

        //結果
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<byte> result = null;

        //メッセージパックのチェック
        try
        {
            result = packer.Unpack<ConnectionResult<byte>>(connectManager.GetResult().bytes);
        }
        catch (System.FormatException e)
        {
            Debug.LogError(connectManager.GetResult().text);
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E160, false));
            yield break;
        }

        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E160 + "U", false));
            yield break;
        }

        if (result.m_Status.m_Code == 400)
        {
            GeneralWindowUIControl generalWindowUIData = m_Scene.CreateGeneralWindow();
            generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindowUIData.Message.text = ErrorCodeList.E400;
            yield break;
        }

        //ステータスチェック
        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
            yield break;
        }

        m_CheckPayLimit = true;
    }



    /// <summary>
    /// Ends the loading indicator that onMarketPurchaseStarted showed, so the screen does not stay
    /// blocked after a store error.
    /// </summary>
    public void onUnexpectedStoreError(int errorCode) {
        SoomlaUtils.LogError("ExampleEventHandler", "error with code: " + errorCode);
        LoadWait.LoadEnd();
    }
    /// <summary>
    /// A market purchase is not credited here; crediting waits for the server to verify the
    /// receipt.
    /// </summary>
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
        Debug.Log("purchase");

        StartCoroutine(CoVerifyReceipt(extra));

    }

    /// <summary>
    /// Closes the loading indicator, packs the token with the receipt's originalJson and signature
    /// into a VerifyFormat, and posts those raw bytes to the platform's verify endpoint. Reading
    /// extra with the indexer throws KeyNotFoundException if either key is missing. On success it
    /// credits the entry at m_BuyingItemId and refreshes the rows.
    /// </summary>
    public IEnumerator CoVerifyReceipt(Dictionary<string, string> extra)
    {
        if (LoadWait.IsLoading())
        {
            LoadWait.LoadEnd();
        }

        Debug.Log("VerifyStart");
        ConnectionManager connectManager = GameObject.FindObjectOfType<ConnectionManager>();
        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        VerifyFormat verify = new VerifyFormat();
        verify.m_UserToken = PlayerPrefs.GetString("token");
        verify.m_JSON = extra["originalJson"];
        verify.m_Signature = extra["signature"];
        byte[] data = packer.Pack(verify);
        // The endpoint name is built from this value, giving verify/android.php.
        string platform = "android";
        yield return StartCoroutine(connectManager.Request(DataPath.APIServerAddress + "verify/" + platform + ".php", data));

        //通信エラー
        if (connectManager.IsConnectionFailed)
        {
            yield break;
        }

        //結果
        ConnectionResult<byte> result = null;

        //メッセージパックのチェック
        try
        {
            result = packer.Unpack<ConnectionResult<byte>>(connectManager.GetResult().bytes);
        }
        catch (System.FormatException e)
        {
            Debug.LogError(connectManager.GetResult().text);
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E159, false));
            yield break;
        }

        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E159 + "U", false));
            yield break;
        }

        //ステータスチェック
        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false));
            yield break;
        }

        //購入金額を所持金に加算
        UserData userData = UserData.GetInstance();
        // The credited entry is whichever position CoBuyEvoluta stored last.
        userData.PaidPoint += m_ShopItemList[m_BuyingItemId].m_ItemNum;

        //売り切れ判定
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

    /// <summary>
    /// Shows the loading indicator for the whole store flow; the error, cancel and verification
    /// paths close it.
    /// </summary>
    public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("start");
        StartCoroutine(LoadWait.CoLoadStart());
    }

    /// <summary>
    /// A cancel only closes the indicator; nothing is credited.
    /// </summary>
    public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        LoadWait.LoadEnd();
        Debug.Log("cancel");

    }

    //ボタンイベント
    [System.Serializable]
    public class ShopItemButtonEvent
    {
        public int m_Id;
        public PayType m_PayType;
        /// <summary>
        /// The window whose OnClick_BuyItem is called on click.
        /// </summary>
        public DungeonShopWindow m_SceneManager;

        public ShopItemButtonEvent(int id, PayType payType, DungeonShopWindow scene)
        {
            m_Id = id;
            m_PayType = payType;
            m_SceneManager = scene;
        }

        public void OnClick()
        {
            m_SceneManager.OnClick_BuyItem(m_Id, m_PayType);
        }
    }

}

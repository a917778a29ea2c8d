/*
 * Runs the audition result screen as a small state machine. ManualStart starts CoInit, which fills
 * m_ResultData, either from the server or from built-in sample values in offline or check mode,
 * then fades the music and enters AuditionEffect. ChangeState hides the object of the state being
 * left, shows the object of the new state and starts that state's coroutine: CoAuditionEffect
 * plays a cutscene with the first-place player's costume and then moves on to Result, where
 * CoSetupResultUI fills the texts, loads the effects and sets the animator, voice and gauge.
 * m_ResultData is the state shared by every later step: the OK button path, the share path and
 * ManualEnd all read it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  @file   HomeScene_AuditionResult.cs
///  @brief  オーディション結果画面を表示するスクリプト
///  @date   2015/09/09
/// </summary>
public class HomeScene_AuditionResult : MonoBehaviour
{
    /// <summary>画面状態</summary>
    private enum State
    {
        /// <summary>
        /// None and InitWait have no entry or exit work in ChangeState; they only mark that the
        /// result data is not ready yet.
        /// </summary>
        None, ///< なし
        /// <summary>
        /// Held while CoInit runs; if its request fails, CoInit ends early and the state stays
        /// here.
        /// </summary>
        InitWait, ///< 初期化処理
        /// <summary>
        /// m_AuditionEffect is active only while this state lasts.
        /// </summary>
        AuditionEffect, ///< オーディション演出
        /// <summary>
        /// m_ResultUI is active only while this state lasts.
        /// </summary>
        Result, ///< 結果表示
    }
    /// <summary>
    /// Only ChangeState writes this field; it is serialized so the current state shows in the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private State m_State;

    /// <summary>演出エフェクトの種類</summary>
    private enum SSEffectType
    {
        /// <summary>
        /// Each member's ToString() name is passed to Utility.GetGachaEffectInfo, so renaming a
        /// member changes which effect asset gets loaded; background is loaded for every result, on
        /// top of the rank effect.
        /// </summary>
        background = 0, ///< 背景
        no1 = 1, ///< 1位
        no2 = 2, ///< 2位
        no3 = 3, ///< 3位
        /// <summary>
        /// Starting value in CoSetupResultUI, kept when the audition was failed.
        /// </summary>
        ng = 4, ///< 不合格
        /// <summary>
        /// Chosen for accepted results whose rank is not 1, 2 or 3.
        /// </summary>
        pass = 5, ///< 合格
    }

#region UI関係
    /// <summary>
    /// Shown in ManualStart and hidden as the last step of ManualEnd, so the whole screen's
    /// visibility depends on it.
    /// </summary>
    [SerializeField]
    [Header("UI情報")]
    /// <summary>最上位表示用UI</summary>
    private GameObject m_TopUI;
    /// <summary>
    /// Replaced in CoInit with the object passed to ManualStart; CoSetupResultUI dresses its
    /// PlayerModelManager, while animator calls go to m_UnitModel.
    /// </summary>
    [SerializeField]
    /// <summary>ユニットGameObject</summary>
    private GameObject m_Unit;
    /// <summary>
    /// Switched by ChangeState on entering and leaving AuditionEffect.
    /// </summary>
    [SerializeField]
    /// <summary>オーディションエフェクト用GameObject</summary>
    private GameObject m_AuditionEffect;
    /// <summary>
    /// Switched by ChangeState on entering and leaving Result.
    /// </summary>
    [SerializeField]
    /// <summary>表示用UI</summary>
    private GameObject m_ResultUI;
    /// <summary>
    /// Receives every text and gauge value, and runs the icon loading and the gauge animation
    /// coroutines.
    /// </summary>
    [SerializeField]
    /// <summary>UI制御用データ参照変数</summary>
    private AuditionResultUIControl m_ResultUIControl;
    /// <summary>
    /// Set once by CoInit and read afterwards by the cutscene, the result UI, ManualEnd,
    /// CoEndResult and the share flow.
    /// </summary>
    [SerializeField]
    /// <summary>オーディション結果データ</summary>
    private AuditionResult m_ResultData;

    /// <summary>
    /// Its listeners are cleared before one is added, so a repeated setup still leaves a single
    /// ranking handler.
    /// </summary>
    [SerializeField]
    /// <summary>ランキング確認表示</summary>
    private Button m_DetailButton;

    /// <summary>
    /// The background effect is parented here and drawn by this object's
    /// Script_SpriteStudio_ManagerDraw.
    /// </summary>
    [SerializeField]
    /// <summary>キャンバス用エフェクトの親オブジェクト背景用</summary>
    private GameObject m_CanvasBackEffectParent;
    /// <summary>
    /// Stays null until CoSetupResultUI creates it; ManualEnd destroys it only if it was created.
    /// </summary>
    [SerializeField]
    /// <summary>背景用エフェクト</summary>
    private SSEffect m_BackGround;

    /// <summary>
    /// The rank effect is parented here and drawn by this object's Script_SpriteStudio_ManagerDraw.
    /// </summary>
    [SerializeField]
    /// <summary>キャンバス用エフェクトの親オブジェクト前面用</summary>
    private GameObject m_CanvasFontEffectParent;
    /// <summary>
    /// Created in CoSetupResultUI and destroyed by ManualEnd when present.
    /// </summary>
    [SerializeField]
    /// <summary>ランクイン演出用エフェクト</summary>
    private SSEffect m_RankEffect;

    /// <summary>
    /// Visible when m_GetShareReward is true; hidden once the share URL has been opened.
    /// </summary>
    [SerializeField]
    /// <summary>シェア報酬取得状態アイコン</summary>
    private GameObject m_ShareRewardIcon;

    /// <summary>
    /// Gets the audition title wrapped in square brackets.
    /// </summary>
    [SerializeField]
    /// <summary>表示上書き用大見出しテキスト</summary>
    private Text m_AuditionTitleText;
    [SerializeField]
    /// <summary>表示上書き用小見出しテキスト</summary>
    private Text m_AuditionNameText;

#endregion

#region イベント関係
    /// <summary>
    /// When this is left unassigned, CoAuditionEffect logs an error and goes straight to the
    /// result.
    /// </summary>
    [SerializeField]
    [Header("イベント関係")]
    /// <summary>EventManagerのPrefab</summary>
    private GameObject m_EventManagerPrefab;

    /// <summary>
    /// Handed to EventManager.AddEvent for the cutscene.
    /// </summary>
    [SerializeField]
    /// <summary>モノクロ用のゲームオブジェクト</summary>
    private GameObject m_MonochromeObject;

    /// <summary>
    /// Receives the Audition_Force trigger, the win and lose flags and the FaceLayer weight.
    /// </summary>
    [SerializeField]
    /// <summary>プレイヤーモデルマネージャ</summary>
    private PlayerModelManager m_UnitModel;

#endregion

    /// <summary>
    ///  外部で初期化を行う
    /// </summary>
    /// <param name="unit">表示ユニット</param>
    public void ManualStart(GameObject unit)
    {
        // UIを有効化
        m_TopUI.SetActive(true);

        // 状態を初期化
        ChangeState(State.InitWait);
        // コルーチン開始
        StartCoroutine(CoInit(unit));
    }

    /// <summary>
    ///  外部で後始末を行う
    /// </summary>
    public void ManualEnd()
    {
        // 処理を停止する
        StopAllCoroutines();

        // スプライトスタジオの
        // プレハブが呼び出し済みであれば
        if (m_BackGround != null)
        {
            // プレハブを解放する
            Destroy(m_BackGround.gameObject);
        }

        //  スプライトスタジオの
        // プレハブが呼び出し済みであれば
        if (m_RankEffect != null)
        {
            // プレハブを解放する
            Destroy(m_RankEffect.gameObject);
        }

        // 受験が成功しているならば
        if (m_ResultData.m_Accepted)
        {
            // Clears the win flag set in CoSetupResultUI and restores the FaceLayer weight, which
            // was set to 0 while the result was shown.
            m_UnitModel.SetBool("Audition_Win", false);
            m_UnitModel.SetLayerWeight("FaceLayer", 1f);
        }
        else
        {
            // Same reset for the lose flag on a failed audition.
            m_UnitModel.SetBool("Audition_Lose", false);
            m_UnitModel.SetLayerWeight("FaceLayer", 1f);
        }

        // UIを無効化
        m_TopUI.SetActive(false);
    }

    /// <summary>
    /// Handler for the OK button; a new end sequence with its own request starts on each call.
    /// </summary>
    public void OnClickOKButton()
    {
        StartCoroutine(CoEndResult());
    }

    /// <summary>
    ///  オーディション結果を終了する
    /// </summary>
    private IEnumerator CoEndResult()
    {
        // フェードアウトの時間
        float time = 0.5f;
        // BGMをフェードアウトさせる
        Lib.AudioManager.FadeOutBGM_All(time);

        // オーディション結果チェックモードがオフならば
        if (!DebugManager.OfflineMode() && !DebugManager.AuditionResultCheckMode())
        {
            // 通信マネージャ参照変数を取得
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // 送信データ
            WWWForm postData = new WWWForm();
            // Sends checked as 1 to mark the result as seen, where CoInit sends 0.
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("checked", 1);
            // Uses the id that came back in the CoInit response.
            postData.AddField("audition_id", m_ResultData.m_AuditionId);

            // 通信開始
            yield return StartCoroutine(connectionManager.Request(
                DataPath.APIServerAddress + "audition/auditionResult.php",
                postData,
                true
            ));

            // 通信が失敗しているならば
            if (connectionManager.IsConnectionFailed)
            {
                // 終了
                yield break;
            }

            // MessagePack
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();

            // 通信結果を求める
            ConnectionResult<AuditionResult> result = null;
            // A body that cannot be unpacked as ConnectionResult raises FormatException; the raw
            // text is logged and code E150 is shown.
            try
            {
                // 結果を復元
                result = packer.Unpack<ConnectionResult<AuditionResult>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                // デバッグ用
                Debug.LogError(connectionManager.GetResult().text);
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + ErrorCodeList.Code.E150 + "",
                    false
                ));
                // This failure path and the ones below end without changing the menu, so the
                // result screen stays up with its music already faded.
                yield break;
            }

            // 通信結果が存在していなければ異常
            if (result == null)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + ErrorCodeList.Code.E150 + "U",
                    false
                ));
                // The trailing "U" tells a null result apart from a parse failure under the same
                // E150 code.
                yield break;
            }

            // エラー無しでなければ異常
            if (result.m_Status.m_Code != 200)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + "E" + result.m_Status.m_Code,
                    false
                ));
                // The code shown is "E" plus the server status, for example a status of 500 gives
                // Message + "E500".
                yield break;
            }

            //サーバーからデータを受け取り、必要数ADVを流す
            if (result.m_Data.m_AuditionADVData.Length>0){
                // Each audition scenario file name is queued with the starter singleton in array
                // order.
                for (int i = 0; i < result.m_Data.m_AuditionADVData.Length; i++)
                {
                    // Logs the item name and the file name of each queued entry.
                    Debug.Log (result.m_Data.m_AuditionADVData[i].m_Itemname);
                    Debug.Log (result.m_Data.m_AuditionADVData[i].m_Filename);
                    AdvSceneStarter_HomeScene_AuditionResult.GetInstance ().SetScenarioName (result.m_Data.m_AuditionADVData[i].m_Filename);
                }
            }

            // Rank-up scenarios from the same response are queued after the audition ones.
            if (result.m_Data.m_RankupADVData.Length > 0)
            {
                for (int i = 0; i < result.m_Data.m_RankupADVData.Length; i++)
                {
                    Debug.Log(result.m_Data.m_RankupADVData[i].m_Itemname);
                    Debug.Log(result.m_Data.m_RankupADVData[i].m_Filename);
                    AdvSceneStarter_HomeScene_AuditionResult.GetInstance().SetScenarioName(result.m_Data.m_RankupADVData[i].m_Filename);
                }
            }
			//0より大きい場合ADVを要求
			if (AdvSceneStarter_HomeScene_AuditionResult.GetInstance().StockScenarioNum > 0) {
				// The starter is given the HomeSceneManager before StartAdvSystem is called.
				AdvSceneStarter_HomeScene_AuditionResult.GetInstance ().HomeSceneManager = GetComponent<HomeSceneManager> ();
				// Runs only when at least one scenario was queued; otherwise the Home menu opens
				// directly.
				AdvSceneStarter_HomeScene_AuditionResult.GetInstance ().StartAdvSystem ();
			} else {
				//ADVがない場合DB読み込んで終了
				GetComponent<HomeSceneManager> ().ChangeMenu ((int)GameId.MenuID.Home);
			}
        }
        else
        {
			// Turning check mode off means the next CoInit fetches from the server again, unless
			// offline mode is on.
			DebugManager.SetAuditionResultCheckMode(false);
			// In offline or check mode no request is sent, and the screen returns to Home right
			// away.
			GetComponent<HomeSceneManager> ().ChangeMenu ((int)GameId.MenuID.Home);
			yield return null;
        }
    }



    /// <summary>
    ///  初期化処理
    /// </summary>
    /// <param name="unit">表示ユニット</param>
    private IEnumerator CoInit(GameObject unit)
    {
        // Unityの変数へ代入
        m_Unit = unit;

        // オーディション結果チェックモードがオフならば
        if (!DebugManager.OfflineMode() && !DebugManager.AuditionResultCheckMode())
        {
            // 通信マネージャ参照変数を取得
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // 送信データ
            WWWForm postData = new WWWForm();
            // Sends checked as 0, so this fetch reads the result without marking it as seen.
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("checked", 0);
            // The real id is not known yet; the response supplies m_AuditionId, which CoEndResult
            // sends back later.
            postData.AddField("audition_id", -1); // ダミー

            // 通信開始
            yield return StartCoroutine(connectionManager.Request(
                DataPath.APIServerAddress + "audition/auditionResult.php",
                postData,
                true
            ));

            // 通信が失敗しているならば
            if (connectionManager.IsConnectionFailed)
            {
                // 終了
                yield break;
            }

            // MessagePack
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();

            // 通信結果を求める
            ConnectionResult<AuditionResult> result = null;
            // Parse errors here report E151, which tells this initial fetch apart from E150 in
            // CoEndResult.
            try
            {
                // 結果を復元
                result = packer.Unpack<ConnectionResult<AuditionResult>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                // デバッグ用
                Debug.LogError(connectionManager.GetResult().text);
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + ErrorCodeList.Code.E151 + "",
                    false
                ));
                // On this failure and the ones below, the state stays InitWait and neither the
                // cutscene nor the result runs.
                yield break;
            }

            // 通信結果が存在していなければ異常
            if (result == null)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + ErrorCodeList.Code.E151 + "U",
                    false
                ));
                yield break;
            }

            // エラー無しでなければ異常
            if (result.m_Status.m_Code != 200)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + "E" + result.m_Status.m_Code,
                    false
                ));
                // Only a status of 200 reaches the assignment of m_ResultData.
                yield break;
            }
            // オーディション結果を設定
            m_ResultData = result.m_Data;
        }
        else
        {
            // ユーザデータを取得
            UserData userData = UserData.GetInstance();

            // ダミーデータ
            m_ResultData = new AuditionResult();
            // Fixed sample values used in offline and check mode; they feed the same display path
            // as server data.
            m_ResultData.m_AuditionId = 0;
            m_ResultData.m_IdolRank = 2;
            m_ResultData.m_Appeal = 10;
            m_ResultData.m_Dance = 20;
            m_ResultData.m_Acting = 30;
            m_ResultData.m_Singer = 40;
            m_ResultData.m_BaseExp = 1;
            m_ResultData.m_GetExp = 4;
            m_ResultData.m_TotalExp = 6;
            m_ResultData.m_GetShareReward = false;
            // Fills 100 experience thresholds.
            int rankDiff = 100;
            IntValue[] nextExp = new IntValue[rankDiff];
            for (int i = 0; i < rankDiff; ++i)
            {
                nextExp[i] = new IntValue();
                if (m_ResultData.m_GetExp > 0)
                {
                    // With m_GetExp at 4 and m_IdolRank at 2, entry i is (i+2)*5, giving 10, 15,
                    // 20 up to 505, so the first gauge reads 1/10.
                    nextExp[i].Value = (i + m_ResultData.m_IdolRank) * 5;
                }
                else
                {
                    // With no gained experience, the thresholds go down instead: 10, 5, 0, -5 and
                    // so on.
                    nextExp[i].Value = (m_ResultData.m_IdolRank - i) * 5;
                }
            }
            m_ResultData.m_ExpData = nextExp;
            // Rank 1 with m_Accepted true leads CoSetupResultUI to the no1 effect and the
            // first-place voice.
            m_ResultData.m_Rank = 1;
            m_ResultData.m_Accepted = true;
            // Not shown with this data, because the accept count appears only for failed
            // auditions.
            m_ResultData.m_AcceptNum = 10;

            // 1位の情報
            m_ResultData.m_FirstPlaceInfo = new AuditionRankData();
            // This name reaches the cutscene through SetAuditionOption.
            m_ResultData.m_FirstPlaceInfo.m_NickName = "TestUser";
            // アクセサリ
            m_ResultData.m_FirstPlaceInfo.m_Accessory = new CostumeModelInfo();
            // When the equipped accessory ID is -1, the head part fills the accessory slot
            // instead, so three parts are still sent.
            if (userData.Accessory.m_CostumeID != -1)
            {
                m_ResultData.m_FirstPlaceInfo.m_Accessory.m_CostumeID = userData.Accessory.m_CostumeID;
                m_ResultData.m_FirstPlaceInfo.m_Accessory.m_FileName = userData.Accessory.m_FileName;
            }
            else
            {
                m_ResultData.m_FirstPlaceInfo.m_Accessory.m_CostumeID = userData.Head.m_CostumeID;
                m_ResultData.m_FirstPlaceInfo.m_Accessory.m_FileName = userData.Head.m_FileName;
            }
            // 上半身
            m_ResultData.m_FirstPlaceInfo.m_Upperbody = new CostumeModelInfo();
            // The upper and lower body are copied from the current user's equipment.
            m_ResultData.m_FirstPlaceInfo.m_Upperbody.m_CostumeID = userData.UpperBody.m_CostumeID;
            m_ResultData.m_FirstPlaceInfo.m_Upperbody.m_FileName = userData.UpperBody.m_FileName;
            // 下半身
            m_ResultData.m_FirstPlaceInfo.m_Underbody = new CostumeModelInfo();
            m_ResultData.m_FirstPlaceInfo.m_Underbody.m_CostumeID = userData.UnderBody.m_CostumeID;
            m_ResultData.m_FirstPlaceInfo.m_Underbody.m_FileName = userData.UnderBody.m_FileName;
        }

        // BGMをフェードアウトさせる
        float time = 0.5f;
        // The fade takes 0.5 s and the wait lasts 0.51 s, so the fade has finished before the
        // cutscene starts its own music.
        Lib.AudioManager.FadeOutBGM_All(time);
        // フェードアウト待ち
        yield return new WaitForSeconds(time + 0.01f);

        // 状態をオーディション演出に変更
        ChangeState(State.AuditionEffect);

        // Runs after the state change, so CoAuditionEffect has already started when this line is
        // reached.
        yield return null;
    }

    /// <summary>
    ///  状態を変更する
    /// </summary>
    /// <param name="next">次の状態</param>
    private void ChangeState(State next)
    {
        // 現在の状態と次の状態によって終了処理を行う
        switch (m_State)
        {
            // オーディション演出
            case State.AuditionEffect : this.m_AuditionEffect.SetActive(false); break;
            // 結果
            case State.Result : this.m_ResultUI.SetActive(false); break;
        }

        // 次の状態を設定
        m_State = next;

        // 次の状態によって初期化を行う
        switch (next)
        {
            // オーディション演出
            case State.AuditionEffect:
                // The object is shown before the coroutine starts, so the cutscene has its objects
                // in place.
                this.m_AuditionEffect.SetActive(true);
                // m_State is set before this line, so when CoAuditionEffect calls
                // ChangeState(Result), even at once when the prefab is missing, the exit step
                // correctly hides m_AuditionEffect.
                StartCoroutine(CoAuditionEffect());
                break;
            // 結果
            case State.Result:
                // CoSetupResultUI then fills this UI over the following frames.
                this.m_ResultUI.SetActive(true);
                StartCoroutine(CoSetupResultUI());
                break;
        }
    }

    /// <summary>
    ///  オーディション演出
    /// </summary>
    private IEnumerator CoAuditionEffect()
    {
        // BGMを再生
        Lib.AudioManager.PlayBGM(SoundDataName.Audition_BGM_CueSheetName, SoundDataName.Audition_BGM_No03);

        // プレハブが存在しなければ
        if (m_EventManagerPrefab == null)
        {
            // エラーを出力
            Debug.LogError("event manager prefab が設定されていない");
            // 結果に遷移
            ChangeState(State.Result);
            // This early exit happens before the operate canvas is disabled, so input stays
            // enabled.
            yield break;
        }
        // 操作権を一時的に剥奪
        this.GetComponent<HomeSceneManager>().GetOperateCanvas().interactable = false;

        // 衣装データ
        Dictionary<int, string> costumeData = new Dictionary<int, string>();
        // Dictionary.Add throws on a repeated key, so the three first-place parts need distinct
        // costume IDs.
        costumeData.Add(m_ResultData.m_FirstPlaceInfo.m_Accessory.m_CostumeID, m_ResultData.m_FirstPlaceInfo.m_Accessory.m_FileName);
        costumeData.Add(m_ResultData.m_FirstPlaceInfo.m_Upperbody.m_CostumeID, m_ResultData.m_FirstPlaceInfo.m_Upperbody.m_FileName);
        costumeData.Add(m_ResultData.m_FirstPlaceInfo.m_Underbody.m_CostumeID, m_ResultData.m_FirstPlaceInfo.m_Underbody.m_FileName);
        // The first-place player's nickname is shown in the cutscene.
        string managerName = m_ResultData.m_FirstPlaceInfo.m_NickName;


        // オーディション演出用の追加設定項目
        Camera mainCamera = null;
        // モノクロ用のゲームオブジェクト
        GameObject monochromeObject = m_MonochromeObject;
        string keyName = "normal";

        // プレハブから演出管理オブジェクトを生成
        EventManager eventManager = Instantiate(m_EventManagerPrefab).GetComponent<EventManager>();
        // オーディション演出を追加する
        int eventWorkIndex = eventManager.AddEvent(EventManager.EventType.Audition, keyName, monochromeObject, mainCamera, null, -999);
        // アクセサリーの設定
        eventManager.SetAuditionOption(eventWorkIndex, 0, costumeData, managerName);
        // 演出管理者の初期化が終わるまで処理を進める
        while (eventManager.IsEmpty() == false)
        {
            // 演出管理者更新
            eventManager.ManualUpdate();

            // 待機
            yield return null;
        }
        // 手動でガベージコレクション
        System.GC.Collect();

        // 操作権を戻す
        this.GetComponent<HomeSceneManager>().GetOperateCanvas().interactable = true;

        // イベントマネージャを削除
        Destroy(eventManager.gameObject);

        // 結果に遷移
        ChangeState(State.Result);
    }

    /// <summary>
    ///  オーディション結果画面
    /// </summary>
    private IEnumerator CoSetupResultUI()
    {
        // 権利不足で演出が出来ないので、このタイミングでモデルの衣装を変える
        PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();

        // 衣装データ
        Dictionary<int, string> costumeData = new Dictionary<int, string>();
        // The player's own costume, from m_PlayerInfo, replaces the model parts; the rule of three
        // distinct costume IDs applies here too.
        costumeData.Add(m_ResultData.m_PlayerInfo.m_Accessory.m_CostumeID, m_ResultData.m_PlayerInfo.m_Accessory.m_FileName);
        costumeData.Add(m_ResultData.m_PlayerInfo.m_Upperbody.m_CostumeID, m_ResultData.m_PlayerInfo.m_Upperbody.m_FileName);
        costumeData.Add(m_ResultData.m_PlayerInfo.m_Underbody.m_CostumeID, m_ResultData.m_PlayerInfo.m_Underbody.m_FileName);
        // The model is restarted after the parts change.
        modelManager.ChangeParts(costumeData, false);

        // リスタート
        modelManager.Restart();

        // 大見出しを表示
        m_AuditionTitleText.text = "[" + m_ResultData.m_AuditionTitle + "]";
        // 小見出しを表示
        m_AuditionNameText.text = m_ResultData.m_AuditionSubTitle;

        // アイドルランクを表示
        m_ResultUIControl.IdolRank.text = m_ResultData.m_IdolRank.ToString("000");
        // 経験値を表示
        m_ResultUIControl.Exp.text = m_ResultData.m_BaseExp.ToString("000") + "/" + m_ResultData.m_ExpData[0].Value.ToString("000");
        // 経験値ゲージ
        m_ResultUIControl.ExpGauge.fillAmount = (float)m_ResultData.m_BaseExp / (float)m_ResultData.m_ExpData[0].Value;
        // 獲得経験値
        if (m_ResultData.m_GetExp < 0)
        {
            // A negative value already carries its minus sign, so -3 shows as "-3".
            m_ResultUIControl.GetExp.text = m_ResultData.m_GetExp.ToString();
        }
        else
        {
            // Zero and positive values get a plus sign: 4 shows as "+4" and 0 as "+0".
            m_ResultUIControl.GetExp.text = "+" + m_ResultData.m_GetExp.ToString();
        }
        // 累計経験値
        m_ResultUIControl.TotalExp.text = "累計経験値:" + m_ResultData.m_TotalExp.ToString("D5");

		//アピールポイント上昇値
        m_ResultUIControl.Appeal.text = m_ResultData.m_Appeal.ToString();
		//ダンスポイント上昇値
        m_ResultUIControl.Dance.text = m_ResultData.m_Dance.ToString();
		//演技ポイント上昇値
        m_ResultUIControl.Acting.text = m_ResultData.m_Acting.ToString();
		//ボーカルポイント上昇値
        m_ResultUIControl.Singer.text = m_ResultData.m_Singer.ToString();

        // 合格出来なかった時の表示
        m_ResultUIControl.YourRank.gameObject.SetActive(false);
        // 合格出来なかった時の表示
        m_ResultUIControl.AcceptNum.gameObject.SetActive(false);

        // ライバル討破による経験値ボーナス
        // ボーナス数がゼロでなければ
        if (m_ResultData.m_RivalPassedNum != 0)
        {
            // The shown rate is 1 + n/10 in "0.0" format: 3 rivals give "×1.3" and 12 give "×2.2".
            m_ResultUIControl.RivalBonusText.gameObject.SetActive(true);
            // ボーナステキストを表示
            m_ResultUIControl.RivalBonusText.text = string.Format(MessageData.m_MSG_RIVAL_BONUS_TEXT, m_ResultData.m_RivalPassedNum.ToString());
            // 倍率を表示
            m_ResultUIControl.RivalExpRate.text = "×" + (1.0f + (float)m_ResultData.m_RivalPassedNum / 10.0f).ToString("0.0");
        }
        else
        {
            // 無効化
            m_ResultUIControl.RivalBonusText.gameObject.SetActive(false);
        }

        // 合格者状態の取得
        SSEffectType effectType = SSEffectType.ng;
        // Failed audition: the effect stays ng and both the accept count and the rank show, with
        // rank 42 written as 00042.
        if (!m_ResultData.m_Accepted)
        {
            m_ResultUIControl.AcceptNum.gameObject.SetActive(true);
            m_ResultUIControl.AcceptNum.text = "今回の合格者：" + m_ResultData.m_AcceptNum.ToString("00000") + "人";

            m_ResultUIControl.YourRank.gameObject.SetActive(true);
            m_ResultUIControl.YourRank.text = "あなたの順位：" + m_ResultData.m_Rank.ToString("00000") + "位";
        }
        else
        {
            // ランクによってエフェクトを切り替え
            switch (m_ResultData.m_Rank)
            {
                // 1位
                case 1: effectType = SSEffectType.no1; break;
                // 2位
                case 2: effectType = SSEffectType.no2; break;
                // 3位
                case 3: effectType = SSEffectType.no3; break;
                // Accepted ranks other than 1, 2 and 3, such as 4 or 0, get the pass effect plus a
                // rank line.
                default:
                    // 3位以内では無いならば
                    if (m_ResultData.m_Accepted)
                    {
                        effectType = SSEffectType.pass;
                    }
                    // 順位を表示
                    m_ResultUIControl.YourRank.gameObject.SetActive(true);
                    m_ResultUIControl.YourRank.text = "あなたの順位：" + m_ResultData.m_Rank.ToString("00000") + "位";
                    break;
            }
        }

        // コルーチン開始
        StartCoroutine(m_ResultUIControl.CoLoadIconData());

        // 演出用プレハブを取得
        // 演出用アセットバンドルを読み込む
        Lib.FileWork rankEffect = Utility.GetGachaEffectInfo(effectType.ToString());

        // ロードが終了するまで待機
        while (!rankEffect.IsLoadEnd())
        {
            // Polls once per frame for as long as the load takes; the rank effect loads before the
            // background.
            yield return null;
        }

        // スプライトスタジオの
        // プレハブの呼び出し
        m_RankEffect = Instantiate(rankEffect.Prefab).GetComponent<SSEffect>();

        // ランクイン演出用のオブジェクトを親オブジェクトにセット
        m_RankEffect.transform.SetParent(
            m_CanvasFontEffectParent.transform,
            false
        );

        // 親オブジェクトの描画マネージャを設定
        m_RankEffect.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw =
            m_CanvasFontEffectParent.GetComponent<Script_SpriteStudio_ManagerDraw>();

        //  スプライトスタジオの
        // 再生カウントを0に戻す
        m_RankEffect.Play(-1, SSEffect.UpdateMode.Normal);

        // 背景用のエフェクトを取得
        // 演出用アセットバンドルを読み込む
        Lib.FileWork backEffect = Utility.GetGachaEffectInfo(SSEffectType.background.ToString());

        // ロードが終了するまで待機
        while (!backEffect.IsLoadEnd())
        {
            // The background load starts only after the rank effect has been created.
            yield return null;
        }

        // スプライトスタジオの
        // プレハブの呼び出し
        m_BackGround = Instantiate(backEffect.Prefab).GetComponent<SSEffect>();

        // 背景用のオブジェクトを親オブジェクトにセット
        m_BackGround.transform.SetParent(
            m_CanvasBackEffectParent.transform,
            false
        );

        // 親オブジェクトの描画マネージャを設定
        m_BackGround.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw =
            m_CanvasBackEffectParent.GetComponent<Script_SpriteStudio_ManagerDraw>();


        //  スプライトスタジオの
        // 再生カウントを0に戻す
        m_BackGround.Play(-1, SSEffect.UpdateMode.Normal);

        // アニメーション
        // 受験に合格
        if (m_ResultData.m_Accepted)
        {
            // The trigger forces the audition animation, and the win flag picks its branch; the
            // face layer weight goes to 0 until ManualEnd sets it back to 1.
            m_UnitModel.SetTrigger("Audition_Force");
            m_UnitModel.SetBool("Audition_Win", true);
            m_UnitModel.SetLayerWeight("FaceLayer", 0f);
        }
        // 受験に失敗
        else
        {
            // Same as the win path, but with the lose flag.
            m_UnitModel.SetTrigger("Audition_Force");
            m_UnitModel.SetBool("Audition_Lose", true);
            m_UnitModel.SetLayerWeight("FaceLayer", 0f);
        }

        // ランキング確認ボタンのイベントを設定
        m_DetailButton.onClick.RemoveAllListeners();
        // The lambda reads m_ResultData at click time rather than at setup time.
        m_DetailButton.onClick.AddListener(
            () => {
                // Opens the ranking for this audition's id.
                this.GetComponent<HomeSceneManager>().OnClick_ShowAuditionRanking(
                    m_ResultData.m_AuditionId
                );
            }
        );

        // シェア報酬取得状態を表示
        m_ShareRewardIcon.SetActive(m_ResultData.m_GetShareReward);

        // Copies the IntValue thresholds into plain ints for UpdateAnimation.
        int[] expArray = new int[m_ResultData.m_ExpData.Length];
        for (int i = 0; i < m_ResultData.m_ExpData.Length; i++)
        {
            expArray[i] = m_ResultData.m_ExpData[i].Value;
        }

        // Copies m_RankData the same way; UpdateAnimation takes it as its first argument, before
        // the thresholds, the gained and total experience and the idol rank.
        int[] rankSysncExpArray = new int[m_ResultData.m_RankData.Length];
        for (int i = 0; i < m_ResultData.m_RankData.Length; i++)
        {
            rankSysncExpArray[i] = m_ResultData.m_RankData[i].Value;
        }

        // この段階で合否通知ボイスを再生する
        if (!m_ResultData.m_Accepted)
        {
            // 合否確定ボイス（失敗）
            Lib.AudioManager.PlayVoice(
                SoundDataName.VoiceHome_CueSheetName,
                SoundDataName.VoiceHome_ResultFailuer,
                1.0f,
                -1);
        }
        else
        {
            // An accepted rank 1 plays the first-place voice; every other accepted rank, 2 and 3
            // included, shares the regular pass voice.
            switch (m_ResultData.m_Rank)
            {
                case 1:
                    // 合格確定ボイス(1位)
                    Lib.AudioManager.PlayVoice(
                        SoundDataName.VoiceHome_CueSheetName,
                        SoundDataName.VoiceHome_ResultTopPass,
                        1.0f,
                        -1);
                    break;
                default:
                    // 合格確定ボイス
                    Lib.AudioManager.PlayVoice(
                        SoundDataName.VoiceHome_CueSheetName,
                        SoundDataName.VoiceHome_ResultPass,
                        1.0f,
                        -1);
                    // After the voice, the gauge animation starts and the coroutine ends.
                    break;
            }
        }

        // ゲージの更新アニメーション
        StartCoroutine(m_ResultUIControl.UpdateAnimation(rankSysncExpArray, expArray, m_ResultData.m_GetExp, m_ResultData.m_TotalExp, m_ResultData.m_IdolRank));
    }


    /// <summary>
    /// Opens a confirmation popup; only its Yes handler goes on to OnClick_StartLine.
    /// </summary>
    public void OnClick_SendLineMessage()
    {
        // UIを生成
        GeneralConfirmWindowUIControl window = GetComponent<HomeSceneManager>().CreateGeneralConfirmWindowForPopUp();
        // タイトルを設定
        window.Title.text = MessageData.m_MSG_INFOTITLE;
        // 問い合わせメッセージを設定
        window.Message.text = MessageData.m_MSG_START_LINE_APP;
        // はいを選択した時の処理を設定
        window.SetYesEvent(
            () => {
                // Runs only when Yes is chosen.
                OnClick_StartLine();
            }
        );
    }


    /// <summary>
    /// Public, so it can also be bound directly and skip the confirmation.
    /// </summary>
    public void OnClick_StartLine()
    {
        StartCoroutine(CoSendLineMessage());
    }


    /// <summary>
    /// Requests the share reward first if one is due, then formats the nickname, the title joined
    /// directly to the subtitle, and the rank into a message, escapes it as UTF-8 and opens it as a
    /// URL query.
    /// </summary>
    private IEnumerator CoSendLineMessage()
    {
        // シェア報酬を受け取っていて
        // 未確認ならば
        if (!DebugManager.OfflineMode() && m_ResultData.m_GetShareReward)
        {
            // シェア報酬取得リクエスト
            // 通信マネージャ参照変数を取得
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();

            // 送信データ
            WWWForm postData = new WWWForm();
            // The reward request sends only the token; it is skipped in offline mode or when
            // m_GetShareReward is false, but the URL still opens.
            postData.AddField("token", PlayerPrefs.GetString("token"));

            // 通信開始
            yield return StartCoroutine(connectionManager.Request(
                DataPath.APIServerAddress + "audition/getShareReward.php",
                postData,
                true
            ));
            
            // 通信が失敗しているならば
            if (connectionManager.IsConnectionFailed)
            {
                // 終了
                yield break;
            }

            // MessagePack
            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();

            // 通信結果を求める
            ConnectionResult<byte> result = null;
            // Only the status of the response is checked, and parse errors report E129.
            try
            {
                // 結果を復元
                result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + ErrorCodeList.Code.E129 + "",
                    false
                ));
                // Each failure path ends before the URL is opened, so nothing is shared and the
                // reward icon stays visible.
                yield break;
            }

            // 通信結果が存在していなければ異常
            if (result == null)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + ErrorCodeList.Code.E129 + "U",
                    false
                ));
                // A null result reports E129 with the "U" suffix.
                yield break;
            }

            // エラー無しでなければ異常
            if (result.m_Status.m_Code != 200)
            {
                // 致命的なエラー
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(
                    MessageData.m_MSG_INFOTITLE,
                    ErrorCodeList.Message + "E" + result.m_Status.m_Code,
                    false
                ));
                // A status other than 200 shows "E" plus the status code and stops the share.
                yield break;
            }
        }

        // メッセージテキスト
        string message = 
            string.Format(
                MessageData.m_MSG_LINE_MESSAGE,
                UserData.GetInstance().NickName,
                m_ResultData.m_AuditionTitle + m_ResultData.m_AuditionSubTitle,
                m_ResultData.m_Rank
            );
        // LINEアプリを起動（メッセージ入力済み）
        Application.OpenURL(
            "http://line.naver.jp/R/msg/text/?"
                + WWW.EscapeURL(message, System.Text.Encoding.UTF8)
        );

        // シェア報酬取得済みアイコンを非表示にする
        m_ShareRewardIcon.SetActive(false);
    }
}

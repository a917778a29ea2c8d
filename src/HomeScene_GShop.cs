/*
 * Runs the home scene's G shop screen: it fetches the shop list from the server, builds one row
 * per item, lets the player try costumes on the character model and buys items through a confirm
 * popup. ManualStart must run first: it shows the UI, stores the unit and starts CoUpdateList,
 * which rebuilds the rows for the current RefineType. Each row's buttons call small event objects,
 * which route back to the OnClick_*Buy or OnClick_CostumeTry methods here. Those open a popup
 * whose YES button runs CoBuyItem. CoBuyItem refreshes the list again. ManualEnd tears the screen
 * down and puts the model back in its equipped costume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MsgPack;

/// <summary>
/// ホームシーンのG屋管理クラス
/// </summary>
public class HomeScene_GShop : MonoBehaviour
{
	/// <summary>
	/// Shown by ManualStart and hidden again at the end of ManualEnd.
	/// </summary>
	[SerializeField]
	private GameObject m_UIMain = null;

	/// <summary>
	/// ManualStart swaps in m_BgSprite through this manager, and ManualEnd calls its Reset.
	/// </summary>
	[SerializeField]
	private HomeScene_BGManager m_BgManager = null;

	[SerializeField]
	private Sprite m_BgSprite = null;

	///////////////
	// キャラクタ周り

	[DisableAttribute]
	[SerializeField]
	private GameObject m_Unit = null;

	/// <summary>
	/// Its Animator's "CostumeCheck" bool is set true in ManualStart, and set false in ManualEnd
	/// only when the camera is rotated back.
	/// </summary>
	[SerializeField]
	private GameObject m_UnitCamera = null;

	/// <summary>
	/// ManualEnd rotates this object with iTween when leaving for a menu outside the costume group.
	/// </summary>
	[SerializeField]
	private GameObject m_UnitCameraManager = null;

	///////////////
	// UI周り

	[SerializeField]
	private PointUIControl m_PointUI = null;

	/// <summary>
	/// Cleared in ManualStart and filled only by OnClick_CostumeTry, so it stays blank until a
	/// costume is tried on.
	/// </summary>
	[SerializeField]
	private GShopStatusUIControl m_StatusUI = null;

	/// <summary>
	/// Each shop row is a child of this object; DestroyChildren on it empties the list. Its parent
	/// must carry the ScrollRect that CoUpdateList scrolls.
	/// </summary>
	[SerializeField]
	private GameObject m_ShopListParent = null;

	/// <summary>
	/// Instantiated once per row; it must have a GShopItemUIControl component.
	/// </summary>
	[SerializeField]
	private GameObject m_ShopItemUIPrefab = null;

	/// <summary>
	/// One prefab serves all three buy flows; each flow turns on the parts it needs (CostumeInfo or
	/// ConsumeInfo).
	/// </summary>
	[SerializeField]
	private GameObject m_ConfirmUIPrefab = null;

	///////////////
	// TopIcons

	private enum RefineType
	{
		/// <summary>
		/// OnClick_RefineButton compares its int argument against these values, so the button
		/// wiring must pass 0 for Costume and 1 for Item.
		/// </summary>
		Costume,
		Item,
	}

	[SerializeField]
	private Button m_CostumeListButton = null;

	[SerializeField]
	private Text m_CostumeListButtonText = null;

	[SerializeField]
	private Button m_ItemListButton = null;

	[SerializeField]
	private Text m_ItemListButtonText = null;

	/// <summary>
	/// CoUpdateList reads this to decide which server lists become rows; Item also adds the BGM
	/// rows.
	/// </summary>
	[SerializeField]
	private RefineType m_NowRefineType = RefineType.Costume;

	///////////////
	// 機能周り

	private bool m_IsEndManualStart = false;

	/// <summary>
	/// Cached on first use by the Manager property, which looks up HomeSceneManager on this same
	/// GameObject.
	/// </summary>
	private HomeSceneManager m_Manager = null;
	private HomeSceneManager Manager
	{
		get
		{
			if( m_Manager == null )
			{
				m_Manager = this.GetComponent<HomeSceneManager>();
			}
			return m_Manager;
		}
	}

	/// <summary>
	/// True while CoResetCostumeAndChangeMenu runs, so OnClick_TopMenu ignores clicks until the
	/// menu switch has finished.
	/// </summary>
	private bool m_IsProcessResetAndChange = false;

	/////
	// ウインドウ系

	private GameObject m_ActiveWindow_CostumeBuy = null;
	/// <summary>
	/// Each buy flow stores its open popup here. Unity's == reports a destroyed object as null, so
	/// the click guards free up again once the popup is destroyed.
	/// </summary>
	private GameObject m_ActiveWindow_ConsumeBuy = null;
	private GameObject m_ActiveWindow_BgmBuy = null;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void ManualStart( GameObject unit )
	{
		// OnClick_TopMenu ignores clicks while this is false. It turns true at the end of this
		// method, before the list coroutine has finished loading.
		m_IsEndManualStart = false;

		m_UIMain.SetActive( true );
		m_BgManager.ChangeSprite( m_BgSprite );

		m_StatusUI.ItemName.text = string.Empty;
		m_StatusUI.BaseHP.text = string.Empty;
		m_StatusUI.BaseATK.text = string.Empty;
		m_StatusUI.BaseDEF.text = string.Empty;

		m_StatusUI.UpgradeHPBase.SetActive( false );
		m_StatusUI.UpgradeATKBase.SetActive( false );
		m_StatusUI.UpgradeDEFBase.SetActive( false );

		m_StatusUI.SkillName.text = string.Empty;
		m_StatusUI.SkillDesc.text = string.Empty;
		m_StatusUI.AttackLineIcon.gameObject.SetActive( false );

		m_Unit = unit;

		// Puts the unit camera into its costume-check pose. ManualEnd clears this bool only when
		// the next menu is outside the costume group.
		m_UnitCamera.GetComponent<Animator>().SetBool( "CostumeCheck", true );

		// Always opens on the costume tab: this mirrors the Costume case of OnClick_RefineButton.
		m_CostumeListButton.GetComponent<Lib.ImageSwap>().SetSwapCondition( true );
		m_ItemListButton.GetComponent<Lib.ImageSwap>().SetSwapCondition( false );
		m_NowRefineType = RefineType.Costume;
		m_CostumeListButtonText.color = Utility.HexToColor32( GameId.Defines.m_GColorHex );
		m_ItemListButtonText.color = Color.white;
		// The list loads asynchronously, so ManualStart returns before any rows exist.
		this.StartCoroutine( CoUpdateList() );

		m_IsEndManualStart = true;
		m_IsProcessResetAndChange = false;
	}

	/// <summary>
	/// リストの表示内容を絞り込むボタン
	/// </summary>
	/// <param name="refineType">絞り込みの種類 refineType[0=コスチューム,1=アイテム]</param>
	public void OnClick_RefineButton( int refineType )
	{
		// An unknown value only logs an error. The list is still reloaded with the tab left
		// unchanged.
		switch( refineType )
		{
			case (int)RefineType.Costume :
				m_CostumeListButton.GetComponent<Lib.ImageSwap>().SetSwapCondition( true );
				m_ItemListButton.GetComponent<Lib.ImageSwap>().SetSwapCondition( false );
				m_NowRefineType = RefineType.Costume;
				m_CostumeListButtonText.color = Utility.HexToColor32( GameId.Defines.m_GColorHex );
				m_ItemListButtonText.color = Color.white;
				break;

			case (int)RefineType.Item :
				m_CostumeListButton.GetComponent<Lib.ImageSwap>().SetSwapCondition( false );
				m_ItemListButton.GetComponent<Lib.ImageSwap>().SetSwapCondition( true );
				m_NowRefineType = RefineType.Item;
				m_CostumeListButtonText.color = Color.white;
				m_ItemListButtonText.color = Utility.HexToColor32( GameId.Defines.m_GColorHex );
				break;

			default:
				Debug.LogError( "Invalid GShopRefineType..." );
				break;
		}

		this.StartCoroutine( CoUpdateList() );
	}

	/// <summary>
	/// Gショップのリストを更新
	/// </summary>
	private IEnumerator CoUpdateList()
	{
		// Input stays blocked while the request runs and the icons load. It is re-enabled at the
		// end of this coroutine.
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;
		m_PointUI.UpdatePoint();

		// 前もってリセット
		m_ShopListParent.transform.DestroyChildren();

		// In offline mode the whole request is skipped, so the list stays empty and only the input
		// is re-enabled.
		if( DebugManager.OfflineMode() == false )
		{
			ConnectionManager connectionManager = GameObject.FindObjectOfType<ConnectionManager>();
			WWWForm postData = new WWWForm();
			postData.AddField( "token", PlayerPrefs.GetString( "token" ) );
			// Yielding the nested coroutine waits until the request is done before the result is
			// read.
			yield return StartCoroutine( connectionManager.Request( DataPath.APIServerAddress + "shop/getGShopList.php", postData, true ) );

			if( connectionManager.IsConnectionFailed == true )
			{
				yield break;
			}

			// The response body is MessagePack and is unpacked into the shared ConnectionResult
			// wrapper.
			ObjectPacker packer = new ObjectPacker();

			// データ取得
			ConnectionResult<GShopData> result = null;
			try {
				result = packer.Unpack<ConnectionResult<GShopData>>( connectionManager.GetResult().bytes );
			} catch(System.FormatException) {
				// A body that is not valid MessagePack is logged as text and reported as E124. A
				// null result gets E124 with "U", and any status other than 200 gets "E" plus that
				// code.
				Debug.LogError( connectionManager.GetResult().text );
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, (ErrorCodeList.Message + ErrorCodeList.Code.E124), false ) );
				yield break;
			}

			// nullは想定外のエラーなので、戻る
			if( result == null )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, (ErrorCodeList.Message + ErrorCodeList.Code.E124 + "U"), false ) );
				yield break;
			}
			// エラーチェックは共通
			if( result.m_Status.m_Code != 200 )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, (ErrorCodeList.Message + "E" + result.m_Status.m_Code), false ) );
				yield break;
			}

			// リストを更新
			switch( m_NowRefineType )
			{
				case RefineType.Costume :
					// Icons load one at a time, because each row waits on its own icon before the
					// next row is created.
					for( int i=0; i<result.m_Data.m_CostumeItemList.Length; i++ )
					{
						// ボタンを作成
						GameObject ob = GameObject.Instantiate( m_ShopItemUIPrefab ) as GameObject;
						GShopItemUIControl item = ob.GetComponent<GShopItemUIControl>();
						// アイコンの画像を取得
						yield return StartCoroutine( Utility.CoLoadItemIcon(
										( Sprite arg )=> { item.Icon.sprite = arg; },
										result.m_Data.m_CostumeItemList[i].m_ItemId,
										result.m_Data.m_CostumeItemList[i].m_FileName,
										0
										));
						item.ItemName.text = result.m_Data.m_CostumeItemList[i].m_ItemName;
						// "N0" groups digits by the current culture, e.g. 12500 → "12,500".
						item.Cost.text = result.m_Data.m_CostumeItemList[i].m_Price.ToString( "N0" );
						// レベルを表示
						item.Level.gameObject.SetActive( true );	// 一応、gameObjectを表示状態にしてから以下を行う
						// "D2" pads to two digits, e.g. level 5 → "Lv05". Above 99 the text is
						// overwritten to "Lv99", the row shows SoldOut and no buy/try listeners
						// are attached.
						item.Level.text = "Lv" + result.m_Data.m_CostumeItemList[i].m_Level.ToString( "D2" );
						if( 99 < result.m_Data.m_CostumeItemList[i].m_Level )
						{
							item.SoldOut.SetActive( true );
							item.Level.text = "Lv99";
						}
						else
						{
							// 購入時・試着時のイベントを設定
							GShopCostumeItemButtonEvent buttonEvent = new GShopCostumeItemButtonEvent( result.m_Data.m_CostumeItemList[i], item, this );
							// The event object captures this row's data and UI, so each listener
							// acts on its own item.
							item.BuyButton.onClick.AddListener( buttonEvent.OnClickBuy );
							item.TryButton.onClick.AddListener( buttonEvent.OnClickTry );
						}
						// 表示を調整
						ob.transform.SetParent( m_ShopListParent.transform, false );
					}
					break;

				case RefineType.Item :
					// Fetched once for the whole consume loop, which reads the player's stats from
					// it.
					UserData userData = UserData.GetInstance();
					for( int i=0; i<result.m_Data.m_ConsumeItemList.Length; i++ )
					{
						// ボタンを作成
						GameObject ob = GameObject.Instantiate( m_ShopItemUIPrefab ) as GameObject;
						GShopItemUIControl item = ob.GetComponent<GShopItemUIControl>();
						yield return StartCoroutine( Utility.CoLoadItemIcon(
										( Sprite arg )=> { item.Icon.sprite = arg; },
										0,	// typeが1なのでここは一応指定しなくてもいい
										result.m_Data.m_ConsumeItemList[i].m_FileName,
										1 // typeは動的に切り替えられるほどのGショップアイテムが用意されていないので、固定指定
										));
						item.ItemName.text = result.m_Data.m_ConsumeItemList[i].m_ItemName;
						item.Cost.text = result.m_Data.m_ConsumeItemList[i].m_Price.ToString( "N0" );
						// 在庫が残っていれば、残り個数を表示
						if( result.m_Data.m_ConsumeItemList[i].m_BuyNum < result.m_Data.m_ConsumeItemList[i].m_Stock )
						{
							int num = result.m_Data.m_ConsumeItemList[i].m_Stock - result.m_Data.m_ConsumeItemList[i].m_BuyNum;
							item.Cost.text = item.Cost.text + "　　残り" + num.ToString() + "個";
						}
						// レベルを表示しない
						item.Level.gameObject.SetActive( false );
						// 試着ボタンを表示しない
						item.TryButton.gameObject.SetActive( false );
						item.TryButtonScreen.SetActive( false );
						// 能力値アップに関係があるアイテムならば、その値を保持
						int creatingTrainingParam = 0;
						switch( result.m_Data.m_ConsumeItemList[i].m_FileName )
						{
							case "appeal" :
								creatingTrainingParam = userData.Appeal;
								break;
							case "dance" :
								creatingTrainingParam = userData.Dance;
								break;
							case "acting" :
								creatingTrainingParam = userData.Acting;
								break;
							case "song" :
								creatingTrainingParam = userData.Singer;
								break;
							default :
							break;
						}
						// 購入時のイベントを設定
						if( result.m_Data.m_ConsumeItemList[i].m_SoldOut == true )
						{
							item.SoldOut.SetActive( true );
						}
						else
						{
							GShopConsumeItemButtonEvent buttonEvent = new GShopConsumeItemButtonEvent( result.m_Data.m_ConsumeItemList[i], item, this );
							item.BuyButton.onClick.AddListener( buttonEvent.OnClickBuy );
						}
						// 表示を調整
						ob.transform.SetParent( m_ShopListParent.transform, false );
					}

					//+------------------------+//
					//| リストにBGMファイルを追加 |//
					//+------------------------+//

					for( int i = 0; i < result.m_Data.m_BgmItemList.Length; i++ )
					{
						// Entries whose m_Id is 0 get no row.
						if( result.m_Data.m_BgmItemList[i].m_Id == 0 )
						{
							continue;
						}

						// ボタンを作成
						GameObject ob = GameObject.Instantiate( m_ShopItemUIPrefab ) as GameObject;
						GShopItemUIControl item = ob.GetComponent<GShopItemUIControl>();
						// アイコンの画像を取得
						yield return StartCoroutine( Utility.CoLoadItemIcon(
										( Sprite arg ) => { item.Icon.sprite = arg; },
										0,	// typeが1なのでここは一応指定しなくてもいい
										result.m_Data.m_BgmItemList[i].m_FileName,
										1 // typeは動的に切り替えられるほどのGショップアイテムが用意されていないので、固定指定
										) );
						item.ItemName.text = result.m_Data.m_BgmItemList[i].m_ItemName;
						item.Cost.text = result.m_Data.m_BgmItemList[i].m_Price.ToString( "N0" );
						// レベルを表示しない
						item.Level.gameObject.SetActive( false );
						// 試着ボタンを表示しない
						item.TryButton.gameObject.SetActive( false );
						item.TryButtonScreen.SetActive( false );
						// 購入済みの場合、SoldOut表示
						if( 1 <= result.m_Data.m_BgmItemList[i].m_ItemAmmount )
						{
							item.SoldOut.SetActive( true );
						}
						// 未購入の場合、購入時のイベントを設定
						else
						{
							GShopBgmItemButtonEvent buttonEvent = new GShopBgmItemButtonEvent( result.m_Data.m_BgmItemList[i], item, this );
							item.BuyButton.onClick.AddListener( buttonEvent.OnClickBuy );
						}
						// 表示を調整
						ob.transform.SetParent( m_ShopListParent.transform, false );
					}
					break;
			}

			// スクロールの一番上に移動する
			((m_ShopListParent.transform.parent).GetComponent<ScrollRect>()).verticalNormalizedPosition = 1.0f;

			bool tutorialFlag = false;
			Manager.TutorialOperateBlock( true );
			// GetInt returns 0 for a missing key, so the tutorial check runs on the first visit on
			// this device.
			if( PlayerPrefs.GetInt( GameId.TutorialType.GShop.ToString() ) == 0 )
			{
				IEnumerator finishDBTutorial = Manager.CoEndTutorial( GameId.TutorialType.GShop );
				yield return StartCoroutine( finishDBTutorial );

				// The flag is stored as 1 whatever CoEndTutorial returned, so the check never
				// repeats locally.
				PlayerPrefs.SetInt( GameId.TutorialType.GShop.ToString(), 1 );
				// Current holds the last value CoEndTutorial yielded, read once the nested
				// coroutine has finished. Only a bool is read as the result.
				tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
			}
			// 初回のみチュートリアルを表示する
			if( tutorialFlag == true )
			{
				// Formats to "gshop_01".
				string tutorialName = string.Format( "gshop_{0:D2}", 1 );
				yield return StartCoroutine( Manager.CoTutorial( tutorialName ) );
			}
			Manager.TutorialOperateBlock( false );
		}

		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void ManualEnd( GameId.MenuID nextId )
	{
		// Rows go first, then StopAllCoroutines also halts any list load, model wait or buy still
		// running on this component, before the model is reset.
		m_ShopListParent.transform.DestroyChildren();
		StopAllCoroutines();
		ResetModelData();

		// HomeScene_Costume is optional; its swipe state is reset only when it is attached.
		HomeScene_Costume costume = this.GetComponent<HomeScene_Costume>();
		if( costume )
		{
			costume.SwipeReset();
		}

		// 回転処理を行うか
		bool rotateFlag = true;
		// Costume, Gacha and GShop keep the costume-check camera. Every other menu turns the bool
		// off and rotates the camera rig to a fixed yaw over 0.25 s, regardless of timescale.
		switch( nextId )
		{
			case GameId.MenuID.Costume:
			case GameId.MenuID.Gacha:
			case GameId.MenuID.GShop:
			rotateFlag = false;
			break;
		}
		if( rotateFlag == true )
		{
			m_UnitCamera.GetComponent<Animator>().SetBool( "CostumeCheck", false );
			iTween.RotateTo(
				m_UnitCameraManager,
				iTween.Hash(
					"rotation", new Vector3( 0.0f, 348.5f, 0.0f ),
					"time", 0.25f,
					"easeType", iTween.EaseType.linear,
					"ignoretimescale", true
				)
			);
		}

		m_UIMain.SetActive( false );
		m_BgManager.Reset();
	}

	/// <summary>
	/// モデルのコスチュームを現状の装備に合わせるように変更する
	/// </summary>
	public void ResetModelData()
	{
		// Only slots whose equipped costume ID differs from what the model wears are queued. If
		// nothing was tried on, the dictionary is empty and ChangeParts still runs with it. The
		// key is the costume ID, so two differing slots with the same ID would make Dictionary.Add
		// throw.
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
		Dictionary<int,string> costumeData = new Dictionary<int,string>();
		UserData data = UserData.GetInstance();

		if( data.Head.m_CostumeID != modelManager.HeadId )
		{
			costumeData.Add( data.Head.m_CostumeID, data.Head.m_FileName );
		}
		if( data.UpperBody.m_CostumeID != modelManager.UpperId )
		{
			costumeData.Add( data.UpperBody.m_CostumeID, data.UpperBody.m_FileName );
		}
		if( data.UnderBody.m_CostumeID != modelManager.UnderId )
		{
			costumeData.Add( data.UnderBody.m_CostumeID, data.UnderBody.m_FileName );
		}
		if( data.Accessory.m_CostumeID != modelManager.AccId )
		{
			costumeData.Add( data.Accessory.m_CostumeID, data.Accessory.m_FileName );
		}

		// Unlike ChangeCostume_AnimatorSync, this passes false and restarts right away without
		// waiting for loading.
		modelManager.ChangeParts( costumeData, false );
		modelManager.Restart();
	}

	public void ManualUpdate()
	{
		// Forwards the per-call camera update to HomeScene_Costume when that component is present.
		HomeScene_Costume costume = this.GetComponent<HomeScene_Costume>();
		if( costume )
		{
			costume.ManualCameraUpdate();
		}
	}

	private IEnumerator CoResetCostumeAndChangeMenu( System.Action<int> changeMenuDelegate, int id )
	{
		// Set first, so a second top-menu click during the costume restore is ignored.
		m_IsProcessResetAndChange = true;

		// 試着したアイテムを消して、キャラの衣装を着せ直す
		Dictionary<int, string> costumeData = new Dictionary<int, string>();
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
		UserData data = UserData.GetInstance();

		// 衣装が着せ替えられていたら、元の衣装にリセットさせる
		if( data.Head.m_CostumeID != modelManager.HeadId )
		{
			costumeData.Add( data.Head.m_CostumeID, data.Head.m_FileName );
		}
		if( data.UpperBody.m_CostumeID != modelManager.UpperId )
		{
			costumeData.Add( data.UpperBody.m_CostumeID, data.UpperBody.m_FileName );
		}
		if( data.UnderBody.m_CostumeID != modelManager.UnderId )
		{
			costumeData.Add( data.UnderBody.m_CostumeID, data.UnderBody.m_FileName );
		}
		if( data.Accessory.m_CostumeID != modelManager.AccId )
		{
			costumeData.Add( data.Accessory.m_CostumeID, data.Accessory.m_FileName );
		}

		// The animator-synced swap runs only when a tried-on part must be undone; otherwise the
		// menu changes right away.
		if( costumeData.Count != 0 )
		{
			yield return StartCoroutine( ChangeCostume_AnimatorSync( costumeData ) );
		}
		yield return null;

		// メニューを切り替える
		changeMenuDelegate( id );
		yield return null;

		m_IsProcessResetAndChange = false;
	}

	/// <summary>
	/// 試着した状態でメニュー移行した際、動作を同期させたまま元の衣装に戻す
	/// </summary>
	/// <returns>The change costume_ animator sync.</returns>
	/// <param name="costumeData">コスチュームアイテムを変更するもの.</param>
	private IEnumerator ChangeCostume_AnimatorSync( Dictionary<int, string> costumeData )
	{
		// Restores tried-on parts without a visible jump in the animation: it records each old
		// part's current state, loads the new parts hidden, restarts every animator on a recorded
		// state at time 0, waits until they are all past the start of a cycle, then shows the
		// renderers.
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();

		// 現状の衣装の動作を保持し、動作を同期できるようにする
		List<GameObject> oldObjList = modelManager.GetObjectList();
		List<AnimatorStateInfo> infoList = new List<AnimatorStateInfo>();
		for( int i = 0; i < oldObjList.Count; i++ )
		{
			Animator anim = oldObjList[i].GetComponent<Animator>();
			// Layer 0 only. The captured state's shortNameHash is reused below to restart the new
			// parts.
			infoList.Add( anim.GetCurrentAnimatorStateInfo(0) );
		}

		// パーツを変更(描画は無効にしている)
		modelManager.ChangeParts( costumeData, true );

		Manager.OperateCanvasGroup.interactable	   = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		// 読み込みが終わるまで待つ
		while( modelManager.Loading == true )
		{
			yield return null;
		}
		modelManager.Restart();
		Manager.OperateCanvasGroup.interactable	   = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;

		// 動作を同期する
		List<GameObject> newObjList = modelManager.GetObjectList();
		for( int i = 0; i < newObjList.Count; i++ )
		{
			Animator anim = newObjList[i].GetComponent<Animator>();
			// 余計にモデルオブジェクトが描画されていたりしたら、一番最初の動作を適応させる
			if( infoList.Count < ( i + 1 ) )
			{
				anim.Play( infoList[0].shortNameHash, 0, 0.0f );
			}
			else
			{
				anim.Play( infoList[i].shortNameHash, 0, 0.0f );
			}
		}

		// 動作の長さの1/10だけ待機する
		yield return new WaitForSeconds( infoList[0].length / 10.0f );

		// あるフレームの動作が終わるまで待機する
		for( int i = 0; i < newObjList.Count; i++ )
		{
			Animator anim = newObjList[i].GetComponent<Animator>();
			// Waits until each animator's progress within its current loop passes 0.1, checking
			// them in turn with one extra frame after each. The parts are shown only once all of
			// them are moving.
			while( ( anim.GetCurrentAnimatorStateInfo(0).normalizedTime % 1.0f ) < 0.1f )
			{
				yield return null;
			}
			yield return null;
		}

		// 描画を有効にする
		modelManager.SetRendererEnabled( true, true );
	}

	/// <summary>
	/// 上部メニューの切り替え処理
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnClick_TopMenu( int id )
	{
		// 初期化が終了しているかどうか
		if( m_IsEndManualStart == false )
		{
			return;
		}

		if( m_IsProcessResetAndChange == true )
		{
			return;
		}

		// Manager.OnClick_TopMenu is handed over as a delegate, so the real menu switch happens
		// only after the costume restore.
		StartCoroutine( CoResetCostumeAndChangeMenu( Manager.OnClick_TopMenu, id ) );
	}

	/// <summary>
	/// コスチュームの購入関係
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnClick_CostumeBuy( GShopCostumeData data, GShopItemUIControl item )
	{
		// 連続で押せないようにする
		if( m_ActiveWindow_CostumeBuy != null || m_ActiveWindow_ConsumeBuy != null )
		{
			return;
		}
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f, false );

		int inGameMoney = UserData.GetInstance().InGameMoney;
		// The shortfall message is stored in the same field, so further buy clicks stay blocked
		// until it is closed.
		if( inGameMoney < data.m_Price )
		{
			m_ActiveWindow_CostumeBuy = Manager.CreateGeneralWindow().gameObject;
			m_ActiveWindow_CostumeBuy.GetComponent<GeneralWindowUIControl>().Title.text = MessageData.m_MSG_INFOTITLE;
			m_ActiveWindow_CostumeBuy.GetComponent<GeneralWindowUIControl>().Message.text = MessageData.m_MSG_ENOUGH_G;
			return;
		}

		m_ActiveWindow_CostumeBuy = GameObject.Instantiate( m_ConfirmUIPrefab ) as GameObject;
		GShopConfirmUIControl confirmUI = m_ActiveWindow_CostumeBuy.GetComponent<GShopConfirmUIControl>();

		confirmUI.CostumeInfo.SetActive( true );
		confirmUI.Title.text = data.m_ItemName;
		confirmUI.CostumeIcon.sprite = item.Icon.sprite;
		confirmUI.PayInfo.transform.localPosition = new Vector3( 0.0f, -115.8f, 0.0f );
		// m_BaseHP of -1 marks an unowned costume. Its upgrade stats are shown as the current
		// values, with the level label and no before/after rows.
		if( data.m_BaseHP == -1 )
		{
			confirmUI.NowHP.text = data.m_UpgradeHP.ToString();
			confirmUI.NowATK.text = data.m_UpgradeATK.ToString();
			confirmUI.NowDEF.text = data.m_UpgradeDEF.ToString();
			confirmUI.ItemLevel.text = "Lv" + data.m_Level;
			// 未所持なのでレベルアップ表示をしない
			confirmUI.LevelUp.SetActive( false );
			for( int i = 0; i < confirmUI.UpgradeData.Length; ++i )
			{
				confirmUI.UpgradeData[i].SetActive( false );
			}
		}
		else
		{
			confirmUI.NowHP.text = data.m_BaseHP.ToString();
			confirmUI.NowATK.text = data.m_BaseATK.ToString();
			confirmUI.NowDEF.text = data.m_BaseDEF.ToString();
			confirmUI.NextHP.text = data.m_UpgradeHP.ToString();
			confirmUI.NextATK.text = data.m_UpgradeATK.ToString();
			confirmUI.NextDEF.text = data.m_UpgradeDEF.ToString();
			// Only a strictly higher next value gets the up colour; an equal or lower one gets the
			// black colour. The same rule holds for ATK and DEF.
			if( data.m_BaseHP < data.m_UpgradeHP )
			{
				confirmUI.NextHP.color = Utility.HexToColor32( GameId.Defines.m_StatusUpColorHex );
			}
			else
			{
				confirmUI.NextHP.color = Utility.HexToColor32( GameId.Defines.m_BlackColorHex );
			}
			if( data.m_BaseATK < data.m_UpgradeATK )
			{
				confirmUI.NextATK.color = Utility.HexToColor32( GameId.Defines.m_StatusUpColorHex );
			}
			else
			{
				confirmUI.NextATK.color = Utility.HexToColor32( GameId.Defines.m_BlackColorHex );
			}
			if( data.m_BaseDEF < data.m_UpgradeDEF )
			{
				confirmUI.NextDEF.color = Utility.HexToColor32( GameId.Defines.m_StatusUpColorHex );
			}
			else
			{
				confirmUI.NextDEF.color = Utility.HexToColor32( GameId.Defines.m_BlackColorHex );
			}
			confirmUI.ItemLevel.gameObject.SetActive( false );
			confirmUI.LevelUp.SetActive( true );
			for( int i = 0; i < confirmUI.UpgradeData.Length; ++i )
			{
				confirmUI.UpgradeData[i].SetActive( true );
			}
			// For an owned costume m_Level is the level after buying, e.g. 5 shows "Lv4" → "Lv5".
			confirmUI.BeforeLevel.text = "Lv" + ( data.m_Level - 1 );
			confirmUI.AfterLevel.text = "Lv" + data.m_Level;
		}
		confirmUI.RequireG.text = data.m_Price.ToString( "N0" );
		confirmUI.BeforeG.text = inGameMoney.ToString( "N0" );
		// The money check above keeps this from going negative, e.g. 10,000 − 2,500 → "7,500".
		confirmUI.AfterG.text = ( inGameMoney - data.m_Price ).ToString( "N0" );
		confirmUI.Notice.SetActive( true );	// 購入時の説明
		// The YES callback captures this item's ID and price and starts the purchase on this
		// component.
		confirmUI.SetYESEvent(() => { StartCoroutine( CoBuyItem( data.m_Id, data.m_Price ) ); } );

		m_ActiveWindow_CostumeBuy.transform.SetParent( Manager.GetPopUpCanvas().transform, false );
	}

	/// <summary>
	/// コスチュームの試着のとき、モデルにコスチュームをつける
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnClick_CostumeTry( GShopCostumeData data )
	{
		// There is no popup guard here, so trying on works even while a buy popup is open.
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143, -1, 1.0f, false );

		// コスチュームのステータス更新
		m_StatusUI.ItemName.text = data.m_ItemName;
		if( data.m_BaseHP == -1 )
		{
			m_StatusUI.BaseHP.text = data.m_UpgradeHP.ToString();
			m_StatusUI.BaseATK.text = data.m_UpgradeATK.ToString();
			m_StatusUI.BaseDEF.text = data.m_UpgradeDEF.ToString();

			m_StatusUI.UpgradeHPBase.SetActive( false );
			m_StatusUI.UpgradeATKBase.SetActive( false );
			m_StatusUI.UpgradeDEFBase.SetActive( false );
		}
		else
		{
			m_StatusUI.BaseHP.text = data.m_BaseHP.ToString();
			m_StatusUI.BaseATK.text = data.m_BaseATK.ToString();
			m_StatusUI.BaseDEF.text = data.m_BaseDEF.ToString();
			m_StatusUI.UpgradeHPBase.SetActive( true );
			m_StatusUI.UpgradeATKBase.SetActive( true );
			m_StatusUI.UpgradeDEFBase.SetActive( true );
			if( data.m_BaseHP < data.m_UpgradeHP )
			{
				m_StatusUI.UpgradeHP.color = Utility.HexToColor32( GameId.Defines.m_StatusUpColorHex );
			}
			else
			{
				m_StatusUI.UpgradeHP.color = Utility.HexToColor32( GameId.Defines.m_BlackColorHex );
			}
			if( data.m_BaseATK < data.m_UpgradeATK )
			{
				m_StatusUI.UpgradeATK.color = Utility.HexToColor32( GameId.Defines.m_StatusUpColorHex );
			}
			else
			{
				m_StatusUI.UpgradeATK.color = Utility.HexToColor32( GameId.Defines.m_BlackColorHex );
			}
			if( data.m_BaseDEF < data.m_UpgradeDEF )
			{
				m_StatusUI.UpgradeDEF.color = Utility.HexToColor32( GameId.Defines.m_StatusUpColorHex );
			}
			else
			{
				m_StatusUI.UpgradeDEF.color = Utility.HexToColor32( GameId.Defines.m_BlackColorHex );
			}
			m_StatusUI.UpgradeHP.text = data.m_UpgradeHP.ToString();
			m_StatusUI.UpgradeATK.text = data.m_UpgradeATK.ToString();
			m_StatusUI.UpgradeDEF.text = data.m_UpgradeDEF.ToString();
		}

		// Both branches above fill these texts from ints, so int.Parse gets a number. Five digits
		// or more (≥ 10000) get the smaller font, e.g. 12000 → 14 and 9999 → 16.
		if( 10000 <= int.Parse( m_StatusUI.BaseHP.text ) )
		{
			m_StatusUI.BaseHP.fontSize = 14;
		}
		else
		{
			m_StatusUI.BaseHP.fontSize = 16;
		}
		if( 10000 <= int.Parse( m_StatusUI.BaseATK.text ) )
		{
			m_StatusUI.BaseATK.fontSize = 14;
		}
		else
		{
			m_StatusUI.BaseATK.fontSize = 16;
		}
		if( 10000 <= int.Parse( m_StatusUI.BaseDEF.text ) )
		{
			m_StatusUI.BaseDEF.fontSize = 14;
		}
		else
		{
			m_StatusUI.BaseDEF.fontSize = 16;
		}

		m_StatusUI.SkillName.text = data.m_SkillName.ToString();
		m_StatusUI.SkillDesc.text = data.m_SkillDesc.ToString();
		// Skill IDs from 30000 up to 39999 show the attack-line icon, which loads asynchronously.
		// Any other ID hides it.
		if( 30000 <= data.m_SkillId && data.m_SkillId < 40000 )
		{
			m_StatusUI.AttackLineIcon.gameObject.SetActive( true );
			StartCoroutine( CoLoadAttackLineIcon( data.m_SkillId ) );
		}
		else
		{
			m_StatusUI.AttackLineIcon.gameObject.SetActive( false );
		}

		// コスチュームをモデルへ装着
		PlayerModelManager model = m_Unit.GetComponent<PlayerModelManager>();
		// The part is swapped only when the item is not already worn in any of the four slots.
		// CoLoadWait still runs either way.
		if( data.m_ItemId != model.HeadId &&
			data.m_ItemId != model.UpperId &&
			data.m_ItemId != model.UnderId &&
			data.m_ItemId != model.AccId )
		{
			// 装着
			Dictionary<int, string> changeData = new Dictionary<int, string>();
			changeData.Add( data.m_ItemId, data.m_FileName );
			model.ChangeParts( changeData, false );
			model.Restart();
		}
		StartCoroutine( CoLoadWait( model ) );
	}

	/// <summary>
	/// モデルの読み込みが終了するまで待機
	/// </summary>
	/// <returns>The load wait.</returns>
	/// <param name="modelManager">Model manager.</param>
	public IEnumerator CoLoadWait( PlayerModelManager modelManager )
	{
		// Blocks input while the model loads, then restarts it. It is public and used by
		// OnClick_CostumeTry after a try-on.
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;
		while( modelManager.Loading == true )
		{
			yield return null;
		}
		modelManager.Restart();
		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;
		yield return null;
	}

	private IEnumerator CoLoadAttackLineIcon( int id )
	{
		// Polls the load every frame and assigns the sprite only once the file work reports that
		// it has finished.
		Lib.FileWork work = Utility.GetLoadAttackLineIconInfo( id );
		while( work.IsLoadEnd() == false )
		{
			yield return null;
		}
		m_StatusUI.AttackLineIcon.sprite = work.Sprite;
	}

	/// <summary>
	/// 消費型アイテムの購入関係
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnClick_ConsumeBuy( GShopConsumeItemData data, GShopItemUIControl item )
	{
		// 連続で押せないようにする
		if( m_ActiveWindow_ConsumeBuy != null || m_ActiveWindow_CostumeBuy != null )
		{
			return;
		}
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f, false );

		int auditionId = UserData.GetInstance().AuditionID;
		// An AuditionID of -1 stops the purchase with a message asking the player to enter an
		// audition, before money is checked.
		if( auditionId == -1 )
		{
			m_ActiveWindow_ConsumeBuy = Manager.CreateGeneralWindow().gameObject;
			m_ActiveWindow_ConsumeBuy.GetComponent<GeneralWindowUIControl>().Title.text = MessageData.m_MSG_INFOTITLE;
			m_ActiveWindow_ConsumeBuy.GetComponent<GeneralWindowUIControl>().Message.text = MessageData.m_MSG_PLEASE_ENTER_AUDITION;
			return;
		}

		int inGameMoney = UserData.GetInstance().InGameMoney;
		if( inGameMoney < data.m_Price )
		{
			m_ActiveWindow_ConsumeBuy = Manager.CreateGeneralWindow().gameObject;
			m_ActiveWindow_ConsumeBuy.GetComponent<GeneralWindowUIControl>().Title.text = MessageData.m_MSG_INFOTITLE;
			m_ActiveWindow_ConsumeBuy.GetComponent<GeneralWindowUIControl>().Message.text = MessageData.m_MSG_ENOUGH_G;
			return;
		}

		if( m_ActiveWindow_ConsumeBuy != null )
		{
			return;
		}

		m_ActiveWindow_ConsumeBuy = GameObject.Instantiate( m_ConfirmUIPrefab ) as GameObject;
		GShopConfirmUIControl confirmUI = m_ActiveWindow_ConsumeBuy.GetComponent<GShopConfirmUIControl>();

		confirmUI.ConsumeInfo.SetActive( true );
		confirmUI.Title.text = data.m_ItemName;
		confirmUI.ConsumeIcon.sprite = item.Icon.sprite;
		// 購入ステータス
		confirmUI.BeforeStock.text = ( data.m_Stock - data.m_BuyNum ).ToString();
		confirmUI.AfterStock.text = ( ( data.m_Stock - data.m_BuyNum ) - 1 ).ToString();


		// ステータス系
		int beforeValue = 0;
		// The file name selects the stat colour and the current value. An unlisted name leaves
		// beforeValue at 0 and the colours unchanged.
		switch( data.m_FileName )
		{
			case "appeal" :
				confirmUI.BeforeValue.color = Utility.HexToColor32( GameId.Defines.m_TypeAppealColorHex );
				confirmUI.AfterValue.color = Utility.HexToColor32( GameId.Defines.m_TypeAppealColorHex );
				beforeValue = UserData.GetInstance().Appeal;
				break;

			case "dance" :
				confirmUI.BeforeValue.color = Utility.HexToColor32( GameId.Defines.m_TypeDanceColorHex );
				confirmUI.AfterValue.color = Utility.HexToColor32( GameId.Defines.m_TypeDanceColorHex );
				beforeValue = UserData.GetInstance().Dance;
				break;

			case "acting" :
				confirmUI.BeforeValue.color = Utility.HexToColor32( GameId.Defines.m_TypeActingColorHex );
				confirmUI.AfterValue.color = Utility.HexToColor32( GameId.Defines.m_TypeActingColorHex );
				beforeValue = UserData.GetInstance().Acting;
				break;

			case "song" :
				confirmUI.BeforeValue.color = Utility.HexToColor32( GameId.Defines.m_TypeSingerColorHex );
				confirmUI.AfterValue.color = Utility.HexToColor32( GameId.Defines.m_TypeSingerColorHex );
				beforeValue = UserData.GetInstance().Singer;
				break;
		}
		confirmUI.BeforeValue.text = beforeValue.ToString();
		// The preview adds the item's amount to the stat, e.g. Dance 120 + 5 → 125.
		confirmUI.AfterValue.text = ( beforeValue + data.m_ItemAmmount ).ToString();
		confirmUI.RequireG.text = data.m_Price.ToString( "N0" );
		confirmUI.BeforeG.text = inGameMoney.ToString( "N0" );
		confirmUI.AfterG.text = ( inGameMoney - data.m_Price ).ToString( "N0" );
		confirmUI.SetYESEvent(() => { StartCoroutine( CoBuyItem( data.m_Id, data.m_Price ) ); } );

		m_ActiveWindow_ConsumeBuy.transform.SetParent( Manager.GetPopUpCanvas().transform, false );
	}

	/// <summary>
	/// BGMの購入関係
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnClick_BgmBuy( GShopConsumeItemData data, GShopItemUIControl item )
	{
		// 連続で押せないようにする
		if( m_ActiveWindow_BgmBuy != null || m_ActiveWindow_CostumeBuy != null )
		{
			return;
		}
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f, false );

		int inGameMoney = UserData.GetInstance().InGameMoney;
		if( inGameMoney < data.m_Price )
		{
			m_ActiveWindow_BgmBuy = Manager.CreateGeneralWindow().gameObject;
			m_ActiveWindow_BgmBuy.GetComponent<GeneralWindowUIControl>().Title.text = MessageData.m_MSG_INFOTITLE;
			m_ActiveWindow_BgmBuy.GetComponent<GeneralWindowUIControl>().Message.text = MessageData.m_MSG_ENOUGH_G;
			return;
		}

		if( m_ActiveWindow_BgmBuy != null )
		{
			return;
		}

		m_ActiveWindow_BgmBuy = GameObject.Instantiate( m_ConfirmUIPrefab ) as GameObject;
		GShopConfirmUIControl confirmUI = m_ActiveWindow_BgmBuy.GetComponent<GShopConfirmUIControl>();
		confirmUI.PayInfo.transform.localPosition = new Vector3( 0.0f, -115.8f, 0.0f );
		confirmUI.ConsumeInfo.SetActive( true );
		confirmUI.Title.text = data.m_ItemName;
		confirmUI.ConsumeIcon.sprite = item.Icon.sprite;
		// 購入ステータス
		confirmUI.BeforeValue.text = data.m_Stock.ToString();
		// 購入時の説明を表示させない
		confirmUI.Notice.SetActive( false );
		confirmUI.RequireG.text = data.m_Price.ToString( "N0" );
		confirmUI.BeforeG.text = inGameMoney.ToString( "N0" );
		confirmUI.AfterG.text = ( inGameMoney - data.m_Price ).ToString( "N0" );
		confirmUI.AfterValue.text = ( data.m_Stock + data.m_BuyNum ).ToString();
		confirmUI.SetYESEvent(() => { StartCoroutine( CoBuyItem( data.m_Id, data.m_Price ) ); } );

		m_ActiveWindow_BgmBuy.transform.SetParent( Manager.GetPopUpCanvas().transform, false );
	}

	/// <summary>
	/// アイテムを購入する
	/// </summary>
	private IEnumerator CoBuyItem( int item_id, int price )
	{
		GeneralWindowUIControl window = null;
		// In offline mode the request is skipped and the code goes straight to the success
		// message, with money left unchanged.
		if( DebugManager.OfflineMode() == false )
		{
			ConnectionManager connectionManager = GameObject.FindObjectOfType<ConnectionManager>();
			WWWForm postData = new WWWForm();

			// ログイン情報用トークン
			postData.AddField( "token", PlayerPrefs.GetString( "token" ) );
			// 購入するアイテムのデータ
			postData.AddField( "item_id", item_id );

			// Requset!
			yield return StartCoroutine( connectionManager.Request( DataPath.APIServerAddress + "shop/buyGShopItem.php", postData, true ) );

			if( connectionManager.IsConnectionFailed == true )
			{
				yield break;
			}

			ObjectPacker packer = new ObjectPacker();

			// データ取得
			ConnectionResult<UserData> result = null;
			try {
				// A bad body is reported as E125, and a null result as E125 with "U", mirroring
				// the list request.
				result = packer.Unpack<ConnectionResult<UserData>>( connectionManager.GetResult().bytes );
			} catch(System.FormatException) {
				Debug.LogError( connectionManager.GetResult().text );
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, (ErrorCodeList.Message + ErrorCodeList.Code.E125), false ) );
				yield break;
			}

			// nullは想定外のエラーなので、戻る
			if( result == null )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, (ErrorCodeList.Message + ErrorCodeList.Code.E125 + "U"), false ) );
				yield break;
			}

			// switchで弾いてcase毎に分けられそうだが、一応
			if( result.m_Status.m_Code == 422 )
			{
				// 購入処理をしていなかった場合、
				window = Manager.CreateGeneralWindow();
				window.Title.text = MessageData.m_MSG_INFOTITLE;
				window.Message.text = ErrorCodeList.E422;

				while( window )
				{
					yield return null;
				}
				StartCoroutine( CoUpdateList() );
				yield break;
			}
			else if( result.m_Status.m_Code == 458 )
			{
				// 購入済みの場合、
				window = Manager.CreateGeneralWindow();
				window.Title.text = MessageData.m_MSG_INFOTITLE;
				window.Message.text = ErrorCodeList.E458;

				while( window )
				{
					yield return null;
				}
				StartCoroutine( CoUpdateList() );
				yield break;
			}

			// エラーチェックは共通
			if( result.m_Status.m_Code != 200 )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, (ErrorCodeList.Message + "E" + result.m_Status.m_Code), false ) );
				yield break;
			}

			UserData userData2 = UserData.GetInstance();
			// 所持金額を中身が入っていないため、仕方がなく減らしたものに設定
			userData2.InGameMoney = userData2.InGameMoney - price;

			// 値が-1だったら能力値は更新しない
			if( result.m_Data.Appeal != -1 )
			{
				// ユーザーテーブルを更新
				userData2.SetAppeal( result.m_Data.Appeal );
				userData2.SetDance( result.m_Data.Dance );
				userData2.SetActing( result.m_Data.Acting );
				userData2.SetSinger( result.m_Data.Singer );
			}
		}

		// 購入結果を表示
		string voice = SoundDataName.VoiceHome_GShopBuy_01;
		// The int overload's upper bound is exclusive, so this picks 0 or 1 and one of the two
		// voice lines.
		int no = UnityEngine.Random.Range( 0, 2 );
		switch( no )
		{
			case 0 :
				voice = SoundDataName.VoiceHome_GShopBuy_01;
				break;
			case 1 :
				voice = SoundDataName.VoiceHome_GShopBuy_02;
				break;
		}
		Lib.AudioManager.PlayVoice( SoundDataName.VoiceHome_CueSheetName, voice, 1.0f, -1 );

		// The success window is not waited on. The list reload starts at once and rebuilds the
		// rows behind it.
		window = Manager.CreateGeneralWindow();
		window.Title.text = MessageData.m_MSG_INFOTITLE;
		window.Message.text = MessageData.m_MSG_BUY_SUCCESS;

		StartCoroutine( CoUpdateList() );
	}

	/// <summary>
	/// コスチューム購入時のボタンイベント
	/// </summary>
	[System.Serializable]
	public class GShopCostumeItemButtonEvent
	{
		public GShopCostumeData m_Data;
		public GShopItemUIControl m_Item;
		public HomeScene_GShop m_SceneManager;

		public GShopCostumeItemButtonEvent( GShopCostumeData data, GShopItemUIControl item, HomeScene_GShop scene )
		{
			m_Data = data;
			m_Item = item;
			m_SceneManager = scene;
		}

		public void OnClickBuy()
		{
			// Forwards to the screen together with the row UI, whose icon sprite the confirm popup
			// reuses.
			m_SceneManager.OnClick_CostumeBuy( m_Data, m_Item );
		}

		public void OnClickTry()
		{
			// Try-on needs only the costume data.
			m_SceneManager.OnClick_CostumeTry( m_Data );
		}
	}

	/// <summary>
	/// 消費アイテム購入ボタンイベント
	/// </summary>
	[System.Serializable]
	public class GShopConsumeItemButtonEvent
	{
		public GShopConsumeItemData m_Data;
		public GShopItemUIControl m_Item;
		public HomeScene_GShop m_SceneManager;

		public GShopConsumeItemButtonEvent( GShopConsumeItemData data, GShopItemUIControl item, HomeScene_GShop scene )
		{
			m_Data = data;
			m_Item = item;
			m_SceneManager = scene;
		}

		public void OnClickBuy()
		{
			m_SceneManager.OnClick_ConsumeBuy( m_Data, m_Item );
		}
	}

	/// <summary>
	/// BGM購入ボタンイベント
	/// </summary>
	[System.Serializable]
	public class GShopBgmItemButtonEvent
	{
		public GShopConsumeItemData m_Data;
		public GShopItemUIControl m_Item;
		public HomeScene_GShop m_SceneManager;

		public GShopBgmItemButtonEvent( GShopConsumeItemData data, GShopItemUIControl item, HomeScene_GShop scene )
		{
			m_Data = data;
			m_Item = item;
			m_SceneManager = scene;
		}

		public void OnClickBuy()
		{
			m_SceneManager.OnClick_BgmBuy( m_Data, m_Item );
		}
	}
}

/*
 * Drives the VIP shop screen, in which tabs pick a rank, a server list is fetched and shown as
 * costume rows and other item rows, items can be tried on or bought, and the player model is
 * restored when the screen is left. ManualStart sets m_Unit and resets the panels, then starts
 * CoUpdate, which waits for CoUpdateList to rebuild the rows and then shows the player's rank
 * badge. Each row gets a small event object that routes its buttons back to OnClick_CostumeBuy,
 * OnClick_CostumeTry, OnClick_OtherBuy or OnClick_RankGuard. A confirm window's YES starts
 * CoBuyItem, which posts the purchase, deducts points locally and rebuilds the list. The members
 * share m_NowRefineType, m_Unit's PlayerModelManager, the open-window fields and the manager's
 * canvas group, which is disabled during loads to block input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using MsgPack;

/// <summary>
/// GショップのSceneManagerクラス
/// </summary>
public class HomeScene_VIPShop : MonoBehaviour
{
	/// <summary>
	/// Indexed by RefineType value, so both arrays need RefineType.MAX (5) entries, with button i
	/// and text i describing the same tab.
	/// </summary>
	[SerializeField]
	private Button[] m_ListButton = new Button[ ( int )RefineType.MAX ];
	[SerializeField]
	private Text[] m_ListButtonText = new Text[ ( int )RefineType.MAX ];

	[SerializeField]
	private GameObject m_UIMain = null;						// メインのUIオブジェクト

	[SerializeField]
	private HomeScene_BGManager m_BgManager = null;			// 背景管理クラス
	[SerializeField]
	private Sprite m_BgSprite = null;						// 背景の表示用スプライト

	/// <summary>
	/// Set only by ManualStart; ResetModelData, the try-on and the menu change all read its
	/// PlayerModelManager, so ManualStart must run before any of them.
	/// </summary>
	[Disable()]
	[SerializeField]
	private GameObject	m_Unit			= null;				// ユニット(プレイヤー)
	[SerializeField]
	private GameObject	m_UnitCamera	= null;				// ユニット表示用のカメラ
	[SerializeField]
	private GameObject	m_UnitCameraManager = null;			// ユニット表示用のカメラマネージャー

	[SerializeField]
	private PointUIControl m_PointUI = null;				// 無料、有料のポイント表示を行うクラス

	[SerializeField]
	private GShopStatusUIControl m_StatusUI = null;			// ステータス表示を行うクラス

	[SerializeField]
	private GameObject m_ShopListParent = null;				// コスチュームのアイテムUIを複製するときの親オブジェクト
	[SerializeField]
	private GameObject m_ShopItemUIPrefab = null;			// コスチュームのアイテムUI複製用のプレハブオブジェクト
	[SerializeField]
	private GameObject m_ConfirmUIPrefab = null;			// アイテム購入ウィンドウ表示用のプレハブオブジェクト
	[SerializeField]
	private GameObject m_ShopOtherItemUIPrefab = null;		// その他のアイテムUI複製用のプレハブオブジェクト

	/// <summary>
	/// Sent to the server as vip_rank = value + 1, so Rank1 (0) requests the rank 1 list and Rank5
	/// (4) requests rank 5.
	/// </summary>
	[SerializeField]
	private RefineType m_NowRefineType = RefineType.Rank1;	// どの商品リストを選択しているか

	[SerializeField]
	private int m_VipRank = 0; // ガチャを引くときのvipランク

	/// <summary>
	/// Checked by OnClick_TopMenu. It becomes true as soon as ManualStart returns, while the list
	/// from CoUpdate is still loading.
	/// </summary>
	private bool m_IsEndManualStart = false;				// このクラスのManualStart関数を終えたかどうか
	[SerializeField]
	private GameObject m_RankBackVip;
	[SerializeField]
	private GameObject[] m_VipRankObj;
	[SerializeField]
	private Text m_NextRankText;
	[SerializeField]
	private Text m_LisetDate;
	private HomeSceneManager	m_Manager = null;			// メインのSceneManager

	/// <summary>
	/// True while CoResetCostumeAndChangeMenu runs, so a second top-menu tap cannot start another
	/// restore and menu change.
	/// </summary>
	private bool m_IsProcessResetAndChange = false;			// モデルを呼び出しているかどうか
	/// <summary>
	/// While this refers to a live window, OnClick_CostumeBuy returns early. Unity's null
	/// comparison treats a destroyed window as null, so the block lifts when the window is closed.
	/// </summary>
	private GameObject m_ActiveWindow_CostumeBuy = null;		// コスチューム購入時に表示するウィンドウ
	/// <summary>
	/// Holds the window opened by OnClick_OtherBuy. That method also checks the costume window, so
	/// only one purchase window of either kind is open at a time.
	/// </summary>
	private GameObject m_ActiveWindow_BgmBuy = null;		// BGM購入時に表示するウィンドウ

	// m_Managerのゲッター
	// チュートリアル表示時に使用するオブジェクトは事前にそのシーンで一番最初に動くスクリプトにいれておく
	private HomeSceneManager Manager
	{
		get
		{
			// Looked up once on the same GameObject and cached for later calls.
			if( m_Manager == null )
			{
				m_Manager = GetComponent<HomeSceneManager>();
			}
			return m_Manager;
		}
	}

	private IEnumerator CoTutorial()
	{
		bool tutorialFlag = false;
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so a player who has never finished this
		// tutorial reads as 0 here and in CoUpdateList.
		if( PlayerPrefs.GetInt( GameId.TutorialType.VipShop.ToString() ) == 0 )
		{
			IEnumerator finishDBTutorial = Manager.CoEndTutorial( GameId.TutorialType.VipShop );
			yield return null;
		}
		if( tutorialFlag )
		{
			string tutorialName = string.Format( "vipshop_{0:D2}", 1 );
			StartCoroutine( Manager.CoTutorial( tutorialName ) );
		}
	}

	/// <summary>
	/// GShopシーンの遷移時に呼ばれる
	/// </summary>
	public void ManualStart( GameObject unit )
   	{
		// Started before the UI is set up. The tutorial itself is started at the end of
		// CoUpdateList.
		StartCoroutine(CoTutorial());

		m_IsEndManualStart = false;								// 未完了
		// BGMで表示するオブジェクト
		m_UIMain.SetActive( true );

		// 背景画像の表示変更
		m_BgManager.ChangeSprite( m_BgSprite );
		// ステータス表示を隠す
		m_StatusUI.ItemName.text = string.Empty;
		// The status panel is cleared on each entry so that a try-on from a previous visit does
		// not stay on screen.
		m_StatusUI.BaseHP.text = string.Empty;
		m_StatusUI.BaseATK.text = string.Empty;
		m_StatusUI.BaseDEF.text = string.Empty;
		m_StatusUI.UpgradeHPBase.SetActive( false );
		m_StatusUI.UpgradeATKBase.SetActive( false );
		m_StatusUI.UpgradeDEFBase.SetActive( false );
		m_StatusUI.SkillName.text = string.Empty;
		m_StatusUI.SkillDesc.text = string.Empty;
		m_StatusUI.AttackLineIcon.gameObject.SetActive( false );

		// ユニット情報を取得
		m_Unit = unit;

		// ManualEnd clears this Animator flag again unless the next menu is Costume, Gacha or
		// GShop.
		m_UnitCamera.GetComponent<Animator>().SetBool( "CostumeCheck", true );

		// Each visit starts on the first tab, whatever tab was chosen last time.
		m_NowRefineType = RefineType.Rank1;

		// The selected tab gets the swapped image and the G highlight colour, and every other tab
		// goes back to white text.
		for( int i = 0; i < ( int )RefineType.MAX; ++i )
		{
			if( ( int )m_NowRefineType == i )
			{
				m_ListButton[i].GetComponent<Lib.ImageSwap>().SetSwapCondition( true );
				m_ListButtonText[i].color = Utility.HexToColor32( GameId.Defines.m_GColorHex );
			}
			else
			{
				m_ListButton[i].GetComponent<Lib.ImageSwap>().SetSwapCondition( false );
				m_ListButtonText[i].color = Color.white;
			}
		}

		// Not awaited: the list and rank badge fill in over the following frames.
		StartCoroutine( CoUpdate() );
		m_IsEndManualStart = true;								// 完了
		m_IsProcessResetAndChange = false;
	}

	/// <summary>
	/// 服のランクで商品リスト変更ボタンを押された時に呼ばれる
	/// </summary>
	public void OnClick_RefineButton( int refineType )
	{
		// The int comes from the button's click binding and is not range-checked. A value outside
		// 0–4 highlights no tab but is still sent as vip_rank.
		m_NowRefineType = ( RefineType )refineType;

		for( int i = 0; i < ( int )RefineType.MAX; ++i )
		{
			if( refineType == i )
			{
				m_ListButton[i].GetComponent<Lib.ImageSwap>().SetSwapCondition( true );
				m_ListButtonText[i].color = Utility.HexToColor32( GameId.Defines.m_GColorHex );
			}
			else
			{
				m_ListButton[i].GetComponent<Lib.ImageSwap>().SetSwapCondition( false );
				m_ListButtonText[i].color = Color.white;
			}
		}

		// Each tab press starts a full refetch. CoUpdateList first destroys the existing rows, so
		// the list is rebuilt from scratch.
		StartCoroutine( CoUpdate() );
	}

	/// <summary>
	/// Waits for the list rebuild to finish, so UserData has been refreshed by LoadUpdateUserInfo
	/// before the rank and next-rank points are read.
	/// </summary>
	private IEnumerator CoUpdate()
    {
		// ランク、残りポイントの表示
		yield return StartCoroutine( CoUpdateList() );
		int vipRank = UserData.GetInstance().VipRank; 
		int nextPoint = UserData.GetInstance().NextVipExp;
		// At rank 0 the rank backing and badges are left as they were.
		if ( vipRank > 0 )
		{
			m_RankBackVip.SetActive( true );
			// Only the badge at index vipRank - 1 is shown; for example, rank 3 shows
			// m_VipRankObj[2] and hides the others.
			for (int i = 0; i < m_VipRankObj.Length; i++ )
			{
				if ( vipRank - 1 == i ) m_VipRankObj[i].SetActive( true );
				else m_VipRankObj[i].SetActive( false );
			}
		}
		// Rank 5 or higher shows the cap message instead of the points to the next rank.
		if ( vipRank >= 5 )
		{
			m_NextRankText.text = "<size=16><color=#ff6363ff>VIPランク上限達成！</color></size>";
		}
		else
		{
			m_NextRankText.text = "次ランクまで " + "<size=16>" + nextPoint.ToString () + "</size> ポイント";
		}
	}

	/// <summary>
	/// Disables interaction and raycasts on the shared canvas group while rows are built. They are
	/// re-enabled at the end of this coroutine.
	/// </summary>
	private IEnumerator CoUpdateList()
	{
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		// 残りポイントの更新
		m_PointUI.UpdatePoint();

		// 中身を空にしておく
		m_ShopListParent.transform.DestroyChildren();

		// In offline mode the request and row building are skipped, and only the tutorial check
		// and input re-enable run.
		if( !DebugManager.OfflineMode() )
		{
			// コネクションマネージャーを取得
			ConnectionManager connectionManager = GameObject.FindObjectOfType<ConnectionManager>();
			
			// リクエストを送る
			WWWForm postData = new WWWForm();
			postData.AddField( "token", PlayerPrefs.GetString( "token" ) );
			// The tab index is 0-based but the server rank is 1-based, hence + 1.
			postData.AddField( "vip_rank", ( int )m_NowRefineType + 1);

			// httpクエリを非同期で送ってコールバック
			yield return StartCoroutine( connectionManager.Request( DataPath.APIServerAddress + "shop/getVIPShopList.php", postData ) );
			
			// Returns without building rows.
			if( connectionManager.IsConnectionFailed )							// 通信状態が悪い
			{
				yield break;
			}

			// The MessagePack body is unpacked into the costume and other item lists. A
			// FormatException shows error E124, and a null result shows E124 with a U suffix.
			ObjectPacker packer = new ObjectPacker();														
			ConnectionResult<VIPShopData> result = null;
			try
			{
				result = packer.Unpack< ConnectionResult< VIPShopData>>( connectionManager.GetResult().bytes );
			}
			catch( System.FormatException )
			{
				// ソースの不良・・
				Debug.LogError( connectionManager.GetResult().text );

				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E124 ) );
				yield break;
			}

			// A body that unpacks to null is reported separately from a parse failure by the U
			// suffix.
			if( result == null )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E124 + "U" ) );
				yield break;
			}

			// 検査
			if( result.m_Status.m_Code != 200 )
			{
				// Any status other than 200 is shown as E followed by the server's code, for
				// example E403.
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code ) );
				yield break;
			}

			// ユーザー情報を更新する
			m_Manager.LoadUpdateUserInfo();

			// ユーザーデータを取得
			UserData userData = UserData.GetInstance();

				// コスチューム商品の表示を行う
				for( int i = 0; i < result.m_Data.m_CostumeItemList.Length; ++i )
				{

				// One row per costume entry. The loop yields on each icon load, so rows appear one
				// by one after their icons arrive.
				GameObject ob = GameObject.Instantiate( m_ShopItemUIPrefab ) as GameObject;

					VIPShopItemUIControl item = ob.GetComponent<VIPShopItemUIControl>();

				// アイテムのアイコンを表示する
				yield return StartCoroutine( Utility.CoLoadItemIcon( ( Sprite arg ) =>
				{
					// The callback runs when the icon loads; item is declared inside the loop, so
					// each callback fills its own row.
					item.Icon.sprite = arg;
				},
																		result.m_Data.m_CostumeItemList[i].m_ItemId,
																		result.m_Data.m_CostumeItemList[i].m_FileName,
																		result.m_Data.m_CostumeItemList[i].m_ItemType ) );

				// Currency icon name: pay type 0 uses "evoluta" and every other pay type uses
				// "mangan".
				string money = null;

				// 購入できるお金を選んで表示
				if( result.m_Data.m_CostumeItemList[i].m_PayType == 0 )
				{
					money = "evoluta";
				}
				else
				{
					money = "mangan";
				}

				// The second load fetches the currency icon as a Money type item with id 0.
				yield return StartCoroutine( Utility.CoLoadItemIcon( ( Sprite arg ) =>
				{
					item.PayType.sprite = arg;
				},
				0,
				money,
				(int)ItemData.ItemType.Money ) );

				// 購入可能なランク制限になっている
				if (result.m_Data.m_CostumeItemList[i].m_VipRank <= userData.VipRank)
				{
					// The rank lock overlay hides when the item's rank is at or below the
					// player's; an item at rank 3 stays locked for a rank 2 player.
					item.VIPRankBrock.SetActive(false);
				}
				else
				{
					item.VIPRankBrock.SetActive(true);
				}

				// あと何日かを求める処理
				if( result.m_Data.m_CostumeItemList[ i ].m_EndDate == "0000-00-00 00:00:00" )
				{
						// An end date equal to the all-zero timestamp string shows the
						// restock-tomorrow text instead of a date.
						item.EndDate.text = "次の入荷は<size=18>明日</size>！";
					}
				else
				{
						item.EndDate.text = "<size=18>" + result.m_Data.m_CostumeItemList[i].m_EndDate + " </size>まで！";
					}

				item.ItemName.text = result.m_Data.m_CostumeItemList[i].m_ItemName;

				// N0 adds group separators in the current culture, for example 12000 becomes
				// "12,000".
				item.Cost.text = result.m_Data.m_CostumeItemList[i].m_Price.ToString( "N0" );

				// ★追加 コスチュームのレベルを表示する
				item.Level.gameObject.SetActive( true );
				// D2 pads to two digits, so level 5 shows as "Lv05".
				item.Level.text = "Lv" + result.m_Data.m_CostumeItemList[i].m_Level.ToString( "D2" );

				// ピックアップ商品だったら
				if( result.m_Data.m_CostumeItemList[i].m_PickUpIcon != string.Empty )
				{
					item.PickUpIcon.SetActive( true );
				}
				else
				{
					item.PickUpIcon.SetActive( false );
				}

				// 完売だったら
				if( result.m_Data.m_CostumeItemList[i].m_SoldOut )
				{
					item.SoldOut.SetActive( true );
				}
				else
				{
					item.SoldOut.SetActive( false );
				}

				// ★追加 レベルが最大になったら
				if( result.m_Data.m_CostumeItemList[i].m_Level > 99 )
				{
					// Above level 99 the row shows as sold out with MAX, which overrides the
					// SoldOut flag and level text set just above.
					item.SoldOut.SetActive( true );
					item.Level.text = "MAX";
				}

				// Each row gets its own event object holding that entry and row, so the listeners
				// below do not capture the loop variable i.
				GShopCostumeItemButtonEvent buttonEvent = new GShopCostumeItemButtonEvent
															(
																result.m_Data.m_CostumeItemList[i],
																item,
																this
															);

				// ボタンイベントを設定
				item.RankGuardButton.onClick.AddListener( buttonEvent.OnClickRankGuard );
				item.BuyButton.onClick.AddListener( buttonEvent.OnClickBuy );
				item.TryButton.onClick.AddListener( buttonEvent.OnClickTry );

				// worldPositionStays false keeps the prefab's local layout under the list parent.
				ob.transform.SetParent( m_ShopListParent.transform, false );
			}
			
			// BGM商品を表示する
			for( int i = 0; i < result.m_Data.m_OtherItemList.Length; ++i )
			{
				// ★追加 IDが0なら商品ではないので作成しない
				if( result.m_Data.m_OtherItemList[i].m_Id == 0 ) continue;
				// Other items are built the same way as costumes, but entries with id 0 are
				// skipped above.
				GameObject ob = GameObject.Instantiate( m_ShopOtherItemUIPrefab ) as GameObject;

				VIPShopOtherItemUIControl item = ob.GetComponent<VIPShopOtherItemUIControl>();

				// アイテムのアイコンを表示する
				yield return StartCoroutine( Utility.CoLoadItemIcon( ( Sprite arg ) =>
																	{
																		item.Icon.sprite = arg;
				},
																		result.m_Data.m_OtherItemList[i].m_ItemId,
																		result.m_Data.m_OtherItemList[i].m_FileName,
																		result.m_Data.m_OtherItemList[i].m_ItemType ) );

				string money = null;

				// 購入できるお金を選んで表示
				if( result.m_Data.m_OtherItemList[i].m_PayType == 0 )
				{
					money = "evoluta";
				}
				else
				{
					money = "mangan";
				}

				yield return StartCoroutine( Utility.CoLoadItemIcon( ( Sprite arg ) =>
				{
					item.PayType.sprite = arg;
				},
				0,
				money,
				(int)ItemData.ItemType.Money ) );

				// 購入可能なランク制限になっている
				if (result.m_Data.m_OtherItemList[i].m_VipRank <= userData.VipRank)
				{
					item.VIPRankBrock.SetActive(false);
				}
				else
				{
					item.VIPRankBrock.SetActive(true);
				}

				// あと何日かを求める処理
				if( result.m_Data.m_OtherItemList[ i ].m_EndDate == "0000-00-00 00:00:00" )
				{
						item.EndDate.text = "次の入荷は<size=18> 明日</size>！";
					}
				else
				{
						item.EndDate.text = "<size=18>" + result.m_Data.m_OtherItemList[i].m_EndDate + " </size>まで！";
					}

				item.ItemName.text = result.m_Data.m_OtherItemList[i].m_ItemName;
				// With stock set, the cost line adds the remaining count stock - bought; stock 10
				// with 3 bought shows 残り7個.
				if( result.m_Data.m_OtherItemList[i].m_Stock > 0 )
				{
					item.Cost.text = result.m_Data.m_OtherItemList[i].m_Price.ToString( "N0" ) + "　　" + "残り" + ( result.m_Data.m_OtherItemList[i].m_Stock - result.m_Data.m_OtherItemList[i].m_BuyNum ).ToString( "N0" ) + "個";
				}
				else
				{
					item.Cost.text = result.m_Data.m_OtherItemList[i].m_Price.ToString( "N0" );
				}

				// ★追加 BGMにレベルの表示は不要
				item.Level.gameObject.SetActive( false );

				// ★追加 BGMにお試しボタンは不要
				item.TryButton.gameObject.SetActive( false );
				// Other items have no try-on, so both the button and its screen are hidden.
				item.TryButtonScreen.SetActive( false );

				// ピックアップ商品だったら
				if( result.m_Data.m_OtherItemList[i].m_PickUpIcon != string.Empty )
				{
					item.PickUpIcon.SetActive( true );
				}
				else
				{
					item.PickUpIcon.SetActive( false );
				}

				GShopBgmItemButtonEvent buttonEvent = new GShopBgmItemButtonEvent
														(
															result.m_Data.m_OtherItemList[i],
															item,
															this
														);

				// ボタンの設定
				item.RankGuardButton.onClick.AddListener( buttonEvent.OnClickRankGuard );
				// A sold-out item never gets a buy listener, so its buy button does nothing.
				if( result.m_Data.m_OtherItemList[i].m_SoldOut )
				{
					item.SoldOut.SetActive( true );
				}
				else
				{
					item.BuyButton.onClick.AddListener( buttonEvent.OnClickBuy );
				}
				// Owned non-consumable items are shown as sold out, and the cost text is reset to
				// the bare price, dropping the remaining-stock suffix.
				if( 0 < result.m_Data.m_OtherItemList[i].m_ItemNum && result.m_Data.m_OtherItemList[i].m_ItemType != (int)ItemData.ItemType.Consumption ){
					item.SoldOut.SetActive(true);
					item.Cost.text = result.m_Data.m_OtherItemList[i].m_Price.ToString("N0");
				}

				ob.transform.SetParent( m_ShopListParent.transform, false );
			}
			// m_RankResetDate from the server is shown as is, without date parsing.
			m_LisetDate.text = "次のランクリセットは" + result.m_Data.m_RankResetDate + "！";
			// A normalized vertical position of 1 scrolls the list parent's ScrollRect back to the
			// top.
			m_ShopListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		}
		// The tutorial runs only if CoEndTutorial finished with a true value as its last yielded
		// Current; otherwise tutorialFlag stays false.
		bool tutorialFlag = false;
		
		if ( PlayerPrefs.GetInt( GameId.TutorialType.VipShop.ToString() ) == 0 )
		{
			IEnumerator finishDBTutorial = Manager.CoEndTutorial( GameId.TutorialType.VipShop );
			yield return StartCoroutine( finishDBTutorial );
			// Stored as 1 whatever CoEndTutorial returned, so this check does not run again for
			// this player.
			PlayerPrefs.SetInt( GameId.TutorialType.VipShop.ToString(), 1 );
			tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
		}
		if( tutorialFlag )
		{
			string tutorialName = string.Format( "vipshop_{0:D2}", 1 );
			StartCoroutine( Manager.CoTutorial( tutorialName ) );
		}

		// Input is restored only when this point is reached.
		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// GShopシーンを抜ける時に呼ばれる
	/// </summary>
	public void ManualEnd(GameId.MenuID nextId )
   	{
		// 中身を空にしておく
		m_ShopListParent.transform.DestroyChildren();

		// 実行中の処理が終わらないとシーンを終られないため、全処理を止める
		StopAllCoroutines();

		// 外観を編成中の衣装に戻しておく
		ResetModelData();

		// The costume component is optional on this GameObject; if present its swipe state is
		// reset.
		HomeScene_Costume costume = GetComponent<HomeScene_Costume>();
		if( costume )
		{
			costume.SwipeReset();
		}

		// When the next menu is Costume, Gacha or GShop the camera is left in its costume view;
		// any other menu turns it back.
		bool IsOpen = true;
		if(nextId == GameId.MenuID.Costume|| nextId == GameId.MenuID.Gacha || nextId == GameId.MenuID.GShop)
		{
			IsOpen = false;
		}

		if (IsOpen)
		{
			m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", false);
			// Rotates the camera manager to a fixed angle over 0.25 s, ignoring time scale so it
			// also runs while paused.
			iTween.RotateTo(m_UnitCameraManager, iTween.Hash("rotation", new Vector3(0, 348.5f, 0), "time", 0.25f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));

		}

		// 呼び出し完了
		m_UIMain.SetActive( false );

		// 背景画像を初期状態へ戻す
		m_BgManager.Reset();
	}

	/// <summary>
	/// 外観を編成中の衣装に戻しておく
	/// </summary>
	public void ResetModelData()
	{
		// Only slots whose worn costume differs from the equipped data in UserData are put in the
		// dictionary. Dictionary.Add throws ArgumentException if two differing slots carry the
		// same costume ID.
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();

		Dictionary<int, string> costumeData = new Dictionary<int, string>();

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

		// Applies the collected parts, which may be none, then restarts the model.
		modelManager.ChangeParts( costumeData, false );
		modelManager.Restart();
	}

	public void  ManualUpdate()
    {
		// Forwards the per-frame camera update to the costume component when present; otherwise it
		// does nothing.
		HomeScene_Costume costume = GetComponent<HomeScene_Costume>();
		if( costume )
		{
			costume.ManualCameraUpdate();
		}
	}

	/// <summary>
	/// コスチュームを元に戻して、メニュー変更を行う
	/// </summary>
	private IEnumerator CoResetCostumeAndChangeMenu( System.Action< int > changeMenuDelegate, int id )
	{
		// 変更処理中
		m_IsProcessResetAndChange = true;

		// 変更後のデータ格納
		Dictionary<int, string> costumeData = new Dictionary<int, string>();

		// Builds the same slot-difference dictionary as ResetModelData, with the same
		// duplicate-key rule.
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
		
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
		
		// 変更するデータがあったら
		if( costumeData.Count != 0 )
		{
			// Restores the costume with animation sync only when a slot differs; otherwise it goes
			// straight to the menu change.
			yield return StartCoroutine( ChangeCostume_AnimatorSync( costumeData ) );
		}

		yield return null;

		// メニューを変更する
		changeMenuDelegate( id );

		// The menu change runs a frame after restoring, and the busy flag is cleared one frame
		// after that.
		yield return null;

		// 変更処理完了
		m_IsProcessResetAndChange = false;

		// Together with OnClick_TopMenu, this path makes sure the menu changes only after the
		// model is back in its equipped costume.
		yield break;
	}

	/// <summary>
	/// コスチュームを変更する
	/// </summary>
	private IEnumerator ChangeCostume_AnimatorSync( Dictionary<int, string> costumeData )
	{
		// Keeps new parts in step with the old pose: it saves the old animators' states, swaps the
		// parts, then replays those states.
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();

		List<GameObject> oldObjList = modelManager.GetObjectList();

		List<AnimatorStateInfo> infoList = new List<AnimatorStateInfo>();

		for( int i = 0; i < oldObjList.Count; ++i )
		{
			Animator anim = oldObjList[i].GetComponent<Animator>();

			// Records the layer 0 state of each old part. Every object from GetObjectList needs an
			// Animator here.
			infoList.Add( anim.GetCurrentAnimatorStateInfo( 0 ) );
		}
		
		// Input stays blocked until the new parts finish loading.
		modelManager.ChangeParts( costumeData, true );

		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		while( modelManager.Loading )
		{
			yield return null;
		}
		
		modelManager.Restart();

		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;


		List<GameObject> newObjList = modelManager.GetObjectList();
		for( int i = 0; i < newObjList.Count; ++i )
		{
			Animator anim = newObjList[i].GetComponent<Animator>();

			// If there are more new parts than saved states, the extras use the first saved state;
			// for example, 2 old and 3 new means the third plays infoList[0].
			if( infoList.Count < ( i + 1 ) )
			{
				anim.Play( infoList[0].shortNameHash, 0, 0.0f );
			}
			else
			{
				anim.Play( infoList[i].shortNameHash, 0, 0.0f );
			}
		}

		// Waits one tenth of the first saved clip's length, for example 0.15 s for a 1.5 s clip.
		// This needs at least one old part.
		yield return new WaitForSeconds( infoList[0].length / 10.0f );

		for( int i = 0; i < newObjList.Count; ++i )
		{
			Animator anim = newObjList[i].GetComponent<Animator>();
			// Waits until each animator is past the first 10% of its current loop, then one frame
			// more, before the meshes are shown again.
			while( ( anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime % 1.0f ) < 0.1f )
			{
				yield return null;
			}

			// 1フレーム余分に待つ
			yield return null;
		}

		// メッシュを再表示
		modelManager.SetRendererEnabled( true, true );
	}

	/// <summary>
	/// 上部メニューを変更するボタンを押した時に呼ばれる
	/// </summary>
	public void OnClick_TopMenu( int id )
	{
		// 処理中なら戻す
		if( !m_IsEndManualStart )
		{
			// Ignored until ManualStart has run.
			return;
		}

		// 変更処理中
		if( m_IsProcessResetAndChange )
		{
			return;
		}

		// The delegate runs only after the costume has been restored inside the coroutine.
		StartCoroutine( CoResetCostumeAndChangeMenu( Manager.OnClick_TopMenu, id ) );
	}

	/// <summary>
	/// コスチュームを購入する時に呼ばれる
	/// </summary>
	public void OnClick_CostumeBuy( VIPShopCostumeData data, VIPShopItemUIControl item )
	{
		// Only one costume purchase window can be open at a time.
		if( m_ActiveWindow_CostumeBuy != null )
		{
			return;
		}

		// 選択音
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144 );

		// 所持G
		int havingPoint = UserData.GetInstance().PaidPoint;

		// 必要G
		int requirePoint = data.m_Price;

		// The costume check always compares the price against PaidPoint.
		if( havingPoint < requirePoint )
		{
			// The shortfall window is stored as the active costume window, so buy taps are ignored
			// until it closes.
			GeneralWindowUIControl window = Manager.CreateGeneralWindow();

			// 現在追加されているコスチューム
			m_ActiveWindow_CostumeBuy = window.gameObject;

			window.Title.text = MessageData.m_MSG_INFOTITLE;
			// Pay types other than 0 and 1 leave the message text as the window created it.
			switch( data.m_PayType )
			{
				case 0:
					window.Message.text = MessageData.m_MSG_ENOUGH_EVOLUTA;
					break;

				case 1:
					window.Message.text = MessageData.m_MSG_ENOUGH_MANGAN;
					break;
			}

			return;
		}

		// 確認画面を作る
		m_ActiveWindow_CostumeBuy =  GameObject.Instantiate( m_ConfirmUIPrefab ) as GameObject;

		// The confirm prefab must carry VIPShopConfirmUIControl.
		VIPShopConfirmUIControl confirmWindow = m_ActiveWindow_CostumeBuy.GetComponent<VIPShopConfirmUIControl>();

		confirmWindow.CostumeInfo.SetActive( true );

		confirmWindow.Title.text = data.m_ItemName;

		confirmWindow.CostumeIcon.sprite = item.Icon.sprite;

		// A base HP of -1 is treated as a first purchase: the upgrade stats are shown on both
		// sides, the per-stat upgrade rows are hidden and the level shows Lv0 to Lv1.
		if (data.m_BaseHP == -1)
		{
			Debug.Log("どこ");
			confirmWindow.NowHP.text = data.m_UpgradeHP.ToString();
			confirmWindow.NowATK.text = data.m_UpgradeATK.ToString();
			confirmWindow.NowDEF.text = data.m_UpgradeDEF.ToString();

			confirmWindow.NextHP.text = data.m_UpgradeHP.ToString();
			confirmWindow.NextATK.text = data.m_UpgradeATK.ToString();
			confirmWindow.NextDEF.text = data.m_UpgradeDEF.ToString();

			confirmWindow.ItemLevel.text = "Lv" + data.m_Level;

			confirmWindow.LevelUp.SetActive(false);
			for (int i = 0; i < confirmWindow.UpgradeData.Length; i++)
			{
				confirmWindow.UpgradeData[i].SetActive(false);
			}
			confirmWindow.LevelUp.SetActive(true);
			confirmWindow.BeforeLevel.text = "Lv0";
			confirmWindow.AfterLevel.text = "Lv1";
		}
		else
		{
			// Otherwise it shows an upgrade from level m_Level - 1 to m_Level; for example,
			// m_Level 4 shows Lv3 to Lv4.
			confirmWindow.NowHP.text = data.m_BaseHP.ToString();
			confirmWindow.NowATK.text = data.m_BaseATK.ToString();
			confirmWindow.NowDEF.text = data.m_BaseDEF.ToString();

			confirmWindow.NextHP.text = data.m_UpgradeHP.ToString();
			confirmWindow.NextATK.text = data.m_UpgradeATK.ToString();
			confirmWindow.NextDEF.text = data.m_UpgradeDEF.ToString();

			// A stat that rises after the upgrade uses the status-up colour, and an unchanged or
			// lower stat uses black.
			if (data.m_BaseHP < data.m_UpgradeHP)
			{
				confirmWindow.NextHP.color = Utility.HexToColor32(GameId.Defines.m_StatusUpColorHex);
			}
			else
			{
				confirmWindow.NextHP.color = Utility.HexToColor32(GameId.Defines.m_BlackColorHex);
			}
			if (data.m_BaseATK < data.m_UpgradeATK)
			{
				confirmWindow.NextATK.color = Utility.HexToColor32(GameId.Defines.m_StatusUpColorHex);
			}
			else
			{
				confirmWindow.NextATK.color = Utility.HexToColor32(GameId.Defines.m_BlackColorHex);
			}
			if (data.m_BaseDEF < data.m_UpgradeDEF)
			{
				confirmWindow.NextDEF.color = Utility.HexToColor32(GameId.Defines.m_StatusUpColorHex);
			}
			else
			{
				confirmWindow.NextDEF.color = Utility.HexToColor32(GameId.Defines.m_BlackColorHex);
			}

			confirmWindow.ItemLevel.gameObject.SetActive( false );
			confirmWindow.LevelUp.SetActive(true);
			for (int i = 0; i < confirmWindow.UpgradeData.Length; i++)
			{
				confirmWindow.UpgradeData[i].SetActive(true);
			}
			confirmWindow.BeforeLevel.text = "Lv" + (data.m_Level - 1);
			confirmWindow.AfterLevel.text = "Lv" + (data.m_Level);
		}

		confirmWindow.InfoTextCostume.text = "\n" + data.m_Info;
		confirmWindow.RequireG.text = data.m_Price.ToString( "N0" );
		confirmWindow.BeforeG.text = havingPoint.ToString( "N0" );
		// The price is at most the points held here, so the remaining balance shown is not
		// negative.
		confirmWindow.AfterG.text = ( havingPoint - data.m_Price ).ToString( "N0" );

		// A stock of 99 or more is counted by level: remaining = 99 - (level - 1), so level 4
		// shows 96 before and 95 after.
		if( 99 <= data.m_Stock )
		{
			int nowStock = ( 99 - ( data.m_Level - 1 ) );
			confirmWindow.BeforeStock.text = ( nowStock ).ToString();
			confirmWindow.AfterStock.text = ( nowStock - 1 ).ToString();
		}
		else
		{
			// Otherwise remaining = stock - bought; for example, stock 10 with 3 bought shows 7
			// before and 6 after.
			int nowStock = data.m_Stock - data.m_BuyNum;
			confirmWindow.BeforeStock.text = ( nowStock ).ToString();
			confirmWindow.AfterStock.text = ( nowStock - 1 ).ToString();
		}

		confirmWindow.SetYESEvent( () =>
									{
										// Only the id, price and pay type are captured, and the
										// purchase runs as a coroutine on this component.
										StartCoroutine( CoBuyItem( data.m_Id, data.m_Price, data.m_PayType ) );	// コルーチンを使用
			} );
		
		// Placed under the popup canvas with its local layout kept.
		m_ActiveWindow_CostumeBuy.transform.SetParent( Manager.GetPopUpCanvas().transform, false );
	}

	/// <summary>
	/// コスチュームを試着する時に呼ばれる
	/// </summary>
	public void OnClick_CostumeTry( VIPShopCostumeData data )
	{
		// 選択音
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143 );
		
		// 仮で作成中の衣装の効果を表示する
		m_StatusUI.ItemName.text = data.m_ItemName;

		
		Debug.Log(data);
		Debug.Log(data.m_FileName);
		Debug.Log(data.m_SkillId);
		Debug.Log(data.m_UpgradeATK);

		// The -1 base HP case shows the upgrade values as base stats with no upgrade rows, as in
		// the first-purchase confirm.
		if ( data.m_BaseHP == -1 )
		{
			Debug.Log( data );
			m_StatusUI.BaseHP.text = data.m_UpgradeHP.ToString();
			m_StatusUI.BaseATK.text = data.m_UpgradeATK.ToString();
			m_StatusUI.BaseDEF.text = data.m_UpgradeDEF.ToString();

			m_StatusUI.UpgradeHPBase.SetActive( false );
			m_StatusUI.UpgradeATKBase.SetActive( false );
			m_StatusUI.UpgradeDEFBase.SetActive( false );
		}
		else
		{
			Debug.Log( data );
			m_StatusUI.BaseHP.text = data.m_BaseHP.ToString();
			m_StatusUI.BaseATK.text = data.m_BaseATK.ToString();
			m_StatusUI.BaseDEF.text = data.m_BaseDEF.ToString();

			m_StatusUI.UpgradeHPBase.SetActive( true );
			m_StatusUI.UpgradeATKBase.SetActive( true );
			m_StatusUI.UpgradeDEFBase.SetActive( true );

			// A rising stat uses the status-up colour, the same rule as the costume confirm
			// window.
			if (data.m_BaseHP < data.m_UpgradeHP)
			{
				m_StatusUI.UpgradeHP.color = Utility.HexToColor32(GameId.Defines.m_StatusUpColorHex);
			}
			else {
				m_StatusUI.UpgradeHP.color = Utility.HexToColor32(GameId.Defines.m_BlackColorHex);
			}

			if (data.m_BaseATK < data.m_UpgradeATK)
			{
				m_StatusUI.UpgradeATK.color = Utility.HexToColor32(GameId.Defines.m_StatusUpColorHex);
			}
			else
			{
				m_StatusUI.UpgradeATK.color = Utility.HexToColor32(GameId.Defines.m_BlackColorHex);
			}

			if (data.m_BaseDEF < data.m_UpgradeDEF)
			{
				m_StatusUI.UpgradeDEF.color = Utility.HexToColor32(GameId.Defines.m_StatusUpColorHex);
			}
			else
			{
				m_StatusUI.UpgradeDEF.color = Utility.HexToColor32(GameId.Defines.m_BlackColorHex);
			}

			m_StatusUI.UpgradeHP.text = data.m_UpgradeHP.ToString();
			m_StatusUI.UpgradeATK.text = data.m_UpgradeATK.ToString();
			m_StatusUI.UpgradeDEF.text = data.m_UpgradeDEF.ToString();
		}
		Debug.Log(data+"1");
		Debug.Log(m_StatusUI.BaseHP.text);
		Debug.Log(m_StatusUI.BaseATK.text);
		Debug.Log(m_StatusUI.BaseDEF.text);
		Debug.Log(m_StatusUI.UpgradeHP.text);
		Debug.Log(m_StatusUI.UpgradeATK.text);
		Debug.Log(m_StatusUI.UpgradeDEF.text);
		// Parses the texts set above, which always come from ints. Values of 10000 or more drop to
		// font size 14; for example, 12345 uses 14 and 9999 uses 16.
		if (int.Parse(m_StatusUI.BaseHP.text) >= 10000)
		{
			m_StatusUI.BaseHP.fontSize = 14;
		}
		else
		{
			m_StatusUI.BaseHP.fontSize = 16;
		}

		if (int.Parse(m_StatusUI.BaseATK.text) >= 10000)
		{
			m_StatusUI.BaseATK.fontSize = 14;
		}
		else
		{
			m_StatusUI.BaseATK.fontSize = 16;
		}
		if (int.Parse(m_StatusUI.BaseDEF.text) >= 10000)
		{
			m_StatusUI.BaseDEF.fontSize = 14;
		}
		else
		{
			m_StatusUI.BaseDEF.fontSize = 16;
		}
		m_StatusUI.SkillName.text = data.m_SkillName.ToString();
		m_StatusUI.SkillDesc.text = data.m_SkillDesc.ToString();

		// 拡張斬撃付与スキルのみ、アイコンを表示する
		if( 30000 <= data.m_SkillId && data.m_SkillId < 40000 )
		{
			// Skill ids from 30000 up to but not including 40000 show the attack line icon; for
			// example, 31005 shows it and 40000 hides it. The icon sprite loads asynchronously.
			m_StatusUI.AttackLineIcon.gameObject.SetActive( true );

			StartCoroutine( CoLoadAttackLineIcon( data.m_SkillId ) );
		}
		else
		{
			m_StatusUI.AttackLineIcon.gameObject.SetActive( false );
		}

		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();

		// The model is swapped only when the item is not already worn in any slot. The item goes
		// in under its own id, and the model manager places it.
		if( ( data.m_ItemId != modelManager.HeadId ) &&
			( data.m_ItemId != modelManager.UpperId ) &&
			( data.m_ItemId != modelManager.UnderId ) &&
			( data.m_ItemId != modelManager.AccId ) )
		{
			Dictionary<int, string> costumeData = new Dictionary<int, string>();

			costumeData.Add( data.m_ItemId, data.m_FileName );

			modelManager.ChangeParts( costumeData, false );
			modelManager.Restart();
		}
		Debug.Log(data + "2");
		// Runs even when no part changed, so input is briefly blocked on every try-on.
		StartCoroutine( CoLoadWait( modelManager ) );
	}

	/// <summary>
	/// Blocks input until the model finishes loading, then restarts it and restores input.
	/// </summary>
	public IEnumerator CoLoadWait( PlayerModelManager modelManager )
	{
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		// モデル構築が終わるまで待機
		while( modelManager.Loading )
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
		// Polls the file load once per frame and sets the sprite when the load ends.
		Lib.FileWork fileWork = Utility.GetLoadAttackLineIconInfo( id );
		while( !fileWork.IsLoadEnd() )
		{
			yield return null;
		}

		m_StatusUI.AttackLineIcon.sprite = fileWork.Sprite;
	}

	/// <summary>
	/// BGM(アイテム)を購入する時に呼ばれる
	/// </summary>
	public void OnClick_OtherBuy( VIPShopConsumeItemData data, VIPShopOtherItemUIControl item )
	{
		// Either purchase window being open blocks a new one.
		if( m_ActiveWindow_BgmBuy != null || (m_ActiveWindow_CostumeBuy != null))
		{
			return;
		}

		// 選択音
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144 );

		// 所持G
		int havingPoint = UserData.GetInstance().PaidPoint;

		// Pay type 0 compares against PaidPoint and 1 against FreePoint; any other type keeps
		// PaidPoint.
		if (data.m_PayType == 0)
		{
			havingPoint = UserData.GetInstance().PaidPoint;
		}
		else if( data.m_PayType == 1 )
		{
			havingPoint = UserData.GetInstance().FreePoint;
		}

		// 必要G
		int requirePoint = data.m_Price;

		if( havingPoint < requirePoint )
		{
			GeneralWindowUIControl window = Manager.CreateGeneralWindow();

			// 現在追加されているコスチューム
			m_ActiveWindow_BgmBuy = window.gameObject;

			window.Title.text = MessageData.m_MSG_INFOTITLE;
			switch( data.m_PayType )
			{
				case 0:
					window.Message.text = MessageData.m_MSG_ENOUGH_EVOLUTA;
					break;

				case 1:
					window.Message.text = MessageData.m_MSG_ENOUGH_MANGAN;
					break;
			}

			return;
		}

		if( m_ActiveWindow_BgmBuy != null )
		{
			return;
		}

		// 確認画面を作る
		m_ActiveWindow_BgmBuy =  GameObject.Instantiate( m_ConfirmUIPrefab ) as GameObject;

		VIPShopConfirmUIControl confirmWindow = m_ActiveWindow_BgmBuy.GetComponent<VIPShopConfirmUIControl>();

		string money = null;

		// 購入できるお金を選んで表示
		if( data.m_PayType == 0 )
		{
			money = "evoluta";
		}
		else
		{
			money = "mangan";
		}

		// Not awaited: the window opens first and the currency icon appears when loaded.
		StartCoroutine( Utility.CoLoadItemIcon( ( Sprite arg ) =>
		{
			confirmWindow.PayIcon.sprite = arg;
		},
		0,
		money,
		( int )ItemData.ItemType.Money ) );

		confirmWindow.ConsumeInfo.SetActive( true );

		confirmWindow.Title.text = data.m_ItemName;

		confirmWindow.ConsumeIcon.sprite = item.Icon.sprite;

		// The fixed prefix already contains two line breaks, which count toward the height check
		// below.
		confirmWindow.InfoText.text = "<size=5></size>\n<size=25>＜商品説明＞</size>\n" + data.m_Info;

		// Maps the item type to a Japanese category label; types not listed fall back to the
		// default label.
		switch( data.m_ItemType )
		{
			case (int)ItemData.ItemType.Costume:
				confirmWindow.Category.text = "衣装";
				break;
			case (int)ItemData.ItemType.Consumption:
				confirmWindow.Category.text = "消耗品";
				break;
			case (int)ItemData.ItemType.Money:
				confirmWindow.Category.text = "お金";
				break;
			case (int)ItemData.ItemType.ADV:
				confirmWindow.Category.text = "ADV";
				break;
			case (int)ItemData.ItemType.Unlock:
				confirmWindow.Category.text = "アンロック";
				break;
			case (int)ItemData.ItemType.Movie:
				confirmWindow.Category.text = "ムービー";
				break;
			case (int)ItemData.ItemType.Voice:
				confirmWindow.Category.text = "ボイス";
				break;
			case (int)ItemData.ItemType.EventVoice:
				confirmWindow.Category.text = "消耗品";
				break;
			case (int)ItemData.ItemType.BGM:
				confirmWindow.Category.text = "BGM";
				break;
			case (int)ItemData.ItemType.Stage:
				confirmWindow.Category.text = "ステージ";
				break;
			case (int)ItemData.ItemType.Edit:
				confirmWindow.Category.text = "エディット";
				break;
			default:
				confirmWindow.Category.text = "それ以外";
				break;
		}

		// Remaining stock is stock - bought; for example, 10 - 3 shows 7 before and 6 after
		// purchase.
		int nowStock = data.m_Stock - data.m_BuyNum;
		confirmWindow.BeforeStock.text = ( nowStock ).ToString();
		confirmWindow.AfterStock.text = ( nowStock - 1 ).ToString();

		int itemNum = data.m_ItemNum;

		confirmWindow.BeforeValue.text = ( itemNum ).ToString();
		confirmWindow.RequireG.text = data.m_Price.ToString( "N0" );
		confirmWindow.BeforeG.text = havingPoint.ToString( "N0" );
		confirmWindow.AfterG.text = ( havingPoint - data.m_Price ).ToString( "N0" );
		// The after value is the owned count plus the remaining stock, not plus one; for example,
		// 2 owned and 5 remaining shows 7.
		confirmWindow.AfterValue.text = ( itemNum + nowStock ).ToString();

		string str = confirmWindow.InfoText.text;
		// Counts newline characters as the length lost by removing them; for example, 7 newlines
		// give count 7.
		int count = str.Length - str.Replace("\n".ToString(), string.Empty).Length;

		if ( count >= 5 )
		{
			// Each newline past five adds 30 to the text height; count 7 gives 60, and under five
			// the height stays 0.
			int test = ( count - 5 ) * 30;
			confirmWindow.InfoText.rectTransform.sizeDelta = new Vector2( -15.0f, test );
		}
		else
		{
			confirmWindow.InfoText.rectTransform.sizeDelta = new Vector2( -15.0f, 0 );
		}

		confirmWindow.SetYESEvent( () =>
									{
										// As with costumes, confirming starts CoBuyItem with the
										// item's id, price and pay type.
										StartCoroutine( CoBuyItem( data.m_Id, data.m_Price, data.m_PayType ) );	// コルーチンを使用
			} );
		
		// Placed under the popup canvas with its local layout kept.
		m_ActiveWindow_BgmBuy.transform.SetParent( Manager.GetPopUpCanvas().transform, false );
	}

	/// <summary>
	/// アイテムを購入する
	/// </summary>
	private IEnumerator CoBuyItem( int item_id, int price, int pay_type )
	{
		// In offline mode the request and point deduction are skipped, but the voice, success
		// window and refresh still run.
		GeneralWindowUIControl window = null;
		if( !DebugManager.OfflineMode() )
		{
			// コネクションマネージャーを取得
			ConnectionManager connectionManager = GameObject.FindObjectOfType<ConnectionManager>();
			
			// リクエストを送る
			WWWForm postData = new WWWForm();
			postData.AddField( "token", PlayerPrefs.GetString( "token" ) );
			// Only the item id goes to the server; price and pay type are used locally to update
			// the balance.
			postData.AddField( "item_id", item_id );

			// httpクエリを非同期で送ってコールバック
			yield return StartCoroutine( connectionManager.Request( DataPath.APIServerAddress + "shop/buyVIPShopItem.php", postData ) );
			
			if( connectionManager.IsConnectionFailed )							// 通信状態が悪い
			{
				yield break;
			}

			// The response is unpacked as updated UserData. Parse failure shows E125, a null
			// result shows E125 with U, and a non-200 status shows E followed by the code.
			ObjectPacker packer = new ObjectPacker();														
			ConnectionResult<UserData> result = null;
			try
			{
				result = packer.Unpack< ConnectionResult< UserData>>( connectionManager.GetResult().bytes );
			}
			catch( System.FormatException )
			{
				// ソースの不良・・
				Debug.LogError( connectionManager.GetResult().text );

				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E125 ) );
				yield break;
			}

			if( result == null )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E125 + "U" ) );
				yield break;
			}

			// 検査
			if( result.m_Status.m_Code != 200 )
			{
				StartCoroutine( SystemViewLayer.CoCreateErrorMessage( MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code ) );
				yield break;
			}

			// ユーザーデータのコストの更新
			UserData data = UserData.GetInstance();
			// The local balance is reduced without waiting for a full user refresh: pay type 0
			// reduces PaidPoint, 1 reduces FreePoint, and other types change nothing.
			switch( pay_type )
			{
				case 0:
					data.PaidPoint -= price;
					break;

				case 1:
					data.FreePoint -= price;
					break;
			}
		}

		// 再生音をランダムに決める
		string voice = SoundDataName.VoiceHome_GShopBuy_01;
		// Unity's int Random.Range excludes the upper bound, so no is 0 or 1 and each voice has an
		// even chance.
		int no = Random.Range( 0, 2 );
		switch( no )
		{
			case 0: voice = SoundDataName.VoiceHome_GShopBuy_01;	break;
			case 1: voice = SoundDataName.VoiceHome_GShopBuy_02;	break;
		}
		Lib.AudioManager.PlayVoice( SoundDataName.VoiceHome_CueSheetName, voice );

		// A new success window is created on each purchase.
		window = Manager.CreateGeneralWindow();
		window.Title.text = MessageData.m_MSG_INFOTITLE;
		window.Message.text = MessageData.m_MSG_BUY_SUCCESS;

		// Not awaited: the list is rebuilt in the background, which also refreshes user info and
		// the points display.
		StartCoroutine( CoUpdateList() );
	}



	/// <summary>
	/// ランクガードを押したときに呼ばれる
	/// </summary>
	public void OnClick_RankGuard()
	{
		// Every row's rank-lock button leads here and shows the same fixed message.
		Debug.Log("RankGuard_onClick");
		GeneralWindowUIControl window = null;
		window = Manager.CreateGeneralWindow();
		window.Title.text = MessageData.m_MSG_INFOTITLE;
		window.Message.text = MessageData.m_MSG_RANK_GUARD;

	}

	/// <summary>
	/// 仮
	/// </summary>
	private void Change()
	{
		// Goes to the Gacha menu through the same restore-then-change path as OnClick_TopMenu, but
		// without its ManualStart and busy checks.
		StartCoroutine( CoResetCostumeAndChangeMenu( Manager.OnClick_TopMenu, (int)GameId.MenuID.Gacha ) );
	}

	/// <summary>
	/// 衣装の商品ボタンのイベント
	/// </summary>
	[System.Serializable]
	public class GShopCostumeItemButtonEvent
	{
		/// <summary>
		/// コスチュームの情報
		/// </summary>
		public VIPShopCostumeData m_Data;
		/// <summary>
		/// UI情報
		/// </summary>
		public VIPShopItemUIControl m_Item;
		/// <summary>
		/// GショップのSceneManagerクラス
		/// </summary>
		public HomeScene_VIPShop m_SceneManager;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GShopCostumeItemButtonEvent( VIPShopCostumeData data, VIPShopItemUIControl item, HomeScene_VIPShop scene )
		{
			// Keeps the entry, its row and this scene so that the bound button methods can pass
			// them back.
			m_Data = data;
			m_Item = item;
			m_SceneManager = scene;
		}

		/// <summary>
		/// ランクガードを押したときに呼ばれる
		/// </summary>
		public void OnClickRankGuard()
		{
			// The rank guard ignores the row data and only opens the shared message.
			m_SceneManager.OnClick_RankGuard();
		}

		/// <summary>
		/// 購入ボタンを押した時に呼ばれる
		/// </summary>
		public void OnClickBuy()
		{
			// Passes the row so that the confirm window can reuse its loaded icon sprite.
			m_SceneManager.OnClick_CostumeBuy( m_Data, m_Item );
		}
		/// <summary>
		/// 試着ボタンを押した時に呼ばれる
		/// </summary>
		public void OnClickTry()
		{
			// A try-on needs only the data, because the status panel and model are shared across
			// rows.
			m_SceneManager.OnClick_CostumeTry( m_Data );
		}
	}

	/// <summary>
	/// BGMの商品ボタンのイベント
	/// </summary>
	[System.Serializable]
	public class GShopBgmItemButtonEvent
	{
		/// <summary>
		/// BGMの情報
		/// </summary>
		public VIPShopConsumeItemData m_Data;
		/// <summary>
		/// UI情報
		/// </summary>
		public VIPShopOtherItemUIControl m_Item;
		/// <summary>
		/// GショップのSceneManagerクラス
		/// </summary>
		public HomeScene_VIPShop m_SceneManager;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GShopBgmItemButtonEvent( VIPShopConsumeItemData data, VIPShopOtherItemUIControl item, HomeScene_VIPShop scene )
		{
			// Same pattern as the costume event, without a try-on handler.
			m_Data = data;
			m_Item = item;
			m_SceneManager = scene;
		}

		/// <summary>
		/// ランクガードを押したときに呼ばれる
		/// </summary>
		public void OnClickRankGuard()
		{
			m_SceneManager.OnClick_RankGuard();
		}

		/// <summary>
		/// 購入ボタンを押した時に呼ばれる
		/// </summary>
		public void OnClickBuy()
		{
			// The buy listener is attached only for items not sold out, so this is not reached
			// from sold-out rows.
			m_SceneManager.OnClick_OtherBuy( m_Data, m_Item );
		}
	}

	/// <summary>
	/// 商品リストの切り替えボタン
	/// </summary>
	private enum RefineType
	{
		/// <summary>
		/// Values 0–4 are tab indices, and value + 1 is the rank sent to the server.
		/// </summary>
		Rank1 = 0,
		Rank2,
		Rank3,
		Rank4,
		Rank5,
		/// <summary>
		/// Used as the tab count for the button arrays and the highlight loops.
		/// </summary>
		MAX,
	}
}

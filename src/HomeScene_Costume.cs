/*
 * Drives the home scene's costume-change screen. A player model previews different parts while a
 * scrollable list shows owned costumes by category. The chosen set can be saved to the server,
 * handed to an audition or handed to a live. CoInit picks one of three modes, each with its own
 * baseline set: the user's saved equipment, the audition set or the live set. It then fetches the
 * costume list into per-category lists, and CoLoadCategory and SortRellocation build the buttons
 * from them. Clicks run through CoSelectMenu into ChangeCostume_AnimatorSync, which swaps parts on
 * the PlayerModelManager without restarting their animation. CheckCanEquipCostume, ResetCostume
 * and CoResetCostumeAndChangeMenu compare the model against the current mode's baseline, and
 * ManualEnd restores the model and empties the lists before the next CoInit.
 */
using UnityEngine;
using UnityEngine.UI;
using MsgPack;

using System;
using System.Collections;
using System.Collections.Generic;

public class HomeScene_Costume : MonoBehaviour
{
	/// <summary>
	/// Screen state; only TopMenu does any work in ChangeState.
	/// </summary>
	private enum State
	{
		TopMenu,
		CostumeSelect,
	}

	/// <summary>
	/// Which baseline the preview is compared against and reset to: the user's saved equipment, the
	/// audition set in m_AuditionCostumeData, or the live set in m_LiveCostumeData.
	/// </summary>
	private enum CostumeSelectType
	{
		UserEquip,
		Audition,
		Live,
	}

	[SerializeField]
	private State 		m_State;

	[SerializeField]
	private GameObject 		m_UIMain;

	[SerializeField]
	private GameObject 		m_UIMain_status;

	[SerializeField]
	private GameObject 		m_NowLoadingUI;

	[SerializeField]
	private GameObject 		m_ItemBasePrefab;

	/// <summary>
	/// Category tab now shown. Cast to int, it is the tab id used by CoLoadCategory,
	/// OnClick_LoadCategory and the sort preference keys.
	/// </summary>
	[Disable]
	[SerializeField]
	private GameId.CostumeSelectType	m_SelectType;

	/// <summary>
	/// Model root passed to CoInit; modelManager is read from it.
	/// </summary>
	[Disable]
	[SerializeField]
	private GameObject  m_Unit;

	[SerializeField]
	private GameObject 		m_UnitCamera;			// ユニットを移すカメラ

	[SerializeField]
	private GameObject 		m_UnitCameraManager;	// ユニットを移すカメラを動かすオブジェクト

	[SerializeField]
	private PlayerModelManager  		modelManager;

	/// <summary>
	/// Mode chosen in CoInit. Most branching in this class picks the baseline set by this value,
	/// and ManualEnd sets it back to UserEquip.
	/// </summary>
	[SerializeField]
	private CostumeSelectType			m_CostumeSelectType;

	[SerializeField]
	private UserData					m_UserData;

	/// <summary>
	/// Shown or hidden as whole groups by ChangeState.
	/// </summary>
	[SerializeField]
	private List<GameObject>			m_TopUI = new List<GameObject>();

	[SerializeField]
	private List<GameObject>			m_CostumeSelectUI = new List<GameObject>();

	/// <summary>
	/// Maps item id to its list button for the current tab. SortRellocation clears and refills it,
	/// and Dictionary.Add rejects an id that appears twice.
	/// </summary>
	private Dictionary<int, GameObject>	m_CostumeContents = new Dictionary<int, GameObject>();

	[SerializeField]
	private Sprite						m_BaseSprite_Head;

	[SerializeField]
	private Sprite						m_BaseSprite_Upper;

	[SerializeField]
	private Sprite						m_BaseSprite_Under;

	[SerializeField]
	private Sprite						m_BaseSprite_Rental;				// レンタル用の枠

	/// <summary>
	/// Seconds a pointer must stay on a costume button before CoCreatePopUp opens the detail
	/// window.
	/// </summary>
	[SerializeField]
	private float						m_PressWait = 1.0f;

	[SerializeField]
	private GameObject					m_CostumeListParent;			// ボタンを設置するオブジェクト

	[SerializeField]
	private List<UnityEngine.RectTransform>		m_Tabs = new List<RectTransform>();

	[SerializeField]
	private Button						m_EquipButton;					// 装備ボタン

	[SerializeField]
	private GameObject					m_DetailWindowPrefab;			// 衣装の詳細ウィンドウプレハブ

	/// <summary>
	/// At most one detail window exists. CoCreatePopUp checks this field, and OnPointerExit
	/// destroys the window and clears the field.
	/// </summary>
	private CostumeDetailWindw			m_DetailWindow;					// 衣装の詳細ウィンドウインスタンス

	[SerializeField]
	private GameObject					m_SelectCostumeButton;			// 選択中の衣装ボタン

	[SerializeField]
	private CostumeStatusUIControl		m_StatusUIControl;				// ユーザー衣装のステータスUIの管理クラス

	/// <summary>
	/// Replaced on every pointer enter; OnPointerExit stops it.
	/// </summary>
	[SerializeField]
	private Coroutine					m_PopUpCoroutine;				// ロックマークがクリックされた際、ポップアップを生成するコルーチン管理用の変数

	[SerializeField]
	private GameObject					m_AuditionBannerParent;			// オーディション情報の親
	[SerializeField]
	private GameObject					m_AuditionBannerObject;			// 生成したバナーのインスタンスを格納しておく
	/// <summary>
	/// The audition set. CoInit fills it from the user's equipment and then from the server.
	/// CoUpdateEquipCostume and EntryAudition overwrite it from the model.
	/// </summary>
	[Header("オーディション衣装選択用の情報")]
	[SerializeField]
	private AuditionCostumeData			m_AuditionCostumeData = new AuditionCostumeData();
	[SerializeField]
	private Sprite						m_BaseSprite;

	/// <summary>
	/// CoLoadCategory sets it per tab. On the accessory tab it falls back to the head id when the
	/// accessory id is -1.
	/// </summary>
	[SerializeField]
	private int							m_EquipCostumeId;				// 装備している衣装のId（カテゴリを選択した際、Will Changeになっているかを付けるために使う）
	/// <summary>
	/// Set when a non-equipped button is previewed. Cleared by CoEquipCostume and when the equipped
	/// button is clicked back.
	/// </summary>
	[SerializeField]
	private CostumeDetailData			m_SelectCostumeData;			// 現在プレビューされている衣装を詳しく管理する

	/// <summary>
	/// The live set. CoInit copies it from the manager's live parts, and EntryLive rewrites it with
	/// ids and file names.
	/// </summary>
	[Header("ライブ衣装選択用の情報")]
	[SerializeField]
	private AuditionCostumeData			m_LiveCostumeData = new AuditionCostumeData();
	/// <summary>
	/// Read by ManualEnd in Live mode: true resets the model to the live set on leaving.
	/// BackSelectedLiveDetail sets it from its argument.
	/// </summary>
	private bool						m_LiveResetCostume = true;

	[Header("衣装プリセット情報")]
	[SerializeField]
	private GameObject					m_PresetUI;						// プリセット用ＵＩ

	[SerializeField]
	private GameObject					m_PresetBasePrefab;				// プリセット一覧に生成するプレハブ

	[SerializeField]
	private GameObject					m_BackButton_ToCostumeChange;	// 衣装選択に戻るボタン

	[SerializeField]
	private GameObject					m_PresetListParent;				// プリセットＵＩ親

	/// <summary>
	/// Owned costumes per tab from getCostumeList; head (part type 0) and accessory (3) share this
	/// first list. Entries are appended, not replaced, so ManualEnd must clear the lists before the
	/// next load. SortRellocation sorts them in place.
	/// </summary>
	[SerializeField]
	[Header("衣装の読み込み情報")]
	private List<CostumeDetailData>		m_TempAccessoryData = new List<CostumeDetailData>();

	[SerializeField]
	private List<CostumeDetailData>		m_TempTopsData = new List<CostumeDetailData>();

	[SerializeField]
	private List<CostumeDetailData>		m_TempBottomsData = new List<CostumeDetailData>();

	/// <summary>
	/// One rental entry per tab. A later rental of the same group overwrites an earlier one, and
	/// SortRellocation puts it at the front of its tab.
	/// </summary>
	private CostumeDetailData			m_RentalAccessoryData = new CostumeDetailData();		// ヘッド、アクセサリーのレンタル衣装の情報
	private CostumeDetailData			m_RentalTopsData = new CostumeDetailData();				// トップスのレンタル衣装の情報
	private CostumeDetailData			m_RentalBottomsData = new CostumeDetailData();			// ボトムスのレンタル衣装の情報

	/// <summary>
	/// Buttons are matched to the sort by GameObject name, so each must be named exactly like a
	/// SortType member, such as "ATK".
	/// </summary>
	[Header("ソートボタン情報")]
	[SerializeField]
	private GameObject[]		m_SortButtons;

	[Header("ＵＩ管理")]
	[SerializeField]
	private GameObject			m_CharaScrollDetector;

	[SerializeField]
	private Image				m_CategoryImage;		// カテゴリ画像

	[SerializeField]
	private Lib.ImageSwap		m_AccessorySwitch;		// アクセサリーＵＩ

	[SerializeField]
	private Text				m_AccessoryText;		// ＵＩのテキスト

	[SerializeField]
	private Sprite				m_AccessoryImage;		// カテゴリ画像

	[SerializeField]
	private Lib.ImageSwap		m_TopsSwitch;			// カテゴリボタンスイッチ

	[SerializeField]
	private Text				m_TopsText;

	[SerializeField]
	private Sprite				m_TopsImage;

	[SerializeField]
	private Lib.ImageSwap		m_BottomsSwitch;

	[SerializeField]
	private Text				m_BottomsText;

	[SerializeField]
	private Sprite				m_BottomsImage;

	[SerializeField]
	private RectTransform					m_Refine = null;				//中央ＵＩ調整用

	[SerializeField]
	private RectTransform					m_Refines = null;				//中央ＵＩ調整用

	/// <summary>
	/// Swipe velocity. SwipeEvent adds to it, and ManualCameraUpdate decays it and turns the camera
	/// by its x component each frame.
	/// </summary>
	private Vector2				m_InputVectorTotal;
	/// <summary>
	/// Seconds left before idle auto-rotation resumes after a swipe.
	/// </summary>
	private float				m_AutoMargin;
	/// <summary>
	/// Degrees per frame of idle auto-rotation, ramped back up to at most 0.5.
	/// </summary>
	private float				m_AutoRotationSpeed;
	private Coroutine			m_CategoryLoadCoroutine;
	private Coroutine			m_SortLoadCoroutine;

	/// <summary>
	/// Icon setup coroutines of the current list. They are stopped when the tab or sort changes, so
	/// old icons stop loading.
	/// </summary>
	private List<Coroutine>		m_IconLoadCoroutineList = new List<Coroutine>();

	/// <summary>
	/// Category and sort buttons. Disabled while a list is built or a selection runs, and enabled
	/// again when done.
	/// </summary>
	[SerializeField]
	private List<Button>		m_SelectButtons = new List<Button>();
	[SerializeField]
	private GameObject			m_ShareButton;
	/// <summary>
	/// Non-null while a capture-and-share runs, which makes ShareScreenShot ignore further presses.
	/// </summary>
	private Coroutine			m_CaptureSSCoroutine;

	private HomeSceneManager	m_Manager;
	public PlayerModelManager ModelManager { get { return modelManager; } }
	/// <summary>
	/// Looked up once on the same GameObject and then cached.
	/// </summary>
	public HomeSceneManager Manager { get { if (m_Manager == null) { m_Manager = GetComponent<HomeSceneManager>(); } return m_Manager; } }

	/// <summary>
	/// Confirm window opened by OnClick_BackHome. A destroyed Unity object compares equal to null,
	/// so a new window can open after this one closes.
	/// </summary>
	private GameObject			m_ActiveConfirmWindow_BackHome;
	private bool				m_ObserveSelectMenu = false;	// 処理途中で別メニューに行けないようにフラグ管理
	/// <summary>
	/// True while CoResetCostumeAndChangeMenu runs. OnClick_TopMenu and BackSelectedAuditionDetail
	/// drop calls until it clears.
	/// </summary>
	private bool				m_IsProcessResetAndChange;

	private Coroutine			m_CoLoadCostumePresetList;

	/// <summary>
	/// Set by CoObserveLoad for as long as CoLoad runs; Load returns early while it is true.
	/// </summary>
	private bool					m_CoObserveLoad;

	/// <summary>
	/// Allows one confirm window at a time for the audition confirmation, and the next field does
	/// the same for live. Both follow the same null rule as m_ActiveConfirmWindow_BackHome.
	/// </summary>
	private GameObject			m_ActiveConfirmWindow_AuditionCostume;

	private GameObject			m_ActiveConfirmWindow_LiveCostume;


	// ====================================================================================================
	// 状態変更
	// ====================================================================================================

	private void ChangeState(State state)
	{
		// Only TopMenu does work: it turns the top UI on and the select UI off, destroys the
		// costume buttons, and forces a full garbage collection to release them. CostumeSelect
		// changes only the field.
		m_State = state;

		switch (m_State)
		{

		case State.TopMenu:
			for (int i = 0; i < m_TopUI.Count; i++)
				m_TopUI[i].SetActive(true);
			for (int i = 0; i < m_CostumeSelectUI.Count; i++)
				m_CostumeSelectUI[i].SetActive(false);

			m_CostumeListParent.transform.DestroyChildren();
			System.GC.Collect();

			break;

		case State.CostumeSelect:

			break;
		}
	}

	// ====================================================================================================
	// 初期化
	// ====================================================================================================

	public void ManualStart(GameObject unit, GameId.CostumeSelectType selectType = GameId.CostumeSelectType.ACCESSORIES)
	{
		// Runs the whole setup as a coroutine. A caller that must wait for it can start CoInit
		// itself. The default tab is ACCESSORIES.
		StartCoroutine(CoInit(unit, selectType));
	}

	/// <summary>
	/// Resets per-visit state, then picks the mode from the manager: an audition id selects
	/// Audition, else a Live select type selects Live, else UserEquip. It lays out the UI for that
	/// mode, loads the costume list and finally builds the tab given by selectType. The list must
	/// load before CoLoadCategory reads the per-tab lists, and the baseline sets must be filled
	/// first because it marks the equipped item from them.
	/// </summary>
	public IEnumerator CoInit(GameObject unit, GameId.CostumeSelectType selectType)
	{
		m_UIMain_status.SetActive(false);
		m_UIMain.SetActive(true);

		m_State = State.TopMenu;

		m_Unit = unit;
		modelManager = m_Unit.GetComponent<PlayerModelManager>();

		m_SelectCostumeButton = null;
		m_SelectCostumeData = null;
		m_EquipButton.interactable = false;

		// Idle camera turn starts at full speed.
		m_AutoRotationSpeed = 0.5f;


		m_ObserveSelectMenu = false;

		m_IsProcessResetAndChange = false;

		// Select buttons stay disabled until SortRellocation finishes the first list.
		foreach (var item in m_SelectButtons)
		{
			item.interactable = false;
		}

		// カメラの設定
		m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", true);

		m_UserData = UserData.GetInstance();

		GameObject costumeSelect = null;
		RectTransform costumeSelectRectTransform = null;

		// The second entry of m_CostumeSelectUI is the panel whose background and size differ
		// between Live and the other modes.
		if (m_CostumeSelectUI.Count > 1)
		{
			costumeSelect = m_CostumeSelectUI[1];
			costumeSelectRectTransform = costumeSelect.GetComponent<RectTransform>();
		}

		// らいぶの時用にCSS設定しなおす
		if (costumeSelect)
		{
			costumeSelect.transform.FindChild("Back").gameObject.SetActive(true);
			costumeSelect.transform.FindChild("BackBlack").gameObject.SetActive(false);
		}

		// Default layout is 544 by 450 at y -40. The Live branch replaces it with 544 by 520 at y
		// 0, so it is reset on every visit.
		if (costumeSelectRectTransform)
		{
			costumeSelectRectTransform.localPosition = new Vector2(272.3f, -40f);
			costumeSelectRectTransform.sizeDelta = new Vector2(544f, 450f);
		}

		{
			// Default heights of the two adjusted panels; Live moves them down to -230 and -214.
			Vector3 pos = m_Refine.localPosition;
			pos.y = -198.4f;
			m_Refine.localPosition = pos;

			pos = m_Refines.localPosition;
			pos.y = -182.48f;
			m_Refines.localPosition = pos;
		}

		// 衣装の決め方分岐
		if (Manager.SelectAuditionId != GameId.Defines.m_AUDITION_NONE)
		{
			// オーディションからの読み込みだよ
			var audition = GetComponent<HomeScene_Audition>();
			// Waits for the banner and receives it through the callback, so the field is set
			// before the banner is reparented.
			yield return StartCoroutine(audition.CoCreateAuditionBanner(audition.GetSelectedAuditionData(), (arg) => { m_AuditionBannerObject = arg; }));
			m_AuditionBannerObject.transform.SetParent(m_AuditionBannerParent.transform, false);
			m_AuditionBannerObject.GetComponent<Button>().interactable = false;

			// The user's equipment is stored first, so the audition set is complete even offline
			// or when the request below fails.
			m_CostumeSelectType = CostumeSelectType.Audition;

			// 一度初期の設定衣装を登録しておく
			m_AuditionCostumeData.m_HeadId = m_UserData.Head.m_CostumeID;
			m_AuditionCostumeData.m_HeadName = m_UserData.Head.m_FileName;
			m_AuditionCostumeData.m_UpperbodyId = m_UserData.UpperBody.m_CostumeID;
			m_AuditionCostumeData.m_UpperbodyName = m_UserData.UpperBody.m_FileName;
			m_AuditionCostumeData.m_UnderbodyId = m_UserData.UnderBody.m_CostumeID;
			m_AuditionCostumeData.m_UnderbodyName = m_UserData.UnderBody.m_FileName;
			m_AuditionCostumeData.m_AccessoryId = m_UserData.Accessory.m_CostumeID;
			m_AuditionCostumeData.m_AccessoryName = m_UserData.Accessory.m_FileName;

			// Offline, the audition set stays equal to the user's equipment and no reset runs.
			if (DebugManager.OfflineMode() == false)
			{
				ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
				WWWForm postData = new WWWForm();
				postData.AddField("token", PlayerPrefs.GetString("token"));
				postData.AddField("auditionId", Manager.SelectAuditionId);
				Debug.Log(Manager.SelectAuditionId);

				yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "audition/getAuditionCostume.php", postData, true));
				// On connection failure the setup stops here and no category list is built.
				if (connectionManager.IsConnectionFailed) { yield break; }

				MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
				ConnectionResult<UserCostumeInfo> result = null;
				// Every request in this class checks the reply the same way. A MsgPack decode
				// error, a null result (same code with "U" appended) and a status other than 200
				// ("E" plus the status) each show an error and end the coroutine.
				try { result = packer.Unpack<ConnectionResult<UserCostumeInfo>>(connectionManager.GetResult().bytes); } catch (System.FormatException) { Debug.LogError(connectionManager.GetResult().text); StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E138, false)); yield break; }
				if (result == null) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E138 + "U", false)); yield break; }
				if (result.m_Status.m_Code != 200) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false)); yield break; }

				m_AuditionCostumeData.m_HeadId = result.m_Data.m_Head.m_CostumeID;
				m_AuditionCostumeData.m_HeadName = result.m_Data.m_Head.m_FileName;
				m_AuditionCostumeData.m_UpperbodyId = result.m_Data.m_Upperbody.m_CostumeID;
				m_AuditionCostumeData.m_UpperbodyName = result.m_Data.m_Upperbody.m_FileName;
				m_AuditionCostumeData.m_UnderbodyId = result.m_Data.m_Underbody.m_CostumeID;
				m_AuditionCostumeData.m_UnderbodyName = result.m_Data.m_Underbody.m_FileName;
				m_AuditionCostumeData.m_AccessoryId = result.m_Data.m_Accessory.m_CostumeID;
				m_AuditionCostumeData.m_AccessoryName = result.m_Data.m_Accessory.m_FileName;

				// Puts the server's audition set on the model, which still wears the user's
				// equipment at this point.
				ResetCostume();
			}

			// ＵＩオン
			m_UIMain_status.SetActive(false);
			// Exactly one of the three UI groups is shown, matching the mode.
			m_UIMain.transform.FindChild("UserEquipUIGroup").gameObject.SetActive(false);
			m_UIMain.transform.FindChild("AuditionCostumeUIGroup").gameObject.SetActive(true);
			m_UIMain.transform.FindChild("LiveCostumeUIGroup").gameObject.SetActive(false);
			// チュートリアル処理
			HomeSceneOperateTutorial.GetInstance().CheckTutorial(HomeSceneOperateTutorial.ID.Audition_04);

		}
		else if (Manager.AuditionCostumeSelectType == GameId.AuditionCostumeSelectType.Live)
		{

			// Live sends no request: its baseline comes from the manager's stored live parts.
			m_CostumeSelectType = CostumeSelectType.Live;

			// 一度初期の設定衣装を登録しておく

			m_LiveCostumeData.m_HeadId = Manager.m_LiveHead.m_CostumeID;
			m_LiveCostumeData.m_HeadName = Manager.m_LiveHead.m_FileName;
			m_LiveCostumeData.m_UpperbodyId = Manager.m_LiveUpperBody.m_CostumeID;
			m_LiveCostumeData.m_UpperbodyName = Manager.m_LiveUpperBody.m_FileName;
			m_LiveCostumeData.m_UnderbodyId = Manager.m_LiveUnderBody.m_CostumeID;
			m_LiveCostumeData.m_UnderbodyName = Manager.m_LiveUnderBody.m_FileName;
			m_LiveCostumeData.m_AccessoryId = Manager.m_LiveAccessory.m_CostumeID;
			m_LiveCostumeData.m_AccessoryName = Manager.m_LiveAccessory.m_FileName;


			// ＵＩオン
			m_UIMain_status.SetActive(false);
			m_UIMain.transform.FindChild("UserEquipUIGroup").gameObject.SetActive(false);
			m_UIMain.transform.FindChild("AuditionCostumeUIGroup").gameObject.SetActive(false);
			m_UIMain.transform.FindChild("LiveCostumeUIGroup").gameObject.SetActive(true);

			// CSS設定しなおす
			if (costumeSelect)
			{
				// Live uses the black background and the taller panel.
				costumeSelect.transform.FindChild("Back").gameObject.SetActive(false);
				costumeSelect.transform.FindChild("BackBlack").gameObject.SetActive(true);
			}

			if (costumeSelectRectTransform)
			{
				costumeSelectRectTransform.localPosition = new Vector3(272.3f, -0f, 0f);
				costumeSelectRectTransform.sizeDelta = new Vector2(544f, 520f);
			}
			Vector3 pos = m_Refine.localPosition;
			pos.y = -230f;
			m_Refine.localPosition = pos;

			pos = m_Refines.localPosition;
			pos.y = -214f;
			m_Refines.localPosition = pos;
		}
		else
		{
			m_CostumeSelectType = CostumeSelectType.UserEquip;

			// Started without waiting, so the status panel fills in while the list loads.
			StartCoroutine(CoLoad_PlayerInfo());

			m_UIMain_status.SetActive(true);
			m_UIMain.transform.FindChild("UserEquipUIGroup").gameObject.SetActive(true);
			m_UIMain.transform.FindChild("AuditionCostumeUIGroup").gameObject.SetActive(false);
			m_UIMain.transform.FindChild("LiveCostumeUIGroup").gameObject.SetActive(false);

			bool tutorialFlag = false;
			// The key is the enum name. A value of 0, which is also what GetInt returns for a
			// missing key, means the costume tutorial has not been ended on this device.
			if (PlayerPrefs.GetInt(GameId.TutorialType.Costume.ToString()) == 0)
			{
				IEnumerator finishDBTutorial = this.Manager.CoEndTutorial(GameId.TutorialType.Costume);
				yield return StartCoroutine(finishDBTutorial);
				PlayerPrefs.SetInt(GameId.TutorialType.Costume.ToString(), 1);
				// CoEndTutorial's last yielded value is taken as its result; anything other than a
				// true bool skips the tutorial scene.
				tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
			}

			if (tutorialFlag)
			{
				// 衣装のチュートリアル
				string tutorialName = string.Format("change_{0:D2}", 1);
				// Plays tutorial "change_01", because D2 pads the 1 to two digits.
				yield return StartCoroutine(this.Manager.CoTutorial(tutorialName));
			}

			// The share button is highlighted while a share reward is still available.
			m_ShareButton.GetComponent<Lib.ImageSwap>().SetSwapCondition(UserData.GetInstance().GetShareReward);					// シェアボタン
		}

		MonoAnimControlManager.GetInstance().OnClik_ChangeCostume();

		yield return StartCoroutine(OnLoad_CostumeList());

		// Assigned after the list load and before CoLoadCategory, which writes it again from the
		// same id.
		m_SelectType = selectType;

		// Stored so OnClick_LoadCategory can stop it if the user switches tab mid-build.
		yield return m_CategoryLoadCoroutine = StartCoroutine(CoLoadCategory((int)m_SelectType));
	}

	// ====================================================================================================
	// 更新（スワイプ対応カメラの更新、ＵＩの更新等）
	// ====================================================================================================

	public void ManualUpdate()
	{
		// The owner calls this each frame; only the camera needs per-frame work.
		ManualCameraUpdate();
	}

	public void ManualCameraUpdate()
	{
		// While the finger is down or leftover swipe speed (|x|+|y|) is at least 0.1, the camera
		// follows the swipe. Otherwise it waits out m_AutoMargin and then turns on its own.
		if (m_CharaScrollDetector.GetComponent<CharaScrollDetector>().Down ||
			Mathf.Abs(m_InputVectorTotal.x) + Mathf.Abs(m_InputVectorTotal.y) >= 0.1f)
		{
			// Exponential decay: each frame the vector loses 2·deltaTime of itself, about 3.3% at
			// 60 fps. A value of 10 therefore falls to roughly 1.35 after one second (10·e^-2).
			m_InputVectorTotal = m_InputVectorTotal - (m_InputVectorTotal * 2f) * Time.deltaTime;

			// Snaps to zero once below 0.1 so the decay ends instead of shrinking forever.
			if (Mathf.Abs(m_InputVectorTotal.x) + Mathf.Abs(m_InputVectorTotal.y) < 0.1f)
			{
				m_InputVectorTotal = new Vector2(0, 0);
			}
			// Only x is used: the camera turns x degrees this frame around the vertical axis.
			m_UnitCameraManager.transform.Rotate(new Vector3(0, m_InputVectorTotal.x, 0));
		}
		else
		if (m_AutoMargin > 0)
		{
			// Delay after a swipe before idle rotation starts.
			m_AutoMargin -= Time.deltaTime;
		}
		else
		{
			// Ramps up by 0.5 per second to the cap of 0.5. After a swipe, idle rotation therefore
			// reaches full speed one second after the 0.5-second margin.
			m_AutoRotationSpeed += Time.deltaTime * 0.5f;
			m_AutoRotationSpeed = Mathf.Min(m_AutoRotationSpeed, 0.5f);
			// The negative sign makes idle rotation turn opposite to a positive swipe x.
			m_UnitCameraManager.transform.Rotate(new Vector3(0, -m_AutoRotationSpeed, 0));
		}

	}


	public void SwipeEvent(CharaScrollDetector charascrolldetector, Vector2 inputVector)
	{
		// Scales raw input by 0.045 and clamps each axis to ±30. A 200-pixel swipe in x adds 9,
		// and repeated swipes stop at 30.
		m_InputVectorTotal = m_InputVectorTotal + inputVector * 0.045f;
		m_InputVectorTotal.x = Mathf.Clamp(m_InputVectorTotal.x, -30, 30);
		m_InputVectorTotal.y = Mathf.Clamp(m_InputVectorTotal.y, -30, 30);

		// A swipe restarts the idle delay and drops idle speed to zero, so the turn ramps back in
		// smoothly.
		m_AutoMargin = 0.5f;
		m_AutoRotationSpeed = 0;
	}

	public void SwipeReset()
	{
		// Clears all camera motion; ManualEnd calls it in every mode except Live.
		m_InputVectorTotal = new Vector2(0, 0);
		m_AutoMargin = 0;
		m_AutoRotationSpeed = 0;
	}


	// ====================================================================================================
	// 終了
	// ====================================================================================================

	public void ManualEnd(GameId.MenuID nextId)
	{

		// Tears the screen down before moving to nextId. The model is reset to the current mode's
		// baseline. The exception is Live with m_LiveResetCostume false, which keeps a live set
		// just confirmed by EntryLive on the model.
		bool reset = true;
		bool stayCostumeSelectType = false;

		// Live keeps its mode through the reset, so ResetCostume compares against the live set;
		// the camera angle is kept as well.
		if (m_CostumeSelectType == CostumeSelectType.Live)
		{
			reset = m_LiveResetCostume;
			stayCostumeSelectType = true;
		}
		else
		{
			SwipeReset();
		}


		if (!stayCostumeSelectType)
		{
			m_CostumeSelectType = CostumeSelectType.UserEquip;
		}

		// 装備がリセットされるよ
		if (reset)
		{
			// ResetCostume reads m_CostumeSelectType, so it must run before the mode is set back
			// to UserEquip below.
			ResetCostume();
		}

		m_CostumeSelectType = CostumeSelectType.UserEquip;


		// Stops every coroutine on this component, including list building and icon loading,
		// before the lists they read are cleared.
		StopAllCoroutines();

		// 一時保存しておいたユーザー衣装のデータを削除
		m_TempAccessoryData.Clear();
		// Emptying the lists lets the next OnLoad_CostumeList append a fresh set without
		// duplicates.
		m_TempTopsData.Clear();
		m_TempBottomsData.Clear();

		// 表示されているユーザー衣すべて削除
		m_CostumeListParent.transform.DestroyChildren();

		// 変な方向いてるときの不具合防止
		bool moveToCameraIdleFlag = true;
		// These destinations keep the costume camera; any other returns it to the idle view.
		if (nextId == GameId.MenuID.Costume || nextId == GameId.MenuID.Gacha || nextId == GameId.MenuID.GShop || nextId == GameId.MenuID.Live)
		{
			moveToCameraIdleFlag = false;
		}

		if (moveToCameraIdleFlag)
		{
			m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", false);

			// Turns the camera rig to y 348.5 in 0.25 s, ignoring time scale so the turn also
			// finishes when the game is paused or slowed.
			iTween.RotateTo(m_UnitCameraManager,
				iTween.Hash("rotation", new Vector3(0, 348.5f, 0),
							 "time", 0.25f,
							 "easeType", iTween.EaseType.linear,
							 "ignoretimescale", true));

		}

		m_AuditionBannerParent.transform.DestroyChildren();

		// Closes the preset screen and shows the costume panel again for the next visit; this also
		// plays its button sound.
		OnClick_BackButton_ToCostumeChange();

		m_UIMain_status.SetActive(false);
		m_UIMain.SetActive(false);
		// Set directly, so ChangeState's list cleanup does not run here.
		m_State = State.TopMenu;
	}

	// ====================================================================================================
	// バックボタンが押されたとき
	// ====================================================================================================

	// 装備試着中の場合、戻る際に試着条件確認
	public void OnClick_BackHome()
	{
		// Ignored while the model is loading.
		if (IsLoading())
		{
			return;
		}

		// When the preview can be equipped, the player confirms before leaving, because leaving
		// resets the model.
		bool canEquipCurrentCostume = CheckCanEquipCostume();
		if (canEquipCurrentCostume)
		{
			// Only one confirm window at a time.
			if (m_ActiveConfirmWindow_BackHome != null) { return; }

			Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);
			GeneralConfirmWindowUIControl window = null;
			window = Manager.CreateGeneralConfirmWindow();
			window.Title.text = MessageData.m_MSG_INFOTITLE;
			window.Message.text = MessageData.m_MSG_COSTUME_TRYING;
			window.SetYesEvent(() => { OnClick_TopMenu((int)GameId.MenuID.Home); });
			m_ActiveConfirmWindow_BackHome = window.gameObject;
		}
		else
		{
			// Nothing pending, so go home directly.
			OnClick_TopMenu((int)GameId.MenuID.Home);
		}
	}

	private void OnClick_TopMenu(int id)
	{
		// A reset-and-change already running takes precedence; further calls are dropped.
		if (m_IsProcessResetAndChange)
		{
			return;
		}

		// Resets the model to the baseline, waits for it, then calls the manager's top-menu change
		// with id.
		StartCoroutine(CoResetCostumeAndChangeMenu(Manager.OnClick_TopMenu, id));
	}

	// ====================================================================================================
	// 装備メニューが押された時の動作（ボタンを押した際の動作）
	// ====================================================================================================

	public void OnClick_SelectMenu(int id, GameObject buttonObject)
	{
		// m_ObserveSelectMenu blocks a second selection while one is swapping parts.
		if (m_ObserveSelectMenu == true)
		{
			return;
		}

		StartCoroutine(CoObserveSelectMenu(id, buttonObject));
	}

	/// <summary>
	/// Wraps CoSelectMenu so the select buttons and the flag stay locked for its whole run,
	/// including its early exits, and are released after it.
	/// </summary>
	private IEnumerator CoObserveSelectMenu(int id, GameObject buttonObject)
	{
		m_ObserveSelectMenu = true;

		foreach (var item in m_SelectButtons)
		{
			item.interactable = false;
		}

		yield return StartCoroutine(CoSelectMenu(id, buttonObject));

		foreach (var item in m_SelectButtons)
		{
			item.interactable = true;
		}

		m_ObserveSelectMenu = false;
	}

	/// <summary>
	/// Previews a clicked costume, read from the CostumeDetailData on buttonObject or its parents.
	/// A button other than the equipped item becomes the target and its part goes on the model.
	/// Clicking the equipped item returns the model to it. Both paths update the status panel and
	/// the equip button.
	/// </summary>
	private IEnumerator CoSelectMenu(int id, GameObject buttonObject)
	{
		// Head is the fallback; the switch covers the three tabs.
		GameId.PartsType partType = GameId.PartsType.Head;

		switch (m_SelectType)
		{
		case GameId.CostumeSelectType.ACCESSORIES:
			partType = GameId.PartsType.Accessory;
			break;
		case GameId.CostumeSelectType.TOPS:
			partType = GameId.PartsType.UpperBody;
			break;
		case GameId.CostumeSelectType.BOTTOMS:
			partType = GameId.PartsType.UnderBody;
			break;
		}

		// 選択されていたボタンをはずす
		if (m_SelectCostumeButton == buttonObject)
		{
			// Clicking the current target again does nothing.
			yield break;
		}

		// Clears the previous target marker before a new one is chosen.
		if (m_SelectCostumeButton != null)
		{
			m_SelectCostumeButton.GetComponent<CostumeIconUIControl>().SetTarget(false);
			m_SelectCostumeButton = null;
		}

		// 衣装データを取ってくる
		if (buttonObject.GetComponent<CostumeIconUIControl>().SelectedIcon == null
			|| !buttonObject.GetComponent<CostumeIconUIControl>().SelectedIcon.activeSelf)
		{
			// A visible SelectedIcon marks the equipped item, framed from m_EquipCostumeId. Any
			// other button is previewed here.
			m_SelectCostumeButton = buttonObject;
			m_SelectCostumeButton.GetComponent<CostumeIconUIControl>().SetTarget(true);

			CostumeDetailData costumeDetailData = GetCostumeDetailData(buttonObject);
			m_SelectCostumeData = costumeDetailData;
			// Skill first, then numbers, both for the part type of the current tab.
			yield return StartCoroutine(m_StatusUIControl.SetSelectedSkill(costumeDetailData.m_SkillInfo, partType));
			m_StatusUIControl.SetSelectedParams(costumeDetailData.m_HP, costumeDetailData.m_ATK, costumeDetailData.m_DEF, partType);

			// to ChangeWear
			Dictionary<int, string> costumeData = new Dictionary<int, string>();
			// ChangeParts takes pairs of costume id and file name; here there is one pair for the
			// single part.
			costumeData.Add(costumeDetailData.m_ItemID, costumeDetailData.m_FileName);

			// 音を鳴らす
			Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);

			// Offline, only the loading view runs and the parts are not changed.
			if (DebugManager.OfflineMode() == false)
			{
				yield return StartCoroutine(ChangeCostume_AnimatorSync(costumeData));
			}
			else
			{
				yield return StartCoroutine(CoLodingView());
			}

			// NEWを消しておく
			if (PlayerPrefs.HasKey(costumeDetailData.m_ItemID.ToString()) == false)
			{
				// Storing any value under the item id keeps the NEW badge off on this device;
				// SortRellocation tests for this key.
				PlayerPrefs.SetInt(costumeDetailData.m_ItemID.ToString(), 0);
				m_SelectCostumeButton.GetComponent<CostumeIconUIControl>().SetNew(false);
			}

			// Re-evaluated from the whole model after the swap.
			m_EquipButton.interactable = CheckCanEquipCostume();

			m_StatusUIControl.ShowOffset(m_EquipButton.interactable);
		}

		// もう一度押したら装備をはずす
		if (m_SelectCostumeButton == null)
		{
			// Reached when the equipped button was clicked, because m_SelectCostumeButton was
			// cleared above and not set again.
			m_SelectCostumeData = null;

			CostumeDetailData costumeDetailData = GetCostumeDetailData(buttonObject);

			switch (m_SelectType)
			{
			case GameId.CostumeSelectType.ACCESSORIES:
				// On the accessory tab there is nothing to do if the model already wears this item
				// as its head with no accessory. Tops and bottoms compare against their own part.
				if (costumeDetailData.m_ItemID == modelManager.HeadId && modelManager.AccId == -1)
				{
					yield break;
				}
				break;

			case GameId.CostumeSelectType.TOPS:
				partType = GameId.PartsType.UpperBody;
				if (costumeDetailData.m_ItemID == modelManager.UpperId)
				{
					yield break;
				}
				break;

			case GameId.CostumeSelectType.BOTTOMS:
				partType = GameId.PartsType.UnderBody;
				if (costumeDetailData.m_ItemID == modelManager.UnderId)
				{
					yield break;
				}
				break;
			}

			// to ChangeWear
			Dictionary<int, string> costumeData = new Dictionary<int, string>();
			costumeData.Add(costumeDetailData.m_ItemID, costumeDetailData.m_FileName);

			// 音を鳴らす
			Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);


			if (DebugManager.OfflineMode() == false)
			{
				yield return StartCoroutine(ChangeCostume_AnimatorSync(costumeData));
			}
			else
			{
				yield return StartCoroutine(CoLodingView());
			}

			// Here the equip state is computed before the status panel update, the reverse of the
			// preview path.
			m_EquipButton.interactable = CheckCanEquipCostume();

			yield return StartCoroutine(m_StatusUIControl.SetSelectedSkill(costumeDetailData.m_SkillInfo, partType));
			m_StatusUIControl.SetSelectedParams(costumeDetailData.m_HP, costumeDetailData.m_ATK, costumeDetailData.m_DEF, partType);


			m_StatusUIControl.ShowOffset(m_EquipButton.interactable);

		}
	}

	/// <summary>
	/// Swaps parts while keeping the animation in step. It records each old part's layer-0 state,
	/// calls ChangeParts and waits for loading. Then it starts each new part's animator at the
	/// recorded state and normalized time. At least one old part is required, since index 0 is the
	/// fallback and also sets the wait.
	/// </summary>
	private IEnumerator ChangeCostume_AnimatorSync(Dictionary<int, string> costumeData)
	{
		List<GameObject>						oldObjList		= modelManager.GetObjectList();
		List<AnimatorStateInfo>				infoList		= new List<AnimatorStateInfo>();
		for (int i = 0; i < oldObjList.Count; i++)
		{
			var anim = oldObjList[i].GetComponent<Animator>();
			infoList.Add(anim.GetCurrentAnimatorStateInfo(0));
		}


		modelManager.ChangeParts(costumeData, true);

		yield return StartCoroutine(CoLodingView());

		List<GameObject>						newObjList		= modelManager.GetObjectList();
		for (int i = 0; i < newObjList.Count; i++)
		{
			var anim = newObjList[i].GetComponent<Animator>();

			// 古い衣装が二つ目の衣装を登録されている可能性がある
			// そういうケースは1
			if (infoList.Count < (i + 1))
			{
				// With more new parts than old, the extra ones copy the first old part's state.
				anim.Play(infoList[0].shortNameHash, 0, infoList[0].normalizedTime);
			}
			else
			{
				anim.Play(infoList[i].shortNameHash, 0, infoList[i].normalizedTime);
			}
		}

		// Waits a tenth of the clip before checking the loops, e.g. 0.2 s for a 2 s clip.
		yield return new WaitForSeconds(infoList[0].length/ 10.0f);	// ちょっとアニメーションのズレを修正

		// 新しいパーツが強制的に最初のモーションにもどるのを防ぐ
		for (int i = 0; i < newObjList.Count; i++)
		{
			var anim = newObjList[i].GetComponent<Animator>();
			// For each part in turn, waits while the animator is in the first tenth of a loop
			// (fraction of normalizedTime below 0.1), then one more frame.
			while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime % 1.0f < 0.1f)
			{
				yield return null;
			}
			yield return null;
		}

		// Renderers are turned on only after the new parts are in step.
		modelManager.SetRendererEnabled(true, true);
	}

	// ====================================================================================================
	// 装備できるかどうか
	// ====================================================================================================

	private bool CheckCanEquipCostume()
	{
		// 装備できるかどうか調べる
		if (m_CostumeSelectType == CostumeSelectType.UserEquip)
		{
			// UserEquip: true when any part of the model differs from the saved equipment, so
			// there is something new to save.
			if (m_UserData.Head.m_CostumeID == modelManager.HeadId
				&& m_UserData.UpperBody.m_CostumeID == modelManager.UpperId
				&& m_UserData.UnderBody.m_CostumeID == modelManager.UnderId
				&& m_UserData.Accessory.m_CostumeID == modelManager.AccId)
			{
				return false;
			}
		}
		else if (m_CostumeSelectType == CostumeSelectType.Live)
		{
			// Live: false when any part differs from the live set, so true only when the model
			// matches it exactly.
			if (m_LiveCostumeData.m_HeadId != modelManager.HeadId
				|| m_LiveCostumeData.m_UpperbodyId != modelManager.UpperId
				|| m_LiveCostumeData.m_UnderbodyId != modelManager.UnderId
				|| m_LiveCostumeData.m_AccessoryId != modelManager.AccId)
			{
				return false;
			}
		}
		else
		{
			// Audition follows the same rule as Live, against the audition set.
			if (m_AuditionCostumeData.m_HeadId != modelManager.HeadId
				|| m_AuditionCostumeData.m_UpperbodyId != modelManager.UpperId
				|| m_AuditionCostumeData.m_UnderbodyId != modelManager.UnderId
				|| m_AuditionCostumeData.m_AccessoryId != modelManager.AccId)
			{
				return false;
			}
		}

		return (true);
	}


	// ====================================================================================================
	// ポインタが衣装ボタンに合った時の動作
	// ====================================================================================================

	public void OnPointerEnter(UnityEngine.EventSystems.BaseEventData eventData)
	{
		// Each enter starts a delayed popup, and the handle is kept for OnPointerExit.
		m_PopUpCoroutine = StartCoroutine(CoCreatePopUp(eventData));
	}

	private IEnumerator CoCreatePopUp(UnityEngine.EventSystems.BaseEventData eventData)
	{
		// If the pointer leaves first, OnPointerExit stops this coroutine while it waits here.
		yield return new WaitForSeconds(m_PressWait);

		// ホールド中に話していた場合は何もしない。
		if (m_DetailWindow != null)
		{
			// An open window is kept rather than replaced.
			yield break;
		}

		// Created, placed at x -120, then parented with its local values kept (worldPositionStays
		// false).
		m_DetailWindow = Instantiate(m_DetailWindowPrefab).GetComponent<CostumeDetailWindw>();
		m_DetailWindow.transform.localPosition = new Vector3(-120, 0, 0);
		m_DetailWindow.transform.SetParent(m_UIMain.transform, false);

		UnityEngine.EventSystems.PointerEventData pointerData = (UnityEngine.EventSystems.PointerEventData)eventData;
		// The raycast hit may be a child of the button; GetCostumeDetailData walks up to the data.
		var costumeData = GetCostumeDetailData(pointerData.pointerCurrentRaycast.gameObject);

		if (costumeData == null)
		{
			Debug.Log("ERROR");
		}

		// Positioned at the button's world position.
		m_DetailWindow.SetCostume(costumeData.gameObject.transform.position, costumeData);
	}

	/// <summary>
	/// Walks up from obj through its parents until one has CostumeDetailData, and returns it. obj
	/// must lie inside such an object.
	/// </summary>
	private CostumeDetailData GetCostumeDetailData(GameObject obj)
	{
		CostumeDetailData detailData;
		for (;;)
		{
			detailData = obj.GetComponent<CostumeDetailData>();
			if (detailData != null)
			{
				break;
			}

			obj = obj.transform.parent.gameObject;
		}

		return detailData;
	}

	// ====================================================================================================
	// ポインタが衣装ボタンからはずれた時の動作
	// ====================================================================================================

	public void OnPointerExit(UnityEngine.EventSystems.BaseEventData eventDat)
	{
		// Stops the pending popup and removes any shown window, so a short hover shows nothing.
		StopCoroutine(m_PopUpCoroutine);

		// 詳細を出している際、詳細は消去しておく
		if (m_DetailWindow != null)
		{
			Destroy(m_DetailWindow.gameObject);
			m_DetailWindow = null;
		}
	}

	// ====================================================================================================
	// 装備をリセットする処理
	// ====================================================================================================

	private void ResetCostume()
	{
		// Puts the model back to the current mode's baseline without waiting. Only differing parts
		// are listed, keyed by costume id with the file name as value, so nothing loads when all
		// match. Dictionary.Add rejects a repeated id, so two differing parts must have distinct
		// ids.
		Dictionary<int, string> costumeData = new Dictionary<int, string>();

		// Same three-way choice of baseline as CheckCanEquipCostume.
		if (m_CostumeSelectType == CostumeSelectType.UserEquip)
		{
			if (m_UserData.Head.m_CostumeID != modelManager.HeadId)
			{
				costumeData.Add(m_UserData.Head.m_CostumeID, m_UserData.Head.m_FileName);
			}

			if (m_UserData.UpperBody.m_CostumeID != modelManager.UpperId)
			{
				costumeData.Add(m_UserData.UpperBody.m_CostumeID, m_UserData.UpperBody.m_FileName);
			}

			if (m_UserData.UnderBody.m_CostumeID != modelManager.UnderId)
			{
				costumeData.Add(m_UserData.UnderBody.m_CostumeID, m_UserData.UnderBody.m_FileName);
			}

			if (m_UserData.Accessory.m_CostumeID != modelManager.AccId)
			{
				costumeData.Add(m_UserData.Accessory.m_CostumeID, m_UserData.Accessory.m_FileName);
			}

		}
		else if (m_CostumeSelectType == CostumeSelectType.Live)
		{
			if (m_LiveCostumeData.m_HeadId != modelManager.HeadId)
			{
				costumeData.Add(m_LiveCostumeData.m_HeadId, m_LiveCostumeData.m_HeadName);
			}

			if (m_LiveCostumeData.m_UpperbodyId != modelManager.UpperId)
			{
				costumeData.Add(m_LiveCostumeData.m_UpperbodyId, m_LiveCostumeData.m_UpperbodyName);
			}

			if (m_LiveCostumeData.m_UnderbodyId != modelManager.UnderId)
			{
				costumeData.Add(m_LiveCostumeData.m_UnderbodyId, m_LiveCostumeData.m_UnderbodyName);
			}

			if (m_LiveCostumeData.m_AccessoryId != modelManager.AccId)
			{
				costumeData.Add(m_LiveCostumeData.m_AccessoryId, m_LiveCostumeData.m_AccessoryName);
			}
		}
		else
		{
			if (m_AuditionCostumeData.m_HeadId != modelManager.HeadId)
			{
				costumeData.Add(m_AuditionCostumeData.m_HeadId, m_AuditionCostumeData.m_HeadName);
			}

			if (m_AuditionCostumeData.m_UpperbodyId != modelManager.UpperId)
			{
				costumeData.Add(m_AuditionCostumeData.m_UpperbodyId, m_AuditionCostumeData.m_UpperbodyName);
			}

			if (m_AuditionCostumeData.m_UnderbodyId != modelManager.UnderId)
			{
				costumeData.Add(m_AuditionCostumeData.m_UnderbodyId, m_AuditionCostumeData.m_UnderbodyName);
			}

			if (m_AuditionCostumeData.m_AccessoryId != modelManager.AccId)
			{
				costumeData.Add(m_AuditionCostumeData.m_AccessoryId, m_AuditionCostumeData.m_AccessoryName);
			}
		}

		if (costumeData.Count != 0)
		{
			modelManager.ChangeParts(costumeData, false);
			// The loading view is started but not awaited, so the caller continues while the parts
			// load.
			StartCoroutine(CoLodingView());
		}
	}

	// 装備リセットしてメニュー遷移
	private IEnumerator CoResetCostumeAndChangeMenu(System.Action<int> changeMenuDelegate, int id)
	{
		// Builds the same list of differing parts as ResetCostume, but awaits the swap through
		// ChangeCostume_AnimatorSync before changeMenuDelegate(id) runs. The flag blocks re-entry
		// meanwhile.
		m_IsProcessResetAndChange = true;

		// 装備をリセットする
		Dictionary<int, string> costumeData = new Dictionary<int, string>();

		if (m_CostumeSelectType == CostumeSelectType.UserEquip)
		{
			if (m_UserData.Head.m_CostumeID != modelManager.HeadId)
			{
				costumeData.Add(m_UserData.Head.m_CostumeID, m_UserData.Head.m_FileName);
			}

			if (m_UserData.UpperBody.m_CostumeID != modelManager.UpperId)
			{
				costumeData.Add(m_UserData.UpperBody.m_CostumeID, m_UserData.UpperBody.m_FileName);
			}

			if (m_UserData.UnderBody.m_CostumeID != modelManager.UnderId)
			{
				costumeData.Add(m_UserData.UnderBody.m_CostumeID, m_UserData.UnderBody.m_FileName);
			}

			if (m_UserData.Accessory.m_CostumeID != modelManager.AccId)
			{
				costumeData.Add(m_UserData.Accessory.m_CostumeID, m_UserData.Accessory.m_FileName);
			}

		}
		else if (m_CostumeSelectType == CostumeSelectType.Live)
		{
			if (m_LiveCostumeData.m_HeadId != modelManager.HeadId)
			{
				costumeData.Add(m_LiveCostumeData.m_HeadId, m_LiveCostumeData.m_HeadName);
			}

			if (m_LiveCostumeData.m_UpperbodyId != modelManager.UpperId)
			{
				costumeData.Add(m_LiveCostumeData.m_UpperbodyId, m_LiveCostumeData.m_UpperbodyName);
			}

			if (m_LiveCostumeData.m_UnderbodyId != modelManager.UnderId)
			{
				costumeData.Add(m_LiveCostumeData.m_UnderbodyId, m_LiveCostumeData.m_UnderbodyName);
			}

			if (m_LiveCostumeData.m_AccessoryId != modelManager.AccId)
			{
				costumeData.Add(m_LiveCostumeData.m_AccessoryId, m_LiveCostumeData.m_AccessoryName);
			}
		}
		else
		{
			if (m_AuditionCostumeData.m_HeadId != modelManager.HeadId)
			{
				costumeData.Add(m_AuditionCostumeData.m_HeadId, m_AuditionCostumeData.m_HeadName);
			}

			if (m_AuditionCostumeData.m_UpperbodyId != modelManager.UpperId)
			{
				costumeData.Add(m_AuditionCostumeData.m_UpperbodyId, m_AuditionCostumeData.m_UpperbodyName);
			}

			if (m_AuditionCostumeData.m_UnderbodyId != modelManager.UnderId)
			{
				costumeData.Add(m_AuditionCostumeData.m_UnderbodyId, m_AuditionCostumeData.m_UnderbodyName);
			}

			if (m_AuditionCostumeData.m_AccessoryId != modelManager.AccId)
			{
				costumeData.Add(m_AuditionCostumeData.m_AccessoryId, m_AuditionCostumeData.m_AccessoryName);
			}
		}

		// Nothing to swap when the model already matches.
		if (costumeData.Count != 0)
		{
			yield return StartCoroutine(ChangeCostume_AnimatorSync(costumeData));
		}

		// One frame before and one after the menu change; the flag clears last.
		yield return null;

		changeMenuDelegate(id);

		yield return null;

		m_IsProcessResetAndChange = false;
	}


	// ====================================================================================================
	// モデルを更新する際のロード、現在ロード中かを取得する
	// ====================================================================================================

	private bool IsLoading()
	{
		// Mirrors modelManager.Loading.
		if (modelManager.Loading)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows the loading panel and blocks input on the main UI until the model finishes loading. It
	/// then calls modelManager.Restart and gives input back. Callers start it right after
	/// ChangeParts.
	/// </summary>
	public IEnumerator CoLodingView()
	{
		// モデルが作られている間ロード画面オン
		m_NowLoadingUI.SetActive(true);
		var group = m_UIMain.GetComponent<CanvasGroup>();
		group.interactable = false;
		group.blocksRaycasts = false;

		while (IsLoading())
		{
			yield return null;
		}

		// ロード画面オフ
		modelManager.Restart();
		group.interactable = true;
		group.blocksRaycasts = true;
		m_NowLoadingUI.SetActive(false);

		yield return null;
	}

	// ====================================================================================================
	// 衣装データの読み込み処理
	// ====================================================================================================

	public IEnumerator OnLoad_CostumeList()
	{
		// Offline, builds buttons directly from fixed id lists for m_SelectType. Online, fills the
		// three per-tab lists and the rental entries from getCostumeList without building any
		// buttons; SortRellocation builds them later.
		if (DebugManager.OfflineMode())
		{
			m_CostumeContents.Clear();

			// A zero-second wait still yields, so the offline path also spans at least one yield.
			yield return new WaitForSeconds(0.0f);

			List<int> itemList = new List<int>();
			itemList.Clear();

			switch (m_SelectType)
			{
			case GameId.CostumeSelectType.ACCESSORIES:
				itemList.Add(1001);
				itemList.Add(1002);
				itemList.Add(1003);
				itemList.Add(1004);
				itemList.Add(1005);
				itemList.Add(1006);
				itemList.Add(1007);
				itemList.Add(1008);
				itemList.Add(1009);
				itemList.Add(1010);
				itemList.Add(1011);
				itemList.Add(1012);
				itemList.Add(1013);
				itemList.Add(1014);
				itemList.Add(1015);
				itemList.Add(1016);
				itemList.Add(1017);
				itemList.Add(1018);
				itemList.Add(1019);
				itemList.Add(1020);
				itemList.Add(1021);
				itemList.Add(1022);
				itemList.Add(1023);
				itemList.Add(1024);
				itemList.Add(1025);
				itemList.Add(1026);
				itemList.Add(1027);
				itemList.Add(1028);

				itemList.Add(4001);
				itemList.Add(4002);
				itemList.Add(4003);
				itemList.Add(4004);
				itemList.Add(4005);

				break;

			case GameId.CostumeSelectType.TOPS:
				itemList.Add(2001);
				itemList.Add(2002);
				itemList.Add(2003);
				itemList.Add(2004);
				itemList.Add(2005);
				itemList.Add(2006);
				itemList.Add(2007);
				itemList.Add(2008);
				itemList.Add(2009);
				itemList.Add(2010);
				itemList.Add(2011);
				itemList.Add(2012);
				itemList.Add(2013);
				itemList.Add(2014);
				itemList.Add(2015);
				itemList.Add(2016);
				itemList.Add(2017);
				itemList.Add(2018);
				itemList.Add(2019);
				itemList.Add(2020);
				itemList.Add(2021);
				itemList.Add(2022);
				itemList.Add(2023);
				itemList.Add(2024);
				itemList.Add(2025);
				itemList.Add(2026);
				itemList.Add(2027);
				itemList.Add(2028);
				itemList.Add(2029);
				itemList.Add(2030);
				itemList.Add(2031);
				itemList.Add(2032);
				itemList.Add(2033);
				itemList.Add(2034);
				itemList.Add(2035);
				itemList.Add(2036);
				itemList.Add(2037);
				itemList.Add(2038);
				itemList.Add(2039);
				itemList.Add(2040);
				itemList.Add(2041);
				itemList.Add(2042);

				break;

			case GameId.CostumeSelectType.BOTTOMS:
				itemList.Add(3001);
				itemList.Add(3002);
				itemList.Add(3003);
				itemList.Add(3004);
				itemList.Add(3005);
				itemList.Add(3006);
				itemList.Add(3007);
				itemList.Add(3008);
				itemList.Add(3009);
				itemList.Add(3010);
				itemList.Add(3011);
				itemList.Add(3012);
				itemList.Add(3013);
				itemList.Add(3014);
				itemList.Add(3015);
				itemList.Add(3016);
				itemList.Add(3017);
				itemList.Add(3018);
				itemList.Add(3019);
				itemList.Add(3020);
				itemList.Add(3021);
				itemList.Add(3022);
				itemList.Add(3023);
				itemList.Add(3024);
				itemList.Add(3025);
				itemList.Add(3026);
				itemList.Add(3027);
				itemList.Add(3028);
				itemList.Add(3029);
				itemList.Add(3030);
				itemList.Add(3031);
				itemList.Add(3032);
				itemList.Add(3033);
				itemList.Add(3034);
				itemList.Add(3035);
				itemList.Add(3036);
				itemList.Add(3037);
				itemList.Add(3038);
				itemList.Add(3039);
				itemList.Add(3040);
				itemList.Add(3041);
				itemList.Add(3042);

				break;
			}

			// Offline buttons use icon level 1 and a rarity of position modulo 4 (0 to 3), and the
			// equipped id gets its frame.
			for (int i = 0; i < itemList.Count; i++)
			{
				GameObject item = (GameObject)Instantiate(m_ItemBasePrefab);
				Button button = item.GetComponent<Button>();

				string fileName = modelManager.Debug_GetCostumeFileName(itemList[i]);

				var iconUI = item.GetComponent<CostumeIconUIControl>();
				iconUI.IconBase.sprite = m_BaseSprite;
				StartCoroutine(iconUI.SetupIcon(1, itemList[i], fileName, i % 4));

				if (itemList[i] == m_EquipCostumeId)
				{
					iconUI.SetSelectedFrame(true);
				}


				SetupCursorEvent(button, itemList[i], button.gameObject);


				item.transform.SetParent(m_CostumeListParent.transform, false);

				m_CostumeContents.Add(itemList[i], item);
			}
		}
		else
		{
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
			WWWForm postData = new WWWForm();
			postData.AddField("token", PlayerPrefs.GetString("token"));

			// Only the token is posted; the reply lists every owned costume of all parts.
			yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "costume/getCostumeList.php", postData, true));
			if (connectionManager.IsConnectionFailed) { yield break; }

			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			ConnectionResult<CostumeDetailData[]> result = null;
			try { result = packer.Unpack<ConnectionResult<CostumeDetailData[]>>(connectionManager.GetResult().bytes); } catch (System.FormatException) { Debug.LogError(connectionManager.GetResult().text);StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E115, false)); yield break; }
			if (result == null) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E115 + "U", false)); yield break; }
			if (result.m_Status.m_Code != 200) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false)); yield break; }

			// もっているアイテムから選択したグループのアイテムを探す
			for (int i = 0; i < result.m_Data.Length; i++)
			{
				// Rental entries are kept apart from owned ones, one per tab.
				if (result.m_Data[i].m_FileName == "rental") // レンタルの同梱
				{
					// クライアントの表示順番とユーザーステータスの並び順が違うので、
					// 表示順に合わせて格納
					switch (result.m_Data[i].m_PartType)
					{
					// Head and accessory are shown in the same tab.
					case 0:		// ヘッド
					case 3:		// アクセサリー
						m_RentalAccessoryData = result.m_Data[i];
						break;

					case 1:		// トップス
						m_RentalTopsData = result.m_Data[i];
						break;

					case 2:		// ボトムス
						m_RentalBottomsData = result.m_Data[i];
						break;
					}
				}
				else
				{
					// クライアントの表示順番とユーザーステータスの並び順が違うので、
					// 表示順に合わせて格納
					switch (result.m_Data[i].m_PartType)
					{
					case 0:	// HEAD
					case 3:	// ACC
						{
							// Appended, so a second load without ManualEnd's clearing would hold
							// every entry twice.
							m_TempAccessoryData.Add(result.m_Data[i]);
						}
						break;

					case 1:	// トップス
						m_TempTopsData.Add(result.m_Data[i]);
						break;

					case 2:	// ボトムス
						m_TempBottomsData.Add(result.m_Data[i]);
						break;
					}
				}
			}
		}
	}


	// ====================================================================================================
	// カテゴリボタンが押された時の動作
	// ====================================================================================================

	public void OnClick_LoadCategory(int id)
	{
		// 選択されているなら何もしない
		if (id == (int)m_SelectType)
		{
			// Reselecting the shown tab is ignored.
			return;
		}

		// Stops the previous tab build, its sort build and any icon setup still running before a
		// new tab is built, so the old build stops adding buttons.
		if (m_CategoryLoadCoroutine != null)
		{
			StopCoroutine(m_CategoryLoadCoroutine);
		}

		if (m_SortLoadCoroutine != null)
		{
			StopCoroutine(m_SortLoadCoroutine);
		}

		for (int i = 0; i < m_IconLoadCoroutineList.Count; i++)
		{
			if (m_IconLoadCoroutineList[i] != null)
			{
				StopCoroutine(m_IconLoadCoroutineList[i]);
			}
		}

		// Disabled until SortRellocation finishes.
		foreach (var item in m_SelectButtons)
		{
			item.interactable = false;
		}


		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);

		m_CategoryLoadCoroutine = StartCoroutine(CoLoadCategory(id));
	}


	/// <summary>
	/// Switches the shown tab: caption, tab highlights and base frame sprite. It records the item
	/// the baseline has in this part (m_EquipCostumeId), reads the saved sort for this mode and
	/// tab, and rebuilds the list.
	/// </summary>
	private IEnumerator CoLoadCategory(int id)
	{
		m_SelectType = (GameId.CostumeSelectType)id;
		// The caption is found by path from the list parent (two levels up, then Caption/Text) and
		// shows the enum name.
		m_CostumeListParent.transform.parent.parent.FindChild("Caption").FindChild("Text").GetComponent<Text>().text = m_SelectType.ToString();

		// All tabs are unhighlighted first, then the chosen one is highlighted below.
		m_AccessorySwitch.SetSwapCondition(false);
		m_TopsSwitch.SetSwapCondition(false);
		m_BottomsSwitch.SetSwapCondition(false);

		m_AccessoryText.color = Color.white;
		m_TopsText.color = Color.white;
		m_BottomsText.color = Color.white;

		switch (m_SelectType)
		{
		case GameId.CostumeSelectType.ACCESSORIES:
			m_BaseSprite = m_BaseSprite_Head;

			// 着てる衣装をWillChangeに
			if (m_CostumeSelectType == CostumeSelectType.UserEquip)
			{
				// Head and accessory share the tab. The accessory id counts unless it is -1,
				// meaning none, in which case the head id does.
				if (m_UserData.Accessory.m_CostumeID != -1)
				{
					m_EquipCostumeId = m_UserData.Accessory.m_CostumeID;
				}
				else
				{
					m_EquipCostumeId = m_UserData.Head.m_CostumeID;
				}
			}
			else if (m_CostumeSelectType == CostumeSelectType.Live)
			{
				if (m_LiveCostumeData.m_AccessoryId != -1)
				{
					m_EquipCostumeId = m_LiveCostumeData.m_AccessoryId;
				}
				else
				{
					m_EquipCostumeId = m_LiveCostumeData.m_HeadId;
				}
			}
			else
			{
				if (m_AuditionCostumeData.m_AccessoryId != -1)
				{
					m_EquipCostumeId = m_AuditionCostumeData.m_AccessoryId;
				}
				else
				{
					m_EquipCostumeId = m_AuditionCostumeData.m_HeadId;
				}
			}

			m_AccessorySwitch.SetSwapCondition(true);
			m_AccessoryText.color = Utility.HexToColor32(GameId.Defines.m_GColorHex);

			m_CategoryImage.sprite = m_AccessoryImage;
			break;

		case GameId.CostumeSelectType.TOPS:
			m_BaseSprite = m_BaseSprite_Upper;

			// 着てる衣装をWillChangeに
			if (m_CostumeSelectType == CostumeSelectType.UserEquip)
			{
				m_EquipCostumeId = m_UserData.UpperBody.m_CostumeID;
			}
			else if (m_CostumeSelectType == CostumeSelectType.Live)
			{
				m_EquipCostumeId = m_LiveCostumeData.m_UpperbodyId;
			}
			else
			{
				m_EquipCostumeId = m_AuditionCostumeData.m_UpperbodyId;
			}

			m_TopsSwitch.SetSwapCondition(true);
			m_TopsText.color = Utility.HexToColor32(GameId.Defines.m_GColorHex);

			m_CategoryImage.sprite = m_TopsImage;
			break;

		case GameId.CostumeSelectType.BOTTOMS:
			m_BaseSprite = m_BaseSprite_Under;

			// 着てる衣装をWillChangeに
			if (m_CostumeSelectType == CostumeSelectType.UserEquip)
			{
				m_EquipCostumeId = m_UserData.UnderBody.m_CostumeID;
			}
			else if (m_CostumeSelectType == CostumeSelectType.Live)
			{
				m_EquipCostumeId = m_LiveCostumeData.m_UnderbodyId;
			}
			else
			{
				m_EquipCostumeId = m_AuditionCostumeData.m_UnderbodyId;
			}

			m_BottomsSwitch.SetSwapCondition(true);
			m_BottomsText.color = Utility.HexToColor32(GameId.Defines.m_GColorHex);

			m_CategoryImage.sprite = m_BottomsImage;
			break;
		}

		// ソートの取得
		SortType sort = SortType.New;
		// The key is "SortCostume_" + mode name + "_" + tab id, e.g. "SortCostume_Live_2" for tab
		// 2 in Live mode, so each mode and tab keeps its own sort. New is used when none is saved.
		if (PlayerPrefs.HasKey("SortCostume_" + m_CostumeSelectType + "_" + id))
		{
			sort = (SortType)PlayerPrefs.GetInt("SortCostume_" + m_CostumeSelectType + "_" + id);
		}
		// Stored so a tab or sort change can stop it.
		yield return m_SortLoadCoroutine = StartCoroutine(SortRellocation(m_EquipCostumeId, sort));
	}

	// ====================================================================================================
	// ソートボタンが押された時の動作
	// ====================================================================================================

	public void OnClick_Sort(int id)
	{
		// 前回と同じのだったら戻る
		if (id == PlayerPrefs.GetInt("SortCostume_" + m_CostumeSelectType + "_" + (int)m_SelectType))
		{
			// GetInt returns 0 for a missing key, which is SortType.New. Choosing New when nothing
			// is saved therefore counts as unchanged, matching the default in CoLoadCategory.
			return;
		}

		if (m_SortLoadCoroutine != null)
		{
			StopCoroutine(m_SortLoadCoroutine);
		}

		for (int i = 0; i < m_IconLoadCoroutineList.Count; i++)
		{
			if (m_IconLoadCoroutineList[i] != null)
			{
				StopCoroutine(m_IconLoadCoroutineList[i]);
			}
		}

		foreach (var item in m_SelectButtons)
		{
			item.interactable = false;
		}

		// 今回のソートを変更を記録しておく
		PlayerPrefs.SetInt("SortCostume_" + m_CostumeSelectType + "_" + (int)m_SelectType, id);

		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);

		// Rebuilt with the current equipped id; m_SelectType is unchanged.
		m_SortLoadCoroutine = StartCoroutine(SortRellocation(m_EquipCostumeId, (SortType)id));
	}

	/// <summary>
	/// Rebuilds the buttons of the current tab. The tab's list is taken by reference, so removing
	/// the old rental, sorting and inserting the rental all change the stored list, and the order
	/// persists between calls. Each button waits for its skill icon before the next is made, so the
	/// list fills over several frames.
	/// </summary>
	private IEnumerator SortRellocation(int selectedCostumeId, SortType sortType)
	{
		List<CostumeDetailData> m_TempData = null;

		// 表示されているユーザー衣すべて削除
		m_CostumeListParent.transform.DestroyChildren();
		m_CostumeContents.Clear();


		// The item the model now wears in this part. If it differs from the equipped one, its
		// button is marked as the preview target.
		int tryCostumeId = -1;

		switch (m_SelectType)
		{
		case GameId.CostumeSelectType.ACCESSORIES:
			m_TempData = m_TempAccessoryData;
			// 0 is treated like -1 here: no accessory, so the head is what is worn.
			if (modelManager.AccId != 0 && modelManager.AccId != -1)
			{
				tryCostumeId = modelManager.AccId;
			}
			else
			{
				tryCostumeId = modelManager.HeadId;
			}

			break;

		case GameId.CostumeSelectType.TOPS:
			m_TempData = m_TempTopsData;
			tryCostumeId = modelManager.UpperId;
			break;

		case GameId.CostumeSelectType.BOTTOMS:
			m_TempData = m_TempBottomsData;
			tryCostumeId = modelManager.UnderId;
			break;
		}

		// The rental inserted by the previous call sits at index 0. Removing it keeps a single
		// copy and keeps it out of the sort.
		if (m_TempData.Count > 0 && m_TempData[0].m_FileName == "rental")
		{
			m_TempData.RemoveAt(0);
		}

		switch (sortType)
		{
		case SortType.ATK:
			m_TempData.Sort(CostumeDetailData.CompareATK);
			break;

		case SortType.DEF:
			m_TempData.Sort(CostumeDetailData.CompareDEF);
			break;

		case SortType.HP:
			m_TempData.Sort(CostumeDetailData.CompareHP);
			break;

		case SortType.Rarity:
			m_TempData.Sort(CostumeDetailData.CompareRarity);
			break;

		case SortType.New:
			m_TempData.Sort(CostumeDetailData.CompareNew);
			break;
		}

		// ちゃんとデータとれてたときだけレンタル表示
		// 選択したデータをレンタルにして一番前においておく
		switch (m_SelectType)
		{
		case GameId.CostumeSelectType.ACCESSORIES:
			// Added only when the rental has a non-null file name.
			if (m_RentalAccessoryData.m_FileName != null)
			{
				m_TempData.Insert(0, m_RentalAccessoryData);
			}
			break;

		case GameId.CostumeSelectType.TOPS:
			if (m_RentalTopsData.m_FileName != null)
			{
				m_TempData.Insert(0, m_RentalTopsData);
			}
			break;

		case GameId.CostumeSelectType.BOTTOMS:
			if (m_RentalBottomsData.m_FileName != null)
			{
				m_TempData.Insert(0, m_RentalBottomsData);
			}
			break;
		}

		// The sort button whose name matches the enum name is highlighted; the rest are not.
		for (int i = 0; i < m_SortButtons.Length; i++)
		{
			if (sortType.ToString().Equals(m_SortButtons[i].name))
			{
				m_SortButtons[i].GetComponent<Lib.ImageSwap>().SetSwapCondition(true);
			}
			else
			{
				m_SortButtons[i].GetComponent<Lib.ImageSwap>().SetSwapCondition(false);
			}
		}

		// ボタンを生成
		m_IconLoadCoroutineList.Clear();
		// For each entry, the prefab's own CostumeDetailData receives a copy of the fields, so
		// clicks and popups read the data from the button.
		for (int i = 0; i < m_TempData.Count; i++)
		{
			GameObject item = (GameObject)Instantiate(m_ItemBasePrefab);
			Button button = item.GetComponent<Button>();

			// ユーザーステータスから衣装データをいただく
			CostumeDetailData costumeData = item.GetComponent<CostumeDetailData>();
			costumeData.m_ItemID = m_TempData[i].m_ItemID;
			costumeData.m_FileName = m_TempData[i].m_FileName;
			costumeData.m_ItemName = m_TempData[i].m_ItemName;
			costumeData.m_Level = m_TempData[i].m_Level;
			costumeData.m_Rarity = m_TempData[i].m_Rarity;
			costumeData.m_HP = m_TempData[i].m_HP;
			costumeData.m_ATK = m_TempData[i].m_ATK;
			costumeData.m_DEF = m_TempData[i].m_DEF;
			costumeData.m_SkillInfo = m_TempData[i].m_SkillInfo;
			costumeData.m_UnixAcquisitionDate = m_TempData[i].m_UnixAcquisitionDate;

			var iconUI = item.GetComponent<CostumeIconUIControl>();

			iconUI.IconBase.sprite = m_BaseSprite;
			m_IconLoadCoroutineList.Add(StartCoroutine(iconUI.SetupIcon(m_TempData[i].m_Level, m_TempData[i].m_ItemID, m_TempData[i].m_FileName, m_TempData[i].m_Rarity)));
			if (m_TempData[i].m_ItemID == selectedCostumeId)
			{
				iconUI.SetSelectedFrame(true);
			}

			// The preview marker goes only to a worn item that is not the equipped one. That
			// button becomes m_SelectCostumeButton so CoSelectMenu can clear it.
			if (m_TempData[i].m_ItemID == tryCostumeId && tryCostumeId != selectedCostumeId)
			{
				iconUI.SetTarget(true);
				m_SelectCostumeButton = item;
			}

			//NEWだったらNEWを付ける
			if (PlayerPrefs.HasKey(m_TempData[i].m_ItemID.ToString()) == false)
			{
				iconUI.SetNew(true);
			}

			// A rental gets its own frame sprite and a label of its m_Date followed by "まで".
			if (m_TempData[i].m_FileName == "rental")
			{
				iconUI.IconBase.sprite = m_BaseSprite_Rental;
				iconUI.SetRental(true, m_TempData[i].m_Date + "まで");
			}

			Lib.FileWork skillIconLoadWork = null;
			// Skill ids from 30000 to 39999 load their icon by id through the attack-line loader;
			// all others load by icon name.
			if (30000 <= m_TempData[i].m_SkillInfo.SkillID && m_TempData[i].m_SkillInfo.SkillID < 40000)
			{
				skillIconLoadWork = Utility.GetLoadAttackLineIconInfo(m_TempData[i].m_SkillInfo.SkillID);
			}
			else
			{
				skillIconLoadWork = Utility.GetLoadSkillIconInfo(m_TempData[i].m_SkillInfo.IconName);
			}
			// Waits frame by frame for this icon before creating the next button.
			while (!skillIconLoadWork.IsLoadEnd())
			{
				yield return null;
			}

			// Stored on both the list entry and the button's copy.
			m_TempData[i].m_SkillIcon = skillIconLoadWork.Sprite;
			costumeData.m_SkillIcon = skillIconLoadWork.Sprite;

			// コールバックの登録
			SetupCursorEvent(button, m_TempData[i].m_ItemID, item);

			item.transform.SetParent(m_CostumeListParent.transform, false);
			m_CostumeContents.Add(m_TempData[i].m_ItemID, item);
		}

		// Scrolls back to the top once the list is complete.
		m_CostumeListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

		foreach (var item in m_SelectButtons)
		{
			item.interactable = true;
		}
	}

	/// <summary>
	/// The click handler captures itemID and obj. Hover popups are attached only in UserEquip mode.
	/// </summary>
	private void SetupCursorEvent(Button button, int itemID, GameObject obj)
	{
		button.onClick.AddListener(() => OnClick_SelectMenu(itemID, obj));

		if (m_CostumeSelectType == CostumeSelectType.UserEquip)
		{
			OnPointerEnterEvent pointEnter = button.gameObject.AddComponent<OnPointerEnterEvent>();
			pointEnter.addCallback(OnPointerEnter);
			OnPointerExitEvent pointExit = button.gameObject.AddComponent<OnPointerExitEvent>();
			pointExit.addCallback(OnPointerExit);
		}
	}

	// ====================================================================================================
	// 衣装を装備する
	// ====================================================================================================

	public IEnumerator CoUpdateEquipCostume()
	{
		// Saves the preview as the current mode's baseline. UserEquip posts the four model ids to
		// setCostume and copies the reply into m_UserData; offline it changes nothing. Live and
		// Audition only rewrite their stored ids locally.
		if (m_CostumeSelectType == CostumeSelectType.UserEquip)
		{
			if (DebugManager.OfflineMode() == false)
			{
				ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
				WWWForm postData = new WWWForm();
				postData.AddField("head_id", modelManager.HeadId);
				postData.AddField("upperbody_id", modelManager.UpperId);
				postData.AddField("underbody_id", modelManager.UnderId);
				postData.AddField("accessory_id", modelManager.AccId);
				postData.AddField("token", PlayerPrefs.GetString("token"));

				yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "costume/setCostume.php", postData, true));
				if (connectionManager.IsConnectionFailed) { yield break; }

				MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
				ConnectionResult<UserData> result = null;
				try { result = packer.Unpack<ConnectionResult<UserData>>(connectionManager.GetResult().bytes); } catch (System.FormatException) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E113, false)); yield break; }
				if (result == null) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E113 + "U", false)); yield break; }
				if (result.m_Status.m_Code != 200) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false)); yield break; }

				// Head and accessory exclude each other. An accessory id of -1 keeps the returned
				// head and empties the accessory. Otherwise the head becomes the default costume
				// and the accessory is kept.
				if (result.m_Data.Accessory.m_CostumeID == -1)
				{
					m_UserData.Head = result.m_Data.Head;
					m_UserData.Accessory.ResetParams();
					m_UserData.Accessory.m_CostumeID = -1;
				}
				else
				{
					m_UserData.Head.ResetParams();
					m_UserData.Head.m_CostumeID = GameId.Defines.m_DEFAULT_COSTUME_ID;
					m_UserData.Head.m_FileName = GameId.Defines.m_DEFAULT_COSTUME_NAME;
					m_UserData.Accessory = result.m_Data.Accessory;
				}

				m_UserData.UpperBody = result.m_Data.UpperBody;
				m_UserData.UnderBody = result.m_Data.UnderBody;
			}
			// お着換え完了
		}
		else if (m_CostumeSelectType == CostumeSelectType.Live)
		{
			// Same rule for the stored sets. Only ids are updated here; the file names stay as
			// they were.
			if (modelManager.AccId == -1)
			{
				m_LiveCostumeData.m_HeadId = modelManager.HeadId;
				m_LiveCostumeData.m_AccessoryId = -1;
			}
			else
			{
				m_LiveCostumeData.m_HeadId = GameId.Defines.m_DEFAULT_COSTUME_ID;
				m_LiveCostumeData.m_AccessoryId = modelManager.AccId;
			}

			m_LiveCostumeData.m_UpperbodyId = modelManager.UpperId;
			m_LiveCostumeData.m_UnderbodyId = modelManager.UnderId;
		}
		else
		{
			if (modelManager.AccId == -1)
			{
				m_AuditionCostumeData.m_HeadId = modelManager.HeadId;
				m_AuditionCostumeData.m_AccessoryId = -1;
			}
			else
			{
				m_AuditionCostumeData.m_HeadId = GameId.Defines.m_DEFAULT_COSTUME_ID;
				m_AuditionCostumeData.m_AccessoryId = modelManager.AccId;
			}

			m_AuditionCostumeData.m_UpperbodyId = modelManager.UpperId;
			m_AuditionCostumeData.m_UnderbodyId = modelManager.UnderId;
		}

		yield return null;
	}

	/// <summary>
	/// Online only: fetches the saved equipment, fills the status panel with each part's stats and
	/// skills, and redraws it. It also records each worn costume id in PlayerPrefs so its NEW badge
	/// does not show.
	/// </summary>
	private IEnumerator CoLoad_PlayerInfo()
	{
		if(DebugManager.OfflineMode() == false)
		{
			// ステータスを取ってくる
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
			WWWForm postData = new WWWForm();
			postData.AddField("token", PlayerPrefs.GetString("token"));

			yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "costume/getCostumeInfo.php", postData, true));
			if (connectionManager.IsConnectionFailed) { yield break; }

			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			ConnectionResult<EquipData> result = null;
			try { result = packer.Unpack<ConnectionResult<EquipData>>(connectionManager.GetResult().bytes); } catch (System.FormatException) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E114, false)); yield break; }
			if (result == null) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E114 + "U", false)); yield break; }
			if (result.m_Status.m_Code != 200) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false)); yield break; }


			// The accessory row shows the accessory's stats if one is worn, else the head's.
			if (result.m_Data.m_Accessory.m_CostumeID != -1)
			{
				m_StatusUIControl.SetCostumeParams(result.m_Data.m_Accessory.m_HP, result.m_Data.m_Accessory.m_ATK, result.m_Data.m_Accessory.m_DEF, GameId.PartsType.Accessory);

				if (PlayerPrefs.HasKey(result.m_Data.m_Accessory.m_CostumeID.ToString()) == false)
				{
					PlayerPrefs.SetInt(result.m_Data.m_Accessory.m_CostumeID.ToString(), 0);
				}
			}
			else
			{
				m_StatusUIControl.SetCostumeParams(result.m_Data.m_Head.m_HP, result.m_Data.m_Head.m_ATK, result.m_Data.m_Head.m_DEF, GameId.PartsType.Accessory);

				if (PlayerPrefs.HasKey(result.m_Data.m_Head.m_CostumeID.ToString()) == false)
				{
					PlayerPrefs.SetInt(result.m_Data.m_Head.m_CostumeID.ToString(), 0);
				}
			}
			m_StatusUIControl.SetCostumeParams(result.m_Data.m_UpperBody.m_HP, result.m_Data.m_UpperBody.m_ATK, result.m_Data.m_UpperBody.m_DEF, GameId.PartsType.UpperBody);
			m_StatusUIControl.SetCostumeParams(result.m_Data.m_UnderBody.m_HP, result.m_Data.m_UnderBody.m_ATK, result.m_Data.m_UnderBody.m_DEF, GameId.PartsType.UnderBody);

			if (PlayerPrefs.HasKey(result.m_Data.m_UpperBody.m_CostumeID.ToString()) == false)
			{
				PlayerPrefs.SetInt(result.m_Data.m_UpperBody.m_CostumeID.ToString(), 0);
			}

			if (PlayerPrefs.HasKey(result.m_Data.m_UnderBody.m_CostumeID.ToString()) == false)
			{
				PlayerPrefs.SetInt(result.m_Data.m_UnderBody.m_CostumeID.ToString(), 0);
			}

			// Passive, active and attack-line skills go to the accessory, upper and under rows, in
			// that order.
			yield return StartCoroutine(m_StatusUIControl.SetCostumeSkill(result.m_Data.m_PassiveSkillInfo, GameId.PartsType.Accessory));
			yield return StartCoroutine(m_StatusUIControl.SetCostumeSkill(result.m_Data.m_ActiveSkillInfo, GameId.PartsType.UpperBody));
			yield return StartCoroutine(m_StatusUIControl.SetCostumeSkill(result.m_Data.m_AttackLineSkillInfo, GameId.PartsType.UnderBody));

			m_StatusUIControl.UpdateUI();
		}
	}

	// ====================================================================================================
	// 装備ボタンが押された時の動作
	// ====================================================================================================

	public void OnClick_Equip(bool isPlaySound)
	{
		// Ignored while the model loads.
		if (IsLoading())
		{
			return;
		}

		StartCoroutine(CoEquipCostume(isPlaySound));
	}

	/// <summary>
	/// Blocks all manager input, saves the preview, refreshes the status panel and the list frames,
	/// then restores input. The frame goes to the item now worn in the shown tab, and every preview
	/// marker is cleared.
	/// </summary>
	private IEnumerator CoEquipCostume(bool isPlaySound)
	{
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;
		yield return StartCoroutine(CoUpdateEquipCostume());

		// 成功音を鳴らす
		if (isPlaySound)
		{
			Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_143, -1, 1f);
			Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_EquipCostume, 1, -1);
		}

		m_StatusUIControl.UpdateParam();
		m_StatusUIControl.UpdateUI();


		int checkCostumeId = -1;
		// Same head-or-accessory choice as CoLoadCategory.
		switch (m_SelectType)
		{
		case GameId.CostumeSelectType.ACCESSORIES:
			if (modelManager.AccId != -1)
			{
				checkCostumeId = modelManager.AccId;
			}
			else
			{
				checkCostumeId = modelManager.HeadId;
			}
			break;

		case GameId.CostumeSelectType.TOPS:
			checkCostumeId = modelManager.UpperId;
			break;

		case GameId.CostumeSelectType.BOTTOMS:
			checkCostumeId = modelManager.UnderId;
			break;
		}

		// 装備中の衣装に枠を付ける
		for (int i = 0; i < m_CostumeListParent.transform.childCount; i++)
		{
			CostumeDetailData data = m_CostumeListParent.transform.GetChild(i).gameObject.GetComponent<CostumeDetailData>();
			CostumeIconUIControl iconUI = m_CostumeListParent.transform.GetChild(i).gameObject.GetComponent<CostumeIconUIControl>();
			iconUI.SetTarget(false);

			if (data.m_ItemID == checkCostumeId)
			{
				iconUI.SetSelectedFrame(true);
			}
			else
			{
				iconUI.SetSelectedFrame(false);
			}
		}

		m_SelectCostumeData = null;		// プレビューから外れるよ

		// Nothing is left to save until the preview changes.
		m_EquipButton.interactable = false;


		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;
	}


	// ====================================================================================================
	// シェア（撮影）ボタンが押された時の動作
	// ====================================================================================================

	public void ShareScreenShot()
	{
		// A share already running blocks new ones.
		if (m_CaptureSSCoroutine == null)
		{
			Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_001, -1, 1f);
			m_CaptureSSCoroutine = StartCoroutine(CoShareScreenShot());
		}
	}

	/// <summary>
	/// Captures "share_ss" with input blocked. It then opens the platform share with the saved PNG,
	/// or shows a failure popup and waits until it closes. The share reward is requested after
	/// either outcome.
	/// </summary>
	private IEnumerator CoShareScreenShot()
	{
		string fileName = "share_ss";
		var captureSS = Utility.CoCaptureScreenShot(fileName);

		StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));

		// The field now holds the capture coroutine and stays non-null until this method ends.
		yield return m_CaptureSSCoroutine = StartCoroutine(captureSS);


		LoadWait.LoadEnd();

		// 画像のキャプチャに成功したら
		if ((bool)captureSS.Current)
		{
			// captureSS.Current holds the capture's last yielded value, read as success.
			string imageDirectory = DataPath.GetStorageImageDirectory();

			SocialConnector.Share(MessageData.m_MSG_TWITTER_MESSAGE, string.Empty, imageDirectory + "/" + fileName + ".png");
		}
		else
		{
			// 画像のキャプチャに失敗した旨をお知らせ
			GeneralWindowUIControl generalWindowUIData = Manager.CreateGeneralWindowForPopUp();
			generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
			generalWindowUIData.Message.text = "画像の保存に失敗しました";

			// The window reference turns null once its object is destroyed, which ends the wait.
			while (generalWindowUIData != null)
			{
				yield return null;
			}
		}

		yield return StartCoroutine(CoGetShareReward());


		// Cleared last, so the button works again.
		m_CaptureSSCoroutine = null;
	}

	private IEnumerator CoGetShareReward()
	{
		// Requested only online and while the reward flag is set. Success clears the flag and the
		// button highlight.
		if (DebugManager.OfflineMode() == false && UserData.GetInstance().GetShareReward)
		{
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
			WWWForm postData = new WWWForm();
			postData.AddField("token", PlayerPrefs.GetString("token"));

			yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "audition/getShareReward.php", postData, true));
			if (connectionManager.IsConnectionFailed) { yield break; }

			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			ConnectionResult<byte> result = null;
			try { result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes); } catch (System.FormatException) { StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E129, false)); yield break; }
			if (result == null) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E129 + "U", false)); yield break; }
			if (result.m_Status.m_Code != 200) { StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code, false)); yield break; }

			UserData.GetInstance().GetShareReward = false;
			m_ShareButton.GetComponent<Lib.ImageSwap>().SetSwapCondition(false);		// シェアボタン
		}
	}


	// ====================================================================================================
	// 衣装プリセットの遷移
	// ====================================================================================================

	public void OnClick_CostumePreset()
	{
		// Opens the preset list in place of the costume panel. It resets the layout (Live gets the
		// black background and the taller panel), disables the equip button and loads the presets.
		if (m_PresetUI.activeInHierarchy)
		{
			return;
		}

		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);

		m_PresetUI.SetActive(true);

		m_EquipButton.interactable = false;

		// らいぶの時用にCSS設定しなおす
		RectTransform costumeSelectRectTransform = m_PresetUI.transform.FindChild("PresetSelect").GetComponent<RectTransform>();
		costumeSelectRectTransform.gameObject.transform.FindChild("Background").gameObject.SetActive(true);
		costumeSelectRectTransform.gameObject.transform.FindChild("Background_Black").gameObject.SetActive(false);

		if (costumeSelectRectTransform)
		{
			costumeSelectRectTransform.localPosition = new Vector2(272.3f, -40f);
			costumeSelectRectTransform.sizeDelta = new Vector2(544f, 450f);
		}

		Vector3 pos = m_Refine.localPosition;
		pos.y = -198.4f;
		m_Refine.localPosition = pos;

		pos = m_Refines.localPosition;
		pos.y = -182.48f;
		m_Refines.localPosition = pos;


		// Same Live test as CoInit: no audition selected and a Live select type.
		if (Manager.SelectAuditionId == GameId.Defines.m_AUDITION_NONE && Manager.AuditionCostumeSelectType == GameId.AuditionCostumeSelectType.Live)
		{
			costumeSelectRectTransform.gameObject.transform.FindChild("Background").gameObject.SetActive(false);
			costumeSelectRectTransform.gameObject.transform.FindChild("Background_Black").gameObject.SetActive(true);

			if (costumeSelectRectTransform)
			{
				costumeSelectRectTransform.localPosition = new Vector3(272.3f, -0f, 0f);
				costumeSelectRectTransform.sizeDelta = new Vector2(544f, 520f);
			}

			pos = m_Refine.localPosition;
			pos.y = -230f;
			m_Refine.localPosition = pos;

			pos = m_Refines.localPosition;
			pos.y = -214f;
			m_Refines.localPosition = pos;
		}

		if (m_CostumeSelectUI.Count > 1)
		{
			m_CostumeSelectUI[1].SetActive(false);
		}

		StartCoroutine(CoLoadCostumePresetList());
	}

	/// <summary>
	/// Builds one item per saved preset, numbered from 1, with manager input blocked until all are
	/// set up. Each preset id is looked up in the owned lists, and a part not found is passed to
	/// CoInit as null.
	/// </summary>
	private IEnumerator CoLoadCostumePresetList()
	{
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		// ロードの前にPrefsから一時オブジェクトを作成しておく
		PresetManager.GetInstance().Init();

		List<PresetManager.PresetData> data = PresetManager.GetInstance().LoadAll();

		for (int i = 0; i < data.Count; i++)
		{
			GameObject obj = (GameObject)Instantiate(m_PresetBasePrefab);
			PresetItemUIControl itemUi = obj.GetComponent<PresetItemUIControl>();

			// 一致する所から抜き出していく
			CostumeDetailData headData = null;
			CostumeDetailData upperData = null;
			CostumeDetailData underData = null;

			// Head entries (part type 0) are matched against the preset's head id and the others
			// against its accessory id. The first match of either ends the search.
			for (int acc_i = 0; acc_i < m_TempAccessoryData.Count; acc_i++)
			{
				// ヘッド
				if (m_TempAccessoryData[acc_i].m_PartType == 0)
				{
					if (data[i].m_HeadId == m_TempAccessoryData[acc_i].m_ItemID)
					{
						headData = m_TempAccessoryData[acc_i];
						break;
					}
				}
				else
				{
					if (data[i].m_AccessoryId == m_TempAccessoryData[acc_i].m_ItemID)
					{
						headData = m_TempAccessoryData[acc_i];
						break;
					}
				}
			}
			for (int tops_i = 0; tops_i < m_TempTopsData.Count; tops_i++)
			{
				if (data[i].m_UpperbodyId == m_TempTopsData[tops_i].m_ItemID)
				{
					upperData = m_TempTopsData[tops_i];
					break;
				}
			}
			for (int bottoms_i = 0; bottoms_i < m_TempBottomsData.Count; bottoms_i++)
			{
				if (data[i].m_UnderbodyId == m_TempBottomsData[bottoms_i].m_ItemID)
				{
					underData = m_TempBottomsData[bottoms_i];
					break;
				}
			}

			obj.transform.SetParent(m_PresetListParent.transform, false);
			yield return StartCoroutine(itemUi.CoInit(this, i + 1, headData, upperData, underData));

			// Keeps the scroll at the top after each item is added.
			m_PresetListParent.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
		}

		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;

		yield return null;
	}

	/// <summary>
	/// Finds an owned costume by item id in the accessory, tops and bottoms lists, in that order.
	/// Returns null when none has it.
	/// </summary>
	public CostumeDetailData GetCostumeDetailData(int id)
	{
		CostumeDetailData costumeData = null;
		for (int acc_i = 0; acc_i < m_TempAccessoryData.Count; acc_i++)
		{
			if (m_TempAccessoryData[acc_i].m_PartType == 0)
			{
				if (id == m_TempAccessoryData[acc_i].m_ItemID)
				{
					costumeData = m_TempAccessoryData[acc_i];
					return costumeData;
				}
			}
			else
			{
				if (id == m_TempAccessoryData[acc_i].m_ItemID)
				{
					costumeData = m_TempAccessoryData[acc_i];
					return costumeData;
				}
			}
		}
		for (int tops_i = 0; tops_i < m_TempTopsData.Count; tops_i++)
		{
			if (id == m_TempTopsData[tops_i].m_ItemID)
			{
				costumeData = m_TempTopsData[tops_i];
				return costumeData;
			}
		}
		for (int bottoms_i = 0; bottoms_i < m_TempBottomsData.Count; bottoms_i++)
		{
			if (id == m_TempBottomsData[bottoms_i].m_ItemID)
			{
				costumeData = m_TempBottomsData[bottoms_i];
				return costumeData;
			}
		}

		return costumeData;
	}

	/// <summary>
	/// Plays the click sound and applies the preset set given in costumeData; it returns early
	/// while m_CoObserveLoad is set.
	/// </summary>
	public void Load(Dictionary<int, string> costumeData)
	{
		if (m_CoObserveLoad)
		{
			return;
		}

		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);

		StartCoroutine(CoLoad(costumeData));
	}

	/// <summary>
	/// Holds m_CoObserveLoad for the duration of CoLoad.
	/// </summary>
	private IEnumerator CoObserveLoad(Dictionary<int, string> costumeData)
	{
		m_CoObserveLoad = true;

		yield return StartCoroutine(CoLoad(costumeData));

		m_CoObserveLoad = false;

		yield return null;
	}

	/// <summary>
	/// Swaps the model to the preset with input blocked. In UserEquip mode it also saves the set at
	/// once, without the success sound, through OnClick_Equip, which is started but not awaited.
	/// The status panel is then reloaded.
	/// </summary>
	private IEnumerator CoLoad(Dictionary<int, string> costumeData)
	{
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;
		// 画面の装備を送り
		if (Manager.SelectAuditionId != GameId.Defines.m_AUDITION_NONE)
		{
			yield return StartCoroutine(ChangeCostume_AnimatorSync(costumeData));
		}
		else if (Manager.AuditionCostumeSelectType == GameId.AuditionCostumeSelectType.Live)
		{
			yield return StartCoroutine(ChangeCostume_AnimatorSync(costumeData));
		}
		else
		{
			yield return StartCoroutine(ChangeCostume_AnimatorSync(costumeData));

			OnClick_Equip(false);
		}
		// ステータスを更新する
		yield return StartCoroutine(CoLoad_PlayerInfo());

		// めんどいので二回ロードする、ごめんね
		yield return StartCoroutine(CoLoad_PlayerInfo());

		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;
		yield return null;
	}


	/// <summary>
	/// Leaves the preset screen: destroys its items, shows the costume panel again and re-evaluates
	/// the equip button.
	/// </summary>
	public void OnClick_BackButton_ToCostumeChange()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1f);

		m_PresetUI.SetActive(false);
		m_PresetListParent.transform.DestroyChildren();

		if (m_CostumeSelectUI.Count > 1)
		{
			m_CostumeSelectUI[1].SetActive(true);
		}

		m_EquipButton.interactable = CheckCanEquipCostume();
	}

	// ====================================================================================================
	// オーディション用の衣装遷移
	// ====================================================================================================
	public void OnClick_ConfirmAuditionCostume()
	{
		// One confirm window at a time. The entry type is read now and fixed for the Yes action.
		if (m_ActiveConfirmWindow_AuditionCostume != null) { return; }

		var entryType = Manager.AuditionCostumeSelectType;

		GeneralConfirmWindowUIControl window = Manager.CreateGeneralConfirmWindow();
		m_ActiveConfirmWindow_AuditionCostume = window.gameObject;
		window.Title.text = MessageData.m_MSG_INFOTITLE;
		switch (entryType)
		{
		case GameId.AuditionCostumeSelectType.Entry:
			window.Message.text = MessageData.m_MSG_AUDITION_CONFIRM_COSTUME;
			break;

		case GameId.AuditionCostumeSelectType.Change:
			window.Message.text = MessageData.m_MSG_AUDITION_CONFIRM_CHANGE_COSTUME;
			break;

		default:
			Debug.LogError("対応していないオーディション登録タイプ");
			break;
		}

		window.SetYesEvent(() => { EntryAudition(entryType); });
	}

	/// <summary>
	/// Writes the model's parts into the audition set and hands it to HomeScene_Audition as a new
	/// entry or a costume change. It then returns to the audition menu.
	/// </summary>
	private void EntryAudition(GameId.AuditionCostumeSelectType entryType)
	{
		// 装備している物を検知して送る
		if (modelManager.AccId == -1)
		{
			// Without an accessory the head is kept; with one, the head id becomes the default so
			// only the accessory counts.
			m_AuditionCostumeData.m_HeadId = modelManager.HeadId;
			m_AuditionCostumeData.m_AccessoryId = -1;
		}
		else
		{
			m_AuditionCostumeData.m_HeadId = GameId.Defines.m_DEFAULT_COSTUME_ID;	// オーディションはヘッドを強制的で省く
			m_AuditionCostumeData.m_AccessoryId = modelManager.AccId;
		}

		m_AuditionCostumeData.m_UpperbodyId = modelManager.UpperId;
		m_AuditionCostumeData.m_UnderbodyId = modelManager.UnderId;

		switch (entryType)
		{
		case GameId.AuditionCostumeSelectType.Entry:
			GetComponent<HomeScene_Audition>().AuditionEntry(m_AuditionCostumeData);
			break;

		case GameId.AuditionCostumeSelectType.Change:
			GetComponent<HomeScene_Audition>().AuditionChangeCostume(m_AuditionCostumeData);
			break;

		default:
			Debug.LogError("対応していないオーディション登録タイプ");
			break;
		}

		// 選択ＵＩを終了
		BackSelectedAuditionDetail();
	}

	// オーディション詳細に行く
	public void BackSelectedAuditionDetail()
	{
		// Ignored while a reset-and-change runs. Otherwise resets the model to the audition set
		// and switches to the Audition menu.
		if (m_IsProcessResetAndChange)
		{
			return;
		}

		StartCoroutine(CoResetCostumeAndChangeMenu(Manager.ChangeMenu, (int)GameId.MenuID.Audition));
	}

	// ====================================================================================================
	// ライブ用の衣装遷移
	// ====================================================================================================

	public void OnClick_ConfirmLiveCostume()
	{
		// Only the Live entry type has a message; any other type is logged and the window still
		// opens.
		if (m_ActiveConfirmWindow_LiveCostume != null) { return; }

		var entryType = Manager.AuditionCostumeSelectType;

		GeneralConfirmWindowUIControl window = Manager.CreateGeneralConfirmWindow();
		m_ActiveConfirmWindow_LiveCostume = window.gameObject;
		window.Title.text = MessageData.m_MSG_INFOTITLE;

		switch (entryType)
		{
		case GameId.AuditionCostumeSelectType.Live:
			window.Message.text = MessageData.m_MSG_AUDITION_CONFIRM_LIVE_COSTUME;
			break;

		default:
			Debug.LogError("対応していないオーディション登録タイプ");
			break;
		}

		window.SetYesEvent(() => { EntryLive(entryType); });
	}

	/// <summary>
	/// Writes the ids and file names of the model's parts into the live set and passes it to
	/// HomeScene_Live. It then returns to the live menu without resetting the model.
	/// </summary>
	private void EntryLive(GameId.AuditionCostumeSelectType entryType)
	{
		// 装備している物を検知して送る
		if (modelManager.AccId == -1)
		{
			m_LiveCostumeData.m_HeadId = modelManager.HeadId;
			m_LiveCostumeData.m_HeadName = modelManager.HeadFileName;
			m_LiveCostumeData.m_AccessoryId = -1;
			// An empty accessory name goes with id -1.
			m_LiveCostumeData.m_AccessoryName = string.Empty;
		}
		else
		{
			m_LiveCostumeData.m_HeadId = GameId.Defines.m_DEFAULT_COSTUME_ID;		// ライブはヘッドを強制的で省く
			m_LiveCostumeData.m_HeadName = GameId.Defines.m_DEFAULT_COSTUME_NAME;
			m_LiveCostumeData.m_AccessoryId = modelManager.AccId;
			m_LiveCostumeData.m_AccessoryName = modelManager.AccFileName;
		}

		m_LiveCostumeData.m_UpperbodyId = modelManager.UpperId;
		m_LiveCostumeData.m_UpperbodyName = modelManager.UpperFileName;
		m_LiveCostumeData.m_UnderbodyId = modelManager.UnderId;
		m_LiveCostumeData.m_UnderbodyName = modelManager.UnderFileName;

		switch (entryType)
		{
		case GameId.AuditionCostumeSelectType.Live:
			GetComponent<HomeScene_Live>().LiveChangeCostume(m_LiveCostumeData);
			break;

		default:
			Debug.LogError("対応していないオーディション登録タイプ");
			break;
		}

		// 選択ＵＩを終了
		BackSelectedLiveDetail(false);
	}

	// ライブ詳細に行く
	public void BackSelectedLiveDetail(bool resetModel)
	{
		// Stored for ManualEnd; false keeps the model as it is when this screen closes.
		m_LiveResetCostume = resetModel;
		StartCoroutine(CoResetCostumeAndChangeMenu(Manager.ChangeMenu, (int)GameId.MenuID.Live));
	}


	// ====================================================================================================
	// ソートタイプの列挙
	// ====================================================================================================

	private enum SortType
	{
		/// <summary>
		/// Declaration order sets the values stored in PlayerPrefs and passed by the sort buttons:
		/// New 0, ATK 1, DEF 2, HP 3, Rarity 4.
		/// </summary>
		New,
		ATK,
		DEF,
		HP,
		Rarity,
	}
}

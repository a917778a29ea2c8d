/*
 * Drives the home scene's gacha screen. Setup clones the player unit as a rotating preview of
 * costume sets, then fetches preview, step-up and event data from the API server; each reply is a
 * MsgPack result checked for status 200. Tab presses switch between the normal, step-up and event
 * pages. A gacha button opens a confirmation popup that checks the cost, and DrawGacha posts the
 * draw, plays the gacha event, shows a result popup and refreshes balances and step-up state.
 * ManualStart must run before ManualUpdate and ManualEnd, which use the camera, clone and
 * background it sets up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomeScene_Gacha : MonoBehaviour
{
	//----------------------------------------------------------------

	// ガチャの状態
	private enum State
	{
		Top,
		Confirm,
		Action,
	};

	//----------------------------------------------------------------

	// ガチャ
	[SerializeField] private State m_State;
	/// <summary>
	/// Shown only while the state is Confirm; ChangeState hides it on leaving that state and shows
	/// it on entering it.
	/// </summary>
	[SerializeField] private GameObject m_ConfirmUI;
	[SerializeField] private GameObject m_EventManagerPrefab;
	[UnityEngine.SerializeField, DisableAttribute] private GameObject m_Unit;
	[UnityEngine.SerializeField] private GameObject m_UnitCamera;
	[UnityEngine.SerializeField] private GameObject m_UnitCameraManager;
	/// <summary>
	/// Cleared when setup finishes and set once a draw reply has been handled, before the gacha
	/// event plays; read through ActionFlag.
	/// </summary>
	[SerializeField] private bool m_ActionFlag;
	[SerializeField] private HomeScene_BGManager m_BgManager;
	[SerializeField] private Sprite m_BgSprite;

	[UnityEngine.SerializeField, UnityEngine.Header("UI関係")]
	private GameObject m_TopMenuBaseUI;
	[UnityEngine.SerializeField]
	private List<GameObject> m_TopUI = new List<GameObject>();
	[UnityEngine.SerializeField]
	private List<GameObject> m_ActionUI = new List<GameObject>();
	[UnityEngine.SerializeField]
	private GameObject m_BackCanvas;
	[UnityEngine.SerializeField]
	private GameObject m_BackGround;
	[UnityEngine.SerializeField]
	private GameObject m_BackGroundPrefab;

	[UnityEngine.SerializeField]
	private GameObject m_DropInfoPrefab;
	[UnityEngine.SerializeField]
	private GameObject m_GetInfoContinityGachaPrefab;
	[UnityEngine.SerializeField]
	private GameObject m_GetInfoNormalGachaPrefab;
	[UnityEngine.SerializeField]
	private GameObject m_GachaUsePointConfirmPrefab;
	[UnityEngine.SerializeField]
	private GameObject m_PreviewUIControl;
	[UnityEngine.SerializeField]
	private PlayerModelManager m_PreviewModel;
	[UnityEngine.SerializeField]
	private WebViewObject m_WebViewObject;
	/// <summary>
	/// Index into m_PreviewCostumeList of the set being previewed; every advance wraps it to 0 when
	/// it reaches the list count.
	/// </summary>
	[UnityEngine.SerializeField]
	private int m_PreviewCostumeID;
	[SerializeField]
	private List<GachaPreviewData> m_PreviewCostumeList = new List<GachaPreviewData>();
	/// <summary>
	/// Type of the page currently shown. CoInit sets it to -1 before its first ChangeGachaPage
	/// call, and it is sent as the gachatype query when drop info is opened.
	/// </summary>
	[SerializeField]
	private int m_SelectGachaType = GameId.Defines.m_GACHA_TYPE_NORMAL;

	[UnityEngine.SerializeField]
	private GameObject m_PageNomal;
	[UnityEngine.SerializeField]
	private GameObject m_PageStepUp;
	[UnityEngine.SerializeField]
	private GameObject m_PageEvent;
	[UnityEngine.SerializeField]
	private GameObject m_TabNomal;
	[UnityEngine.SerializeField]
	private GameObject m_TabStepUp;
	[UnityEngine.SerializeField]
	private GameObject m_TabEvent;
	[UnityEngine.SerializeField]
	private GameObject m_Cursor;
	[UnityEngine.SerializeField]
	private GameObject m_PickUpIcon;
	[UnityEngine.SerializeField]
	private GameObject m_NewIcon;
	[UnityEngine.SerializeField]
	private Text m_PreviewCostumeText;
	[UnityEngine.SerializeField]
	private GameObject m_SaleObject;

	[UnityEngine.SerializeField, UnityEngine.Header("ステップアップガチャ関係")]
	private bool m_OpenStepGacha = true;
	[UnityEngine.SerializeField]
	private Text m_StepTabText;
	[UnityEngine.SerializeField]
	private StepGachaData m_StepGachaData;
	/// <summary>
	/// Reward icon slots, filled from the left; rewards whose item ID is 0 take no slot.
	/// </summary>
	[UnityEngine.SerializeField]
	private Image[] m_RewardIcon;
	[UnityEngine.SerializeField]
	public GameObject m_SpecialIcon;
	/// <summary>
	/// One clear mark per step reward row, indexed by row.
	/// </summary>
	[UnityEngine.SerializeField]
	private GameObject[] m_ClearIcon;
	[UnityEngine.SerializeField]
	private Color m_EndStepColor = new Color();
	[UnityEngine.SerializeField]
	private GameObject m_InputGuard;
	[SerializeField]
	private StepRewardData[] m_StepRewardData;
	[SerializeField]
	private Text m_AddExpText;
	[SerializeField]
	private string m_RewardName;
	/// <summary>
	/// Step banners in step order. CoLoadStepUpBanner writes sprites into the first five, and the
	/// parent of the first banner is shown and hidden as the whole banner group.
	/// </summary>
	[SerializeField]
	private GachaStepupBannerControl[] m_StepBanner;
	[SerializeField]
	private GameObject m_GachaUsePointConfirmPrefabStepUp;

	/// <summary>
	/// Current step-up step, 1 to 5, derived as the server's step count modulo 5 plus 1. It selects
	/// banner states, clear marks and the cost tier.
	/// </summary>
	[SerializeField]
	private int m_Step;
	/// <summary>
	/// Step from before the latest draw; the step-up result branch lowers it by one and wraps
	/// values below 0 to 4.
	/// </summary>
	private int old_Step;
	/// <summary>
	/// Points still needed for the next VIP rank: the server's next-rank experience minus the
	/// current experience, e.g. 1500 and 1200 give 300.
	/// </summary>
	[SerializeField]
	private int m_NextRankPoint = 1;
	[SerializeField]
	private string m_RewardLimit = string.Empty;
	[SerializeField]
	private int m_VipRank;
	/// <summary>
	/// old_VipRank, old_NextRankPoint and old_RankPoint hold the VIP values from just before a
	/// draw, copied in CoGachaFlow next to the animation data.
	/// </summary>
	private int old_VipRank;
	private int old_NextRankPoint;
	[SerializeField]
	private int m_RankPoint;
	private int old_RankPoint;
	[UnityEngine.SerializeField]
	private Text m_NextRankPointObj;
	[UnityEngine.SerializeField]
	private Text m_RankPointObj;
	[UnityEngine.SerializeField]
	private Text m_RewardLimitObj;
	[UnityEngine.SerializeField]
	private GameObject m_VipUi;
	[SerializeField]
	private string[] m_RewardCostumeFileName;
	[SerializeField]
	private int[] m_RewardCostumeId;
	/// <summary>
	/// True while the server's step count is below 5, the same test that shows m_SpecialIcon.
	/// </summary>
	[SerializeField]
	public bool m_StepUp1stRound = true;
	[SerializeField]
	private StepGachaAnimationData m_StepGachaAnimationData;

	[UnityEngine.SerializeField, UnityEngine.Header("イベントガチャ関係")]
	private Text m_EventTabText;
	[UnityEngine.SerializeField]
	private UnityEngine.UI.Image m_EventBanner;
	[SerializeField]
	private string m_EventBannerName = string.Empty;
	[SerializeField]
	private GameObject m_GachaUsePointConfirmPrefabEvent;
	[SerializeField]
	private Color m_EventTabCloseColor = new Color();
	/// <summary>
	/// Set from the event reply; ChangeGachaPage refuses the event page and CoSetEvent dims its tab
	/// while this is false.
	/// </summary>
	[SerializeField]
	private bool m_EventOpen;
	/// <summary>
	/// Paid-point cost of an event draw, compared with the user's paid points in
	/// OnClick_GachaButton.
	/// </summary>
	[SerializeField]
	public int m_EventEvoluta;
	/// <summary>
	/// Event gacha ID from the server; an event-type draw posts it as gacha_type in place of the
	/// page type.
	/// </summary>
	public int m_EventID;
	[SerializeField]
	public string m_EventName = string.Empty;
	[SerializeField]
	public string m_EventText = string.Empty;

	//----------------------------------------------------------------
	//----------------------------------------------------------------

	private HomeSceneManager m_Manager;
	/// <summary>
	/// True while a draw is running; CoGachaFlow and OnClick_GachaButton return at once while it is
	/// set, and every early exit in CoGachaFlow clears it again.
	/// </summary>
	private bool m_IsDrawing;

	//----------------------------------------------------------------
	//----------------------------------------------------------------

	// 行動開始
	public bool ActionFlag { get { return m_ActionFlag; } }

	//----------------------------------------------------------------
	//----------------------------------------------------------------

	// マネージャー取得
	private HomeSceneManager Manager
	{
		// Looks up HomeSceneManager on this GameObject the first time it is read and caches it;
		// the backing field stays null until then.
		get
		{
			if (m_Manager == null)
			{
				m_Manager = GetComponent<HomeSceneManager>();
			}
			return m_Manager;
		}
	}

	//----------------------------------------------------------------
	//----------------------------------------------------------------

	public void ManualStart(GameObject unit)
	{
		// Setup runs as a coroutine, so this returns before the screen is ready; input stays
		// blocked until CoInit opens it again.
		StartCoroutine(CoInit(unit));
	}

	private IEnumerator CoInit(GameObject unit)
	{
		// A closed step-up gacha gets its tab label in the event tab's closed color.
		if (!m_OpenStepGacha)
		{
			m_StepTabText.color = m_EventTabCloseColor;
		}

		// Input is locked for the whole setup and reopened near its end.
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		m_InputGuard.SetActive(false);

		StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.Default, LoadWait.InputType.Lock));

		m_TopMenuBaseUI.SetActive(false);
		// The background is created on every visit and destroyed in ManualEnd.
		m_BackGround = Instantiate(m_BackGroundPrefab);
		m_BackGround.transform.SetParent(m_BackCanvas.transform, false);
		m_BgManager.ChangeSprite(m_BgSprite);

		var uiData = m_PreviewUIControl.GetComponent<GachaPreviewUIControl>();
		// Balances use the N0 format: group separators and no decimals, following the current
		// culture.
		uiData.EvolutaNum.text = UserData.GetInstance().PaidPoint.ToString("N0");
		uiData.ManganNum.text = UserData.GetInstance().FreePoint.ToString("N0");
		uiData.InGameMoneyNum.text = UserData.GetInstance().InGameMoney.ToString("N0");

		m_Unit = unit;

		// The CostumeCheck animator flag is set here. ManualEnd clears it unless the next menu is
		// costume, gacha or G shop. Setup then waits 0.3 seconds before cloning the unit.
		m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", true);

		yield return new WaitForSeconds(0.3f);

		// The preview is a clone placed under the unit's parent. The original's renderers are
		// switched off so only the clone is seen; ManualEnd destroys the clone and turns the
		// renderers back on.
		var previewObj = Instantiate(m_Unit);
		previewObj.transform.SetParent(m_Unit.transform.parent, false);
		m_PreviewModel = previewObj.GetComponent<PlayerModelManager>();
		m_Unit.GetComponent<PlayerModelManager>().SetRendererEnabled(false, true);

		AdvSceneStarter_HomeScene_Gacha.GetInstance().Unit = m_Unit;

		// Only an iterator is stored in the shared starter here; it is not started at this point.
		AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineMethod = CoStartPreviewCostume();
		AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineManager = this;


		bool tutorialFlag = false;
		// A value of 0 for the gacha tutorial key, which GetInt also returns when the key is
		// absent, means the tutorial is pending. The key becomes 1 after the server call whatever
		// the call's result. The tutorial plays only when the call's last yielded value is the
		// boolean true.
		if (PlayerPrefs.GetInt(GameId.TutorialType.Gacha.ToString()) == 0)
		{
			var finishDBTutorial = Manager.CoEndTutorial(GameId.TutorialType.Gacha);
			yield return StartCoroutine(finishDBTutorial);

			PlayerPrefs.SetInt(GameId.TutorialType.Gacha.ToString(), 1);

			tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
		}
		// チュートリアルが終了したレベルを受け取ってそのレベルを実行する

		if (tutorialFlag)
		{
			// Gives "gacha_01", because D2 pads 1 to two digits.
			string tutorialName = string.Format("gacha_{0:D2}", 1);
			StartCoroutine(Manager.CoTutorial(tutorialName));
		}

		// The preview list is loaded and its cycle started before the top UI is shown.
		yield return StartCoroutine(InitPreviewModelData());

		for (int i = 0; i < m_TopUI.Count; ++i)
		{
			m_TopUI[i].SetActive(true);
		}

		m_State = State.Top;
		m_ActionFlag = false;

		// The sale marker follows the user's normal-gacha sale flag.
		m_SaleObject.SetActive(UserData.GetInstance().NormalGachaSale);

		LoadWait.LoadEnd();

		m_IsDrawing = false;

		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;

		// Setting -1 first makes ChangeGachaPage treat the step-up page as a change and run its
		// full switch, which also starts its own step-up data fetch.
		m_SelectGachaType = -1;
		ChangeGachaPage(GameId.Defines.m_GACHA_TYPE_STEPUP);

		// Step data, banners, event data and the VIP text load in this order after input is
		// already open, so the page can be used before they finish.
		yield return StartCoroutine(InitStepGachaData());
		yield return StartCoroutine(CoStepUpInit());
		yield return StartCoroutine(CoEventInit());

		SetVipLankText();
	}

	private IEnumerator CoStepUpInit()
	{
		// The banner group is shown only after all five banner sprites are loaded and their states
		// set.
		yield return StartCoroutine(CoSetStepup());

		m_StepBanner[0].transform.parent.gameObject.SetActive(true);
	}

	private IEnumerator CoSetStepup()
	{
		yield return StartCoroutine(CoLoadStepUpBanner());
		// One frame passes between loading the banner sprites and setting the banner states.
		yield return null;
		SetStepUpBanner();
	}

	/// <summary>
	/// Asks the server whether an event gacha is open. Offline mode clears the banner name and
	/// closes the event. A connection failure only logs; an unreadable reply or a non-200 status
	/// shows an error popup. In all three cases the method stops before CoSetEvent, so the event
	/// tab stays as it was.
	/// </summary>
	private IEnumerator CoEventInit()
	{
		// オフライン判定
		if (DebugManager.OfflineMode())
		{
			m_EventBannerName = string.Empty;
			m_EventOpen = false;
		}
		else
		{
			var connectionManager = FindObjectOfType<ConnectionManager>();

			WWWForm postData = new WWWForm();
			postData.AddField("token", PlayerPrefs.GetString("token"));

			// 接続先
			string url = DataPath.APIServerAddress + "gacha/getEventGacha.php";
			yield return StartCoroutine(connectionManager.Request(url, postData, true));

			//----------------------------------------------------------------
			// 接続失敗
			if (connectionManager.IsConnectionFailed)
			{
				Debug.LogError("Connection_Failed");
				yield break;
			}

			//----------------------------------------------------------------
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			ConnectionResult<EventGachaData> result = null;
			try
			{
				result = packer.Unpack<ConnectionResult<EventGachaData>>(connectionManager.GetResult().bytes);
			}
			catch (FormatException)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E110));
				yield break;
			}

			if (result == null)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E110 + "U"));
				yield break;
			}

			if (result.m_Status.m_Code != 200)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
				yield break;
			}

			// The ID, label text, banner file and cost are copied only when the event is open;
			// otherwise the earlier values stay.
			m_EventOpen = result.m_Data.m_EventOpen;
			if (result.m_Data.m_EventOpen)
			{
				Debug.Log(result.m_Data.m_EventID);
				m_EventID = result.m_Data.m_EventID;
				m_EventText = result.m_Data.m_EventName;
				m_EventBannerName = result.m_Data.m_EventFileName;
				m_EventEvoluta = result.m_Data.m_EventEvolutaNum;
			}
		}

		yield return StartCoroutine(CoSetEvent());
	}

	//----------------------------------------------------------------

	public void ManualUpdate()
	{
		// Turns the camera rig 0.5 degrees about Y on each call, with no time scaling, so the
		// speed follows how often the caller updates.
		m_UnitCameraManager.transform.Rotate(new Vector3(0.0f, -0.5f, 0.0f));
	}

	//----------------------------------------------------------------

	public void ManualEnd(GameId.MenuID nextId)
	{
		// The camera return motion is skipped when the next menu is costume, gacha or G shop.
		var playEndReturnMotion = true;
		if (nextId == GameId.MenuID.Costume ||
			nextId == GameId.MenuID.Gacha ||
			nextId == GameId.MenuID.GShop)
		{
			// 次シーンがコスチューム、ガチャ、Gショップの時は戻りアニメーションを再生しない
			playEndReturnMotion = false;
		}

		if (playEndReturnMotion)
		{
			m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", false);
			// Returns the rig to 348.5 degrees on Y over 0.25 seconds; because it ignores time
			// scale, it also runs while the game is paused.
			iTween.RotateTo(m_UnitCameraManager, iTween.Hash(
				"rotation", new Vector3(0.0f, 348.5f, 0.0f),
				"time", 0.25f,
				"easeType", iTween.EaseType.linear,
				"ignoretimescale", true
			));
		}
		m_TopMenuBaseUI.SetActive(true);
		Destroy(m_BackGround);
		// StopAllCoroutines halts this component's preview cycle and any pending loads before the
		// preview clone is destroyed.
		StopAllCoroutines();
		Destroy(m_PreviewModel.gameObject);
		m_Unit.GetComponent<PlayerModelManager>().SetRendererEnabled(true, true);
		m_BgManager.Reset();

		for (int i = 0; i < m_TopUI.Count; ++i)
		{
			m_TopUI[i].SetActive(false);
		}

		StepUpEnd();
	}

	/// <summary>
	/// Hides the parent of the first step banner, the same object CoStepUpInit shows.
	/// </summary>
	private void StepUpEnd()
	{
		m_StepBanner[0].transform.parent.gameObject.SetActive(false);
	}

	//----------------------------------------------------------------
	//----------------------------------------------------------------

	private void ChangeState(State next)
	{
		// Only the Confirm state has side effects: the confirmation UI is hidden when leaving it
		// and shown when entering it.
		switch (m_State)
		{
			case State.Top:
				break;
			case State.Confirm:
				m_ConfirmUI.SetActive(false);
				break;
			case State.Action:
				break;
		}

		m_State = next;

		switch (m_State)
		{
			case State.Top:
				break;
			case State.Confirm:
				m_ConfirmUI.SetActive(true);
				break;
			case State.Action:
				break;
		}
	}

	/// <summary>
	/// Choosing the page already shown returns with no sound or animation. Closed step-up and event
	/// pages are refused silently, and the type is not stored. An accepted page shows itself, hides
	/// the other two and slides the cursor to its tab over 0.5 seconds. A type that matches no case
	/// still plays the sound and is stored.
	/// </summary>
	public void ChangeGachaPage(int type)
	{
		if (type == m_SelectGachaType)
		{
			return;
		}

		switch (type)
		{
			case GameId.Defines.m_GACHA_TYPE_STEPUP:
				if (!m_OpenStepGacha)
				{
					return;
				}
				// Every switch to step-up refetches the step data, without waiting for the fetch
				// to finish.
				StartCoroutine(InitStepGachaData());
				m_PageNomal.SetActive(false);
				m_PageEvent.SetActive(false);
				m_PageStepUp.SetActive(true);
				iTween.MoveTo(m_Cursor, iTween.Hash(
					"position", m_TabStepUp.GetComponent<RectTransform>().position,
					"time", 0.5,
					"easeType", iTween.EaseType.easeOutQuint
				));
				break;

			case GameId.Defines.m_GACHA_TYPE_NORMAL:
				m_PageNomal.SetActive(true);
				m_PageEvent.SetActive(false);
				m_PageStepUp.SetActive(false);
				iTween.MoveTo(m_Cursor, iTween.Hash(
					"position", m_TabNomal.GetComponent<RectTransform>().position,
					"time", 0.5,
					"easeType", iTween.EaseType.easeOutQuint
				));
				break;
			case GameId.Defines.m_GACHA_TYPE_EVENT:// 4
				if (!m_EventOpen)
				{
					return;
				}
				m_PageNomal.SetActive(false);
				m_PageEvent.SetActive(true);
				m_PageStepUp.SetActive(false);
				iTween.MoveTo(m_Cursor, iTween.Hash(
					"position", m_TabEvent.GetComponent<RectTransform>().position,
					"time", 0.5,
					"easeType", iTween.EaseType.easeOutQuint
				));
				break;
		}
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, volume: 1);
		m_SelectGachaType = type;
	}

	/// <summary>
	/// Clears and refills the preview list, then starts the preview cycle and stores its handle so
	/// a skip can stop it. Offline mode uses three fixed sets; online, CoLoad_GachaPreviewList
	/// appends whatever the server returns.
	/// </summary>
	public IEnumerator InitPreviewModelData()
	{
		m_PreviewCostumeList.Clear();


		// オフライン判定
		if (DebugManager.OfflineMode())
		{
			{
				var previewData = new GachaPreviewData();
				previewData.m_Head = new CostumeData();
				previewData.m_UpperBody = new CostumeData();
				previewData.m_UnderBody = new CostumeData();
				previewData.m_Accessory = new CostumeData();
				previewData.m_Head.m_CostumeID = 1001;
				previewData.m_UpperBody.m_CostumeID = 2003;
				previewData.m_UnderBody.m_CostumeID = 3003;
				// An accessory ID of -1 marks a set without an accessory; CoStartPreviewCostume
				// then shows the head in the accessory row.
				previewData.m_Accessory.m_CostumeID = -1;
				m_PreviewCostumeList.Add(previewData);
			}
			{
				var previewData = new GachaPreviewData();
				previewData.m_Head = new CostumeData();
				previewData.m_UpperBody = new CostumeData();
				previewData.m_UnderBody = new CostumeData();
				previewData.m_Accessory = new CostumeData();
				previewData.m_Head.m_CostumeID = 1001;
				previewData.m_UpperBody.m_CostumeID = 2004;
				previewData.m_UnderBody.m_CostumeID = 3004;
				previewData.m_Accessory.m_CostumeID = -1;
				m_PreviewCostumeList.Add(previewData);
			}
			{
				var previewData = new GachaPreviewData();
				previewData.m_Head = new CostumeData();
				previewData.m_UpperBody = new CostumeData();
				previewData.m_UnderBody = new CostumeData();
				previewData.m_Accessory = new CostumeData();
				previewData.m_Head.m_CostumeID = 1001;
				previewData.m_UpperBody.m_CostumeID = 2005;
				previewData.m_UnderBody.m_CostumeID = 3005;
				previewData.m_Accessory.m_CostumeID = -1;
				m_PreviewCostumeList.Add(previewData);
			}
		}
		else
		{
			yield return StartCoroutine(CoLoad_GachaPreviewList());
		}

		var co = StartCoroutine(CoStartPreviewCostume());
		if (co != null)
		{
			AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineResult = co;
		}
	}

	/// <summary>
	/// Fetches the step-up state and applies it to the VIP values, step, reward deadline, special
	/// icon, clear marks, reward icons and banners. Offline it changes nothing and only waits a
	/// frame. A connection failure only logs; an unreadable reply or a non-200 status shows an
	/// error popup. In every failure case the earlier values stay.
	/// </summary>
	private IEnumerator InitStepGachaData()
	{
		m_StepGachaData = null;

		// オフライン判定
		if (DebugManager.OfflineMode())
		{
		}
		else
		{
			var connectionManager = FindObjectOfType<ConnectionManager>();

			WWWForm postData = new WWWForm();
			postData.AddField("token", PlayerPrefs.GetString("token"));

			// 接続先
			string url = DataPath.APIServerAddress + "gacha/getStepGachaData.php";
			yield return StartCoroutine(connectionManager.Request(url, postData, true));

			//----------------------------------------------------------------
			// 接続失敗
			if (connectionManager.IsConnectionFailed)
			{
				Debug.LogError("Connection_Failed");
				yield break;
			}

			//----------------------------------------------------------------
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			ConnectionResult<StepGachaData> result = null;
			try
			{
				result = packer.Unpack<ConnectionResult<StepGachaData>>(connectionManager.GetResult().bytes);
			}
			catch (FormatException)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E110));
				yield break;
			}

			if (result == null)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E110 + "U"));
				yield break;
			}

			if (result.m_Status.m_Code != 200)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
				yield break;
			}

			if (result.m_Data != null)
			{
				m_VipRank = result.m_Data.m_VipRank;
				m_RankPoint = result.m_Data.m_NowVipExp;
				m_NextRankPoint = result.m_Data.m_NextVipExp - result.m_Data.m_NowVipExp;
				// A server step count of 7 gives 7 % 5 + 1 = 3; a count of 4 gives 5, and 5 wraps
				// back to 1.
				m_Step = (result.m_Data.m_GachaStep) % 5 + 1;
				m_RewardLimit = result.m_Data.m_SwitchDate;
				// The switch date string is shown with a suffix as the reward deadline.
				m_RewardLimitObj.text = m_RewardLimit + " まで";
				m_SpecialIcon.SetActive(result.m_Data.m_GachaStep < 5);
				m_StepUp1stRound = result.m_Data.m_GachaStep < 5;
				// reward_rank counts the slots filled so far, so icons land in consecutive slots.
				// Rewards with item IDs 5, 0 and 7 fill slots 0 and 1.
				int reward_rank = 0;
				for (int i = 0; i < m_RewardIcon.Length; i++)
				{
					if (m_RewardIcon[i].gameObject == null)
					{
						continue;
					}

					m_RewardIcon[i].gameObject.SetActive(false);
				}
				for (int i = 0; i < result.m_Data.m_StepRewardData.Length; i++)
				{
					// Rows before the current step get a clear mark; with m_Step at 3, rows 0 and
					// 1 are marked. m_ClearIcon needs at least as many entries as there are reward
					// rows.
					if ((m_Step - 1) > i)
					{
						m_ClearIcon[i].SetActive(true);
					}
					else
					{
						m_ClearIcon[i].SetActive(false);
					}

					// An item ID of 0 gets no icon, but its row's clear mark has already been set
					// above.
					if (result.m_Data.m_StepRewardData[i].m_ItemID == 0)
					{
						continue;

					}
					// Each icon load is awaited before the next one starts, so the callback writes
					// into the slot that reward_rank names at that moment.
					yield return StartCoroutine(Utility.CoLoadItemIcon((arg) =>
					{
						m_RewardIcon[reward_rank].sprite = arg;
					},
						result.m_Data.m_StepRewardData[i].m_ItemID,
						result.m_Data.m_StepRewardData[i].m_FileName,
						result.m_Data.m_StepRewardData[i].m_ItemType
						));
					m_RewardIcon[reward_rank].gameObject.SetActive(true);
					reward_rank++;

				}
				// The rows are kept because OnClick_GachaButton and CoGachaFlow index them by
				// step.
				m_StepRewardData = result.m_Data.m_StepRewardData;
				SetStepUpBanner();
			}
		}

		yield return null;
	}

	/// <summary>
	/// Puts the user's equipped costume parts back on the original unit and restarts it;
	/// Dictionary.Add throws if two parts share a costume ID.
	/// </summary>
	public void ResetModelData()
	{
		var playerModelManager = m_Unit.GetComponent<PlayerModelManager>();
		var dic = new Dictionary<int, string>();
		var user = UserData.GetInstance();
		dic.Add(user.Head.m_CostumeID, user.Head.m_FileName);
		dic.Add(user.UpperBody.m_CostumeID, user.UpperBody.m_FileName);
		dic.Add(user.UnderBody.m_CostumeID, user.UnderBody.m_FileName);
		dic.Add(user.Accessory.m_CostumeID, user.Accessory.m_FileName);

		playerModelManager.ChangeParts(dic, false);
		playerModelManager.Restart();
	}

	/// <summary>
	/// Shows one preview set on the clone and fills the preview panel. After five seconds it
	/// advances the index with wrap-around and starts itself again. Each new handle is stored in
	/// the shared starter so OnClick_SkipPreviewCostume can stop the current run. The list must not
	/// be empty, and m_PreviewCostumeID must lie inside it.
	/// </summary>
	public IEnumerator CoStartPreviewCostume()
	{
		DateTime time;
		// An entry whose end time has passed is skipped, and the next one is started a frame later.
		// If the end time does not parse, the entry is shown. If every entry has expired, this
		// keeps restarting, waiting one frame before each restart.
		if (DateTime.TryParse(m_PreviewCostumeList[m_PreviewCostumeID].m_EndTime, out time))
		{
			if (time < DateTime.Now)
			{
				m_PreviewCostumeID++;

				if (m_PreviewCostumeID >= m_PreviewCostumeList.Count)
				{
					m_PreviewCostumeID = 0;
				}

				yield return null;

				// 次のプレビューを表示する
				var co = StartCoroutine(CoStartPreviewCostume());
				if (co != null)
				{
					AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineResult = co;
				}

				yield break;
			}
		}

		// Parts are keyed by costume ID, so duplicate IDs across the four slots make
		// Dictionary.Add throw.
		var dic = new Dictionary<int, string>();
		dic.Add(
			m_PreviewCostumeList[m_PreviewCostumeID].m_Head.m_CostumeID,
			m_PreviewCostumeList[m_PreviewCostumeID].m_Head.m_FileName);
		dic.Add(
			m_PreviewCostumeList[m_PreviewCostumeID].m_UpperBody.m_CostumeID,
			m_PreviewCostumeList[m_PreviewCostumeID].m_UpperBody.m_FileName);
		dic.Add(
			m_PreviewCostumeList[m_PreviewCostumeID].m_UnderBody.m_CostumeID,
			m_PreviewCostumeList[m_PreviewCostumeID].m_UnderBody.m_FileName);
		dic.Add(
			m_PreviewCostumeList[m_PreviewCostumeID].m_Accessory.m_CostumeID,
			m_PreviewCostumeList[m_PreviewCostumeID].m_Accessory.m_FileName);

		m_PreviewModel.ChangeParts(dic, false);

		// Parts load asynchronously; the model restarts only once Loading has cleared.
		while (m_PreviewModel.Loading)
		{
			yield return null;
		}

		m_PreviewModel.Restart();

		var uiData = m_PreviewUIControl.GetComponent<GachaPreviewUIControl>();
		// With accessory ID -1, the head data fills the accessory row.
		if (m_PreviewCostumeList[m_PreviewCostumeID].m_Accessory.m_CostumeID != -1)
		{
			uiData.SetAccessoryParam(m_PreviewCostumeList[m_PreviewCostumeID].m_Accessory);
		}
		else
		{
			uiData.SetAccessoryParam(m_PreviewCostumeList[m_PreviewCostumeID].m_Head);
		}
		uiData.SetUpperbodyParam(m_PreviewCostumeList[m_PreviewCostumeID].m_UpperBody);
		uiData.SetUnderbodyParam(m_PreviewCostumeList[m_PreviewCostumeID].m_UnderBody);
		uiData.ActiveSkillName.text = m_PreviewCostumeList[m_PreviewCostumeID].m_ActiveSkillInfo.Name + " >>";
		uiData.ActiveSkillInfo.text = m_PreviewCostumeList[m_PreviewCostumeID].m_ActiveSkillInfo.HelpText;
		uiData.PassiveSkillName.text = m_PreviewCostumeList[m_PreviewCostumeID].m_PassiveSkillInfo.Name + " >>";
		uiData.PassiveSkillInfo.text = m_PreviewCostumeList[m_PreviewCostumeID].m_PassiveSkillInfo.HelpText;
		uiData.AttackLineName.text = m_PreviewCostumeList[m_PreviewCostumeID].m_AttackLineSkillInfo.Name + " >>";
		uiData.AttackLineInfo.text = m_PreviewCostumeList[m_PreviewCostumeID].m_AttackLineSkillInfo.HelpText;
		// A skill ID of 0 skips the icon load, and a null sprite from the load also keeps the
		// previous icon.
		if (m_PreviewCostumeList[m_PreviewCostumeID].m_AttackLineSkillInfo.SkillID != 0)
		{
			var work = Utility.GetLoadAttackLineIconInfo(m_PreviewCostumeList[m_PreviewCostumeID].m_AttackLineSkillInfo.SkillID);
			while (!work.IsLoadEnd())
			{
				yield return null;
			}
			if (work.Sprite != null)
			{
				uiData.AttackLineIcon.sprite = work.Sprite;
			}
		}
		uiData.LockAccessory.SetActive(m_PreviewCostumeList[m_PreviewCostumeID].m_LockAccessory);
		uiData.LockUpperbody.SetActive(m_PreviewCostumeList[m_PreviewCostumeID].m_LockUpperBody);
		uiData.LockUnderbody.SetActive(m_PreviewCostumeList[m_PreviewCostumeID].m_LockUnderBody);

		// レアリティアイコンセット
		var rarityIconWork = Utility.GetCostumeRarityIconInfo(m_PreviewCostumeList[m_PreviewCostumeID].m_Rarity);
		while (!rarityIconWork.IsLoadEnd())
		{
			yield return null;
		}
		uiData.Rarity.sprite = rarityIconWork.Sprite;

		// 新規や特典の表示
		switch (m_PreviewCostumeList[m_PreviewCostumeID].m_Status)
		{
			// Status values other than 0, 1 and 2 match no case and leave both icons as they were.
			case 0:// 何もない
				m_PickUpIcon.SetActive(false);
				m_NewIcon.SetActive(false);
				break;
			case 1:// 新規
				m_PickUpIcon.SetActive(false);
				m_NewIcon.SetActive(true);
				break;
			case 2:// 特典
				m_PickUpIcon.SetActive(true);
				m_NewIcon.SetActive(false);
				break;
		}

		m_PreviewCostumeText.text = m_PreviewCostumeList[m_PreviewCostumeID].m_SetName;

		// 待つ
		yield return new WaitForSeconds(5.0f);

		// 次のプレビューを表示する
		m_PreviewCostumeID++;

		// With three sets and index 2, the increment gives 3, which wraps to 0.
		if (m_PreviewCostumeID >= m_PreviewCostumeList.Count)
		{
			m_PreviewCostumeID = 0;
		}
		var nextCo = StartCoroutine(CoStartPreviewCostume());
		if (nextCo != null)
		{
			AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineResult = nextCo;
		}
	}


	/// <summary>
	/// Stops the running cycle through its stored handle, advances and wraps the index the same way
	/// as the timed path, and starts a new cycle at once.
	/// </summary>
	public void OnClick_SkipPreviewCostume()
	{
		StopCoroutine(AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineResult);
		// 次のプレビューを表示する
		m_PreviewCostumeID++;

		if (m_PreviewCostumeID >= m_PreviewCostumeList.Count)
		{
			m_PreviewCostumeID = 0;
		}

		var co = StartCoroutine(CoStartPreviewCostume());
		if (co != null)
		{
			AdvSceneStarter_HomeScene_Gacha.GetInstance().CoroutineResult = co;
		}
	}
	//----------------------------------------------------------------
	//----------------------------------------------------------------

	public bool IsDrawing
	{
		get { return m_IsDrawing; }
	}

	public void DrawGacha(int gachaType, int useType)
	{
		StartCoroutine(CoGachaFlow(gachaType, useType));
	}

	/// <summary>
	/// Posts the draw and plays the gacha event, sized by the highest rarity drawn. It then shows a
	/// single or a multi result popup and refreshes balances and step-up state. Input is locked
	/// through the request and the event.
	/// </summary>
	private IEnumerator CoGachaFlow(int gachaType, int useType)
	{
		if (m_IsDrawing)
		{
			yield break;
		}

		m_IsDrawing = true;

		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;

		//----------------------------------------------------------------

		int highestRarity = 0;
		int[] rarityData = null;
		string[] iconName = null;
		string[] itemName = null;
		bool[] costumeData = null;
		int[] levelData = null;
		bool[] levelUpData = null;

		//----------------------------------------------------------------

		// オフライン判定
		if (!DebugManager.OfflineMode())
		{
			var connectionManager = FindObjectOfType<ConnectionManager>();

			WWWForm postData = new WWWForm();
			postData.AddField("token", PlayerPrefs.GetString("token"));
			// useType is posted as point_type; the event type sends m_EventID as gacha_type
			// instead of the page constant.
			postData.AddField("point_type", useType);
			if (gachaType == GameId.Defines.m_GACHA_TYPE_EVENT)
			{
				postData.AddField("gacha_type", m_EventID);
			}
			else
			{
				postData.AddField("gacha_type", gachaType);
			}

			// 接続先
			string url = DataPath.APIServerAddress + "gacha/draw.php";
			yield return StartCoroutine(connectionManager.Request(url, postData, true));

			//----------------------------------------------------------------
			// 接続失敗
			if (connectionManager.IsConnectionFailed)
			{
				m_IsDrawing = false;

				Manager.OperateCanvasGroup.interactable = true;
				Manager.OperateCanvasGroup.blocksRaycasts = true;

				yield break;
			}

			//----------------------------------------------------------------
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			ConnectionResult<GachaData> result = null;
			try
			{
				result = packer.Unpack<ConnectionResult<GachaData>>(connectionManager.GetResult().bytes);
			}
			catch (FormatException)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E112));

				m_IsDrawing = false;

				Manager.OperateCanvasGroup.interactable = true;
				Manager.OperateCanvasGroup.blocksRaycasts = true;

				yield break;
			}

			if (result == null)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E112 + "U"));

				m_IsDrawing = false;

				Manager.OperateCanvasGroup.interactable = true;
				Manager.OperateCanvasGroup.blocksRaycasts = true;

				yield break;
			}

			if (result.m_Status.m_Code != 200)
			{
				StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));

				m_IsDrawing = false;

				Manager.OperateCanvasGroup.interactable = true;
				Manager.OperateCanvasGroup.blocksRaycasts = true;

				yield break;
			}

			// 演出用の値として受け取る
			m_StepGachaAnimationData = new StepGachaAnimationData();
			m_StepGachaAnimationData.m_OldNextPoint = m_NextRankPoint;
			m_StepGachaAnimationData.m_OldRankPoint = m_RankPoint;
			m_StepGachaAnimationData.m_OldVipRank = m_VipRank;
			old_Step = m_Step;
			old_NextRankPoint = m_NextRankPoint;
			old_RankPoint = m_RankPoint;
			old_VipRank = m_VipRank;

			if (gachaType == GameId.Defines.m_GACHA_TYPE_STEPUP)
			{
				// A reply step of 3 gives index (3 - 1) % 5 = 2, the third reward row.
				m_RewardName = m_StepRewardData[((result.m_Data.m_Step) - 1) % 5].m_ItemName;
			}

			m_VipRank = result.m_Data.m_VipRank;
			m_RankPoint = result.m_Data.m_VipExp;
			m_NextRankPoint = result.m_Data.m_NextVipExp - result.m_Data.m_VipExp;
			// Same modulo rule as InitStepGachaData: a reply step of 5 gives step 1.
			m_Step = (result.m_Data.m_Step) % 5 + 1;
			m_SpecialIcon.SetActive(result.m_Data.m_Step < 5);
			m_StepUp1stRound = result.m_Data.m_Step < 5;

			// The animation gets the zero-based step from before the draw; an old step of 1 gives
			// 0.
			m_StepGachaAnimationData.m_Step = old_Step - 1;
			m_StepGachaAnimationData.m_NextPoint = m_NextRankPoint;
			m_StepGachaAnimationData.m_RankPoint = m_RankPoint;
			m_StepGachaAnimationData.m_RewardName = m_RewardName;
			// Only a step-up draw reads the reward table. The step before the draw is 1..5, which
			// keeps this index inside its 5 entries.
			if (gachaType == GameId.Defines.m_GACHA_TYPE_STEPUP)
			{
				m_StepGachaAnimationData.m_LevelMax = m_StepRewardData[old_Step - 1].m_LevelMax;
			}
			// UI references are handed to the animation data, which the step-up result popups
			// receive.
			m_StepGachaAnimationData.m_ClearIcon = m_ClearIcon;
			m_StepGachaAnimationData.m_NextRankPointText = m_NextRankPointObj;
			m_StepGachaAnimationData.m_PointText = m_RankPointObj;
			m_StepGachaAnimationData.m_VipUi = m_VipUi;
			m_StepGachaAnimationData.m_InputGuard = m_InputGuard;
			m_StepGachaAnimationData.m_Managaer = m_Manager;

			rarityData = new int[result.m_Data.m_GachaDrawData.Length];
			iconName = new string[result.m_Data.m_GachaDrawData.Length];
			itemName = new string[result.m_Data.m_GachaDrawData.Length];
			costumeData = new bool[result.m_Data.m_GachaDrawData.Length];
			levelData = new int[result.m_Data.m_GachaDrawData.Length];
			levelUpData = new bool[result.m_Data.m_GachaDrawData.Length];
			for (int i = 0; i < result.m_Data.m_GachaDrawData.Length; ++i)
			{
				levelUpData[i] = false;
				// アイテムがコスチュームなら
				// コスチュームならアイコンの取得先として
				// コスチューム用のアドレスを入れる
				if ((result.m_Data.m_GachaDrawData[i].m_ItemID >= 1000) && (result.m_Data.m_GachaDrawData[i].m_ItemID <= 4999))
				{
					// Item IDs from 1000 to 4999 use the costume icon path and carry a level;
					// other items use the item icon path and level 0.
					iconName[i] = DataPath.GetCostumeIconFilePath(result.m_Data.m_GachaDrawData[i].m_ItemID, result.m_Data.m_GachaDrawData[i].m_FileName);
					// A nonzero m_NumItem marks a level-up. The shown level is m_NumItem plus
					// m_NumGetItem, so 2 and 1 give level 3.
					if (result.m_Data.m_GachaDrawData[i].m_NumItem != 0)
					{
						levelUpData[i] = true;
					}
					costumeData[i] = true;
					levelData[i] = result.m_Data.m_GachaDrawData[i].m_NumItem + result.m_Data.m_GachaDrawData[i].m_NumGetItem;
				}
				else
				{
					// アイテムならアイコンの取得先を
					// アイテム用のアドレスを入れる
					iconName[i] = DataPath.GetItemIconFilePath(result.m_Data.m_GachaDrawData[i].m_FileName);
					costumeData[i] = false;
					levelData[i] = 0;
				}

				// ガチャアニメーションに渡すレアリティを決める処理
				if (highestRarity < result.m_Data.m_GachaDrawData[i].m_Rarity)
				{
					// highestRarity keeps the largest rarity seen, starting from 0; rarities 1, 3
					// and 2 give 3.
					highestRarity = result.m_Data.m_GachaDrawData[i].m_Rarity;
				}

				rarityData[i] = result.m_Data.m_GachaDrawData[i].m_Rarity;
				itemName[i] = result.m_Data.m_GachaDrawData[i].m_ItemName;
			}
		}
		else
		{
			//----------------------------------------------------------------
			// 偽データ
			rarityData = new int[GameId.Defines.m_GACHA_CONTINITY_NUM];
			iconName = new string[GameId.Defines.m_GACHA_CONTINITY_NUM];
			itemName = new string[GameId.Defines.m_GACHA_CONTINITY_NUM];
			costumeData = new bool[GameId.Defines.m_GACHA_CONTINITY_NUM];
			levelUpData = new bool[GameId.Defines.m_GACHA_CONTINITY_NUM];
			for (int i = 0; i < GameId.Defines.m_GACHA_CONTINITY_NUM; ++i)
			{
				// Offline results use random rarities 0 to 2, because the integer Random.Range
				// excludes its upper bound of 3.
				rarityData[i] = UnityEngine.Random.Range(0, 3);
				itemName[i] = "アイテム名";
				iconName[i] = DataPath.GetItemIconFilePath("dummy");
				costumeData[i] = false;
				levelUpData[i] = false;
			}
		}

		//----------------------------------------------------------------

		m_ActionFlag = true;

		string keyName = "001";

		GameObject cameraObject = GameObject.Find("Main Camera");
		EventManager eventManager = Instantiate(m_EventManagerPrefab).GetComponent<EventManager>();
		// The event plays against the Main Camera. The loop below drives the event manager by hand
		// once per frame until its queue is empty, then the manager is destroyed.
		int eventIndex = eventManager.AddEvent(EventManager.EventType.Gacha, keyName, null, cameraObject.GetComponent<Camera>(), null, -999.0f);
		eventManager.SetGachaOption(eventIndex, (GameId.Rarity)highestRarity);

		while (!eventManager.IsEmpty())
		{
			eventManager.ManualUpdate();
			yield return null;
		}

		Destroy(eventManager.gameObject);

		// Input reopens before the result popup is created.
		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;

		// Normal draws show the first result alone and continuous draws show all results. Step-up
		// and event draws use the multi popup when more than one result came back and the single
		// one otherwise. Only the step-up popups get the animation data.
		switch (gachaType)
		{
			case GameId.Defines.m_GACHA_TYPE_NORMAL:
				//----------------------------------------------------------------
				GameObject getNormalObject = Instantiate(m_GetInfoNormalGachaPrefab);
				getNormalObject.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
				var normalUIData = getNormalObject.GetComponent<GachaGetInfoNormalUIControl>();
				normalUIData.Init(rarityData[0], iconName[0], itemName[0], costumeData[0], levelData[0], levelUpData[0], Manager.GetPopUpEffectCanvas());
				break;

			case GameId.Defines.m_GACHA_TYPE_CONTINITY:
				//----------------------------------------------------------------
				GameObject getObject = Instantiate(m_GetInfoContinityGachaPrefab);
				getObject.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
				var continityUIData = getObject.GetComponent<GachaGetInfoContinityUIControl>();
				continityUIData.Init(rarityData, iconName, itemName, costumeData, levelData, levelUpData, Manager.GetPopUpEffectCanvas(), rarityData.Length);
				break;

			case GameId.Defines.m_GACHA_TYPE_STEPUP:
				if (rarityData.Length > 1)
				{
					// コンティニュー⇒ステップガチャだったらそのまま10連の関数に3つの値も丸ごと突っ込みたい
					GameObject conteinuObject = Instantiate(m_GetInfoContinityGachaPrefab);
					conteinuObject.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
					var continity = conteinuObject.GetComponent<GachaGetInfoContinityUIControl>();
					// old_Step drops by one, with 4 as the wrap value, after the animation data
					// has already taken its copy.
					old_Step--;
					if (old_Step < 0)
					{
						old_Step = 4;
					}
					continity.Init(rarityData, iconName, itemName, costumeData, levelData, levelUpData, Manager.GetPopUpEffectCanvas(), rarityData.Length, m_StepGachaAnimationData);
				}
				else
				{
					// 単発
					GameObject getStepNormalObject = Instantiate(m_GetInfoNormalGachaPrefab);
					getStepNormalObject.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
					old_Step--;
					if (old_Step < 0)
					{
						old_Step = 4;
					}
					var normal = getStepNormalObject.GetComponent<GachaGetInfoNormalUIControl>();
					normal.Init(rarityData[0], iconName[0], itemName[0], costumeData[0], levelData[0], levelUpData[0], Manager.GetPopUpEffectCanvas(), m_StepGachaAnimationData);
				}
				break;

			default:
				//イベントガチャ
				if (rarityData.Length > 1)
				{
					GameObject eventConObject = Instantiate(m_GetInfoContinityGachaPrefab);
					eventConObject.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
					var continityUIEventData = eventConObject.GetComponent<GachaGetInfoContinityUIControl>();
					continityUIEventData.Init(rarityData, iconName, itemName, costumeData, levelData, levelUpData, Manager.GetPopUpEffectCanvas(), rarityData.Length);
				}
				else
				{
					GameObject getEventObject = Instantiate(m_GetInfoNormalGachaPrefab);
					getEventObject.transform.SetParent(Manager.GetPopUpCanvas().transform, false);
					var eventUIData = getEventObject.GetComponent<GachaGetInfoNormalUIControl>();
					eventUIData.Init(rarityData[0], iconName[0], itemName[0], costumeData[0], levelData[0], levelUpData[0], Manager.GetPopUpEffectCanvas());
				}
				break;

		}

		// Balances are reloaded from the server before the counters and sale marker are redrawn.
		yield return StartCoroutine(Manager.CoLoadUpdateUserStatus());

		var uiData = m_PreviewUIControl.GetComponent<GachaPreviewUIControl>();
		m_SaleObject.SetActive(UserData.GetInstance().NormalGachaSale);
		uiData.EvolutaNum.text = UserData.GetInstance().PaidPoint.ToString("N0");
		uiData.ManganNum.text = UserData.GetInstance().FreePoint.ToString("N0");
		uiData.InGameMoneyNum.text = UserData.GetInstance().InGameMoney.ToString("N0");

		// m_IsDrawing clears before the banners and step data reload, so a new draw can start
		// while they are still loading.
		m_IsDrawing = false;
		yield return StartCoroutine(CoSetStepup());
		yield return StartCoroutine(InitStepGachaData());
		yield return null;
	}

	/// <summary>
	/// Creates the confirmation popup for the pressed gacha type on the operate canvas and tells it
	/// whether paid and free points cover the cost. Does nothing while a draw is running.
	/// </summary>
	public void OnClick_GachaButton(int id)
	{
		if (IsDrawing)
		{
			return;
		}

		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, volume: 1);

		var user = UserData.GetInstance();
		GameObject uiObject = null;

		// 最終確認UIを作成
		if (id == GameId.Defines.m_GACHA_TYPE_STEPUP)
		{
			uiObject = Instantiate(m_GachaUsePointConfirmPrefabStepUp);
		}
		// 最終確認UIを作成
		else if (id == GameId.Defines.m_GACHA_TYPE_EVENT)
		{
			uiObject = Instantiate(m_GachaUsePointConfirmPrefabEvent);
		}
		else
		{
			uiObject = Instantiate(m_GachaUsePointConfirmPrefab);
		}
		uiObject.transform.SetParent(Manager.GetOperateCanvas().transform, false);
		var uiData = uiObject.GetComponent<GachaUsePointConfirmUIControl>();
		// These counters use plain ToString, without the group separators used on the page.
		uiData.EvolutaNum.text = user.PaidPoint.ToString();
		uiData.ManganNum.text = user.FreePoint.ToString();

		// ガチャ利用できるか
		bool isEnoughPayPoint = true;
		bool isEnoughFreePoint = true;
		int neccessaryPoint = 0;

		// ガチャの必要ポイントを決める処理
		switch (id)
		{
			case GameId.Defines.m_GACHA_TYPE_NORMAL:
				neccessaryPoint = 0;
				// During a sale the normal draw costs 1 paid point, and the sale panel replaces
				// the normal one both in the popup and on the page.
				if (UserData.GetInstance().NormalGachaSale)
				{
					neccessaryPoint = 1;
					uiData.NormalObject.SetActive(false);
					uiData.SaleObject.SetActive(true);
					m_SaleObject.SetActive(true);
				}
				else
				{
					neccessaryPoint = GameId.Defines.m_GACHA_REQUIRED_NORMAL_EVOLUTA;
					uiData.NormalObject.SetActive(true);
					uiData.SaleObject.SetActive(false);
					m_SaleObject.SetActive(false);
				}

				if (user.PaidPoint < neccessaryPoint)
				{
					isEnoughPayPoint = false;
				}

				if (user.FreePoint < GameId.Defines.m_GACHA_REQUIRED_NORMAL_MANGAN)
				{
					isEnoughFreePoint = false;
				}
				break;

			case GameId.Defines.m_GACHA_TYPE_CONTINITY:
				if (user.PaidPoint < GameId.Defines.m_GACHA_REQUIRED_CONTINITY_EVOLUTA)
				{
					isEnoughPayPoint = false;
				}
				if (user.FreePoint < GameId.Defines.m_GACHA_REQUIRED_CONTINITY_MANGAN)
				{
					isEnoughFreePoint = false;
				}
				break;

			case GameId.Defines.m_GACHA_TYPE_STEPUP:
				// The cost tier follows m_Step from 1 to 5; any other value keeps the default cost
				// of 1.
				var pay = 1;
				switch (m_Step)
				{
					case 1:
						pay = GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP1;
						break;
					case 2:
						pay = GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP2;
						break;
					case 3:
						pay = GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP3;
						break;
					case 4:
						pay = GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP4;
						break;
					case 5:
						pay = GameId.Defines.m_GACHA_REQUIRED_STEPUP_STEP5;
						break;
				}
				if (user.PaidPoint < pay)
				{
					isEnoughPayPoint = false;
				}

				// Step-up draws never accept free points. The popup also gets the step and that
				// step's reward-row flag, so m_Step must be 1 to 5 to index m_StepRewardData.
				isEnoughFreePoint = false;
				uiData.Init(this, id, isEnoughPayPoint, isEnoughFreePoint, m_Step, m_StepRewardData[m_Step - 1].m_LevelMax);

				return;

			default:
				//イベントガチャ
				if (user.PaidPoint < m_EventEvoluta)
				{
					isEnoughPayPoint = false;
				}
				// Event draws also take paid points only, priced at m_EventEvoluta.
				isEnoughFreePoint = false;
				break;

		}

		// Non-step types pass -1 and false where the step-up popup gets its step and flag.
		uiData.Init(this, id, isEnoughPayPoint, isEnoughFreePoint, -1, false);
	}

	/// <summary>
	/// Opens the drop-rate page in the manager's web view, passing the selected page type as the
	/// gachatype query.
	/// </summary>
	public void OnClick_GachaDropInfo()
	{
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, volume: 1);
		Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_SelectGachaList, volume: 1);

		Manager.OnClick_OpenWebView(DataPath.APIServerAddress + "info/gachaDrop.php?platform=android" + "&" + "gachatype=" + m_SelectGachaType);
	}

	/// <summary>
	/// Appends the server's preview sets without clearing the list; InitPreviewModelData clears it
	/// first. A connection failure only logs; an unreadable reply or a non-200 status shows an
	/// error popup. In every failure case the list keeps what it had.
	/// </summary>
	private IEnumerator CoLoad_GachaPreviewList()
	{
		var connectionManager = FindObjectOfType<ConnectionManager>();

		WWWForm postData = new WWWForm();
		postData.AddField("token", PlayerPrefs.GetString("token"));

		// 接続先
		string url = DataPath.APIServerAddress + "gacha/gachaPreviewInfo.php";
		yield return StartCoroutine(connectionManager.Request(url, postData, true));

		//----------------------------------------------------------------

		// 接続失敗
		if (connectionManager.IsConnectionFailed)
		{
			Debug.LogError("Connection_Failed");
			yield break;
		}

		//----------------------------------------------------------------

		MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
		ConnectionResult<GachaPreviewData[]> result = null;
		try
		{
			result = packer.Unpack<ConnectionResult<GachaPreviewData[]>>(connectionManager.GetResult().bytes);
		}
		catch (FormatException)
		{
			StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E110));
			yield break;
		}

		if (result == null)
		{
			StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E110 + "U"));
			yield break;
		}

		if (result.m_Status.m_Code != 200)
		{
			StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
			yield break;
		}

		if (result.m_Data != null)
		{
			for (int i = 0; i < result.m_Data.Length; ++i)
			{
				m_PreviewCostumeList.Add(result.m_Data[i]);
			}
		}

	}

	/// <summary>
	/// Banners before the current step are marked ended, the current one now, and later ones
	/// upcoming. With m_Step at 3, banners 0 and 1 are ended, 2 is now, and 3 and 4 are upcoming.
	/// </summary>
	private void SetStepUpBanner()
	{
		for (int i = 0; i < m_StepBanner.Length; ++i)
		{
			if (i < (m_Step - 1))
			{
				m_StepBanner[i].SetBannerState(GachaStepupBannerControl.StepUpBannerState.end, m_EndStepColor);
			}
			else if (i == (m_Step - 1))
			{
				m_StepBanner[i].SetBannerState(GachaStepupBannerControl.StepUpBannerState.now, m_EndStepColor);
			}
			else
			{
				m_StepBanner[i].SetBannerState(GachaStepupBannerControl.StepUpBannerState.destination, m_EndStepColor);
			}
		}
	}

	/// <summary>
	/// Shows the title picked by m_VipRank + 1 together with the points still needed. From rank 5
	/// up only the title is shown. Rank 0 selects case 1, and ranks outside 0 to 5 leave the title
	/// empty.
	/// </summary>
	private void SetVipLankText()
	{
		m_VipUi.SetActive(true);
		var vipRank = String.Empty;
		switch (m_VipRank + 1)
		{
			case 1:
				vipRank = "【ブロンズマネージャー】";
				break;
			case 2:
				vipRank = "【シルバーマネージャー】";
				break;
			case 3:
				vipRank = "【ゴールドマネージャー】";
				break;
			case 4:
				vipRank = "【プラチナマネージャー】";
				break;
			case 5:
				vipRank = "【ホワイトマネージャー】";
				break;
			case 6:
				vipRank = "【ホワイトマネージャー】" + "\n" + "<color=#ff6363ff>VIPランク上限達成！</color>";
				break;
		}
		if (m_VipRank >= 5)
		{
			m_NextRankPointObj.text = vipRank;
		}
		else
		{
			m_NextRankPointObj.text = vipRank + "まで" + "\n" + "あと" + m_NextRankPoint.ToString() + "ポイント！";
		}
		// The current point total is shown whatever the rank.
		m_RankPointObj.text = "現在のポイント：" + m_RankPoint.ToString() + "ポイント";
	}

	/// <summary>
	/// A closed event gets the closed color and the default label. An open event with a banner name
	/// gets a white label, showing m_EventText when m_EventName is non-empty, and then awaits the
	/// banner sprite load. An open event without a banner name changes nothing.
	/// </summary>
	private IEnumerator CoSetEvent()
	{
		if (!m_EventOpen)
		{

			m_EventTabText.color = m_EventTabCloseColor;
			m_EventTabText.text = "イベントガチャ";
		}
		// イベント開催時
		else if (m_EventBannerName != string.Empty && m_EventBannerName != null)
		{
			m_EventTabText.color = Color.white;

			if (m_EventName != string.Empty && m_EventName != null)
			{
				m_EventTabText.text = m_EventText;
			}
			else
			{
				m_EventTabText.text = "イベントガチャ";
			}

			bool useLocalDataFlag = DebugManager.UseLocalData();
			Lib.FileWork work = null;

			string assetBundleName = "gacha/event_banner";
			string loadFileName = m_EventBannerName;

			if (!useLocalDataFlag)
			{
				work = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Sprite,
					Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
			}
			else
			{
				string filePath = assetBundleName + "/" + loadFileName;
				work = Lib.FileManager.Load(filePath, Lib.AssetFileType.Sprite,
					Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
			}

			// ファイルのロードが完了するまで待つ
			while (!work.IsLoadEnd())
			{
				yield return null;
			}

			// ロードが完了したらファイル情報を取得。スプライトなのでスプライト取得
			m_EventBanner.sprite = work.Sprite;
		}

		yield return null;
	}

	/// <summary>
	/// Loads five banner prefabs with name suffixes 1 to 5, one after another, and copies each
	/// prefab's SpriteRenderer sprite into the matching banner, so m_StepBanner needs at least five
	/// entries.
	/// </summary>
	private IEnumerator CoLoadStepUpBanner()
	{
		string assetBundleName = "gacha/stepup_banner";
		bool useLocalDataFlag = DebugManager.UseLocalData();

		for (int i = 0; i < 5; ++i)
		{
			Lib.FileWork work = null;
			string loadFileName = "gacha_stepup_banner_" + (i + 1).ToString();

			if (!useLocalDataFlag)
			{
				work = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Prefab,
				Lib.AssetFileStrageType.WWW, Lib.LoadPriority.Default);
			}
			else
			{
				string filePath = assetBundleName + "/" + loadFileName;
				work = Lib.FileManager.Load(filePath, Lib.AssetFileType.Prefab,
					Lib.AssetFileStrageType.Resources, Lib.LoadPriority.Default);
			}

			// ファイルのロードが完了するまで待つ
			while (!work.IsLoadEnd())
			{
				yield return null;
			}

			// ロードが完了したらファイル情報を取得。プレハブなのでスプライトを取り出してセット
			GameObject obj = work.Prefab;
			m_StepBanner[i].m_Banner.sprite = obj.GetComponent<SpriteRenderer>().sprite;

		}

		yield break;
	}
}

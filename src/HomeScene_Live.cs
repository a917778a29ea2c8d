/*
 * Runs the live-setup menu of the home scene, where the player picks a song, a stage, per-stage
 * decorations and an outfit for the live model before starting a live. ManualStart shows the UI
 * and runs CoInit, which loads the song and stage lists from the server, may play the tutorial,
 * loads the outfit and sets the saved selections; m_IsEndManualStart gates input until that
 * finishes. The chosen song and stage ids, the per-stage decoration choices and the live outfit
 * are kept in PlayerPrefs. The outfit itself lives on the sibling HomeSceneManager and is shared
 * with the costume-change menus. ManualEnd, or leaving through the top menu, puts the player's own
 * outfit back on the model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static GameId;

/// <summary>
/// ホームシーンライブの管理
/// </summary>
public class HomeScene_Live : MonoBehaviour {
    /// <summary>
    /// Chooses where OnLoad_CostumeIcon gets the live outfit: First asks the server, Prefs reads
    /// the PlayerPrefs keys written by CoEnterLive, and Nomal keeps what HomeSceneManager already
    /// holds and does not rebuild the model.
    /// </summary>
    public enum HomeSceneLiveStartMode {
        First,
        Nomal,
        Prefs,
    }

	/// <summary>
	/// Says which list the shared list panel is showing, which decides the PlayerPrefs key used by
	/// GetListKeyName and whether a BGM preview plays.
	/// </summary>
	private enum ListMode{
		Music,
		Stage,
	}

	/// <summary>
	/// One pending decoration choice for a stage category; m_ID stays -1 until a choice is loaded,
	/// and OnClick_EditOK and OnClick_EditBack skip entries still at -1.
	/// </summary>
	private class LiveEditSelectData{
		public LiveEditCategory  m_Category;
		public string m_FileName;
		public string m_ViewName;
		public int m_ID = -1;
	}

    /// <summary>
    /// メニューUI
    /// </summary>
    [SerializeField]
    private GameObject m_UIMain;

    /// <summary>
    /// ホームシーンの背景管理
    /// </summary>
    [SerializeField]
    private HomeScene_BGManager m_BgManager;

    /// <summary>
    /// BGのスプライト
    /// </summary>
    [SerializeField]
    private Sprite m_BgSprite;

    /// <summary>
    /// モデルのゲームオブジェクト
    /// </summary>
    [SerializeField]
    [DisableAttribute]
    private GameObject m_Unit;

    /// <summary>
    /// カメラのゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_UnitCamera;

    /// <summary>
    /// カメラのマネージャー
    /// </summary>
    [SerializeField]
    private GameObject m_UnitCameraManager;

    /// <summary>
    /// 表示された確認ウィンドウオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_ActiveConfirmWindow;

    /// <summary>
    /// スワイプマネージャー
    /// </summary>
    [SerializeField]
    private GameObject m_SwipeManager;

	[SerializeField]
	[Header("ＵＩ管理")]
	private CanvasGroup m_LiveTop;
	[SerializeField]
	private GameObject m_LiveListTop;
	[SerializeField]
	private GameObject m_LiveListBasePrefab;
	[SerializeField]
	private GameObject m_LiveListParent;
	[SerializeField]
	private GameObject m_LiveEditTop;
	[SerializeField]
	private GameObject m_LiveObjectListTop;
	[SerializeField]
	private GameObject m_LiveEditButton;
	[SerializeField]
	private GameObject m_LiveCategoryListParent;
	[SerializeField]
	private GameObject m_LiveObjectListParent;
	[SerializeField]
	private GameObject m_LiveObjectListPrefab;
	/// <summary>
	/// Id of the highlighted item in the decoration object list, set by OnClick_LiveObjectListItem.
	/// </summary>
	[SerializeField]
	private int  m_SelectObjectListId;
	[SerializeField]
	private LiveEditCategory m_SelectEditCategory;

	/// <summary>
	/// Pending choices, at most one per category, built by OnClick_LiveEdit from PlayerPrefs and
	/// changed by OnClick_ObjectListOK; they reach PlayerPrefs only in OnClick_EditOK.
	/// </summary>
	[SerializeField]
	private List<LiveEditSelectData> m_EditSelectData = new List<LiveEditSelectData>();


	/// <summary>
	/// Filled from the server response in CoInit; in offline mode the serialized contents are used
	/// unchanged.
	/// </summary>
	[SerializeField]
	private List<BGMData> m_BGMList = new List<BGMData>();
	[SerializeField]
	private List<LiveStageData> m_StageList = new List<LiveStageData>();

	[SerializeField]
	private GameObject m_LiveObjectListTopImage;
	[SerializeField]
	private Text m_EditStageName;
	[SerializeField]
	private Text m_EditCategoryName;
	[SerializeField]
	private Image m_SelectCategoryIcon;
	[SerializeField]
	private GameObject m_SelectVRModeON;
	[SerializeField]
	private GameObject m_SelectVRModeOFF;

	[SerializeField]
	private Sprite m_SelectNone;

	[SerializeField]
	private Text m_TopMusicName;
	[SerializeField]
	private Text m_TopStageName;
	[SerializeField]
	private CostumeIconUIControl m_IconUIControlAccessory;
	[SerializeField]
	private CostumeIconUIControl m_IconUIControlTops;
	[SerializeField]
	private CostumeIconUIControl m_IconUIControlBottoms;

	[SerializeField]
	private GameObject m_LiveListTopImage;
	[SerializeField]
	private GameObject m_LiveListMusicLabel;
	[SerializeField]
	private GameObject m_LiveListStageLabel;

	/// <summary>
	/// True only between the end of CoInit and ManualEnd; ManualUpdate and OnClick_TopMenu do
	/// nothing while it is false.
	/// </summary>
	private bool m_IsEndManualStart = false;

	/// <summary>
	/// Id of the highlighted song or stage in the open list; it starts from the saved id and
	/// changes on each tap, and GetStageFileKeyName also reads it, so the edit screen works on the
	/// stage highlighted in the list.
	/// </summary>
	private int m_SelectListId = 0;

	private ListMode m_ListMode;

	private HomeSceneManager m_Manager;
	/// <summary>
	/// Fetches the HomeSceneManager on the same object once and caches it for later calls.
	/// </summary>
	private HomeSceneManager Manager {
		get {
			if( m_Manager == null ) {
				m_Manager = this.GetComponent<HomeSceneManager>();
			}
			return m_Manager;
		}
	}

	/// <summary>
	/// Set while CoResetCostumeAndChangeMenu runs so a second top-menu tap cannot start another
	/// outfit reset and menu change.
	/// </summary>
	private bool m_IsProcessResetAndChange;

	// Use this for initialization
	void Start() {
	}

	/// <summary>
	/// このUIを表示し、オブジェクト設定を行う
	/// </summary>
	/// <param name="unit"></param>
	/// <param name="mode"></param>
	public void ManualStart(GameObject unit, HomeSceneLiveStartMode mode) {
        // Makes the top panel visible and clickable again, since the list and costume-select
        // screens hide it by setting alpha and blocksRaycasts to zero.
        m_LiveTop.alpha = 1f;
        m_LiveTop.blocksRaycasts = true;
        m_SwipeManager.SetActive(true);
		// The costume icons stay hidden until OnLoad_CostumeIcon has started their setup and turns
		// them back on.
		m_IconUIControlAccessory.gameObject.SetActive(false);
		m_IconUIControlTops.gameObject.SetActive(false);
		m_IconUIControlBottoms.gameObject.SetActive(false);
        m_UIMain.SetActive(true);
		m_LiveListTopImage.SetActive(false);
        m_BgManager.ChangeSprite(m_BgSprite);
        // The rest of setup needs server calls and waits, so it runs as a coroutine; until it
        // ends, m_IsEndManualStart stays false.
        StartCoroutine(CoInit(unit, mode));
    }

    /// <summary>
    /// UIの起動処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoInit(GameObject unit, HomeSceneLiveStartMode mode)
    {

		// サーバー情報取得
		if (!DebugManager.OfflineMode ()) {
			// Each failure case below shows an error message and ends the coroutine early, so
			// m_IsEndManualStart stays false and the menu ignores top-menu input.
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager> ();
			// 送信情報セット
			WWWForm postData = new WWWForm ();
			postData.AddField ("token", PlayerPrefs.GetString ("token"));
			yield return StartCoroutine (connectionManager.Request (DataPath.APIServerAddress + "live/getLiveInfo.php", postData, true));

			// エラーが発生している場合は終了
			if (connectionManager.IsConnectionFailed) {
				yield break;
			}

			// レスポンスデコード
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker ();
			ConnectionResult<LiveData> result = null;
			try {
				result = packer.Unpack<ConnectionResult<LiveData>> (connectionManager.GetResult ().bytes);
			} catch (System.FormatException) {
				Debug.LogError (connectionManager.GetResult ().text);
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E154));
				yield break;
			}
			if (result == null) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E154 + "U"));
				yield break;
			}

			// ステータスコードのチェック
			if (result.m_Status.m_Code != 200) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
				yield break;
			}

			// The lists are cleared and refilled so that a second start does not append
			// duplicates.
			m_BGMList.Clear ();
			for (int i = 0; i < result.m_Data.m_BGMList.Length; i++) {
				m_BGMList.Add (result.m_Data.m_BGMList [i]);
			}

			m_StageList.Clear ();
			for (int i = 0; i < result.m_Data.m_StageList.Length; i++) {
				m_StageList.Add (result.m_Data.m_StageList [i]);
			}

			// Only the online path refreshes the VR toggle here; offline it keeps whatever state
			// it had.
			SetVRModeUI ();
		}


		yield return null;

		var tutorialFlag = false;
		// The stored flag is 0 when the key is missing, so the live tutorial is checked on first
		// entry only; the flag is set to 1 even when the server call fails.
		if( PlayerPrefs.GetInt( GameId.TutorialType.Live.ToString() ) == 0 ) {
			var finishDBTutorial = Manager.CoEndTutorial(TutorialType.Live);
			yield return StartCoroutine( finishDBTutorial );
			PlayerPrefs.SetInt( GameId.TutorialType.Live.ToString(), 1 );
			// The coroutine's last yielded value is read as the server result; after a failed
			// request it is not a bool, and no tutorial plays.
			tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
		}
		if(tutorialFlag) {
			// Formats the number with two digits, so the name becomes live_01.
			var tutorialName = string.Format("live_{0:D2}", 1 );
			yield return StartCoroutine( Manager.CoTutorial( tutorialName ) );
		}

		yield return null;

		m_Unit = unit;
		// Switches the camera animator to the outfit-view pose; ManualEnd sets it back unless the
		// next menu is a costume, gacha or shop screen.
		m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", true);

		// The outfit is loaded before the saved selections are checked, and when it rebuilds the
		// model the coroutine waits until that model has finished loading.
		yield return StartCoroutine( OnLoad_CostumeIcon(mode) );

		// On first use the first song and first stage become the saved defaults; with empty lists
		// no key is written and ReSetTopText sees -1.
		if (!PlayerPrefs.HasKey ("LiveMusicId")) {
			if (m_BGMList.Count >= 1) {
				PlayerPrefs.SetInt ("LiveMusicId", m_BGMList [0].m_Id);
			}
		}
		if (!PlayerPrefs.HasKey ("LiveStageId")) {
			if (m_StageList.Count >= 1) {
				PlayerPrefs.SetInt ("LiveStageId", m_StageList [0].m_Id);
			}
		} else {
			// A saved stage id of -1, 0, 1 or 2 is replaced by the first stage in the server list.
			int id = PlayerPrefs.GetInt ("LiveStageId", -1);
			if (id == -1 || id == 0 || id == 1 || id == 2) {
				PlayerPrefs.SetInt ("LiveStageId", m_StageList [0].m_Id);
			}
		}

		ReSetTopText ();

		m_IsProcessResetAndChange = false;

		m_IsEndManualStart = true;
    }

	/// <summary>
	/// Decides where the live outfit comes from according to mode, starts the three costume icons,
	/// and for First and Prefs rebuilds the model and waits for it to finish loading.
	/// </summary>
	public IEnumerator OnLoad_CostumeIcon(HomeSceneLiveStartMode mode){
		if (mode == HomeSceneLiveStartMode.First) {
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager> ();
			// 送信情報セット
			WWWForm postData = new WWWForm ();
			postData.AddField ("token", PlayerPrefs.GetString ("token"));
			yield return StartCoroutine (connectionManager.Request (DataPath.APIServerAddress + "user/getEquipCostume.php", postData, true));

			// エラーが発生している場合は終了
			if (connectionManager.IsConnectionFailed) {
				yield break;
			}

			// レスポンスデコード
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker ();
			ConnectionResult<EquipData> result = null;
			try {
				result = packer.Unpack<ConnectionResult<EquipData>> (connectionManager.GetResult ().bytes);
			} catch (System.FormatException) {
				Debug.LogError (connectionManager.GetResult ().text);
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E117));
				yield break;
			}
			if (result == null) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E117 + "U"));
				yield break;
			}

			// ステータスコードのチェック
			if (result.m_Status.m_Code != 200) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
				yield break;
			}

			// The server outfit replaces the four part records on HomeSceneManager, which
			// CoEnterLive later sends back and saves.
			this.GetComponent<HomeSceneManager> ().m_LiveHead = result.m_Data.m_Head;
			this.GetComponent<HomeSceneManager> ().m_LiveUpperBody = result.m_Data.m_UpperBody;
			this.GetComponent<HomeSceneManager> ().m_LiveUnderBody = result.m_Data.m_UnderBody;
			this.GetComponent<HomeSceneManager> ().m_LiveAccessory = result.m_Data.m_Accessory;
		} else if (mode == HomeSceneLiveStartMode.Prefs) {
			// Each part falls back to a default costume when its key is missing; the accessory
			// falls back to id -1 and an empty name, meaning no accessory.
			this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID = PlayerPrefs.GetInt("LiveHeadId", GameId.Defines.m_DEFAULT_COSTUME_ID);
			this.GetComponent<HomeSceneManager>().m_LiveHead.m_FileName = PlayerPrefs.GetString("LiveHeadName", GameId.Defines.m_DEFAULT_COSTUME_NAME);
			this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID = PlayerPrefs.GetInt("LiveUpperBodyId", GameId.Defines.m_DEFAULT_COSTUME_UPPERBODY_ID);
			this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_FileName = PlayerPrefs.GetString("LiveUpperBodyName", GameId.Defines.m_DEFAULT_COSTUME_NAME);
			this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID = PlayerPrefs.GetInt("LiveUnderBodyId", GameId.Defines.m_DEFAULT_COSTUME_UNDERBODY_ID);
			this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_FileName = PlayerPrefs.GetString("LiveUnderBodyName", GameId.Defines.m_DEFAULT_COSTUME_NAME);
			this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID = PlayerPrefs.GetInt("LiveAccessoryId", -1);
			this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_FileName = PlayerPrefs.GetString("LiveAccessoryName", string.Empty);
		}

		UserData data = UserData.GetInstance();
		// With no accessory (id -1) the accessory slot shows the head costume's icon instead.
		if( this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID == -1 ) {
			StartCoroutine(m_IconUIControlAccessory.SetupIcon(1, this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveHead.m_FileName, 0));
		}
		else {
			StartCoroutine(m_IconUIControlAccessory.SetupIcon(1, this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_FileName, 0));
		}
		StartCoroutine(m_IconUIControlTops.SetupIcon(1, this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_FileName, 0));
		StartCoroutine(m_IconUIControlBottoms.SetupIcon(1, this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_FileName, 0));
		m_IconUIControlAccessory.gameObject.SetActive(true);
		m_IconUIControlTops.gameObject.SetActive(true);
		m_IconUIControlBottoms.gameObject.SetActive(true);

		// Nomal mode skips the rebuild, so the model keeps whatever parts it already wears.
		if( mode == HomeSceneLiveStartMode.First || mode == HomeSceneLiveStartMode.Prefs) {
			LiveModelData();
			PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
			while (modelManager.Loading) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Sends the model only the parts whose costume id differs from the one it wears now; for
	/// example, if only the upper body changed, the dictionary holds one entry and the other parts
	/// are not reloaded.
	/// </summary>
	public void LiveModelData(){
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
		// Keys are costume ids, so each changed part needs its own id for Add to succeed.
		Dictionary<int, string> modelData = new Dictionary<int, string>();
		if (this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID != modelManager.HeadId) {
			modelData.Add (this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveHead.m_FileName);
		}
		if (this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID != modelManager.UpperId) {
			modelData.Add (this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_FileName);
		}
		if (this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID != modelManager.UnderId) {
			modelData.Add (this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_FileName);
		}
		if (this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID != modelManager.AccId) {
			modelData.Add (this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID, this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_FileName);
		}
		// Starts the part swap; callers that need the new model wait on modelManager.Loading
		// themselves.
		modelManager.ChangeParts (modelData, false);
	}

	/// <summary>
	/// Entry point that takes a full outfit from the costume-selection flow and stores it as the
	/// live outfit.
	/// </summary>
	public void LiveChangeCostume(AuditionCostumeData costumeData){
		StartCoroutine (CoLiveChangeCostume (costumeData));
	}


	/// <summary>
	/// Only the stored records on HomeSceneManager change here; the model is rebuilt later, when
	/// OnLoad_CostumeIcon runs in First or Prefs mode.
	/// </summary>
	private IEnumerator CoLiveChangeCostume(AuditionCostumeData costumeData){
		this.GetComponent<HomeSceneManager> ().m_LiveHead.m_CostumeID = costumeData.m_HeadId;
		this.GetComponent<HomeSceneManager> ().m_LiveHead.m_FileName = costumeData.m_HeadName;
		this.GetComponent<HomeSceneManager> ().m_LiveUpperBody.m_CostumeID = costumeData.m_UpperbodyId;
		this.GetComponent<HomeSceneManager> ().m_LiveUpperBody.m_FileName = costumeData.m_UpperbodyName;
		this.GetComponent<HomeSceneManager> ().m_LiveUnderBody.m_CostumeID = costumeData.m_UnderbodyId;
		this.GetComponent<HomeSceneManager> ().m_LiveUnderBody.m_FileName = costumeData.m_UnderbodyName;
		this.GetComponent<HomeSceneManager> ().m_LiveAccessory.m_CostumeID = costumeData.m_AccessoryId;
		this.GetComponent<HomeSceneManager> ().m_LiveAccessory.m_FileName = costumeData.m_AccessoryName;
		Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		yield return null;
	}

	/// <summary>
	/// このUIを非表示にし、衣装の元に戻す
	/// </summary>
	/// <param name="nextId"></param>
	public void ManualEnd(GameId.MenuID nextId)
	{
		// Resets the costume-select type that ChangeAuditionCostumeSelect set to Live, so a later
		// costume menu behaves as a plain change.
		this.GetComponent<HomeSceneManager> ().AuditionCostumeSelectType = AuditionCostumeSelectType.Change;

		// Stops every coroutine on this component, including an unfinished CoInit, a list image
		// load or an outfit swap, before the model is changed back.
		StopAllCoroutines ();

		// Puts the player's own outfit back on the model in place of the live outfit.
		ResetModelData ();

		HomeScene_Costume homeCostume = this.GetComponent<HomeScene_Costume> ();
		if (homeCostume) {
			homeCostume.SwipeReset ();
		}

		bool isCameraReset = true;
		// These next menus keep the costume camera pose, so the camera is rotated back only when
		// leaving for any other menu.
		if (nextId == MenuID.Costume || nextId == MenuID.Gacha || nextId == MenuID.GShop) {
			isCameraReset = false;
		}

		if (isCameraReset) {
			m_UnitCamera.GetComponent<Animator>().SetBool("CostumeCheck", false);

			// Turns the camera rig back to its home angle over 0.25 seconds, with ignoretimescale
			// so it still runs when the game is paused.
			iTween.RotateTo( m_UnitCameraManager,
				iTween.Hash(
					"rotation", new Vector3(0f, 348.5f, 0f),
					"time", 0.25f,
					"easeType", iTween.EaseType.linear,
					"ignoretimescale", true
				)
			);
		}

        m_UIMain.SetActive(false);

        m_BgManager.Reset();

        // Blocks ManualUpdate and top-menu input until the next ManualStart finishes.
        m_IsEndManualStart = false;
    }

	/// <summary>
	/// Compares the player's own outfit in UserData with the live outfit and sends only the parts
	/// that differ, so the model returns to its normal outfit, then restarts it.
	/// </summary>
	public void ResetModelData(){
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
		Dictionary<int, string> modelData = new Dictionary<int, string>();
		UserData data = UserData.GetInstance();
		if (data.Head.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID) {
			modelData.Add (data.Head.m_CostumeID, data.Head.m_FileName);
		}
		if (data.UpperBody.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID) {
			modelData.Add (data.UpperBody.m_CostumeID, data.UpperBody.m_FileName);
		}
		if (data.UnderBody.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID) {
			modelData.Add (data.UnderBody.m_CostumeID, data.UnderBody.m_FileName);
		}
		if (data.Accessory.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID) {
			modelData.Add (data.Accessory.m_CostumeID, data.Accessory.m_FileName);
		}
		modelManager.ChangeParts (modelData, false);
		modelManager.Restart ();
	}

	/// <summary>
	/// Puts the player's own outfit back with animation sync, then calls the given menu-change
	/// delegate with id; the flag blocks overlapping calls until the last frame.
	/// </summary>
	private IEnumerator CoResetCostumeAndChangeMenu( System.Action<int> changeMenuDelegate, int id ) {
        m_IsProcessResetAndChange = true;

		Dictionary<int, string> modelData = new Dictionary<int, string>();
		UserData data = UserData.GetInstance();
		if (data.Head.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID) {
			modelData.Add (data.Head.m_CostumeID, data.Head.m_FileName);
		}
		if (data.UpperBody.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID) {
			modelData.Add (data.UpperBody.m_CostumeID, data.UpperBody.m_FileName);
		}
		if (data.UnderBody.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID) {
			modelData.Add (data.UnderBody.m_CostumeID, data.UnderBody.m_FileName);
		}
		if (data.Accessory.m_CostumeID != this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID) {
			modelData.Add (data.Accessory.m_CostumeID, data.Accessory.m_FileName);
		}
		// When the live outfit already matches the player's own, no model swap happens and the
		// menu changes after one frame.
		if (modelData.Count != 0) {
			yield return StartCoroutine (ChangeCostume_AnimatorSync (modelData));
		}

		yield return null;

        // The menu changes only after the model swap has finished, so the next menu starts with
        // the player's own outfit.
        changeMenuDelegate.Invoke( id );

        yield return null;

        m_IsProcessResetAndChange = false;
    }

	/// <summary>
	/// Swaps parts while keeping the animation in step: it records each old part's layer-0 state,
	/// loads the new parts, starts them in the same states and waits until they have played a while
	/// before turning their renderers on.
	/// </summary>
	private IEnumerator ChangeCostume_AnimatorSync(Dictionary<int,string> costumeData){
		PlayerModelManager modelManager = m_Unit.GetComponent<PlayerModelManager>();
		List <GameObject> oldObjList = modelManager.GetObjectList ();
		List <AnimatorStateInfo> infoList = new List<AnimatorStateInfo> ();
		for (int i = 0; i < oldObjList.Count; i++) {
			// The state list keeps the order of the old object list, so the new parts are matched
			// to old ones by position.
			Animator anim = oldObjList [i].GetComponent<Animator> ();
			infoList.Add (anim.GetCurrentAnimatorStateInfo(0));
		}

		modelManager.ChangeParts (costumeData, true);


		// モデルの読み込みが終わるまでまつ
		Manager.OperateCanvasGroup.interactable = false;
		Manager.OperateCanvasGroup.blocksRaycasts = false;
		while (modelManager.Loading) {
			yield return null;
		}
		modelManager.Restart ();
		Manager.OperateCanvasGroup.interactable = true;
		Manager.OperateCanvasGroup.blocksRaycasts = true;

		List <GameObject> newObjList = modelManager.GetObjectList ();
		for (int i = 0; i < newObjList.Count; i++) {
			Animator anim = newObjList [i].GetComponent<Animator> ();
			// When there are more new objects than recorded states, the extra ones take the first
			// recorded state; for example, 3 old parts and 4 new ones gives the fourth part state
			// 0.
			if (infoList.Count < i + 1) {
				//新しいオブジェクトが多い場合は、最初のステータスを反映させる
				anim.Play (infoList [0].shortNameHash, 0, 0f);
			} else {
				anim.Play (infoList [i].shortNameHash, 0, 0f);
			}
		}

		//新しモデルを非表示状態で準備して、制御を返す
		yield return new WaitForSeconds(infoList[0].length / 10);


		//新しいモデルが前の状態まで再現できたら表示
		for (int i = 0; i < newObjList.Count; i++) {
			Animator anim = newObjList [i].GetComponent<Animator> ();
			// Waits for each new animator in turn until its normalized time within the current
			// loop reaches 0.1 or more, then one extra frame, before all renderers are turned on.
			while (anim.GetCurrentAnimatorStateInfo (0).normalizedTime % 1 < 0.1f) {
				yield return null;
			}
			yield return null;
		}
		modelManager.SetRendererEnabled(true, true);
	}

	/// <summary>
	/// このUIのアップデート
	/// </summary>
	public void ManualUpdate()
    {
        // Called each frame by the scene manager; nothing runs until CoInit has finished.
        if (!m_IsEndManualStart)
        {
            return;
        }

        // 衣装変更管理へ送る
        HomeScene_Costume homeCostume = this.GetComponent<HomeScene_Costume>();
        if (homeCostume)
        {
            homeCostume.ManualCameraUpdate();
        }
    }

    private void Update()
    {
        
    }

	/// <summary>
	/// Shows the saved song and stage titles on the top panel; with no saved id (-1) every entry
	/// matches and the last one wins, for example the third title of a three-song list.
	/// </summary>
	private void ReSetTopText(){
		int musicId = PlayerPrefs.GetInt ("LiveMusicId", -1);
		int stageId = PlayerPrefs.GetInt ("LiveStageId", -1);
		for (int i = 0; i < m_BGMList.Count; i++) {
			if (musicId == -1 || musicId == m_BGMList [i].m_Id) {
				m_TopMusicName.text = m_BGMList [i].m_Title;
			}
		}
		for (int i = 0; i < m_StageList.Count; i++) {
			if (stageId == -1 || stageId == m_StageList [i].m_Id) {
				m_TopStageName.text = m_StageList [i].m_StageName;
			}
		}
	}

	/// <summary>
	/// Gives the PlayerPrefs key for the list mode; OnClick_ListOK and BackTopMenu use it to save
	/// and read the chosen id.
	/// </summary>
	private string GetListKeyName(){
		if (m_ListMode == ListMode.Music) {
			return "LiveMusicId";
		} else if (m_ListMode == ListMode.Stage) {
			return "LiveStageId";
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// トップメニューのボタンが押された時に実行される処理
	/// </summary>
	/// <param name="id">id</param>
	public void OnClick_TopMenu(int id){

		if (!m_IsEndManualStart) {
			return;
		}

		if (m_IsProcessResetAndChange) {
			return;
		}

		StartCoroutine (CoResetCostumeAndChangeMenu (Manager.OnClick_TopMenu,id));
	}

	public void OnClick_MusicSelect(){

		// An open list blocks a second open, which would rebuild the items while they are in use.
		if (m_LiveListTop.activeSelf) {
			return;
		}

		m_ListMode = ListMode.Music;

		// Songs have no edit screen, so the edit button is hidden for the whole music list.
		ChangeEditButton (false);

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		m_LiveTop.alpha = 0f;
		m_LiveTop.blocksRaycasts = false;

		m_LiveListParent.transform.DestroyChildren ();

		// The highlighted item starts as the saved id, or -1 when nothing is saved, in which case
		// no item is marked.
		m_SelectListId = PlayerPrefs.GetInt (GetListKeyName(), -1);
		for (int i = 0; i < m_BGMList.Count; i++) {
			GameObject liveList = Instantiate (m_LiveListBasePrefab);
			LiveListItem liveListItem = liveList.GetComponent<LiveListItem> ();
			if (liveListItem) {
				liveListItem.SetItem (m_BGMList [i].m_Title, m_BGMList [i].m_Id, false);
				if (m_BGMList [i].m_Id == m_SelectListId) {
					liveListItem.SetSelect (true);
				}
				// liveListItem is declared inside the loop, so each lambda captures its own item.
				liveListItem.m_ItemTextMask.GetComponent<Button> ().onClick.AddListener (() => OnClick_ListItem (liveListItem));
			}
			liveList.transform.SetParent (m_LiveListParent.transform, false);
		}

		StartCoroutine (LoadListImage ());

		// Starts a preview of the saved song at once, as OnClick_ListItem does on each new music
		// selection.
		StartCoroutine (CoPlayPreBGM ());
		m_LiveListMusicLabel.SetActive (true);
		m_LiveListStageLabel.SetActive (false);
		m_LiveListTop.SetActive (true);
	}

	public void OnClick_StageSelect(){

		if (m_LiveListTop.activeSelf) {
			return;
		}

		m_ListMode = ListMode.Stage;

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		m_LiveTop.alpha = 0f;
		m_LiveTop.blocksRaycasts = false;

		m_LiveListParent.transform.DestroyChildren ();

		// The edit button changes only when a listed stage matches the saved id, and then follows
		// that stage's edit flag.
		m_SelectListId = PlayerPrefs.GetInt (GetListKeyName(), -1);
		for (int i = 0; i < m_StageList.Count; i++) {
			GameObject liveList = Instantiate (m_LiveListBasePrefab);
			LiveListItem liveListItem = liveList.GetComponent<LiveListItem> ();
			if (liveListItem) {
				liveListItem.SetItem (m_StageList [i].m_StageName, m_StageList [i].m_Id, m_StageList[i].m_Edit);
				if (m_StageList [i].m_Id == m_SelectListId) {
					liveListItem.SetSelect (true);
					ChangeEditButton (m_StageList [i].m_Edit);
				}
				liveListItem.m_ItemTextMask.GetComponent<Button> ().onClick.AddListener (() => OnClick_ListItem (liveListItem));
			}
			liveList.transform.SetParent (m_LiveListParent.transform, false);
		}

		StartCoroutine (LoadListImage ());

		m_LiveListMusicLabel.SetActive (false);
		m_LiveListStageLabel.SetActive (true);
		m_LiveListTop.SetActive (true);
	}

	/// <summary>
	/// Hides the list's large image, finds the file name of the highlighted song jacket or stage,
	/// and shows the image once the loader reports it is done.
	/// </summary>
	private IEnumerator LoadListImage(){
		m_LiveListTopImage.SetActive (false);
		// When no entry matches m_SelectListId the loader is given an empty file name.
		string filename = string.Empty;
		if (m_ListMode == ListMode.Music) {
			for (int i = 0; i < m_BGMList.Count; i++) {
				if (m_BGMList [i].m_Id == m_SelectListId) {
					filename = m_BGMList [i].m_JacketName;
					break;
				}
			}
		} else if (m_ListMode == ListMode.Stage) {
			for (int i = 0; i < m_StageList.Count; i++) {
				if (m_StageList [i].m_Id == m_SelectListId) {
					filename = m_StageList [i].m_FileName;
					break;
				}
			}
		}
		Lib.FileWork work = Utility.GetLoadItemIconInfo(filename);
		while (!work.IsLoadEnd()) {
			yield return null;
		}
		m_LiveListTopImage.GetComponent<Image>().sprite = work.Sprite;
		m_LiveListTopImage.SetActive (true);
	}

	/// <summary>
	/// Shows the preview for the highlighted decoration object: the None sprite for no selection or
	/// the None item, else the icon loaded for the object's name and category.
	/// </summary>
	private IEnumerator LoadLiveEditObjectListImage(){
		m_LiveObjectListTopImage.SetActive (false);
		string filename = string.Empty;
		LiveObjectListItem[] liveObjectItem = m_LiveObjectListParent.GetComponentsInChildren<LiveObjectListItem> ();
		for (int i = 0; i < liveObjectItem.Length; i++) {
			if (liveObjectItem [i].IsSelect) {
				filename = liveObjectItem [i].LiveObjectName;
				break;
			}
		}
		// The category's enum name is passed to the icon loader together with the file name.
		string category = System.Enum.GetName (typeof(LiveEditCategory), (int)m_SelectEditCategory);
		if (filename == null || filename == string.Empty || filename == "None") {
			m_LiveObjectListTopImage.GetComponent<Image> ().sprite = m_SelectNone;
		} else {
			Lib.FileWork work = Utility.GetLoadLiveObjectIcon(filename, category);
			while (!work.IsLoadEnd()) {
				yield return null;
			}
			m_LiveObjectListTopImage.GetComponent<Image> ().sprite = work.Sprite;
			// A failed load gives a null sprite, so the None sprite is shown instead of an empty
			// image.
			if (m_LiveObjectListTopImage.GetComponent<Image> ().sprite == null) {
				m_LiveObjectListTopImage.GetComponent<Image> ().sprite = m_SelectNone;
			}
		}
		m_LiveObjectListTopImage.SetActive (true);
	}

	/// <summary>
	/// Plays a preview of the highlighted song, first binding its sound archive and registering its
	/// cue sheet if not yet bound; when no song matches nothing plays.
	/// </summary>
	private IEnumerator CoPlayPreBGM(){
		for (int i = 0; i < m_BGMList.Count; i++) {
			if (m_BGMList [i].m_Id == m_SelectListId) {
				string cpkPath = SoundDataName.SoundInstallPath + m_BGMList [i].m_ShortCpkName + ".cpk";
				if (!Lib.AudioManager.CheckBindFile (cpkPath)) {
					Lib.AudioManager.BindFile (cpkPath);
					// The cue sheet can be added only after binding ends, so the coroutine waits
					// each frame until it does.
					while (Lib.AudioManager.IsBinding ()) {
						yield return null;
					}
					Lib.AudioManager.AddCueSheet (m_BGMList [i].m_ShortSheetName);
				}

				Lib.AudioManager.PlayBGM (m_BGMList[i].m_ShortSheetName, m_BGMList[i].m_ShortQueName);
				break;
			}
		}
	}

	/// <summary>
	/// Flips the live VR setting stored by DebugManager and updates the on and off indicators to
	/// match.
	/// </summary>
	public void OnClick_ChangeVRMode(){
		DebugManager.SetLiveVRMode (!DebugManager.GetLiveVRMode ());
		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		SetVRModeUI ();
	}

	private void SetVRModeUI(){
		m_SelectVRModeON.SetActive (DebugManager.GetLiveVRMode ());
		m_SelectVRModeOFF.SetActive (!DebugManager.GetLiveVRMode ());
	}

		/// <summary>
		/// Switches back from the song preview to the home BGM.
		/// </summary>
		private void StopPreviewBGM(){
			Lib.AudioManager.PlayBGM (SoundDataName.Home_BGM_CueSheetName, SoundDataName.Home_BGM_No02);
	}

	/// <summary>
	/// Marks the tapped item as the only selected one by comparing item ids, then updates the edit
	/// button, the large image and, in music mode, the preview; nothing is saved until
	/// OnClick_ListOK.
	/// </summary>
	public void OnClick_ListItem(LiveListItem selectListItem){

		if (!m_LiveListTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		LiveListItem[] liveListItem = m_LiveListParent.GetComponentsInChildren<LiveListItem> ();
		for (int i = 0; i < liveListItem.Length; i++) {
			if (selectListItem.ItemId == liveListItem [i].ItemId) {
				liveListItem[i].SetSelect (true);
			} else {
				liveListItem[i].SetSelect (false);
			}
		}

		ChangeEditButton (selectListItem.IsEdit);
		m_SelectListId = selectListItem.ItemId;

		StartCoroutine (LoadListImage ());
		if (m_ListMode == ListMode.Music) {
			StartCoroutine (CoPlayPreBGM ());
		}
	}

	private void ChangeEditButton(bool active){
		if (active) {
			m_LiveEditButton.SetActive (true);
		}else {
			m_LiveEditButton.SetActive (false);
		}
	}

	/// <summary>
	/// Builds the object list for one decoration category from the server, adds the None item, and
	/// highlights the pending choice for that category or None.
	/// </summary>
	private IEnumerator CoCreateObjectList(LiveEditCategory category){
		// This runs before the first yield, so OnClick_EditCategorySelect sees the new category
		// right after StartCoroutine returns.
		m_SelectEditCategory = category;

		if (!DebugManager.OfflineMode ()) {
			// サーバー情報取得
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager> ();
			// 送信情報セット
			WWWForm postData = new WWWForm ();
			postData.AddField ("token", PlayerPrefs.GetString ("token"));
			postData.AddField ("category", (int)category);
			yield return StartCoroutine (connectionManager.Request (DataPath.APIServerAddress + "live/getLiveEditItem.php", postData, true));

			// エラーが発生している場合は終了
			if (connectionManager.IsConnectionFailed) {
				yield break;
			}

			// レスポンスデコード
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker ();
			ConnectionResult<LiveStageData[]> result = null;
			try {
				result = packer.Unpack<ConnectionResult<LiveStageData[]>> (connectionManager.GetResult ().bytes);
			} catch (System.FormatException) {
				Debug.LogError (connectionManager.GetResult ().text);
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E169));
				yield break;
			}
			if (result == null) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E169 + "U"));
				yield break;
			}

			// ステータスコードのチェック
			if (result.m_Status.m_Code != 200) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
				yield break;
			}
			for (int i = 0; i < result.m_Data.Length; i++) {
				SetLiveObjectItem (result.m_Data [i].m_FileName, result.m_Data[i].m_Id, result.m_Data[i].m_StageName);
			}
		}

		//なしは追加
		SetLiveObjectItem ("None", 9999, "なし");
		bool set = false;
		for (int i = 0; i < m_EditSelectData.Count; i++) {
			if (m_SelectEditCategory != m_EditSelectData [i].m_Category) {
				continue;
			}
			// Passing se false selects the item without playing the tap sound.
			OnClick_LiveObjectListItem (m_EditSelectData [i].m_ViewName, m_EditSelectData [i].m_ID, false);
			set = true;
			break; 
		}
		if (set == false) {
			OnClick_LiveObjectListItem ("None", 9999, false);
		}
		yield return null;
	}

	/// <summary>
	/// Creates one object-list entry and hangs it under the list parent; when the prefab has no
	/// LiveObjectListItem the new object is left unparented.
	/// </summary>
	private void SetLiveObjectItem(string filename, int id, string name = ""){
		GameObject liveObjectList = Instantiate (m_LiveObjectListPrefab);
		LiveObjectListItem liveObjectListItem = liveObjectList.GetComponent<LiveObjectListItem> ();
		if (!liveObjectListItem) {
			return;
		}
		liveObjectListItem.SetLiveObjectItem (filename, id, this.GetComponent<HomeScene_Live>(), name);
		liveObjectList.transform.SetParent (m_LiveObjectListParent.transform, false);
	}

	/// <summary>
	/// Marks the object with the matching id as the only selected one and reloads the preview
	/// image; it is ignored while the edit screen is inactive.
	/// </summary>
	public void OnClick_LiveObjectListItem(string name, int id, bool se = true){

		if (!m_LiveEditTop.activeSelf) {
			return;
		}

		if (se) {
			Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		}
		LiveObjectListItem[] liveListItem = m_LiveObjectListParent.GetComponentsInChildren<LiveObjectListItem> ();
		for (int i = 0; i < liveListItem.Length; i++) {
			if (id == liveListItem [i].LiveObjectId) {
				liveListItem[i].SetSelect (true);
			} else {
				liveListItem[i].SetSelect (false);
			}
		}

		m_SelectObjectListId = id;

		StartCoroutine (LoadLiveEditObjectListImage());
	}

	/// <summary>
	/// Opens the object list for the tapped category over the edit screen, which is hidden but kept
	/// active so OnClick_LiveObjectListItem still accepts selections.
	/// </summary>
	public void OnClick_EditCategorySelect(int category) {

		if (m_LiveObjectListTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		var canvasGroup = m_LiveEditTop.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;

		m_LiveObjectListParent.transform.DestroyChildren ();

		m_LiveObjectListTop.SetActive (true);

		// Shows the None sprite until CoCreateObjectList selects an item and its icon loads.
		m_LiveObjectListTopImage.GetComponent<Image> ().sprite = m_SelectNone;

		StartCoroutine (CoCreateObjectList ((LiveEditCategory)category));

		LiveCategoryListItem[] itemArray = m_LiveCategoryListParent.GetComponentsInChildren<LiveCategoryListItem>();
		for (int i = 0; i < itemArray.Length; i++) {
			// Takes the title text and icon from the category button that matches the new
			// category.
			if (itemArray [i].Category != m_SelectEditCategory) {
				continue;
			}
			if (m_EditCategoryName != null) {
				m_EditCategoryName.text = itemArray [i].m_CategoryName.text;
			} else {
				Debug.Log ("ステージ名：" + itemArray [i].m_CategoryName.text);
			}
			if (m_SelectCategoryIcon != null) {
				m_SelectCategoryIcon.sprite = itemArray [i].m_CategoryIcon;
			}
			break;
		}
	}

	/// <summary>
	/// Opens the decoration edit screen for the highlighted stage and loads the saved choice for
	/// each category into m_EditSelectData.
	/// </summary>
	public void OnClick_LiveEdit(){
		//ホーム画面をこーかん
		CanvasGroup canvasGroup = m_LiveListTop.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;

		m_LiveEditTop.SetActive (true);

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		LiveCategoryListItem[] itemArray = m_LiveCategoryListParent.GetComponentsInChildren<LiveCategoryListItem>();

		// Gets the file name of the stage highlighted in the list; when no stage matches it is
		// empty and no category gets an entry.
		string stageFileName = GetStageFileKeyName (-1);

		m_EditSelectData.Clear();
		for (int i = 0; i < itemArray.Length; i++) {

			string categoryName = GetCategoryKeyName (((int)itemArray [i].Category));
			// Keys are the stage file name plus category name plus a suffix; for example, stage
			// file stage001 and category back give stage001backName, stage001backID and
			// stage001backFileName.
			if (categoryName != string.Empty && stageFileName != string.Empty) {
				//先に保存されていない場合は保存しておく
				if( !(PlayerPrefs.HasKey (stageFileName + categoryName + "Name") && PlayerPrefs.HasKey (stageFileName + categoryName + "ID") && PlayerPrefs.HasKey (stageFileName + categoryName + "FileName"))){
					int id = 0;
					string name = "なし";
					string fileName = string.Empty;
					//Defaultの設定をいれとく
					switch (itemArray [i].Category) {
					case LiveEditCategory.stageset:
						id = 5001;
						name = "モノクロコンサートホール";
						fileName = "stage001";
						break;
					case LiveEditCategory.back:
						id = 3001;
						name = "ステレオ(紫)";
						fileName = "stage001_02";
						break;
					case LiveEditCategory.psyllium:
						id = 1001;
						name = "サイリウム(紫)";
						fileName = "stage001_01";
						break;
					// Categories without a default here are stored as id 0, the name なし and an
					// empty file name.
					default:
						break;
					}
					PlayerPrefs.SetString (stageFileName + categoryName + "Name", name);
					PlayerPrefs.SetInt (stageFileName + categoryName + "ID", id);
					PlayerPrefs.SetString (stageFileName + categoryName + "FileName", fileName);
				}


				LiveEditSelectData selectData = new LiveEditSelectData ();
				selectData.m_Category = itemArray [i].Category;
				selectData.m_ViewName = PlayerPrefs.GetString (stageFileName + categoryName + "Name", "None");
				selectData.m_ID = PlayerPrefs.GetInt (stageFileName + categoryName + "ID", 0);
				selectData.m_FileName = PlayerPrefs.GetString (stageFileName + categoryName + "FileName", string.Empty);
				m_EditSelectData.Add (selectData);
			}
		}

		// Shows the name of the highlighted stage as the edit screen title.
		for (int i = 0; i < m_StageList.Count; i++) {
			if (m_StageList [i].m_Id == m_SelectListId) {
				m_EditStageName.text = m_StageList [i].m_StageName;
				break;
			}
		}

		ResetCategoryText ();
		StartCoroutine(ResetCategoryImage());
	}

	/// <summary>
	/// Writes each pending choice that has a real id to the stage's PlayerPrefs keys, then returns
	/// to the stage list.
	/// </summary>
	public void OnClick_EditOK(){
		if (!m_LiveEditTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		for (int i = 0; i < m_EditSelectData.Count; i++) {
			if (m_EditSelectData [i].m_ID == -1) {
				continue;
			}

			string stageName = GetStageFileKeyName (-1);
			PlayerPrefs.SetInt (stageName + GetCategoryKeyName ((int)(m_EditSelectData [i].m_Category)) + "ID", m_EditSelectData [i].m_ID);
			PlayerPrefs.SetString (stageName + GetCategoryKeyName ((int)(m_EditSelectData [i].m_Category)) + "Name", m_EditSelectData[i].m_ViewName);
			PlayerPrefs.SetString (stageName + GetCategoryKeyName ((int)(m_EditSelectData [i].m_Category)) + "FileName", m_EditSelectData[i].m_FileName);
		}
		BackStageSelect ();
	}

	/// <summary>
	/// Returns to the stage list, asking for confirmation first if any pending choice differs from
	/// the saved id; entries or keys still at -1 do not count as changes.
	/// </summary>
	public void OnClick_EditBack(){

		if (!m_LiveEditTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
		bool isSelectChange = false;
		for (int i = 0; i < m_EditSelectData.Count; i++) {
			int id = PlayerPrefs.GetInt (GetStageFileKeyName (-1) + GetCategoryKeyName ((int)(m_EditSelectData [i].m_Category)) + "ID", -1);
			if (m_EditSelectData [i].m_ID == -1 || id == -1 || m_EditSelectData [i].m_ID == id) {
				continue;
			}
			isSelectChange = true;
			break;
		}

		if (isSelectChange) {
			GeneralConfirmWindowUIControl confirmWindow = null;
			confirmWindow = Manager.CreateGeneralConfirmWindow ();
			confirmWindow.Title.text = MessageData.m_MSG_INFOTITLE;
			confirmWindow.Message.text = MessageData.m_MSG_LIVE_EDIT_CANCEL;
			// Pending choices are dropped only when the player confirms; closing the window in any
			// other way keeps the edit screen open.
			confirmWindow.SetYesEvent (() => BackStageSelect ());
		} else {
			BackStageSelect ();
		}



	}

	/// <summary>
	/// Closes the edit screen and makes the stage list visible and clickable again.
	/// </summary>
	public void BackStageSelect(){
		m_LiveEditTop.SetActive (false);
		CanvasGroup canvasGroup = m_LiveListTop.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
	}



	/// <summary>
	/// Gives the enum member name of the category value it is passed; callers use it as the middle
	/// part of the PlayerPrefs keys.
	/// </summary>
	private string GetCategoryKeyName(int category = -1){
		
		string result = string.Empty;

		int id;
		if (category < 0) {
			id = (int)m_SelectEditCategory;
		} else {
			id = category;
		}
		result = System.Enum.GetName (typeof(LiveEditCategory), category);
		return result;
	}

	/// <summary>
	/// Finds the file name of the stage with the given id, or the highlighted stage by default, and
	/// returns an empty string when no stage has that id.
	/// </summary>
	private string GetStageFileKeyName(int id = -1){
		
		string result = string.Empty;
		int stageId = m_SelectListId;
		if (id != -1) {
			stageId = id;
		}
		for (int i = 0; i < m_StageList.Count; i++) {
			if (m_StageList [i].m_Id == stageId) {
				result = m_StageList [i].m_FileName;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Copies the highlighted object into the pending entry for the open category, refreshes the
	/// category texts and icons, and returns to the edit screen.
	/// </summary>
	public void OnClick_ObjectListOK(){

		if (!m_LiveEditTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		LiveObjectListItem[] liveObjectItem = m_LiveObjectListParent.GetComponentsInChildren<LiveObjectListItem> ();
		for (int i = 0; i < liveObjectItem.Length; i++) {
			if (liveObjectItem [i].IsSelect) {

				for (int m = 0; m < m_EditSelectData.Count; m++) {
					if (m_SelectEditCategory != m_EditSelectData [m].m_Category) {
						continue;
					}					
					m_EditSelectData [m].m_ViewName = liveObjectItem [i].LiveObjectViewName;
					m_EditSelectData [m].m_ID = liveObjectItem [i].LiveObjectId;
					m_EditSelectData [m].m_FileName = liveObjectItem [i].LiveObjectName;
					break;
				}
			}
		}
		ResetCategoryText ();
		StartCoroutine(ResetCategoryImage());
		BackEditTop ();
	}

	/// <summary>
	/// Shows each category button's pending name and id, or None and 0 when the category has no
	/// entry.
	/// </summary>
	private void ResetCategoryText(){
		LiveCategoryListItem[] itemArray = m_LiveCategoryListParent.GetComponentsInChildren<LiveCategoryListItem>();
		for (int i = 0; i < itemArray.Length; i++) {
			string text = "None";
			int id = 0;
			string categoryName = GetCategoryKeyName (((int)(itemArray [i].Category)));
			if (categoryName != string.Empty) {
				for (int m = 0; m < m_EditSelectData.Count; m++) {
				
					if (itemArray [i].Category != m_EditSelectData [m].m_Category) {
						continue;
					}
					
					text = m_EditSelectData [m].m_ViewName;
					id = m_EditSelectData [m].m_ID;
					break;
				}
			}
		

			itemArray [i].SetCategoryText (text);
			itemArray [i].SetID (id);
		}
	}

	/// <summary>
	/// Reloads each category button's icon from its pending file name, one category at a time,
	/// since the loop waits on each load.
	/// </summary>
	private IEnumerator ResetCategoryImage(){

		LiveCategoryListItem[] itemArray = m_LiveCategoryListParent.GetComponentsInChildren<LiveCategoryListItem>();
		for (int i = 0; i < itemArray.Length; i++) {
			string categoryName = GetCategoryKeyName (((int)(itemArray [i].Category)));
			if (categoryName == string.Empty) {
				continue;
			}
			for (int m = 0; m < m_EditSelectData.Count; m++) {

				if (itemArray [i].Category != m_EditSelectData [m].m_Category) {
					continue;
				}
				// Starts from the None sprite so a category whose choice is None or empty shows
				// it.
				itemArray [i].m_Image.sprite = m_SelectNone;

				string category = System.Enum.GetName (typeof(LiveEditCategory), (int)m_EditSelectData [m].m_Category);
				string filename = m_EditSelectData [m].m_FileName;
				if (filename == null || filename == string.Empty || filename == "None") {
					break;
				}
				if (filename != null && filename != string.Empty) {
					Lib.FileWork work = Utility.GetLoadLiveObjectIcon (m_EditSelectData [m].m_FileName, category);
					while (!work.IsLoadEnd ()) {
						yield return null;
					}
					itemArray [i].m_Image.sprite = work.Sprite;
					if (itemArray [i].m_Image.sprite == null) {
						itemArray [i].m_Image.sprite = m_SelectNone;
					}
				}
				break;
			}
		}
	}


	/// <summary>
	/// Closes the object list and makes the edit screen visible and clickable again.
	/// </summary>
	private void BackEditTop(){
		m_LiveObjectListTop.SetActive (false);
		CanvasGroup canvasGroup = m_LiveEditTop.GetComponent<CanvasGroup>();
		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// Returns from the object list without changing the pending choice.
	/// </summary>
	public void OnClick_LiveEditListBack(){

		if (!m_LiveObjectListTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
		BackEditTop();
	}

	/// <summary>
	/// Saves the highlighted item's id under the key for the current list mode, updates the top
	/// titles and closes the list.
	/// </summary>
	public void OnClick_ListOK(){

		if (!m_LiveListTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
		LiveListItem[] liveList = m_LiveListParent.GetComponentsInChildren<LiveListItem> ();
		for (int i = 0; i < liveList.Length; i++) {
			if (liveList [i].IsSelect) {
				PlayerPrefs.SetInt (GetListKeyName(), liveList [i].ItemId);
				break;
			}
		}
		ReSetTopText ();
		BackTopMenu ();
	}

	/// <summary>
	/// Closes the list without saving; the highlight made there is lost, since the list is rebuilt
	/// from the saved id next time.
	/// </summary>
	public void OnClick_ListBack(){

		if (!m_LiveListTop.activeSelf) {
			return;
		}

		Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_002);
		BackTopMenu ();
	}

	/// <summary>
	/// Sets the edit button from the saved id's item, since the highlight may have moved without
	/// saving, then hides the list and shows the top panel again.
	/// </summary>
	private void BackTopMenu(){


		LiveListItem[] liveListItem = m_LiveListParent.GetComponentsInChildren<LiveListItem> ();
		for (int i = 0; i < liveListItem.Length; i++) {
			if (liveListItem [i].ItemId == PlayerPrefs.GetInt (GetListKeyName(), 0)) {
				ChangeEditButton (liveListItem[i].IsEdit);
				break;
			}
		}
		m_LiveListTop.SetActive (false);
		m_LiveTop.alpha = 1f;
		m_LiveTop.blocksRaycasts = true;
		m_LiveListTopImage.SetActive (false);
		if (m_ListMode == ListMode.Music) {
			// Only the music list plays a preview, so only it switches back to the home BGM.
			StopPreviewBGM ();
		}
	}

	public void OnClick_CostumeSelect(int select){
		//ボタンを押すと、服変更処理に遷移する
		ChangeAuditionCostumeSelect(select);
	}

	/// <summary>
	/// Hides this menu and opens the costume menu for the slot; select 0, 1 and 2 give menu ids 18,
	/// 19 and 20, and any other value gives 18.
	/// </summary>
	private void ChangeAuditionCostumeSelect(int select)
	{
		m_LiveTop.alpha = 0f;
		m_LiveTop.blocksRaycasts = false;

		m_SwipeManager.SetActive(false);

		int Id = 18;
		if (select == 0) {
			Id = 18;
		}
		if (select == 1) {
			Id = 19;
		}
		if (select == 2) {
			Id = 20;
		}

		// The Live select type tells the costume menu to work on the live outfit, which ManualEnd
		// later sets back to Change.
		this.GetComponent<HomeSceneManager>().SelectAuditionId = GameId.Defines.m_AUDITION_NONE;
		this.GetComponent<HomeSceneManager>().AuditionCostumeSelectType = AuditionCostumeSelectType.Live;
		this.GetComponent<HomeSceneManager>().ChangeMenu(Id);
	}
		
	public void OnClick_GoLive() {

		//ダイアログから決定で遷移
		OpenConfirmWindow();
	}

	/// <summary>
	/// 確認メッセージウィンドウを開く
	/// </summary>
	private void OpenConfirmWindow()
	{
		// Unity treats a destroyed object as null here, so a new window can open once the previous
		// one is gone.
		if (m_ActiveConfirmWindow != null ) {
			// 作成済みの場合は何もせず、抜ける
			return;
		}

		// 決定音再生
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144 );

		// ウィンドウの作成
		var confirmWindow = this.GetComponent<HomeSceneManager>().CreateGeneralConfirmWindow();

		// ウィンドウオブジェクトの保持
		m_ActiveConfirmWindow = confirmWindow.gameObject;

		// The window's own sound is turned off because the decide sound is played here and again
		// in EnterLive.
		confirmWindow.SetDisableSE( true );

		confirmWindow.Title.text = "お知らせ";
		confirmWindow.Message.text = "ライブを開始しますか？";
		// The live starts only from the Yes button; any other way of closing the window does
		// nothing.
		confirmWindow.SetYesEvent( () => EnterLive() );
	}

	/// <summary>
	/// ライブを開始する
	/// </summary>
	private void EnterLive() {
		// 決定音再生
		Lib.AudioManager.PlaySE( SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_146 );

		// Sends the outfit and VR setting to the server, then saves the outfit and leaves for the
		// live scene.
		StartCoroutine(CoEnterLive());
	}

	/// <summary>
	/// ライブ開始処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator CoEnterLive()
	{
		//サーバーに保存する
		if (!DebugManager.OfflineMode ()) {
			// サーバー情報取得
			ConnectionManager connectionManager = FindObjectOfType<ConnectionManager> ();
			// 送信情報セット
			WWWForm postData = new WWWForm ();
			// VR mode is sent as 1 or 0.
			int vr = 0;
			if (DebugManager.GetLiveVRMode ()) {
				vr = 1;
			}
			postData.AddField ("token", PlayerPrefs.GetString ("token"));
			postData.AddField ("LiveHeadId", this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID);
			postData.AddField ("LiveUpperBodyId", this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID);
			postData.AddField ("LiveUnderBodyId", this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID);
			postData.AddField ("LiveAccessoryId", this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID);
			postData.AddField ("VRMode", vr);
			yield return StartCoroutine (connectionManager.Request (DataPath.APIServerAddress + "live/setHistoryLiveData.php", postData, true));

			// エラーが発生している場合は終了
			if (connectionManager.IsConnectionFailed) {
				// On any failure the coroutine ends before saving, so PlayerPrefs keep the old
				// outfit and the scene does not change.
				yield break;
			}

			// レスポンスデコード
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker ();
			ConnectionResult<LiveStageData[]> result = null;
			try {
				result = packer.Unpack<ConnectionResult<LiveStageData[]>> (connectionManager.GetResult ().bytes);
			} catch (System.FormatException) {
				Debug.LogError (connectionManager.GetResult ().text);
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E169));
				yield break;
			}
			if (result == null) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E169 + "U"));
				yield break;
			}

			// ステータスコードのチェック
			if (result.m_Status.m_Code != 200) {
				StartCoroutine (SystemViewLayer.CoCreateErrorMessage (MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
				yield break;
			}
		}
		// These keys are what OnLoad_CostumeIcon reads in Prefs mode, so the next entry can
		// restore this outfit.
		PlayerPrefs.SetInt ("LiveHeadId", this.GetComponent<HomeSceneManager>().m_LiveHead.m_CostumeID);
		PlayerPrefs.SetString ("LiveHeadName", this.GetComponent<HomeSceneManager>().m_LiveHead.m_FileName);
		PlayerPrefs.SetInt ("LiveUpperBodyId", this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_CostumeID);
		PlayerPrefs.SetString ("LiveUpperBodyName", this.GetComponent<HomeSceneManager>().m_LiveUpperBody.m_FileName);
		PlayerPrefs.SetInt ("LiveUnderBodyId", this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_CostumeID);
		PlayerPrefs.SetString ("LiveUnderBodyName", this.GetComponent<HomeSceneManager>().m_LiveUnderBody.m_FileName);
		PlayerPrefs.SetInt ("LiveAccessoryId", this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_CostumeID);
		PlayerPrefs.SetString ("LiveAccessoryName", this.GetComponent<HomeSceneManager>().m_LiveAccessory.m_FileName);

		// The scene change is handed to HomeSceneManager once the outfit has been saved.
		StartCoroutine(this.GetComponent<HomeSceneManager>().CoEndAction(SceneName.Live));

		yield return null;
	}


}

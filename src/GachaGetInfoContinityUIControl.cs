/*
 * Shows the result of a gacha draw, first item by item with open and loop effects, then all items
 * together in a grid with finish effects. Init stores the caller's parallel per-item arrays, wires
 * the buttons and starts CoInit, which builds whatever the current State calls for. Each close tap
 * goes through NextResult, which shows the next single item or switches to the grid after the last
 * one; the skip button jumps straight to the grid. m_IsInited blocks input while a build is
 * loading, and closing the grid destroys the screen and starts the adventure system.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lib;

/**
 * @brief ガチャ実行後のアイテムのインフォを表示するUIクラス
 * @date 作成日：2016/02/11
 */
public class GachaGetInfoContinityUIControl : MonoBehaviour {

	// 状態
	private enum State{
		Single,
		ALL,
	}

	// パラメーター .
	[HeaderAttribute("アイテム情報")]
	[SerializeField]
	private int m_DropNum;
	[SerializeField]
	private Image[] m_RarityBackIcon;
	[SerializeField]
	private Image[] m_ItemIcon;
	[SerializeField]
	private Text[] m_ItemName;
	[SerializeField]
	private GameObject m_LevelPrefab;
	[SerializeField]
	private GameObject m_LevelUpPrefab;
	[SerializeField]
	private GameObject m_NewPrefab;

	[SerializeField]
	private Image m_SingleRarityBackIcon;
	[SerializeField]
	private Image m_SingleItemIcon;
	[SerializeField]
	private Text m_SingleItemName;
	[SerializeField]
	private GameObject m_SingleLevel;
	[SerializeField]
	private GameObject m_SingleLevelPrefab;
	[SerializeField]
	private GameObject m_SingleLevelUp;
	[SerializeField]
	private GameObject m_SingleLevelUpPrefab;
	[SerializeField]
	private GameObject m_SingleNew;
	[SerializeField]
	private GameObject m_SingleNewPrefab;

	[SerializeField]
	private GameObject m_SingleParent;
	[SerializeField]
	private GameObject m_ALLParent;

	[SerializeField]
	[HeaderAttribute("ボタン")]
	private Button m_CloseButton;
	[SerializeField]
	private Button m_SingleCloseButton;
	[SerializeField]
	private Button m_SingleCloseScreenButton;
	[SerializeField]
	private Button m_AllSkipButton;

	[SerializeField]
	private SSEffect m_OpenEffectData;
	[SerializeField]
	private SSEffect m_LoopEffectData;

	/// <summary>
	/// Init sets Single; NextResult and AllResult are the only places that move it to ALL, and
	/// nothing else moves it back.
	/// </summary>
	[SerializeField]
	private State m_State = State.Single;
	/// <summary>
	/// Index of the next item the Single view will show. CoInit reads it and then increments it, so
	/// after item 0 is shown it holds 1.
	/// </summary>
	[SerializeField]
	private int m_PlayResultIndex = 0;

	[SerializeField]
	private GameObject m_EffectCanvas;

	/// <summary>
	/// The per-item arrays are stored from Init and read with one shared index, so they must all be
	/// as long as the rarity array.
	/// </summary>
	[SerializeField]
	private int[] m_TempRarity;
	[SerializeField]
	private string[] m_TempFilename;
	[SerializeField]
	private string[] m_TempItemname;
	[SerializeField]
	private bool[] m_TempCostumeData;
	[SerializeField]
	private int[] m_TempLevel;
	[SerializeField]
	private bool[] m_TempLevelUp;

	[SerializeField]
	private Sprite m_NoneImage;

	/// <summary>
	/// Step icon picked by the step data's current step; its animation starts when the grid is
	/// closed.
	/// </summary>
	private GameObject m_Clear;
	private int m_OldStep = 0;
	/// <summary>
	/// One finish effect per drawn item, filled during the grid build and started together once
	/// every slot is placed.
	/// </summary>
	private SSEffect[] m_FinishEffect;
	/// <summary>
	/// True only while the current view is fully built; button handlers ignore taps until then.
	/// </summary>
	private bool m_IsInited = false;

	// Function.

	/**
	 * @brief 初期化
	 * @param なし
	 * @return なし
	*/
	public void Init( int[] rarity, string[] filename, string[] itemname, bool[] costumeData, int[] level, bool[] levelUp, GameObject effectCanvas, int dropNum, StepGachaAnimationData stepAnimationData = null ) {
		m_FinishEffect = new SSEffect[rarity.Length];
		m_State = State.Single;

		// All three close buttons share one handler, which decides from the state whether to
		// remove an effect, advance or leave.
		m_CloseButton.onClick.AddListener( OnClick_Close );
		m_SingleCloseButton.onClick.AddListener( OnClick_Close );
		m_SingleCloseScreenButton.onClick.AddListener( OnClick_Close );
		m_AllSkipButton.onClick.AddListener( OnClick_AllSkip );

		m_EffectCanvas = effectCanvas;

		m_TempRarity = rarity;
		m_TempFilename = filename;
		m_TempItemname = itemname;
		m_TempCostumeData = costumeData;
		m_TempLevel = level;
		m_TempLevelUp = levelUp;
		m_DropNum = dropNum;

		// Step data is optional. When given, the icon for its current step is initialized now and
		// animated on close.
		if (stepAnimationData != null) {
			m_Clear = stepAnimationData.m_ClearIcon [stepAnimationData.m_Step];
			m_Clear.GetComponent<GachaStepAnimationControl> ().Init (stepAnimationData);
		}

		m_SingleParent.SetActive( true );
		m_ALLParent.SetActive( false );
		StartCoroutine( CoInit() );

		// With dropNum 3 and 10 slots, slots 0 to 2 show their back icon and name and slots 3 to 9
		// are hidden; item icons are not toggled here.
		for (int a = 0; a < m_RarityBackIcon.Length; ++a) {
			if (a >= m_DropNum) {
				m_RarityBackIcon [a].gameObject.SetActive (false);
				m_ItemName [a].gameObject.SetActive (false);
			} else {
				m_RarityBackIcon [a].gameObject.SetActive (true);
				m_ItemName [a].gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// NextResult and AllResult restart this after StopAllCoroutines, so it clears m_IsInited first
	/// and sets it only once the whole view is built.
	/// </summary>
	private IEnumerator CoInit() {
		m_IsInited = false;

		var rarityName = string.Empty;
		if (m_State == State.Single) {
			// The Single view uses the enum name unchanged, such as SuperRare. An unmatched rarity
			// leaves the name empty, so the back prefab requested becomes rarity_back_.
			switch (m_TempRarity [m_PlayResultIndex]) {
				case (int)GameId.Rarity.Normal:
					rarityName = GameId.Rarity.Normal.ToString ();
					break;
				case (int)GameId.Rarity.Rare:
					rarityName = GameId.Rarity.Rare.ToString ();
					break;
				case (int)GameId.Rarity.SuperRare:
					rarityName = GameId.Rarity.SuperRare.ToString ();
					break;
				case (int)GameId.Rarity.Legend:
					rarityName = GameId.Rarity.Legend.ToString ();
					break;
			}

			// This waits only for the open effect to load and start, not to end, so the item is
			// filled in while the effect plays.
			yield return StartCoroutine( CoStartOpenEffect(rarityName, m_EffectCanvas));

			m_SingleItemName.text = m_TempItemname [m_PlayResultIndex];
			// A level-up item gets both the level-up badge and the level label, with the level
			// appended to the label prefab's existing text; otherwise a new costume gets the new
			// badge. The instances are kept so NextResult and AllResult can destroy them.
			if (m_TempLevelUp [m_PlayResultIndex]) {
				m_SingleLevelUp = Instantiate (m_SingleLevelUpPrefab);
				m_SingleLevelUp.transform.SetParent (m_SingleItemIcon.transform, false);
				m_SingleLevel = Instantiate (m_SingleLevelPrefab);
				m_SingleLevel.transform.SetParent (m_SingleItemIcon.transform, false);
				m_SingleLevel.GetComponent<Text> ().text += m_TempLevel [m_PlayResultIndex].ToString ();
				
				Lib.AudioManager.PlayVoice( SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_CostumeLevelUp, 1.0f , -1);
			} else if (m_TempCostumeData [m_PlayResultIndex]) {
				m_SingleNew = Instantiate (m_SingleNewPrefab);
				m_SingleNew.transform.SetParent (m_SingleItemIcon.transform, false);
			}

			yield return StartCoroutine( CoLoadIconFile( 0, rarityName, m_TempFilename[m_PlayResultIndex] ) );
			// The loop effect starts only after both icons have finished loading.
			yield return StartCoroutine( CoStartLoopEffect(rarityName, m_EffectCanvas) );

			++m_PlayResultIndex;
		} else if (m_State == State.ALL) {
			// Builds the slots in draw order, waiting for each slot's icons and finish effect
			// before moving to the next.
			for (int i = 0; i < m_TempRarity.Length; ++i) {
				// The grid uses the lower-case name, so Rare requests rarity_back_rare. Because
				// rarityName lives outside the loop, an unmatched rarity reuses the previous
				// item's name.
				switch (m_TempRarity [i]) {
				case (int)GameId.Rarity.Normal:
						rarityName = GameId.Rarity.Normal.ToString().ToLower ();
					break;
				case (int)GameId.Rarity.Rare:
						rarityName = GameId.Rarity.Rare.ToString().ToLower ();
					break;
				case (int)GameId.Rarity.SuperRare:
						rarityName = GameId.Rarity.SuperRare.ToString().ToLower ();
					break;
				case (int)GameId.Rarity.Legend:
						rarityName = GameId.Rarity.Legend.ToString().ToLower ();
					break;
				}

				m_ItemName [i].text = m_TempItemname [i];
				if (m_TempLevelUp [i]) {
					var ob = Instantiate (m_LevelUpPrefab);
					ob.transform.SetParent (m_ItemIcon [i].transform, false);
					ob = Instantiate (m_LevelPrefab);
					ob.transform.SetParent (m_ItemIcon [i].transform, false);
					ob.GetComponent<Text>().text += m_TempLevel[i].ToString();
					Debug.Log(ob);
				} else if (m_TempCostumeData [i]) {
					var ob = Instantiate (m_NewPrefab);
					ob.transform.SetParent (m_ItemIcon [i].transform, false);
				}

				yield return StartCoroutine( CoLoadIconFile( i, rarityName, m_TempFilename[i] ) );
				yield return StartCoroutine (CoSetupFinishEffect (i, rarityName, m_EffectCanvas));
			}

			// Finish effects are created one by one but all started here together.
			for (int j = 0; j < m_FinishEffect.Length; ++j) {
				m_FinishEffect [j].Play (-1, SSEffect.UpdateMode.Normal, 0.0f);
			}
		}

		m_IsInited = true;
		yield break;
	}

	private IEnumerator CoStartEffect(int id, string rarityName, GameObject effectCanvas) {
		if (m_State == State.Single) {
			FileWork openEffect = Utility.GetGachaEffectInfo(rarityName, "open");
			FileWork loopEffect = Utility.GetGachaEffectInfo(rarityName, "loop");
			while( openEffect.IsLoadEnd() == false || loopEffect.IsLoadEnd() == false ) {
				yield return null;
			}

			m_OpenEffectData = Instantiate( openEffect.Prefab ).GetComponent<SSEffect>();
			m_OpenEffectData.transform.SetParent( effectCanvas.transform, false );
			m_OpenEffectData.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
			m_OpenEffectData.Play( 0, SSEffect.UpdateMode.Normal, 0.0f );
			while (m_OpenEffectData != null) {
				yield return null;
			}

			m_LoopEffectData = Instantiate( loopEffect.Prefab ).GetComponent<SSEffect>();
			m_LoopEffectData.transform.SetParent( effectCanvas.transform, false );
			m_LoopEffectData.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
			m_LoopEffectData.Play( -1, SSEffect.UpdateMode.Normal, 0.0f );
		} else if (m_State == State.ALL) {
			yield return null;
			var finishEffect = Utility.GetGachaEffectInfo (rarityName, "finish");
			while (finishEffect.IsLoadEnd () == false ) {
				yield return null;
			}

			m_FinishEffect[id] = Instantiate( finishEffect.Prefab ).GetComponent<SSEffect>();
			m_FinishEffect[id].transform.SetParent( effectCanvas.transform, false );
			m_FinishEffect[id].transform.position = m_RarityBackIcon[id].rectTransform.position;
			m_FinishEffect[id].GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
			m_FinishEffect[id].Play( -1, SSEffect.UpdateMode.Normal, 0.0f );
		}
	}

	/// <summary>
	/// Loads the open effect for the rarity, parents it to the effect canvas, gives it the canvas's
	/// draw manager and starts it. The close handler later checks m_OpenEffectData for null.
	/// </summary>
	private IEnumerator CoStartOpenEffect(string rarityName, GameObject effectCanvas) {
		if (m_State == State.Single) {
			var openEffect = Utility.GetGachaEffectInfo (rarityName, "open");
			while (openEffect.IsLoadEnd () == false) {
				yield return null;
			}

			m_OpenEffectData = Instantiate (openEffect.Prefab).GetComponent<SSEffect> ();
			m_OpenEffectData.transform.SetParent (effectCanvas.transform, false);
			m_OpenEffectData.GetComponent<Script_SpriteStudio_ControlPrefab> ().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw> ();
			m_OpenEffectData.Play (0, SSEffect.UpdateMode.Normal, 0.0f);
			yield return null;
		}
	}

	/// <summary>
	/// Same setup for the loop effect; it is kept in m_LoopEffectData so the close and skip
	/// handlers can destroy it.
	/// </summary>
	private IEnumerator CoStartLoopEffect(string rarityName, GameObject effectCanvas) {
		if (m_State == State.Single) {
			var loopEffect = Utility.GetGachaEffectInfo (rarityName, "loop");
			while (loopEffect.IsLoadEnd () == false) {
				yield return null;
			}

			m_LoopEffectData = Instantiate (loopEffect.Prefab).GetComponent<SSEffect> ();
			m_LoopEffectData.transform.SetParent (effectCanvas.transform, false);
			m_LoopEffectData.GetComponent<Script_SpriteStudio_ControlPrefab> ().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw> ();
			m_LoopEffectData.Play (-1, SSEffect.UpdateMode.Normal, 0.0f);
			yield return null;
		}
	}

	/// <summary>
	/// Creates the finish effect for slot id and moves it onto that slot's back icon without
	/// playing it; CoInit plays all of them after the last slot.
	/// </summary>
	private IEnumerator CoSetupFinishEffect(int id, string rarityName, GameObject effectCanvas) {
		if (m_State == State.ALL) {
			var finishEffect = Utility.GetGachaEffectInfo (rarityName, "finish");
			while (finishEffect.IsLoadEnd () == false ) {
				yield return null;
			}

			m_FinishEffect[id] = Instantiate( finishEffect.Prefab ).GetComponent<SSEffect>();
			m_FinishEffect[id].transform.SetParent( effectCanvas.transform, false );
			m_FinishEffect[id].GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw = effectCanvas.GetComponent<Script_SpriteStudio_ManagerDraw>();
			m_FinishEffect[id].transform.position = m_RarityBackIcon[id].rectTransform.position;
			yield return null;
		}
	}

	/// <summary>
	/// Loads two assets in turn for one item: the rarity back prefab, whose Image sprite is copied
	/// over, and the item sprite. The Single branch writes to the single icons, and the ALL branch
	/// writes to slot id.
	/// </summary>
	private IEnumerator CoLoadIconFile( int id, string rarityName, string filename ) {
		FileWork work;
		if (m_State == State.Single) {
			{
				string assetBundleName = "ui/gacha";
				{
					string loadFileName = string.Format( "rarity_back_{0}", rarityName );
					// Remote loads pass bundle and asset names separately, while local debug data
					// loads the path ui/gacha/rarity_back_ plus the rarity name from Resources.
					if( DebugManager.UseLocalData() == false ) {
						work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default );
					} else {
						string filePath = assetBundleName + "/" + loadFileName;
						work = FileManager.Load( filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default );
					}
				}
			}
			while( work.IsLoadEnd() == false ) {
				yield return null;
			}
			m_SingleRarityBackIcon.sprite = work.Prefab.GetComponent<Image>().sprite;

			if( DebugManager.UseLocalData() == false ) {
				char[] split = new char[]{ '/' };
				// The full path names the bundle and its last segment names the asset, so a/b/c
				// loads asset c from bundle a/b/c.
				string[] fileNameSplit = filename.Split( split );
				string assetBundleName = filename;
				string loadFileName = null;
				if( 0 < fileNameSplit.Length ) {
					loadFileName = fileNameSplit[fileNameSplit.Length-1];
				}
				work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Sprite, AssetFileStrageType.WWW, LoadPriority.Default );
			} else {
				work = FileManager.Load( filename , AssetFileType.Sprite, AssetFileStrageType.Resources, LoadPriority.Default );
			}
				
			while( work.IsLoadEnd() == false ) {
				yield return null;
			}
			m_SingleItemIcon.sprite = work.Sprite;
		}
		else if( m_State == State.ALL ) {
			{
				string assetBundleName = "ui/gacha";
				{
					string loadFileName = string.Format( "rarity_back_{0}", rarityName );
					if( DebugManager.UseLocalData() == false ) {
						work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Prefab, AssetFileStrageType.WWW, LoadPriority.Default );
					} else {
						string filePath = assetBundleName + "/" + loadFileName;
						work = FileManager.Load( filePath, AssetFileType.Prefab, AssetFileStrageType.Resources, LoadPriority.Default );
					}
				}
			}
			while( work.IsLoadEnd() == false ) {
				yield return null;
			}
			m_RarityBackIcon[id].sprite = work.Prefab.GetComponent<Image>().sprite;

			if( DebugManager.UseLocalData() == false ) {
				char[] split = new char[]{ '/' };
				string[] fileNameSplit = filename.Split( split );
				string assetBundleName = filename;
				string loadFileName = null;
				if( 0 < fileNameSplit.Length ) {
					loadFileName = fileNameSplit[fileNameSplit.Length-1];
				}
				work = FileManager.Load( assetBundleName, loadFileName, AssetFileType.Sprite, AssetFileStrageType.WWW, LoadPriority.Default );
			} else {
				work = FileManager.Load( filename , AssetFileType.Sprite, AssetFileStrageType.Resources, LoadPriority.Default );
			}

			while( work.IsLoadEnd() == false ) {
				yield return null;
			}
			m_ItemIcon[id].sprite = work.Sprite;
		}
	}

	/**
	 * @brief 閉じる処理
	 * @param なし
	 * @return なし
	*/
	public void OnClick_Close() {
		// In the Single view, a first tap while the open effect still exists only removes it and
		// returns. The next tap removes the loop effect, plays the sound and advances.
		if (m_State == State.Single) {
			if (m_IsInited == false) {
				return;
			}

			if (m_OpenEffectData != null) {
				Destroy (m_OpenEffectData.gameObject);
				return;
			} else if( m_LoopEffectData != null ) {
				Destroy( m_LoopEffectData.gameObject );
			}

			Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
			// This is cleared before NextResult so further taps are ignored until the next item is
			// built.
			m_IsInited = false;
			NextResult();
		} else {
			if (m_IsInited == false) {
				return;
			}

			m_IsInited = false;

			Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);
			// Leaving the grid removes every finish effect, starts the step icon animation if Init
			// received step data, destroys this screen and then starts the adventure system.
			for (int a = 0; a < m_TempRarity.Length; ++a) {
				if (m_FinishEffect [a] != null) {
					Destroy (m_FinishEffect[a].gameObject);
				}
			}

			if (m_Clear != null) {
				m_Clear.GetComponent<GachaStepAnimationControl> ().AnimationStart ();
			}

			Destroy (this.gameObject);
			AdvSceneStarter_HomeScene_Gacha.GetInstance ().StartAdvSystem ();
		}
	}

	/// <summary>
	/// While items remain, stops the running build, blanks the single icons and name with
	/// m_NoneImage and removes the last item's badges; after the last item it switches to the grid.
	/// With 3 items, the taps after items 0 and 1 show items 1 and 2, and the tap after item 2,
	/// when the index is 3, opens the grid.
	/// </summary>
	private void NextResult() {
		if (m_PlayResultIndex < m_TempRarity.Length) {
			StopAllCoroutines ();
			m_SingleRarityBackIcon.sprite = m_NoneImage;
			m_SingleItemIcon.sprite = m_NoneImage;
			m_SingleItemName.text = string.Empty;
			if (m_SingleLevel != null) {
				Destroy (m_SingleLevel.gameObject);
			}
			if (m_SingleLevelUp != null) {
				Destroy (m_SingleLevelUp.gameObject);
			}
			if (m_SingleNew != null) {
				Destroy (m_SingleNew.gameObject);
			}
		} else {
			m_SingleParent.SetActive( false );
			m_ALLParent.SetActive( true );
			m_State = State.ALL;
		}

		StartCoroutine (CoInit ());

	}

	public void OnClick_AllSkip() {
		// Skip works only from the Single view and only once the current item is built. It removes
		// both effects and goes straight to the grid.
		if (m_State != State.ALL) {
			if (m_IsInited == false) {
				return;
			}

			if (m_OpenEffectData != null) {
				Destroy (m_OpenEffectData.gameObject);
			}
			if (m_LoopEffectData != null) {
				Destroy (m_LoopEffectData.gameObject);
			}
			Lib.AudioManager.PlaySE (SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144);

			m_IsInited = false;
			AllResult ();
		}
	}

	private void AllResult() {
		// Performs the same reset as NextResult but always switches to the grid, however many
		// items are left.
		StopAllCoroutines ();
		m_SingleRarityBackIcon.sprite = m_NoneImage;
		m_SingleItemIcon.sprite = m_NoneImage;
		m_SingleItemName.text = string.Empty;
		if (m_SingleLevel != null) {
			Destroy (m_SingleLevel.gameObject);
		}
		if (m_SingleLevelUp != null) {
			Destroy (m_SingleLevelUp.gameObject);
		}
		if (m_SingleNew != null) {
			Destroy (m_SingleNew.gameObject);
		}

		m_SingleParent.SetActive( false );
		m_ALLParent.SetActive( true );
		m_State = State.ALL;

		StartCoroutine (CoInit ());
	}
}

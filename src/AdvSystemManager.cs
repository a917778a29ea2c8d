using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Advシステム全体の管理（シーンに1つ）.
/// CoStartAdv loads one scenario (its eight sheets) and plays it from a label; at its end the
/// manager waits two frames in AdvFinishedAndNextWait, so that a starter may chain the next
/// scenario. When none comes it clears everything, reports IsFinishedReadingAll, returns to
/// AdvShutdown and calls FinishedReadingRunMethod once.
/// </summary>
public class AdvSystemManager : AdvSingleton<AdvSystemManager>
{
	public enum AdvState
	{
		AdvShutdown = 0,			// 停止中（開始できる）
		AdvLoading,					// シナリオ読み込み中
		AdvReading,					// シナリオ再生中
		AdvFinishedAndNextWait,		// シナリオ終了、次のシナリオ待ち
		AdvEnding,					// 終了処理中
	}

	/// <summary>Where the scenario is played; the Live scene dresses the characters from PlayerPrefs.</summary>
	public enum AdvPlayScene
	{
		Other = 0,
		Contents,
		Live,
	}

	/// <summary>設定（メッセージ速度）</summary>
	[Serializable]
	public class AdvOption
	{
		[SerializeField]
		private float m_MessageSpeed = 0.5f;

		/// <summary>0 to 1: 1 shows a whole text at once, below it 100 x speed characters a second.</summary>
		public float MessageSpeed
		{
			get { return m_MessageSpeed; }
			set { m_MessageSpeed = value; }
		}
	}

	[Serializable]
	public class TextChangedEvent : UnityEvent<AdvSystemManager>
	{
	}

	[SerializeField] private AdvDataManager m_DataManager;
	[SerializeField] private AdvScenarioManager m_ScenarioManager;
	[SerializeField] private AdvTextController m_TextController;
	[SerializeField] private AdvUIManager m_UIManager;
	[SerializeField] private AdvGraphicObjectManager m_GraphicObjectManager;
	[SerializeField] private AdvFadeManager m_FadeManager;
	[SerializeField] private AdvHorizontalFadeManager m_HorizontalFadeManager;
	[SerializeField] private AdvFullScreenFadeManager m_FullScreenFadeManager;
	[SerializeField] private AdvMoveModelManager m_MoveModelManager;
	[SerializeField] private AdvRotateModelManager m_RotateModelManager;
	[SerializeField] private AdvShakeManager m_ShakeManager;
	[SerializeField] private AdvScaleMonoManager m_ScaleMonoManager;
	[SerializeField] private AdvSSEffectManager m_SSEffectManager;
	[SerializeField] private AdvAudioInfoManager m_AudioInfoManager;
	[SerializeField] private AdvBackgroundCanvasManager m_BackgroundCanvasManager;
	[SerializeField] private AdvOption m_Option = new AdvOption();
	[SerializeField] private TextChangedEvent m_OnTextChanged = new TextChangedEvent();

	private AdvState m_State = AdvState.AdvShutdown;
	private AdvPlayScene m_PlayScene = AdvPlayScene.Other;
	private bool m_IsFinishedReadingAll = false;
	private Action m_FinishedReadingRunMethod;

	//=============================================================================
	//	get/set
	//=============================================================================

	public AdvDataManager DataManager { get { return m_DataManager; } }
	private AdvScenarioManager ScenarioManager { get { return m_ScenarioManager; } }
	public AdvTextController TextController { get { return m_TextController; } }
	public AdvUIManager UIManager { get { return m_UIManager; } }
	public AdvGraphicObjectManager GraphicObjectManager { get { return m_GraphicObjectManager; } }
	public AdvFadeManager FadeManager { get { return m_FadeManager; } }
	public AdvHorizontalFadeManager HorizontalFadeManager { get { return m_HorizontalFadeManager; } }
	public AdvFullScreenFadeManager FullScreenFadeManager { get { return m_FullScreenFadeManager; } }
	public AdvMoveModelManager MoveModelManager { get { return m_MoveModelManager; } }
	public AdvRotateModelManager RotateModelManager { get { return m_RotateModelManager; } }
	public AdvShakeManager ShakeManager { get { return m_ShakeManager; } }
	public AdvScaleMonoManager ScaleMonoManager { get { return m_ScaleMonoManager; } }
	public AdvSSEffectManager SSEffectManager { get { return m_SSEffectManager; } }
	public AdvAudioInfoManager AudioInfoManager { get { return m_AudioInfoManager; } }
	public AdvBackgroundCanvasManager BackgroundCanvasManager { get { return m_BackgroundCanvasManager; } }

	public AdvOption Option { get { return m_Option; } }

	public TextChangedEvent OnTextChanged { get { return m_OnTextChanged; } }

	public AdvState State { get { return m_State; } }

	public AdvPlayScene PlayScene { get { return m_PlayScene; } }

	/// <summary>True once the last scenario has ended and everything is cleared.</summary>
	public bool IsFinishedReadingAll { get { return m_IsFinishedReadingAll; } }

	/// <summary>True for the two frames after a scenario ends, while a next one may be started.</summary>
	public bool IsFinishedAndNextWait { get { return m_State == AdvState.AdvFinishedAndNextWait; } }

	/// <summary>
	/// True while a move, rotation, scaling or shake that waits for the page turn (PageWait) runs;
	/// the page cannot be turned until it ends.
	/// </summary>
	public bool IsPageWait
	{
		get { return MoveModelManager.IsPageWait || RotateModelManager.IsPageWait || ScaleMonoManager.IsPageWait || ShakeManager.IsPageWait; }
	}

	/// <summary>Called once, when all reading has finished (the starter's end step).</summary>
	public Action FinishedReadingRunMethod
	{
		set { m_FinishedReadingRunMethod = value; }
	}

	//=============================================================================
	//	開始、終了
	//=============================================================================

	/// <summary>
	/// Loads a scenario and plays it. fileList holds its sheets: the seven setting sheets named
	/// "&lt;scenario&gt;_character.csv" etc. (see AdvSettingDataManager.IsSettingData), and the
	/// scenario sheet(s). The scenario name may have a folder ("adv_live/scene_live_0001"); the
	/// sheets are matched by its last part. Play starts at startLabel, or at the first label of the
	/// sheet when startLabel is null or empty.
	/// </summary>
	public IEnumerator CoStartAdv(AdvPlayScene playScene, string startLabel, List<string> fileList, string scenarioName)
	{
		bool isChained = (m_State == AdvState.AdvFinishedAndNextWait);
		m_State = AdvState.AdvLoading;
		m_IsFinishedReadingAll = false;
		m_PlayScene = playScene;
		string name = Path.GetFileName(scenarioName);

		// 前のシナリオの片付け
		ScenarioManager.Clear();
		GraphicObjectManager.Clear();
		DataManager.Clear();
		AdvSettingDataManager settingDataManager = DataManager.SettingDataManager;
		settingDataManager.Clear();
		if (!isChained)
		{
			AudioInfoManager.Init();
		}

		// 設定シートとシナリオシートを分ける
		List<string> scenarioFileList = new List<string>();
		foreach (string path in fileList)
		{
			if (!settingDataManager.IsSettingData(path, name))
			{
				scenarioFileList.Add(path);
			}
		}

		// 読み込み
		yield return StartCoroutine(settingDataManager.CoLoadCsvFiles());
		yield return StartCoroutine(settingDataManager.CoInit());
		yield return StartCoroutine(DataManager.CoLoadScenario(scenarioFileList, name));

		// 各マネージャの初期化
		GraphicObjectManager.Init();
		FadeManager.Init();
		HorizontalFadeManager.Init();
		FullScreenFadeManager.Init();
		MoveModelManager.Init();
		RotateModelManager.Init();
		ShakeManager.Init();
		ScaleMonoManager.Init();
		SSEffectManager.Init();
		BackgroundCanvasManager.Init();
		UIManager.Init();
		UIManager.Open();

		// 再生
		m_State = AdvState.AdvReading;
		ScenarioManager.Init();
		ScenarioManager.BeginScenario(string.IsNullOrEmpty(startLabel) ? DataManager.FirstScenarioLabel : startLabel);
	}

	/// <summary>
	/// The end of a scenario (AdvScenarioManager.EndScenario starts it).
	/// </summary>
	public IEnumerator CoEndScenario()
	{
		m_State = AdvState.AdvFinishedAndNextWait;

		// 次のシナリオ待ち（開始側は毎フレーム確認するので、2フレーム待てば必ず見える）
		for (int i = 0; i < 2; ++i)
		{
			yield return null;
			if (m_State != AdvState.AdvFinishedAndNextWait)
			{
				yield break;
			}
		}

		// 終了処理
		m_State = AdvState.AdvEnding;
		ScenarioManager.Clear();
		UIManager.Clear();
		TextController.Clear();
		GraphicObjectManager.Clear();
		MoveModelManager.Clear();
		RotateModelManager.Clear();
		ShakeManager.Clear();
		ScaleMonoManager.Clear();
		SSEffectManager.Clear();
		BackgroundCanvasManager.Clear();
		FadeManager.Clear();
		HorizontalFadeManager.Clear();
		FullScreenFadeManager.Clear();
		yield return StartCoroutine(AudioInfoManager.CoClear());
		DataManager.SettingDataManager.Clear();
		DataManager.Clear();

		m_IsFinishedReadingAll = true;
		m_State = AdvState.AdvShutdown;

		Action method = m_FinishedReadingRunMethod;
		m_FinishedReadingRunMethod = null;
		if (method != null)
		{
			method();
		}
	}

	//=============================================================================
	//	入力
	//=============================================================================

	/// <summary>
	/// Keyboard: Return reads on, a held Ctrl skips (one step a frame). Taps come through the UI
	/// manager's pointer handler.
	/// </summary>
	private void Update()
	{
		if (m_State != AdvState.AdvReading || UIManager.State == AdvUIManager.UiStates.HideMessageWindow)
		{
			return;
		}
		if (AdvInput.IsInputKeyboadReturnDown() || AdvInput.IsInputControl())
		{
			TextController.InputNextText();
		}
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the per-scene starters: plays scenarios by name through the AdvSystemManager, one
/// after another, and wraps the start and the end with hooks that the subclasses override
/// (fades, music, blocking the scene's own input). Scenarios can be started directly, or queued
/// with SetScenarioName and started together with StartAdvSystem().
/// A scenario "name" (or "folder/name") reads its sheets from
/// "scenarios/&lt;folder/name&gt;/&lt;name&gt;_&lt;kind&gt;.csv" in local data, and from
/// "scenarios/&lt;folder/name&gt;_&lt;kind&gt;.csv" when downloaded.
/// </summary>
public class AdvSceneStarter : MonoBehaviour
{
	//進行中のリスト
	private List<string> m_ScenarioPlayList = new List<string>();

	//開始待ちのリスト
	private List<string> m_QueueScenarioList = new List<string>();

	private bool m_IsFinishedAdvSystem;

	// 再生するシーン（CoBegin_StartAdvSystemの後に読まれる）
	protected AdvSystemManager.AdvPlayScene m_PlayScene = AdvSystemManager.AdvPlayScene.Other;

	#region Propertys
	/// <summary>
	/// True once this starter has finished its end steps and the AdvSystemManager is back in
	/// AdvShutdown.
	/// </summary>
	public bool IsFinishedAdvSystem { get { return m_IsFinishedAdvSystem && AdvSingleton<AdvSystemManager>.GetInstance().State == AdvSystemManager.AdvState.AdvShutdown; } }

	public int StockScenarioNum { get { return m_QueueScenarioList.Count; } }
	#endregion

	//キューのシナリオを再生する
	public void StartAdvSystem()
	{
		if (AdvSystemManager.AdvState.AdvShutdown != AdvSingleton<AdvSystemManager>.GetInstance().State) { return; }
		if (m_QueueScenarioList.Count <= 0) { return; }

		List<string> target = new List<string>(m_QueueScenarioList);
		m_QueueScenarioList.Clear();
		StartAdvSystem(target);
	}

	//シナリオを再生する
	public void StartAdvSystem(string scenarioName)
	{
		StartAdvSystem(new List<string> { scenarioName });
	}

	//シナリオを再生する(複数)
	public void StartAdvSystem(string[] scenarioNames)
	{
		StartAdvSystem(new List<string>(scenarioNames));
	}

	/// <summary>
	/// Plays the scenarios in order. Ignored while a scenario is running or when the list is
	/// empty; the request is dropped, not queued.
	/// </summary>
	public void StartAdvSystem(List<string> scenarioNameList)
	{
		if (AdvSystemManager.AdvState.AdvShutdown != AdvSingleton<AdvSystemManager>.GetInstance().State) { return; }
		if (scenarioNameList.Count <= 0) { return; }

		StartCoroutine(CoStartAdvSystem(new List<string>(scenarioNameList)));
	}

	//Advシステムのスタートコルーチン
	private IEnumerator CoStartAdvSystem(List<string> scenarioNameList)
	{
		m_IsFinishedAdvSystem = false;
		m_ScenarioPlayList = scenarioNameList;
		AdvSingleton<AdvSystemManager>.GetInstance().UIManager.SetSystemType(AdvUIManager.SystemType.Adv);

		yield return StartCoroutine(CoBegin_StartAdvSystem());

		// The manager calls EndAdvSystem once, after the last scenario.
		AdvSingleton<AdvSystemManager>.GetInstance().FinishedReadingRunMethod = EndAdvSystem;
		StartCoroutine(CoStartAdv());

		yield return StartCoroutine(CoEnd_StartAdvSystem());
	}

	/// <summary>
	/// Starts the first scenario, and each next one while the manager waits after the one before.
	/// </summary>
	private IEnumerator CoStartAdv()
	{
		AdvSystemManager manager = AdvSingleton<AdvSystemManager>.GetInstance();
		while (m_ScenarioPlayList.Count > 0)
		{
			if (manager.State == AdvSystemManager.AdvState.AdvShutdown || manager.IsFinishedAndNextWait)
			{
				string scenarioName = m_ScenarioPlayList[0];
				m_ScenarioPlayList.RemoveAt(0);
				// Runs on the manager, so the scenario goes on even if this starter is disabled.
				manager.StartCoroutine(manager.CoStartAdv(m_PlayScene, null, CreateScenarioPackage(scenarioName), scenarioName));
			}
			yield return null;
		}
	}

	// for delegate
	private void EndAdvSystem()
	{
		StartCoroutine(CoEndAdvSystem());
	}

	private IEnumerator CoEndAdvSystem()
	{
		yield return StartCoroutine(CoBegin_EndAdvSystem());
		yield return StartCoroutine(CoEnd_EndAdvSystem());
		m_IsFinishedAdvSystem = true;
	}

	protected virtual IEnumerator CoBegin_StartAdvSystem()
	{
		yield return null;
	}

	protected virtual IEnumerator CoEnd_StartAdvSystem()
	{
		yield return null;
	}

	protected virtual IEnumerator CoBegin_EndAdvSystem()
	{
		yield return null;
	}

	protected virtual IEnumerator CoEnd_EndAdvSystem()
	{
		yield return null;
	}

	/// <summary>
	/// The eight sheets of a scenario, in a fixed order, names lower-cased.
	/// </summary>
	private List<string> CreateScenarioPackage(string scenarioName)
	{
		List<string> dataList = new List<string>();
		string baseName = System.IO.Path.GetFileName(scenarioName);
		string prefix = DebugManager.UseLocalData()
			? "scenarios/" + scenarioName + "/" + baseName + "_"
			: "scenarios/" + scenarioName + "_";
		prefix = prefix.ToLower();
		string extension = ".csv";

		dataList.Add(prefix + "character" + extension);		// キャラ
		dataList.Add(prefix + "monochrome" + extension);	// モノクロ
		dataList.Add(prefix + "layer" + extension);			// レイヤー
		dataList.Add(prefix + "background" + extension);	// 背景
		dataList.Add(prefix + "texture" + extension);		// テクスチャ
		dataList.Add(prefix + "audio" + extension);			// オーディオ
		dataList.Add(prefix + "effect" + extension);		// エフェクト
		dataList.Add(prefix + "scenario" + extension);		// シナリオ
		return dataList;
	}

	public virtual void Init()
	{
		m_IsFinishedAdvSystem = false;
		m_ScenarioPlayList.Clear();
		m_QueueScenarioList.Clear();
	}

	#region Setter
	public void SetScenarioName(string scenarioName)
	{
		if (string.IsNullOrEmpty(scenarioName)) { return; }

		m_QueueScenarioList.Add(scenarioName);
	}

	public void SetPlayScene(AdvSystemManager.AdvPlayScene playScene)
	{
		m_PlayScene = playScene;
	}
	#endregion

	/// <summary>
	/// Each enable drops the queue and the remaining play list.
	/// </summary>
	private void OnEnable()
	{
		Init();
	}
}

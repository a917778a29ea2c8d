using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Lib;

/// <summary>
/// シナリオデータの管理. Reads the scenario sheet into labels of pages of commands, and holds the
/// settings (AdvSettingDataManager) the commands are made from.
/// A label row may name another label in Arg1: reaching that label goes on at the named one.
/// Rows before the first label belong to a label named after the scenario.
/// </summary>
public class AdvDataManager : MonoBehaviour
{
	[SerializeField]
	private AdvSettingDataManager m_SettingDataManager;

	private List<AdvScenarioLabelData> m_ScenarioLabelList = new List<AdvScenarioLabelData>();						// シート順
	private Dictionary<string, AdvScenarioLabelData> m_ScenarioLabelTable = new Dictionary<string, AdvScenarioLabelData>();
	private Dictionary<string, string> m_JumpTable = new Dictionary<string, string>();								// ラベル -> 遷移先
	private List<AdvCommandBase> m_CommandList = new List<AdvCommandBase>();
	private bool m_IsLoadEnd = false;

	public AdvSettingDataManager SettingDataManager { get { return m_SettingDataManager; } }

	/// <summary>The first label of the sheet, or null when it has none.</summary>
	public string FirstScenarioLabel
	{
		get { return (m_ScenarioLabelList.Count > 0) ? m_ScenarioLabelList[0].ScenarioLabel : null; }
	}

	public void Clear()
	{
		m_ScenarioLabelList.Clear();
		m_ScenarioLabelTable.Clear();
		m_JumpTable.Clear();
		m_CommandList.Clear();
		m_IsLoadEnd = false;
	}

	/// <summary>
	/// Loads the scenario sheets and makes their commands; the settings must be loaded first.
	/// </summary>
	public IEnumerator CoLoadScenario(List<string> filePathList, string scenarioName)
	{
		Clear();

		List<FileWork> fileList = new List<FileWork>();
		foreach (string filePath in filePathList)
		{
			FileWork file;
			if (!DebugManager.UseLocalData())
			{
				string assetBundleName = Path.GetDirectoryName(filePath).Replace('\\', '/').TrimStart('/');
				file = FileManager.Load(assetBundleName, Path.GetFileNameWithoutExtension(filePath), AssetFileType.Csv, AssetFileStrageType.WWW, LoadPriority.Default);
			}
			else
			{
				file = FileManager.Load(filePath, AssetFileType.Csv, AssetFileStrageType.Resources, LoadPriority.Default);
			}
			fileList.Add(file);
		}

		foreach (FileWork file in fileList)
		{
			while (!file.IsLoadEnd())
			{
				yield return null;
			}
			if (file.IsLoadError() || file.Csv == null)
			{
				Debug.LogError("Adv Scenario : " + file.FileName + "の読み込みに失敗");
				continue;
			}
			ParseGrid(file.Csv, scenarioName);
		}

		m_IsLoadEnd = true;
	}

	private void ParseGrid(AdvGrid grid, string scenarioName)
	{
		AdvScenarioLabelData current = null;
		foreach (AdvGridRow row in grid.Rows)
		{
			if (row.RowIndex < grid.DataTopRow) continue;
			if (row.IsEmpty) continue;

			AdvCommandBase command = AdvAnalysisCommand.CreateCommand(row, SettingDataManager);
			if (command == null) continue;

			// ラベル
			string label = command.GetScenarioLabel();
			if (label != null)
			{
				current = AddLabel(label);
				if (current != null)
				{
					m_JumpTable[label] = ((AdvCommandScenarioLabel)command).GetScenario();
				}
				continue;
			}

			if (current == null)
			{
				current = AddLabel(scenarioName);
				if (current == null) continue;
			}
			current.AddCommand(command);
			m_CommandList.Add(command);
		}
	}

	private AdvScenarioLabelData AddLabel(string label)
	{
		if (string.IsNullOrEmpty(label) || m_ScenarioLabelTable.ContainsKey(label))
		{
			Debug.LogError("Adv Scenario : ラベル\"" + label + "\"が空か、すでに存在する");
			return null;
		}
		AdvScenarioLabelData data = new AdvScenarioLabelData(label);
		m_ScenarioLabelList.Add(data);
		m_ScenarioLabelTable.Add(label, data);
		return data;
	}

	/// <summary>
	/// True once the sheets are read and every command has finished its own preparation (sound
	/// binding). The labels share one sheet, so this is the same for every label.
	/// </summary>
	public bool IsLoadEndScenarioLabel(string scenarioLabel)
	{
		if (!m_IsLoadEnd)
		{
			return false;
		}
		foreach (AdvCommandBase command in m_CommandList)
		{
			if (!command.IsInited) return false;
		}
		return true;
	}

	/// <summary>
	/// The label to play for scenarioLabel, after following label jumps. Null (logged) for an
	/// unknown label.
	/// </summary>
	public AdvScenarioLabelData FindScenarioLabelData(string scenarioLabel)
	{
		string label = scenarioLabel;
		while (true)
		{
			AdvScenarioLabelData data;
			if (string.IsNullOrEmpty(label) || !m_ScenarioLabelTable.TryGetValue(label, out data))
			{
				Debug.LogError("Adv Scenario : ラベル\"" + label + "\"は存在しない");
				return null;
			}
			string jump;
			if (!m_JumpTable.TryGetValue(label, out jump) || string.IsNullOrEmpty(jump) || jump == label)
			{
				return data;
			}
			label = jump;
		}
	}

	/// <summary>
	/// The label after scenarioLabel in the sheet (after following its jump), or null at the end.
	/// </summary>
	public AdvScenarioLabelData NextScenarioLabelData(string scenarioLabel)
	{
		int index = m_ScenarioLabelList.FindIndex(data => data.ScenarioLabel == scenarioLabel);
		if (index < 0 || index + 1 >= m_ScenarioLabelList.Count)
		{
			return null;
		}
		return FindScenarioLabelData(m_ScenarioLabelList[index + 1].ScenarioLabel);
	}
}

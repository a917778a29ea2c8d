/*
 * Collects one scenario label's commands into pages in load order. It starts with one empty page.
 * A command whose IsPageEnd is true stays on the current page, and a fresh page then becomes
 * current.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvScenarioLabelData
{
	private AdvScenarioPageData m_CurrentPageData;
	private string m_ScenarioLabel = string.Empty;
	private List<AdvScenarioPageData> m_PageDataList = new List<AdvScenarioPageData>();
	

	public AdvScenarioLabelData(string scenarioLabel)
	{
		Init(scenarioLabel);
	}

	public string ScenarioLabel
		{
			get	{ return m_ScenarioLabel;	}
		}

	public int MaxPageNum
		{
			get { return m_PageDataList.Count; }
		}

	private void Init(string scenarioLabel)
	{
		m_ScenarioLabel = scenarioLabel;
		m_CurrentPageData = new AdvScenarioPageData();
		m_PageDataList.Add(m_CurrentPageData);
	}

	public AdvScenarioPageData GetPageData(int page)
	{
		// An index past the end returns null, which ends the scenario manager's page loop for this
		// label.
		return (page < m_PageDataList.Count) ? m_PageDataList[page] : null;
	}

	public void AddCommand(AdvCommandBase command)
	{
		m_CurrentPageData.AddCommand (command);

		if (command.IsPageEnd ()) {
			m_CurrentPageData = new AdvScenarioPageData();
			m_PageDataList.Add(m_CurrentPageData);
		}
	}
}

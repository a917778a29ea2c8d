/*
 * Holds one page's commands in insertion order. GetCommand returns null past the end, which
 * finishes the page in the manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvScenarioPageData
{
	private List<AdvCommandBase> m_CommandList = new List<AdvCommandBase>();
	
	public AdvScenarioPageData()
	{
	}

	public void AddCommand(AdvCommandBase command)
	{
		m_CommandList.Add (command);
	}

	public AdvCommandBase GetCommand(int index)
	{
		return (index < m_CommandList.Count)? m_CommandList[index] : null;
	}
}

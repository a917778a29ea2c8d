/*
 * Three plain data classes. StepRewardData describes one reward item. StepGachaData holds the VIP
 * rank, the current and next VIP experience, the current step and an array of rewards.
 * EventGachaData describes one gacha event, with its start, end and switch dates kept as strings.
 */
using UnityEngine;

public class StepRewardData 
{
	public int m_ItemID;
	public int m_ItemType;
	public int m_ItemNum;
	public string m_ItemName;
	public string m_FileName;
    public bool m_LevelMax;
}

public class StepGachaData
{
	public int m_VipRank;
	public int m_NowVipExp;
	public int m_NextVipExp;
	public int m_GachaStep;
	public string m_SwitchDate;
	/// <summary>
	/// An array of StepRewardData entries; the class does not tie its length to m_GachaStep.
	/// </summary>
	public StepRewardData[] m_StepRewardData;
}

public class EventGachaData
{
	public int m_EventID;
	public int m_EventDrawNum;
	public int m_EventEvolutaNum;
	public string m_EventName;
	public string m_EventFileName;

	public string m_EventStartDate;
	public string m_EventEndDate;

	public bool m_EventOpen;
}

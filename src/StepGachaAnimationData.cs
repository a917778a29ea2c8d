/*
 * Bundles old and new point and rank values with the UI objects that display them: texts, the VIP
 * panel, an input guard, clear icons and a HomeSceneManager. This lets one object carry everything
 * a step-gacha animation reads. It has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class StepGachaAnimationData 
{
	public int m_Step;
	public int m_NextPoint;
	public int m_OldNextPoint;
	public int m_RankPoint;
	public int m_OldRankPoint;
	public int m_OldVipRank;
	public string m_RewardName;
	public bool m_LevelMax;

	public Text m_PointText;
	public Text m_NextRankPointText;
	public GameObject m_VipUi;
	public GameObject m_InputGuard;
	public GameObject[] m_ClearIcon;
	public HomeSceneManager m_Managaer;
}

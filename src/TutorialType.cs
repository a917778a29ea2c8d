/*
 * Holds one bool flag per tutorial area, such as home, menu, gacha, dungeon or live. It also holds
 * a single int, m_DungeonFloor01_10, alongside the m_Friend flag in the ADV step region. It is
 * plain data with no behaviour.
 */
using UnityEngine;

public class TutorialTypeData 
{
	public bool m_Main;
	public bool m_Home;
	public bool m_Menu;
	public bool m_Audition;
	public bool m_Costume;
	public bool m_Contents;
	public bool m_Dungeon;
	public bool m_Gacha;
	public bool m_AuditionEnd;
	public bool m_DungeonSelect;
	public bool m_AuditionOperate;
	public bool m_GShop;
	public bool m_BeforeLiveAdv;
	public bool m_AfterLiveAdv;
	public bool m_IdolRankUp;
	public bool m_Live;
	public bool m_DemoLiveAdv;
    public bool m_CostumePreset;

	#region ADV_TUTORIAL_01_STEP

	// 絶対値
	public int m_DungeonFloor01_10;
	public bool m_Friend;

	#endregion ADV_TUTORIAL_01_STEP

	/// <summary>
	/// A separate flag for the VIP shop, declared after the ADV step region.
	/// </summary>
	public bool m_VipShop;
}

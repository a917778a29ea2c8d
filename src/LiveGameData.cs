using UnityEngine;

/// <summary>
/// ライブゲーム用データ
/// </summary>
public class LiveGameData
{
	public int m_Hp;
	public int m_Atk;
	public int m_Def;
}

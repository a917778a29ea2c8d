/*
 * Holds a list of Transform points set in the Inspector. The property returns the list itself, so
 * the summon action reads the same instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPrefabOptionData : MonoBehaviour
{
	#region Property
	/// <summary>
	/// ポイントリストの取得
	/// </summary>
	public List<Transform> PointList
	{
		get{ return m_PointList; }
	}
	#endregion // Property


	#region Variable
	/// <summary>
	/// ポイントリスト
	/// </summary>
	[SerializeField]
	private List<Transform> m_PointList = new List<Transform>();
	#endregion // Variable
}

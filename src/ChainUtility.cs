using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 揺れ物の共通処理.
/// </summary>
public static class ChainUtility
{
	/// <summary>
	/// 当たり判定をまとめる. A costume is built from separate parts, so hair from the head part must
	/// also collide with the body's colliders: every ChainPoint in the parts gets every
	/// ChainCollider found in all of them. Null entries are skipped.
	/// </summary>
	public static void MergeCollider(List<GameObject> objectList)
	{
		List<ChainCollider> colliderList = new List<ChainCollider>();
		List<ChainPoint> pointList = new List<ChainPoint>();

		for (int i = 0; i < objectList.Count; i++)
		{
			if (objectList[i] == null)
			{
				continue;
			}

			colliderList.AddRange(objectList[i].GetComponentsInChildren<ChainCollider>(true));
			pointList.AddRange(objectList[i].GetComponentsInChildren<ChainPoint>(true));
		}

		ChainCollider[] colliders = colliderList.ToArray();
		for (int i = 0; i < pointList.Count; i++)
		{
			pointList[i].m_Colliders = colliders;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敵のトリガーエリア用クラス
/// ドアの衝突判定が取れないので
/// </summary>
public class EnemyTriggerArea : MonoBehaviour
{
	/// <summary>
	/// コールバックデリゲート
	/// </summary>
	public delegate void Callback(Collider col);


	/// <summary>
	/// リスト
	/// </summary>
	private List<Callback> m_List = new List<Callback>();


	/// <summary>
	/// コールバック関数登録
	/// </summary>
	/// <param name="func">コールバック</param>
	public void AddFunc(Callback func)
	{
		// The same callback can be added twice and is then called twice per trigger.
		m_List.Add(func);
	}


	/// <summary>
	/// コールバック関数解除
	/// </summary>
	/// <param name="func">コールバック</param>
	public void RemoveFunc(Callback func)
	{
		// Remove takes out only the first matching entry.
		m_List.Remove(func);
	}


	/// <summary>
	/// 当たり判定
	/// </summary>
	/// <param name="col">衝突情報</param>
	private void OnTriggerEnter(Collider col)
	{
		// Every callback gets each collider entering the trigger; the list is read live, so adding
		// or removing during the loop changes which ones run.
		for( int i=0; i<m_List.Count; i++ ) {
			m_List[i](col);	// 保存している関数を呼ぶ
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

public class Enemy_AnimationEvent : MonoBehaviour
{
	#region Define
	/// <summary>
	/// イベントの種類
	/// </summary>
	public enum EventType
	{
		/// <summary>
		/// 攻撃
		/// </summary>
		Attack,

		/// <summary>
		/// 移動
		/// </summary>
		Move,

		/// <summary>
		/// 終了
		/// </summary>
		End
	}

	/// <summary>
	/// イベント用コールバック
	/// </summary>
	public delegate void Callback();
	#endregion // Define


	/// <summary>
	/// 攻撃コールバックリスト
	/// </summary>
	private List<Callback> m_AttackCallbackList = new List<Callback>();

	/// <summary>
	/// 移動コールバックリスト
	/// </summary>
	private List<Callback> m_MoveCallbackList = new List<Callback>();

	/// <summary>
	/// 終了コールバックリスト
	/// </summary>
	private List<Callback> m_EndCallbackList = new List<Callback>();


	/// <summary>
	/// コールバック追加
	/// </summary>
	/// <param name="type">イベント種別</param>
	/// <param name="func">コールバック</param>
	public void AddCallback( EventType type, Callback func )
	{
		// Any type outside Attack, Move and End is ignored silently.
		switch( type ) {
		case EventType.Attack:
			m_AttackCallbackList.Add(func);
			break;
		case EventType.Move:
			m_MoveCallbackList.Add(func);
			break;
		case EventType.End:
			m_EndCallbackList.Add(func);
			break;
		}
	}


	/// <summary>
	/// コールバック削除
	/// </summary>
	/// <param name="type">イベント種別</param>
	/// <param name="func">コールバック</param>
	public void RemoveCallback( EventType type, Callback func )
	{
		// Removing a callback that was never added does nothing.
		switch( type ) {
		case EventType.Attack:
			m_AttackCallbackList.Remove(func);
			break;
		case EventType.Move:
			m_MoveCallbackList.Remove(func);
			break;
		case EventType.End:
			m_EndCallbackList.Remove(func);
			break;
		}
	}


	/// <summary>
	/// 攻撃
	/// アニメーションから呼ばれる
	/// </summary>
	void Event_Attack()
	{
		// These methods are found by name from animation events, so renaming them breaks the clips
		// that call them.
		for( int i=0; i<m_AttackCallbackList.Count; i++ ) {
			// The list is indexed live, so a callback that removes itself makes the next one skip
			// a turn.
			m_AttackCallbackList[i]();
		}
	}


	/// <summary>
	/// 移動
	/// アニメーションから呼ばれる
	/// </summary>
	void Event_Move()
	{
		for( int i=0; i<m_MoveCallbackList.Count; i++ ) {
			m_MoveCallbackList[i]();
		}
	}


	/// <summary>
	/// 終了
	/// アニメーションから呼ばれる
	/// </summary>
	void Event_End()
	{
		for( int i=0; i<m_EndCallbackList.Count; i++ ) {
			m_EndCallbackList[i]();
		}
	}
}

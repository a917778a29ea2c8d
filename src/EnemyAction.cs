/*
 * Turns an enemy's database action type into behaviour components and keeps them in a list. Init
 * stores the data. StartAction adds at most one behaviour component for the type on its first
 * call, and later calls return early. HitStop forwards to each behaviour's IEnemyAction.HitStop.
 * StopAction calls each behaviour's Destroy and then removes the component.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// エネミー行動.
/// </summary>
public class EnemyAction : MonoBehaviour
{
	#region 公開メソッド

	public void Init(EnemyDatabase.Data data)
	{
		m_Data = data;
	}

	public void StartAction()
	{
		if (m_Data == null)
		{
			// Without data from Init, the editor is paused with Debug.Break and nothing starts.
			Debug.Break();
			return;
		}

		if (m_StartFlag == true)
		{
			return;
		}

		m_StartFlag = true;

		// 各アクションを登録.
		switch (m_Data.m_ActionType)
		{
		case EnemyDatabase.ActionType.None: break;

		case EnemyDatabase.ActionType.FrontMove:
		{
			var action = gameObject.AddComponent<EnemyAction_Move>();
			action.Init(this, gameObject, m_Data.m_MoveSpeed, 0.5f);
			m_ActionList.Add(action);
		} break;

		case EnemyDatabase.ActionType.Charge:
		{
			var action = gameObject.AddComponent<EnemyAction_Charge>();
			action.Init(this);
			m_ActionList.Add(action);

			// Charge also tells Enemy not to restart the actions after a hit that doesn't start
			// pinball mode.
			var enemy = gameObject.GetComponent<Enemy>();

			if (enemy != null)
			{
				enemy.NotRestartActionFlag = true;
			}
		} break;

		case EnemyDatabase.ActionType.ShotAttackAndMove:
		{
			var action = gameObject.AddComponent<EnemyAction_ShotAndMove>();
			action.Init(this, gameObject);
			m_ActionList.Add(action);
		} break;

		case EnemyDatabase.ActionType.Jump:
		{
			var action = gameObject.AddComponent<EnemyAction_Jump>();
			action.Init(this);
			m_ActionList.Add(action);
		} break;

		case EnemyDatabase.ActionType.StopAndGo:
		{
			var action = gameObject.AddComponent<EnemyAction_StopAndGo>();
			action.Init(this);
			m_ActionList.Add(action);
		} break;

		case EnemyDatabase.ActionType.ShotAttack:
		{
			var action = gameObject.AddComponent<EnemyAction_Shot>();
			action.Init(this, gameObject);
			m_ActionList.Add(action);
		} break;

		case EnemyDatabase.ActionType.Earthquake:
		{
			var action = gameObject.AddComponent<EnemyAction_Earthquake>();
			action.Init(this, 2.0f);
			m_ActionList.Add(action);
		} break;

		// None and NearAttack add no component, so the enemy gets no behaviour.
		case EnemyDatabase.ActionType.NearAttack: break;

		case EnemyDatabase.ActionType.Hide:
		{
			var action = gameObject.AddComponent<EnemyAction_Hide>();
			action.Init(this, gameObject, m_Data.m_MoveSpeed, 0.5f);
			m_ActionList.Add(action);

			var enemy = gameObject.GetComponent<Enemy>();

			if (enemy != null)
			{
				// Hide keeps acting in pinball mode, because Enemy skips StopAction when this flag
				// is set.
				enemy.NotStopActionFlag = true;
			}
		} break;

		case EnemyDatabase.ActionType.Summon:
		{
			var action = gameObject.AddComponent<EnemyAction_Summon>();
			action.Init(this, m_Data);
			m_ActionList.Add(action);
		} break;

		case EnemyDatabase.ActionType.BeachBall:
		{
			var action = gameObject.AddComponent<EnemyAction_BeachBall>();
			action.Init(this, gameObject);
			m_ActionList.Add(action);
		} break;
		}
	}

	public void HitStop()
	{
		for (int i = 0; i < m_ActionList.Count; i++)
		{
			// Each entry must also carry an IEnemyAction component, which GetComponent finds on
			// the same object.
			m_ActionList[i].GetComponent<IEnemyAction>().HitStop();
		}
	}

	// enemyが倒されたら呼ぶ
	public void StopAction()
	{
		for (int i = 0; i < m_ActionList.Count; i++)
		{
			m_ActionList[i].GetComponent<IEnemyAction>().Destroy();
			// The interface's Destroy runs first, so a behaviour such as Charge can remove its
			// animation-event callback before Unity removes the component.
			Destroy(m_ActionList[i]);
		}
	}

	#endregion

	#region メンバー変数

	EnemyDatabase.Data m_Data = null;

	List<MonoBehaviour> m_ActionList = new List<MonoBehaviour>();

	/// <summary>アクション開始フラグ.</summary>
	bool m_StartFlag = false;

	#endregion
}

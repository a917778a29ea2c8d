/*
 * Makes an enemy wait until the player is close along x, then charge left. Init registers MoveEnd
 * as an animation end callback that Destroy removes, so Init must run first. Update runs the Wait
 * or Move step unless time is paused.
 */
using UnityEngine;

public class EnemyAction_Charge : MonoBehaviour, IEnemyAction
{
	const string KeyName_Move = "Move";

	enum State
	{
		Wait,
		Move,
	}

	#region メンバー変数
	[SerializeField]
	State m_State = State.Wait;

	EnemyAction m_ActionManager;

	[SerializeField]
	float m_IntervalTime = 0.5f;

	[DisableAttribute]
	[SerializeField]
	float m_IntervalTimeNow = 0.0f;

	Enemy_AnimationEvent m_Event = null;

	Animator m_Animator = null;
	LandCheck m_LandCheck = null;

	/// <summary>移動距離.</summary>
	[SerializeField]
	float m_MoveDistance = -16.0f;

	/// <summary>移動時間.</summary>
	[SerializeField]
	float m_MoveTime = 80.0f / 60.0f;

	/// <summary>遅延時間.</summary>
	[SerializeField]
	float m_DelayTime = 10.0f / 60.0f;

	/// <summary>開始距離.</summary>
	[SerializeField]
	float m_StartDistance = 10.0f;

	/// <summary>移動待機カウント.</summary>
	float m_MoveWaitCount = 14.0f / 60.0f;

	// 攻撃対象.
	GameObject m_Target = null;
	#endregion

	public void HitStop()
	{
	}

	public void Destroy()
	{
		m_Event.RemoveCallback(Enemy_AnimationEvent.EventType.End, this.MoveEnd);
	}

	void ChangeState(State state)
	{
		m_State = state;

		switch (state)
		{
		case State.Wait:
			{
				m_Animator.SetBool(KeyName_Move, false);
			} break;

		case State.Move:
			{
				m_Animator.SetBool(KeyName_Move, true);
			} break;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(EnemyAction actionManager)
	{
		m_ActionManager = actionManager;

		// イベント調整.
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		m_Event.AddCallback(Enemy_AnimationEvent.EventType.End, this.MoveEnd);
		m_Animator = GetComponentInChildren<Animator>();
		m_LandCheck = GetComponentInChildren<LandCheck>();

		// 対象取得.
		m_Target = DungeonSceneManger.GetInstance().PlayerData.gameObject;
	}

	void Update()
	{
		// 停止フラグ.
		if (Time.timeScale == 0.0f)
		{
			return;
		}

		switch (m_State)
		{
		case State.Wait:
			{
				this.Update_Wait();
			} break;

		case State.Move:
			{
				this.Update_Move();
			} break;
		}
	}

	void Update_Wait()
	{
		// クールタイム中.
		if ((0.0f < m_IntervalTime) && (0.0f < m_IntervalTimeNow))
		{
			m_IntervalTimeNow -= Time.deltaTime;

			if (m_IntervalTimeNow <= 0.0f)
			{
				m_IntervalTimeNow = 0.0f;
			}

			return;
		}

		// 攻撃対象と敵の距離で行動を決定.
		if (m_Target != null)
		{
			// Positive when the enemy is to the right of the target. For example, an enemy at 25
			// with the player at 10 gives 15 > 10, so it waits, while an enemy at 18 gives 8 and
			// it charges. With no target it charges at once.
			float dis = this.gameObject.transform.position.x - m_Target.transform.position.x;

			// 突撃開始距離より離れているなら待機.
			if (m_StartDistance < dis)
			{
				return;
			}
		}

		var player = DungeonSceneManger.GetInstance().GetPlayer();
		float speedRate = player.GetComponent<Player>().EnemyActionSpeedRate;

		m_IntervalTimeNow = m_IntervalTime * speedRate;

		// 突撃開始.
		this.ChangeState(State.Move);
	}

	void Update_Move()
	{
		// 移動まで間があり.
		if (0.0f < m_MoveWaitCount)
		{
			// A one-time delay of 14/60, about 0.23 s, before the movement starts.
			m_MoveWaitCount -= Time.deltaTime;

			// まだ移動できないのなら早期リターン.
			if (0.0f < m_MoveWaitCount)
			{
				return;
			}
		}

		var player = DungeonSceneManger.GetInstance().GetPlayer();
		float speedRate = player.GetComponent<Player>().EnemyActionSpeedRate;

		// Speed in units per second, divided by the speed rate: a rate of 1 gives 10 and a rate of
		// 2 gives 5. Translate moves along the object's own left axis.
		float moveTime = 10.0f / speedRate;

		this.gameObject.transform.Translate(Vector3.left * moveTime * Time.deltaTime);
	}


	void MoveEnd()
	{
	}
}

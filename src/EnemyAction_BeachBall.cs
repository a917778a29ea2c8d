/*
 * Makes an enemy bounce under its own gravity while repeatedly pushing a target object sideways
 * with iTween. Init turns off the built-in gravity, which Update replaces. Each landing that
 * LandCheck reports adds an upward push that shrinks with every bounce. After each interval, a new
 * MoveAdd starts.
 */
using UnityEngine;


/// <summary>
/// ビーチボール
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class EnemyAction_BeachBall : MonoBehaviour, IEnemyAction
{
	#region メンバー変数

	[SerializeField]
	EnemyAction m_ActionManager;

	[SerializeField]
	GameObject m_TargetObject;

	// minus.
	[SerializeField]
	[Header("外部データから設定する予定の情報")]
	float m_Distance = -18.0f;

	[SerializeField]
	int m_MoveFrame = 2000;

	[SerializeField]
	Vector3 m_Force = new Vector3(0.0f, 800.0f, 0.0f);

	[SerializeField]
	Vector3 m_Gravity = new Vector3(0.0f, -40.0f, 0.0f);

	[SerializeField]
	float m_IntervalTime = 0.5f;

	[SerializeField]
	float m_ForceDown = 0.75f;

	[SerializeField]
	Rigidbody m_Body;

	[SerializeField]
	LandCheck m_LandCheck;

	[SerializeField]
	float m_IntervalTimeNow = 0.0f;

	#endregion

	public void HitStop()
	{
	}

	public void Destroy()
	{
	}

	public void LandingCallback(LandCheck landCheck)
	{
	}

	public void Init(EnemyAction actionManager, GameObject target)
	{
		m_ActionManager = actionManager;
		m_LandCheck = GetComponentInChildren<LandCheck>();
		m_Body = GetComponent<Rigidbody>();
		m_Body.useGravity = false;
		m_TargetObject = target;
	}

	public void SetJumpForce(Vector3 force)
	{
		m_Force = force;
	}

	public void SetIntervalTime(float time)
	{
		m_IntervalTime = time;
		m_IntervalTimeNow = time;
	}

	void Update()
	{
		// 停止フラグ.
		if (Time.timeScale == 0.0f)
		{
			return;
		}

		// Without a LandCheck there is no gravity, bouncing or movement at all.
		if (m_LandCheck == null)
		{
			return;
		}

		// A custom gravity is applied here because Init turns off the built-in gravity. Forces added
		// in frames are summed until the next physics step, so each frame adds its share of a step.
		m_Body.AddForce(m_Gravity * (Time.deltaTime / Time.fixedDeltaTime), ForceMode.Acceleration);

		if (m_LandCheck.LandingFlag)
		{
			m_LandCheck.JumpAction();
			// Each landing weakens the next push. With 800 and 0.75, the pushes go 800, 600, 450.
			m_Body.AddForce(m_Force, ForceMode.Acceleration);
			m_Force.y = m_Force.y * m_ForceDown;
		}

		if (0.0f < m_IntervalTimeNow)
		{
			m_IntervalTimeNow -= Time.deltaTime;

			if(m_IntervalTimeNow <= 0.0f)
			{
				m_IntervalTimeNow = 0.0f;
			}

			return;
		}

		var player = DungeonSceneManger.GetInstance().GetPlayer();
		float speedRate = player.GetComponent<Player>().EnemyActionSpeedRate;

		// 2000 frames at 60 per second is about 33.3 s. This time and the next interval are both
		// scaled by the player's speed rate.
		float time = m_MoveFrame / 60.0f;
		iTween.Init(m_TargetObject.gameObject);

		iTween.MoveAdd(m_TargetObject.gameObject,
			iTween.Hash(
				"x", m_Distance, // 反転
				"easeType", "easeOutExpo",
				"time", time * speedRate
			));

		m_IntervalTimeNow = m_IntervalTime * speedRate;

	}
}

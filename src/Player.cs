using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// プレイヤー.
/// The player's unit in the dungeon. It stays near x = 0 while the map scrolls, and owns the
/// jump, the attack timing, the skill (bomb) gauge, the combo and the stagger after a hit. Its
/// stats are in the UnitStatus beside it, which DungeonSceneManger sets up before calling Init.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(UnitStatus))]
public class Player : MonoBehaviour
{
	#region メンバー変数

	/// <summary>スキルゲージ1本分のエネルギー.</summary>
	[SerializeField]
	int m_BombOneGaugeCost = 100;

	/// <summary>スキルゲージの最大エネルギー(10本分).</summary>
	[SerializeField]
	int m_BombEnergyMax = 1000;

	/// <summary>スキルゲージのエネルギー.</summary>
	[SerializeField]
	int m_BombEnergy = 0;

	/// <summary>ジャンプの初速.</summary>
	[SerializeField]
	float m_JumpPower = 8.0f;

	/// <summary>空中を含めて続けて跳べる回数(2なら2段ジャンプ).</summary>
	[SerializeField]
	int m_JumpCountMax = 2;

	/// <summary>着地してから跳んだ回数.</summary>
	int m_JumpCount = 0;

	/// <summary>攻撃の最短間隔(秒).</summary>
	[SerializeField]
	float m_AttackIntervalTime = 0.1f;

	/// <summary>次に攻撃できるまでの残り時間.</summary>
	float m_AttackInterval = 0.0f;

	/// <summary>被弾後の無敵(ヒットストップ)の残り時間.</summary>
	float m_HitStopTime = 0.0f;

	/// <summary>被弾後、ホームポジションへ戻り始めるまでの時間(ノックバック中).</summary>
	[SerializeField]
	float m_KnockBackTimeMax = 0.3f;

	float m_KnockBackTime = 0.0f;

	/// <summary>無敵中の点滅間隔(秒).</summary>
	[SerializeField]
	float m_BlinkInterval = 0.1f;

	float m_BlinkTime = 0.0f;

	bool m_Visible = true;

	/// <summary>ホームポジション(x = 0)へ戻る強さ.</summary>
	[SerializeField]
	float m_HomeReturnPower = 2.0f;

	Vector3 m_BaseColliderCenter;

	/// <summary>コンボ数.</summary>
	int m_ComboCount = 0;

	/// <summary>このダンジョンでの最大コンボ数.</summary>
	int m_MaxComboCount = 0;

	/// <summary>スキルで加算されたコンボボーナス数.</summary>
	int m_ComboBonusCount = 0;

	/// <summary>コンボボーナスが1段階上がるコンボ数.</summary>
	[SerializeField]
	int m_ComboBonusStep = 10;

	/// <summary>コンボボーナスの最大段階.</summary>
	[SerializeField]
	int m_ComboBonusStepMax = 5;

	/// <summary>1段階ごとのスクロール速度の加算.</summary>
	[SerializeField]
	float m_ComboBonusSpeed = 0.5f;

	/// <summary>1段階ごとのドロップ率の加算(%).</summary>
	[SerializeField]
	float m_ComboBonusDropRate = 2.0f;

	/// <summary>1段階ごとの攻撃力の上昇率.</summary>
	[SerializeField]
	float m_ComboBonusAtkRate = 0.05f;

	/// <summary>コンボ表示.</summary>
	[SerializeField]
	ComboView m_ComboView = null;

	/// <summary>エネミーの行動時間の倍率(大きいほどゆっくり).</summary>
	float m_EnemyActionSpeedRate = 1.0f;

	/// <summary>最後に着地した高さ.</summary>
	float m_LastHitLandY = 0.0f;

	bool m_InitEndFlag = false;

	UnitStatus m_UnitStatus = null;
	UnitAnimation m_UnitAnimation = null;
	PlayerModelManager m_Model = null;
	Rigidbody m_Body = null;
	CapsuleCollider m_Collider = null;
	AttackArea m_AttackArea = null;

	public bool IsInitEnd { get { return m_InitEndFlag; } }

	public int BombEnergy { get { return m_BombEnergy; } }
	public int BombOneGaugeCost { get { return m_BombOneGaugeCost; } }

	public int ComboCount { get { return m_ComboCount; } }
	public int MaxComboCount { get { return m_MaxComboCount; } }
	public int ComboBonusCount { get { return m_ComboBonusCount; } }

	public float EnemyActionSpeedRate { get { return m_EnemyActionSpeedRate; } set { m_EnemyActionSpeedRate = value; } }
	public float LastHitLandY { get { return m_LastHitLandY; } }

	#endregion

	#region 公開メソッド

	/// <summary>
	/// Loads the model of the equipped costume, then sets up landing; IsInitEnd turns true once
	/// both are done. The UnitStatus must already be initialised.
	/// </summary>
	public void Init(int bombEnergy, AttackArea attackArea)
	{
		m_InitEndFlag = false;

		m_UnitStatus = GetComponent<UnitStatus>();
		m_UnitAnimation = GetComponent<UnitAnimation>();
		m_Model = GetComponent<PlayerModelManager>();
		m_Body = GetComponent<Rigidbody>();
		m_Collider = GetComponent<CapsuleCollider>();
		m_AttackArea = attackArea;

		if (m_Collider != null)
		{
			m_BaseColliderCenter = m_Collider.center;
		}

		m_BombEnergy = 0;
		AddBombEnergy(bombEnergy);

		m_ComboCount = 0;
		m_MaxComboCount = 0;
		m_ComboBonusCount = 0;
		m_LastHitLandY = transform.position.y;

		StartCoroutine(CoInit());
	}

	// ジャンプ. 何段目のジャンプか(跳べなければ0)を返す.
	public int Jump()
	{
		if (!m_InitEndFlag || !enabled)
		{
			return 0;
		}

		int countMax = m_JumpCountMax + (int)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.AddJumpCount);
		if (countMax <= m_JumpCount)
		{
			return 0;
		}

		m_JumpCount++;

		// Boosts change the jump speed by a rate, for example JumpPowerUp 0.2 gives 1.2 times.
		float rate = 1.0f;
		rate += m_UnitStatus.GetBoostParam(UnitStatus.BoostType.JumpPowerUp);
		rate -= m_UnitStatus.GetBoostParam(UnitStatus.BoostType.JumpPowerDown);
		if (rate < 0.0f)
		{
			rate = 0.0f;
		}

		if (m_Body != null)
		{
			// The upward speed is replaced, not added, so a jump while falling rises as high as
			// one from the ground.
			Vector3 vel = m_Body.velocity;
			vel.y = m_JumpPower * rate;
			m_Body.velocity = vel;
		}

		if (m_UnitAnimation != null)
		{
			m_UnitAnimation.SetJump();
		}

		return m_JumpCount;
	}

	/// <summary>
	/// Returns false while the attack interval runs or after the attack area was stopped (the
	/// goal); otherwise starts the attack motion and the next interval.
	/// </summary>
	public bool UseAttack()
	{
		if (!m_InitEndFlag || !enabled)
		{
			return false;
		}

		if (0.0f < m_AttackInterval)
		{
			return false;
		}

		if (m_AttackArea != null && !m_AttackArea.gameObject.activeInHierarchy)
		{
			return false;
		}

		m_AttackInterval = m_AttackIntervalTime;

		if (m_Model != null)
		{
			m_Model.SetTrigger("Attack");
		}

		return true;
	}

	// 攻撃間隔の設定(空振りのペナルティ).
	public void SetAttackInterval(float time)
	{
		m_AttackInterval = time;
	}

	/// <summary>
	/// Staggers the player for time seconds: it blinks, cannot be hit (IsUnitThrough) and the
	/// combo ends. A time of 0 ends a running stagger instead, as a restart does. The knock back
	/// is added as a force.
	/// </summary>
	public void HitStop(float time, Vector3 knockBack)
	{
		if (0.0f < time)
		{
			m_HitStopTime = time;
			m_KnockBackTime = m_KnockBackTimeMax;
			m_BlinkTime = 0.0f;

			// 被弾でコンボ終了
			ResetCombo();

			if (m_UnitAnimation != null)
			{
				m_UnitAnimation.SetBool("Damage", true);
			}
		}
		else
		{
			EndHitStop();
		}

		if (m_Body != null)
		{
			m_Body.AddForce(knockBack);
		}
	}

	// 被弾後の無敵中(敵をすり抜ける).
	public bool IsUnitThrough()
	{
		return 0.0f < m_HitStopTime;
	}

	/// <summary>
	/// Ends the running actions for the result (or before a revive): the stagger, the blinking
	/// and the combo display.
	/// </summary>
	public void ResultAction()
	{
		m_AttackInterval = 0.0f;
		m_JumpCount = 0;
		EndHitStop();

		m_ComboView.End();
	}

	/// <summary>
	/// プレイヤー位置の移動. Only the collider moves, by offset along x, so the hit area reaches further
	/// forward while the model stays where it is.
	/// </summary>
	public void UpdateHomePos(float offset)
	{
		if (m_Collider == null)
		{
			return;
		}

		Vector3 center = m_BaseColliderCenter;
		center.x += offset;
		m_Collider.center = center;
	}

	// エネルギー加算(0から最大値まで).
	public void AddBombEnergy(int energy)
	{
		m_BombEnergy = Mathf.Clamp(m_BombEnergy + energy, 0, m_BombEnergyMax);
	}

	// エネルギー消費(0未満にはならない).
	public void DecBombEnergy(int energy)
	{
		m_BombEnergy = Mathf.Clamp(m_BombEnergy - energy, 0, m_BombEnergyMax);
	}

	public void AddComboCount(int count)
	{
		m_ComboCount += count;

		if (m_MaxComboCount < m_ComboCount)
		{
			m_MaxComboCount = m_ComboCount;
		}

		m_ComboView.UpdateCombo(m_ComboCount);
	}

	// スキルによるコンボボーナス加算(コンボ数は変えずにボーナス段階だけ上げる).
	public void AddComboBonusCount(int count)
	{
		m_ComboBonusCount += count;
	}

	// コンボボーナス：攻撃力上昇率.
	public float GetComboBonusAtkRate()
	{
		return GetComboBonusStep() * m_ComboBonusAtkRate;
	}

	// コンボボーナス：ドロップ率加算(%).
	public float GetComboBonusDropRate()
	{
		return GetComboBonusStep() * m_ComboBonusDropRate;
	}

	// コンボボーナス：スクロール速度加算.
	public float GetComboBonusSpeedRate()
	{
		return GetComboBonusStep() * m_ComboBonusSpeed;
	}

	// デバッグ：瀕死にする.
	public void DebugSetDyingHp()
	{
		m_UnitStatus.SetHp(1);
		DungeonSceneManger.GetInstance().UpdateUI();
	}

	#endregion

	#region 内部処理

	private IEnumerator CoInit()
	{
		// 装備中の衣装でモデルを読み込む
		if (m_Model != null)
		{
			UserData userData = UserData.GetInstance();
			Dictionary<int, string> modelData = new Dictionary<int, string>();
			AddModelData(modelData, userData.Head);
			AddModelData(modelData, userData.UpperBody);
			AddModelData(modelData, userData.UnderBody);
			AddModelData(modelData, userData.Accessory);

			m_Model.Init(modelData);

			while (m_Model.Loading)
			{
				yield return null;
			}
		}

		// 着地判定
		if (m_UnitAnimation != null)
		{
			m_UnitAnimation.Init();
			m_UnitAnimation.AddLandingCallback(LandingCallback);
		}

		m_InitEndFlag = true;
	}

	private void AddModelData(Dictionary<int, string> modelData, CostumeData costume)
	{
		if (costume == null || modelData.ContainsKey(costume.m_CostumeID))
		{
			return;
		}

		modelData.Add(costume.m_CostumeID, costume.m_FileName);
	}

	// 着地コールバック
	private void LandingCallback(LandCheck check)
	{
		if (!check.LandingFlag)
		{
			return;
		}

		m_JumpCount = 0;
		m_LastHitLandY = transform.position.y;
	}

	void Update()
	{
		if (!m_InitEndFlag)
		{
			return;
		}

		float deltaTime = Time.deltaTime;

		if (0.0f < m_AttackInterval)
		{
			m_AttackInterval = Mathf.Max(m_AttackInterval - deltaTime, 0.0f);
		}

		if (0.0f < m_KnockBackTime)
		{
			m_KnockBackTime = Mathf.Max(m_KnockBackTime - deltaTime, 0.0f);
		}

		if (0.0f < m_HitStopTime)
		{
			m_HitStopTime -= deltaTime;

			if (m_HitStopTime <= 0.0f)
			{
				EndHitStop();
			}
			else
			{
				// 点滅
				m_BlinkTime += deltaTime;
				if (m_BlinkInterval <= m_BlinkTime)
				{
					m_BlinkTime = 0.0f;
					SetVisible(!m_Visible);
				}
			}
		}
	}

	void FixedUpdate()
	{
		if (!m_InitEndFlag || m_Body == null || m_Body.isKinematic)
		{
			return;
		}

		// ノックバック中は戻らない
		if (0.0f < m_KnockBackTime)
		{
			return;
		}

		// Eases back to the home position at x = 0 after a knock back or a push from a wall.
		Vector3 vel = m_Body.velocity;
		vel.x = -transform.position.x * m_HomeReturnPower;
		m_Body.velocity = vel;
	}

	private void EndHitStop()
	{
		m_HitStopTime = 0.0f;
		m_KnockBackTime = 0.0f;
		SetVisible(true);

		if (m_UnitAnimation != null)
		{
			m_UnitAnimation.SetBool("Damage", false);
		}
	}

	private void SetVisible(bool visible)
	{
		if (m_Visible == visible)
		{
			return;
		}

		m_Visible = visible;

		if (m_Model != null)
		{
			m_Model.SetRendererEnabled(visible);
		}
	}

	private void ResetCombo()
	{
		m_ComboCount = 0;
		m_ComboBonusCount = 0;

		m_ComboView.End();
	}

	/// <summary>
	/// The bonus rises one step per m_ComboBonusStep combos, counting the skill bonus and the
	/// AddComboBonus condition too, up to m_ComboBonusStepMax. With the defaults 25 combos is step 2.
	/// </summary>
	private int GetComboBonusStep()
	{
		int count = m_ComboCount + m_ComboBonusCount;
		if (m_UnitStatus != null)
		{
			count += (int)m_UnitStatus.GetBoostParam(UnitStatus.BoostType.AddComboBonus);
		}

		return Mathf.Min(count / m_ComboBonusStep, m_ComboBonusStepMax);
	}

	#endregion
}

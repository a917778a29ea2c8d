using UnityEngine;

/// <summary>
/// 吸い寄せアイテム.
/// Added to an item an enemy drops. After a short pause the item flies to m_Target (the player),
/// faster and faster, and is picked up there by the item's own trigger. Get takes it at once
/// wherever it is: the items still on screen at the goal, or one that scrolls off the left edge.
/// </summary>
[DisallowMultipleComponent]
public class VacuumItem : MonoBehaviour
{
	/// <summary>吸い寄せ先.</summary>
	public GameObject m_Target = null;

	/// <summary>吸い寄せ開始までの時間(秒).</summary>
	[SerializeField]
	private float m_WaitTime = 0.3f;

	/// <summary>加速度.</summary>
	[SerializeField]
	private float m_Accel = 20.0f;

	/// <summary>最高速度.</summary>
	[SerializeField]
	private float m_SpeedMax = 30.0f;

	private float m_Speed = 0.0f;

	private bool m_GetFlag = false;

	void Start()
	{
		// 物理で落ちないようにする
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
		{
			body.isKinematic = true;
		}
	}

	void Update()
	{
		if (m_Target == null || m_GetFlag)
		{
			return;
		}

		if (0.0f < m_WaitTime)
		{
			m_WaitTime -= Time.deltaTime;
			return;
		}

		m_Speed = Mathf.Min(m_Speed + m_Accel * Time.deltaTime, m_SpeedMax);

		// 体の中心に向かう
		Vector3 targetPos = m_Target.transform.position;
		CapsuleCollider capsule = m_Target.GetComponent<CapsuleCollider>();
		if (capsule != null)
		{
			targetPos += capsule.center;
		}

		transform.position = Vector3.MoveTowards(transform.position, targetPos, m_Speed * Time.deltaTime);
	}

	/// <summary>
	/// Gives the player what the item holds (condition, experience, gold, mana, HP) and removes
	/// it. Unlike picking it up by touch this also works after the goal; a second call does
	/// nothing.
	/// </summary>
	public void Get()
	{
		if (m_GetFlag)
		{
			return;
		}
		m_GetFlag = true;

		DungeonSceneManger sceneManager = DungeonSceneManger.GetInstance();
		MapGenerator.ItemData data = GetComponent<Item>().m_ItemData;
		UnitStatus status = sceneManager.PlayerUnitStatus;

		if (data.m_AddCondition != 0)
		{
			status.AddCondition(data.m_AddCondition, data.m_AddConditionPower, data.m_AddConditionTime, UnitStatus.CreateType.Etc);
		}

		if (data.m_AddExp != Item.ExpType.None)
		{
			status.AddExp(data.m_AddExp, data.m_AddExpPower);
		}

		if (data.m_AddGold != 0.0f)
		{
			status.AddGold(data.m_AddGold);
		}

		if (data.m_AddMana != 0.0f)
		{
			sceneManager.PlayerData.AddBombEnergy((int)data.m_AddMana);
		}

		if (data.m_RecoveryHp != 0.0f)
		{
			status.SetHp(status.Hp + (int)data.m_RecoveryHp);
		}

		sceneManager.UpdateUI();

		Destroy(gameObject);
	}
}

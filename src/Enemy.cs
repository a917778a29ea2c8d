/*
 * Drives one enemy unit from setup through its normal phase, a knocked-around pinball state and
 * death. Init copies database values into fields, parents the HP bar to a canvas and adds an
 * EnemyAction component. StartAction, which EnemyActionArea calls, then starts the behaviours.
 * HitStop is the entry point for hits: it either turns the enemy into a bouncing pinball with a
 * bouncy material, the Pinball layer, a following effect and an optional spring joint, or it
 * schedules a restart of the actions. While the enemy is a pinball, Update holds its speed fixed
 * each frame. SetDeathAction switches to the Death phase and runs a coroutine that rolls drops,
 * plays an effect and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// エネミー.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(UnitStatus))]
public class Enemy : MonoBehaviour
{
	#region メンバー変数

	/// <summary>ピンボールフラグ.</summary>
	[SerializeField]
	bool m_PinballMode = false;

	/// <summary>ピンボールフラグ</summary>
	[SerializeField]
	bool m_OldPinballMode = false;

	/// <summary>
	/// Target speed in pinball mode. UpdateDefault rescales the velocity to this value times the
	/// player's pinball speed boosts.
	/// </summary>
	[SerializeField]
	float m_PinballPower = 10.0f;

	/// <summary>
	/// True for the Gum damage type. Entering pinball mode then adds a SpringJoint to the body
	/// passed to HitStop.
	/// </summary>
	[SerializeField]
	bool m_UseJointMode = false;

	/// <summary>
	/// Effect played on entering pinball mode. Init picks it from the damage action type, and other
	/// types keep this default.
	/// </summary>
	GameId.EffectId m_PinballEffectId = GameId.EffectId.Dungeon_Bound_01;

	/// <summary>
	/// Update handles only Default. SetDeathAction sets Death, which stops the pinball speed step
	/// and also blocks a second death.
	/// </summary>
	[SerializeField]
	Phase m_Phase = Phase.Default;

	/// <summary>アクション開始フラグ.</summary>
	bool m_StartActionFlag = false;

	/// <summary>attach Rigidbody</summary>
	Rigidbody m_Body = null;

	/// <summary>Landing Check</summary>
	LandCheck m_LandCheck = null;

	/// <summary>Animator</summary>
	Animator m_Animator = null;

	/// <summary>物理マテリアル</summary>
	[SerializeField]
	PhysicMaterial m_PinballMaterial = null;

	/// <summary>
	/// Chooses how CreateDropItem rolls m_DropItem. Init overwrites it from the database.
	/// </summary>
	[SerializeField]
	EnemyDatabase.DropRule m_DropRule = EnemyDatabase.DropRule.One;

	/// <summary>
	/// Following effect created on entering pinball mode. It is hidden on death and destroyed in
	/// OnDestroy.
	/// </summary>
	GameObject m_PinballModeEffect = null;

	SSEffect m_PinballModeSSEffect = null;

	/// <summary>hp bar.</summary>
	[SerializeField]
	GameObject m_HpBarObject = null;

	/// <summary>
	/// Cached in Init. SetDeathAction disables it, and CoDeathAction reads its unit id.
	/// </summary>
	UnitStatus m_UnitStatus = null;

	/// <summary>
	/// Set by SetDeathAction from its itemDrop argument and read by CreateDropItem.
	/// </summary>
	bool m_UseDropData = true;

	/// <summary>
	/// Drop table filled by Init and AddDropItem. Entry order matters for the One and Front rules.
	/// </summary>
	[SerializeField]
	List<EnemyDatabase.DropData> m_DropItem = new List<EnemyDatabase.DropData>();

	[SerializeField]
	float m_KnockBackRate = 1.0f;

	[SerializeField]
	List<int> m_SkillNoList = new List<int>();

	/// <summary>
	/// Parent that Init stores and that HitStop moves the enemy under on entering pinball mode.
	/// </summary>
	[SerializeField]
	GameObject m_PinballEnemies = null;

	bool m_UsePassiveSkillFlag = false;

	/// <summary>
	/// Countdown in seconds that Update lowers by the frame time and clamps at zero. Other code
	/// sets it through SeInterval.
	/// </summary>
	float m_SeInterval = 0.0f;

	/// <summary>
	/// Set by EnemyAction for the Charge type. When true, a hit that doesn't start pinball mode
	/// does not restart the actions.
	/// </summary>
	bool m_NotRestartActionFlag = false;

	/// <summary>
	/// Set by EnemyAction for the Hide type. When true, entering pinball mode keeps the actions
	/// running.
	/// </summary>
	bool m_NotStopActionFlag = false;

	EnemyDatabase.BoxAttackType m_BoxAttackType;

	public float KnockBackRate { get { return m_KnockBackRate; } set { m_KnockBackRate = value; } }
	public float SeInterval { get { return m_SeInterval; } set { m_SeInterval = value; } }

	public int GetSkillNoListNum()
	{
		return m_SkillNoList.Count;
	}

	public int GetSkillNo(int index)
	{
		// An index at or past the end of the list returns 0 rather than throwing.
		if (m_SkillNoList.Count <= index)
		{
			return 0;
		}

		return m_SkillNoList[index];
	}

	public bool UsePassiveSkill { get { return m_UsePassiveSkillFlag; } set { m_UsePassiveSkillFlag = value; } }

	/// <summary>
	/// ピンボール状態か.
	/// </summary>
	public bool IsPinballMode { get { return (m_PinballMode); } }

	/// <summary>
	/// 一つ前のフレームがピンボール状態だったか.
	/// </summary>
	public bool IsOldPinballMode { get { return (m_OldPinballMode); } }

	public bool IsUseJointMode { get { return (m_UseJointMode); } }
	public bool IsStartAction { get { return (m_StartActionFlag); } }
	public bool NotRestartActionFlag { get { return (m_NotRestartActionFlag); } set { m_NotRestartActionFlag = value; } }
	public bool NotStopActionFlag { get { return (m_NotStopActionFlag); } set { m_NotStopActionFlag = value; } }
	public EnemyDatabase.BoxAttackType BoxAttackType { get { return (m_BoxAttackType); } set { m_BoxAttackType = value; } }

	#endregion

	#region 公開メソッド

	/// <summary>
	/// Expects a Rigidbody, a BarGauge and an HP bar object carrying UITraceObject. It must run
	/// before StartAction and HitStop, because it adds the EnemyAction component that they look up.
	/// </summary>
	public void Init(EnemyDatabase.Data data, Camera mainCamera, Canvas hpCanvas, GameObject pinballEnemies)
	{
		m_Body = GetComponent<Rigidbody>();

		GetComponent<BarGauge>().Init(BarGauge.Type.Horizontal, 1.0f);

		// hp bar.
		m_HpBarObject.transform.SetParent(hpCanvas.transform, false);
		m_HpBarObject.GetComponent<UITraceObject>().Init(mainCamera, this.gameObject, hpCanvas.worldCamera);

		m_UnitStatus = GetComponent<UnitStatus>();
		m_UnitStatus.Init(data);
		m_KnockBackRate = data.m_KnockBackRate;
		m_DropRule = data.m_DropRule;
		m_BoxAttackType = data.m_BoxAttackType;

		// PinBall uses the first bound effect and Gum the second. Other types keep the current
		// m_PinballEffectId.
		switch (data.m_DamageActionType)
		{
		case EnemyDatabase.DamageActionType.PinBall:
		{
			m_PinballEffectId = GameId.EffectId.Dungeon_Bound_01;
		} break;

		case EnemyDatabase.DamageActionType.Gum:
		{
			m_PinballEffectId = GameId.EffectId.Dungeon_Bound_02;
		} break;
		}

		m_PinballEnemies = pinballEnemies;

		// Builds this enemy's own entries from the database values and appends them after any
		// entries set in the Inspector.
		for (int i = 0; i < data.m_DropData.Count; i++)
		{
			var dropData = new EnemyDatabase.DropData();
			dropData.m_ItemId = data.m_DropData[i].m_ItemId;
			dropData.m_Rate = data.m_DropData[i].m_Rate;
			m_DropItem.Add(dropData);
		}

		// PinBall clears the joint mode and Gum sets it. None and unlisted types leave the
		// serialized value.
		switch (data.m_DamageActionType)
		{
		case EnemyDatabase.DamageActionType.None: break;

		case EnemyDatabase.DamageActionType.PinBall:
		{
			m_UseJointMode = false;
		} break;

		case EnemyDatabase.DamageActionType.Gum:
		{
			m_UseJointMode = true;
		} break;
		}

		for (int i = 0; i < data.m_SkillNoList.Count; i++)
		{
			m_SkillNoList.Add(data.m_SkillNoList[i]);
		}

		// アニメーション.
		m_Animator = GetComponentInChildren<Animator>();

		// 着地判定(あったり、なかったり)
		m_LandCheck = GetComponentInChildren<LandCheck>();

		// LandCheck is optional, and this check lets enemies without one initialise.
		if (m_LandCheck != null)
		{
			m_LandCheck.Init();
		}

		// エネミーアクション
		var action = gameObject.AddComponent<EnemyAction>();
		// The action starts idle. Only StartAction adds the behaviour components.
		action.Init(data);
	}

	void Update()
	{
		switch (m_Phase)
		{
		case Phase.Default:
		{
			this.UpdateDefault();
		} break;
		}

		// Counts down by the frame time and clamps at 0. For example, 0.05 s left with a 0.1 s
		// frame becomes 0.
		m_SeInterval = Mathf.Max(m_SeInterval - Time.deltaTime, 0.0f);

		// Copied last, so the flag and its old copy differ only from the moment a HitStop enters
		// pinball mode until this object's next Update. IsOldPinballMode relies on that.
		m_OldPinballMode = m_PinballMode;
	}

	void UpdateDefault()
	{
		// Nothing happens until StartAction has set the flag.
		if (m_StartActionFlag == false)
		{
			return;
		}

		if (m_PinballMode == true)
		{
			Vector3 vel = m_Body.velocity;
			// Keeps only the direction. Bounces change the direction and this step then resets the
			// speed, so the speed stays constant. For example, power 10 with a speed-up of 0.2 and
			// a speed-down of 0.1 gives 10 × 1.1 = 11. A zero velocity stays zero.
			vel.Normalize();

			float baseBoondSpeedRate = 1.0f;

			// ブーンド速度変化
			var playerStatus = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<UnitStatus>();
			baseBoondSpeedRate += playerStatus.GetBoostParam(UnitStatus.BoostType.PinBallSpeedUp, UnitStatus.CreateType.None, false);
			baseBoondSpeedRate -= playerStatus.GetBoostParam(UnitStatus.BoostType.PinBallSpeedDown, UnitStatus.CreateType.None, false);

			vel *= m_PinballPower * baseBoondSpeedRate;

			m_Body.velocity = vel;

			var joint = GetComponent<SpringJoint>();

			if (joint != null)
			{
				// The stiffness grows by 3 per second while it is below 3, so a joint added with
				// spring 0 tightens over about a second. HitStop sets it back to 0 on a leftward
				// bounce.
				if (joint.spring < 3.0f)
				{
					joint.spring += 3.0f * Time.deltaTime;
				}

				// Once the enemy passes x = 0, the joint is removed and the body moves free.
				if (0.0f > transform.position.x)
				{
					Destroy(joint);
				}
			}
		}
	}

	// 開始(ダンジョンに入ってきたら呼ばれる)
	public void StartAction()
	{
		// Repeat calls do nothing until CoRestart or ChangeActionSpeed clear the flag to force a
		// restart.
		if (m_StartActionFlag)
		{
			return;
		}

		var dsm = DungeonSceneManger.GetInstance();

		{
			m_StartActionFlag = true;
			// EnemyAction.StartAction has its own start guard and adds the behaviour components on
			// its first run.
			this.GetComponent<EnemyAction>().StartAction();
		}
	}

	// 停止
	// changePinballMode : ピンボール状態になったか？
	// jointBody : 接続するオブジェクト
	// knockBack : 接続が離れた際に加えられる力
	public void HitStop(bool changePinballMode, Rigidbody jointBody, Vector3 knockBack)
	{
		// 一体に接続されているときは機能しない.
		if (m_PinballMode == false)
		{
			iTween.Stop(this.gameObject);
		}

		if (m_PinballMode == true)
		{
			// 既にピンボール状態だ
			if (changePinballMode == true)
			{
				// ノックバックを0にする.
				knockBack = Vector3.zero;

				// A leftward hit on a bouncing enemy turns it back to the right and sets any
				// spring to 0. The joint goes slack until UpdateDefault tightens it again.
				if (m_Body.velocity.x < 0.0f)
				{
					Vector3 vel = m_Body.velocity;
					vel.x = -vel.x;
					m_Body.velocity = vel;

					SpringJoint coupledJoint = this.gameObject.GetComponent<SpringJoint>();

					if (coupledJoint != null)
					{
						// ジョイントをはずす.
						coupledJoint.spring = 0.0f;
					}
				}
			}
		}
		else
		{
			// 一体に接続された
			if (changePinballMode == true)
			{
				// The first hit that asks for pinball mode does the full switch below. Later such
				// hits take the branch above.
				m_PinballMode = true;

				// Horizontal motion is forced rightward. For example, velocity (-4, 2, 0) becomes
				// (4, 2, 0).
				if (m_Body.velocity.x < 0.0f)
				{
					Vector3 vel = m_Body.velocity;
					vel.x = -vel.x;
					m_Body.velocity = vel;
				}

				// With gravity off and the body not kinematic, only collisions, the bounce
				// material and UpdateDefault's speed step move it.
				m_Body.useGravity = false;
				m_Body.isKinematic = false;
				gameObject.layer = LayerMask.NameToLayer("Pinball");

				this.transform.SetParent(m_PinballEnemies.transform);

				// 着地判定をdestroy
				if (m_LandCheck != null)
				{
					// Destroys the whole GameObject that holds the LandCheck, not just the
					// component.
					Destroy(m_LandCheck.gameObject);
				}
				m_Animator.SetBool("Damage", true);

				// マテリアル変更(跳ねるように)
				Collider[] cols = GetComponentsInChildren<Collider>();

				for (int i = 0; i < cols.Length; i++)
				{
					cols[i].material = m_PinballMaterial;
				}

				// バウンド時にすこし遅くする.
				Rigidbody rig = this.gameObject.GetComponent<Rigidbody>();
				// Halves the mass, so 2 becomes 1. This runs once per enemy, since this class
				// never sets m_PinballMode back to false.
				rig.mass = rig.mass * 0.5f;

				var dsm = DungeonSceneManger.GetInstance();
				var dem = DungeonEffectManager.GetInstance();

				var effObj = dem.Play2DEffect(
					(int)m_PinballEffectId,
					DungeonEffectManager.ZType.GameObject,
					this.transform.position,
					SSEffect.UpdateMode.Normal,
					-1,
					0.0f
				);

				// 追従
				var pinballEffectCanvas = dem.EffectCanvas_Pinball;

				// The effect follows the enemy through UITraceObject, projected from the main
				// camera onto the pinball effect canvas's camera.
				var traceComponent = effObj.AddComponent<UITraceObject>();
				traceComponent.Init(dsm.MainCamera, this.gameObject, pinballEffectCanvas.worldCamera);

				// オフセット設定(単純にcapsuleColliderのcenter)
				CapsuleCollider col = this.GetComponent<CapsuleCollider>();
				// Fixed capsule size. When the x scale is below 1, the size is divided by that
				// scale, so a uniformly scaled enemy keeps a world size of 0.8 by 1.6. For
				// example, scale 0.5 gives radius 1.6 and height 3.2, and the trace offset's y
				// becomes the center's y times 0.5.
				col.radius = 0.8f;
				col.height = 1.6f;
				if (this.gameObject.transform.localScale.x < 1.0f)
				{
					col.radius = col.radius / this.gameObject.transform.localScale.x;
					col.height = col.height / this.gameObject.transform.localScale.x;
					Vector3 offset = new Vector3 (col.center.x, col.center.y * this.gameObject.transform.localScale.x, col.center.z);
					traceComponent.SetTraceOffset(offset);
				}
				else
				{
					traceComponent.SetTraceOffset(col.center);
				}

				// An optional PinballEffectSize child scales the effect on each axis.
				var pinballEffectSize = GetComponentInChildren<PinballEffectSize>();
				if (pinballEffectSize != null)
				{
					effObj.transform.localScale = Vector3.Scale(effObj.transform.localScale, pinballEffectSize.m_Scale);
				}

				m_PinballModeEffect = effObj;
				m_PinballModeSSEffect = m_PinballModeEffect.GetComponent<SSEffect>();

				// ガム状態.
				if (m_UseJointMode == true)
				{
					// Gum enemies are tied to the hitting body by a spring that starts at 0 and is
					// tightened by UpdateDefault. With autoConfigureConnectedAnchor off, the
					// connected anchor is not recomputed from the current positions.
					SpringJoint coupledJoint = this.gameObject.AddComponent<SpringJoint>();
					coupledJoint.connectedBody = jointBody;
					coupledJoint.enableCollision = true;
					coupledJoint.autoConfigureConnectedAnchor = false;
					coupledJoint.spring = 0.0f;
				}

				// ピンボール
				// アクション停止!
				if (m_NotStopActionFlag == false)
				{
					this.GetComponent<EnemyAction>().StopAction();
				}
			}
			// よろけた
			else
			{
				// A hit that doesn't start pinball mode restarts the actions after CoRestart's
				// delay, unless the Charge action has set NotRestartActionFlag.
				if (m_NotRestartActionFlag == false)
				{
					StartCoroutine(this.CoRestart());
				}
			}
		}

		// Applied on every path. On a repeat pinball hit it is zero, so that hit only reverses the
		// direction.
		m_Body.AddForce(knockBack);
	}

	public IEnumerator CoFade(float time)
	{
		// Makes the first Collider on this object a trigger for the given number of seconds, so it
		// stops colliding physically, then switches it back.
		this.GetComponent<Collider>().isTrigger = true;
		yield return new WaitForSeconds(time);
		this.GetComponent<Collider>().isTrigger = false;
		yield return null;
	}

	// 一体解除時回復を待つ
	public IEnumerator CoRestart()
	{
		// After 0.5 s, the actions restart only if the enemy has not become a pinball in the
		// meantime. The restart resets the body's force through ObjectExtension and clears the
		// start flag so that StartAction runs again.
		yield return new WaitForSeconds(0.5f);

		if (m_PinballMode == false)
		{
			ObjectExtension.ResetForce(m_Body);
			m_StartActionFlag = false;
			this.StartAction();
		}

		yield return null;
	}

	// アクション速度変化
	public void ChangeActionSpeed()
	{
		// Ignored before the first StartAction and while in pinball mode. Otherwise it restarts
		// the actions the same way CoRestart does.
		if (IsStartAction == false) return;

		if (m_PinballMode)
		{ }
		else
		{
			ObjectExtension.ResetForce(m_Body);
			m_StartActionFlag = false;
			StartAction();
		}
	}

	// DeathActionを行い消滅させる
	public void SetDeathAction(bool itemDrop)
	{
		// The Death phase makes later calls return here, so drops and the death effect happen only
		// once.
		if (m_Phase == Phase.Death)
		{
			return;
		}

		iTween.Stop(this.gameObject);

		// 衝突無効
		this.gameObject.layer = LayerMask.NameToLayer("DeathUnit");
		this.GetComponent<UnitCollisionEvent>().enabled = false;

		// HP観測もやめる
		m_UnitStatus.enabled = false;

		// animation終了
		m_Animator.SetBool("Damage", true);
		m_Animator.SetBool("Death", true);

		if (m_PinballModeEffect != null)
		{
			// Hides the pinball effect at once. OnDestroy destroys it later.
			m_PinballModeEffect.SetActive(false);
		}

		// 破片生成
		var dsm = DungeonSceneManger.GetInstance();
		dsm.CallDeathUnitCallback (this.gameObject);

		// ドロップさせる判定(手裏剣で倒した場合はドロップしない)
		m_Phase = Phase.Death;
		// Stored before the coroutine starts because CreateDropItem reads it.
		m_UseDropData = itemDrop;

		StartCoroutine(this.CoDeathAction());
	}

	// other.
	public IEnumerator CoDeathAction()
	{
		// Unit ids from 4000 to 4999 inclusive wait 0.6 s before dropping. After that, every id
		// gets the same effect and destruction.
		if (4000 <= m_UnitStatus.m_UnitId && m_UnitStatus.m_UnitId <= 4999) // ボス.
		{
			yield return new WaitForSeconds(0.6f);

			// ドロップアイテム生成.
			this.CreateDropItem();
		}
		else
		{
			// ドロップアイテム生成.
			this.CreateDropItem();
		}

		Vector3 pos = this.transform.position;

		CapsuleCollider col = this.GetComponent<CapsuleCollider>();

		if (col != null)
		{
			// Adds the capsule's local center to the world position without scale or rotation. For
			// example, position (3, 0, 0) and center (0, 0.8, 0) give (3, 0.8, 0).
			pos += col.center;
		}

		// エフェクト.
		DungeonEffectManager.GetInstance().PlayGui2DEffect(
			GameId.EffectId.Dungeon_Death_03,
			pos
		);

		// Destroying the object triggers OnDestroy, which removes the HP bar (kept under the
		// canvas since Init) and the pinball effect.
		Destroy(this.gameObject);

		yield return null;
	}

	// ドロップアイテム生成.
	private void CreateDropItem()
	{
		// ゲーム終了ならドロップアイテムを生成しない
		if (DungeonSceneManger.GetInstance().GameEndFlag == true)
		{
			return;
		}

		// An empty table, or a death with itemDrop false, also drops nothing.
		if (m_DropItem.Count == 0)
		{
			return;
		}

		if (m_UseDropData == false)
		{
			return;
		}

		var ms = MapGenerator.GetInstance();

		switch (m_DropRule)
		{
		// 一つのアイテムをドロップ.
		case EnemyDatabase.DropRule.One:
			{
				// 抽選.
				int allRate = 0;

				for (int i = 0; i < m_DropItem.Count; i++)
				{
					allRate += m_DropItem[i].m_Rate;
				}

				// Weighted pick: draws from 0 to allRate − 1, then walks the entries and subtracts
				// each rate. For example, rates 30 and 70 give allRate 100. A draw of 45 fails 45
				// < 30, becomes 15, and picks the second entry. If every rate is 0, no entry
				// passes and nothing drops.
				int rate = Random.Range(0, allRate);

				for (int i = 0; i < m_DropItem.Count; i++)
				{
					// 当選.
					if (rate < m_DropItem[i].m_Rate)
					{
						GameObject item = ms.ItemGenerate(
							m_DropItem[i].m_ItemId,
							this.transform.position,
							true
						);

						this.AddVacuumComponent(item);
						break;
					}

					rate -= m_DropItem[i].m_Rate;
				}
			} break;

		// 確定でドロップ.
		case EnemyDatabase.DropRule.All:
			{
				for (int i = 0; i < m_DropItem.Count; i++)
				{
					// コンボによるボーナス加算.
					float rate = m_DropItem[i].m_Rate;
					// Each entry is rolled on its own. The chance is the base rate plus the combo
					// bonus and the boost bonus.
					rate += DungeonSceneManger.GetInstance().PlayerData.GetComboBonusDropRate();

					// ボーナスブースト
					UserData uploader = UserData.GetInstance();
					rate += uploader.DropExpBoostParam();

					// The integer form of Random.Range excludes 99, so the draw runs from 0 to 98.
					// For example, a total rate of 35 drops on 35 of 99 draws, and a total of 99
					// or more always drops.
					if (Random.Range(0, 99) < rate)
					{
						GameObject item = ms.ItemGenerate(
							m_DropItem[i].m_ItemId,
							this.transform.position,
							true
						);

						this.AddVacuumComponent(item);
					}
				}
			} break;

		// 確率でドロップ、最初に当たった１つのアイテム以外生成しない.
		case EnemyDatabase.DropRule.Front:
			{
				// Works like All but stops at the first success, so earlier entries are tried
				// first. AddDropItem with addFront puts an entry at the start.
				for (int i = 0; i < m_DropItem.Count; i++)
				{
					// コンボによるボーナス加算.
					float rate = m_DropItem[i].m_Rate;
					rate += DungeonSceneManger.GetInstance().PlayerData.GetComboBonusDropRate();

					// ボーナスブースト
					UserData uploader = UserData.GetInstance();
					rate += uploader.DropExpBoostParam();

					if (Random.Range(0, 99) < rate)
					{
						GameObject item = ms.ItemGenerate(
							m_DropItem[i].m_ItemId,
							this.transform.position,
							true
						);

						this.AddVacuumComponent(item);

						// ループを抜ける.
						break;
					}
				}
			} break;
		}
	}

	// 吸い寄せアイテム追加
	private void AddVacuumComponent(GameObject itemObject)
	{
		// A null item is skipped.
		if (itemObject != null)
		{
			// Halves each axis, so (1, 1, 1) becomes (0.5, 0.5, 0.5). It then adds a VacuumItem
			// aimed at the player and turns on the item's particle object.
			float basescale = 2.0f;
			itemObject.transform.localScale = new Vector3(itemObject.transform.localScale.x / basescale, itemObject.transform.localScale.y / basescale, itemObject.transform.localScale.z / basescale);
			// アイテム処理
			VacuumItem vi = itemObject.AddComponent<VacuumItem>();
			vi.m_Target = DungeonSceneManger.GetInstance().PlayerData.gameObject;
			Item item = itemObject.GetComponent<Item>();
			item.m_ParticleSystem.SetActive(true);
		}
	}

	public void AddDropItem(short itemID, short rate, bool addFront)
	{
		var addData = new EnemyDatabase.DropData();
		addData.m_ItemId = itemID;
		addData.m_Rate = rate;

		// With addFront the entry is inserted at index 0, where the Front rule tries it first.
		if (addFront == true)
		{
			m_DropItem.Insert(0, addData);
		}
		else
		{
			m_DropItem.Add(addData);
		}
	}

	/// <summary>
	/// Init reparented the HP bar to the canvas, so it is not destroyed along with this object and
	/// has to be destroyed here.
	/// </summary>
	void OnDestroy()
	{
		// hp bar.
		Destroy(m_HpBarObject);
		Destroy(m_PinballModeSSEffect);
		Destroy(m_PinballModeEffect);
	}

	public void SetPinBallEffectFade(float alpha, float time)
	{
		// The effect exists only after this enemy has entered pinball mode. Before that, the call
		// does nothing.
		if (m_PinballModeSSEffect != null)
		{
			m_PinballModeSSEffect.SetFade(alpha, time);
		}
	}

	#endregion

	/// <summary>
	/// 現フェイズ定義.
	/// </summary>
	enum Phase
	{
		Default,
		Death,
	};
}

// 攻撃者のみの衝撃波
using UnityEngine;

/// <summary>
/// Runs a repeating shockwave attack. Update counts down a cooldown while the unit is grounded and
/// then starts the attack animation. The animation's Attack event calls Earthquake to show the
/// effect and damage the player, and its End event calls AttackEnd to return to waiting.
/// </summary>
public class EnemyAction_Earthquake : MonoBehaviour, IEnemyAction {

	#region structs
	/// <summary>
	/// In Wait, Update counts down and can trigger an attack. In Attack, Update does nothing until
	/// AttackEnd or HitStop sets Wait again.
	/// </summary>
	enum State {
		Wait,
		Attack,
	};
	#endregion

	#region const
	private const string KeyName_Attack	= "Attack";
	private const string KeyName_Cancel	= "Cancel";
	#endregion

	#region 変数
	State m_State;
	#endregion

	#region 外部変数
	[SerializeField] private float	m_IntervalTime		= 2.0f;		//!< 攻撃を行う間隔

	/// <summary>
	/// Seconds left before the next attack. It starts at 0, so if the unit is already grounded, the
	/// first Update after Init attacks without waiting.
	/// </summary>
	private float	m_IntervalTimeNow	= 0;		//!< 攻撃を行う間隔

	#endregion

	#region 外部参照
	EnemyAction					m_ActionManager;
	DungeonSceneManger          m_SceneManager;
	private Enemy_AnimationEvent	m_Event;
	private Animator				m_Animator;
	private LandCheck				m_LandCheck;
	private Rigidbody				m_Body;
	#endregion

	#region system
	public void HitStop() {
		// アニメーションを再生予約済みなら解除
		ChangeState( State.Wait );
	}

	public void Destroy() {
		// Removes the same two handlers Init added. m_Event must already have been set by Init.
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.Attack, Earthquake );
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.End, AttackEnd );
	}

	/// <summary>
	/// Sets the animator flags and gravity for the new state. Gravity is off while attacking and
	/// back on in Wait, where Cancel is also set to true.
	/// </summary>
	void ChangeState( State state ) {
		m_State = state;
		switch( state ) {
		case State.Wait:
			m_Animator.SetBool( KeyName_Attack, false );
			m_Animator.SetBool( KeyName_Cancel, true );
			m_Body.useGravity = true;
			break;
		case State.Attack:
			m_Animator.SetBool( KeyName_Attack, true );
			m_Animator.SetBool( KeyName_Cancel, false );
			m_Body.useGravity = false;
			break;
		}
	}

	//初期化
	public void Init( EnemyAction actionManager, float intervalTime ) {
		m_ActionManager	= actionManager;
		m_IntervalTime		= intervalTime;
		m_SceneManager      = DungeonSceneManger.GetInstance();

		// アニメーションイベントのハンドラ追加
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		// Earthquake runs on the animation's Attack event and AttackEnd on its End event. Apart
		// from HitStop, these are the only ways out of the Attack state.
		m_Event.AddCallback( Enemy_AnimationEvent.EventType.Attack, Earthquake );
		m_Event.AddCallback( Enemy_AnimationEvent.EventType.End, AttackEnd );
		// アニメーター
		m_Animator = GetComponentInChildren<Animator>();
		// 着地判定
		m_LandCheck = GetComponentInChildren<LandCheck>();
		// 剛体
		m_Body = GetComponent<Rigidbody>();
	}

	// Update is called once per frame
	void Update() {
		if( Time.timeScale == 0 ) {
			// ポーズ中なら何もしない
			return;
		}
		if( m_State != State.Wait ) {
			return;
		}
		// 着地判定
		if( !m_LandCheck.LandingFlag ) {
			// 空中なら待ち時間カウント最大値に変更
			m_IntervalTimeNow = m_IntervalTime;
			// While airborne, the countdown is refilled every frame to the unscaled
			// m_IntervalTime, so the full interval must pass after landing.
			return;
		}
		// 攻撃間隔処理
		if( 0 < m_IntervalTime && 0 < m_IntervalTimeNow ) {
			// Clamping at 0 means the attack fires on the next frame, not this one. With interval
			// 2.0, the attack starts about 2 seconds plus one frame after landing. An interval of
			// 0 or less skips counting entirely.
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}
		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		// The next cooldown is scaled by the player's rate, e.g. 2.0 × 0.5 = 1.0 second.
		m_IntervalTimeNow = m_IntervalTime * rate;

		ChangeState( State.Attack );
	}

	private void Earthquake() {
		// The effect plays at this unit's position and is doubled in size on each axis. The sound
		// plays whether or not the player is hit.
		GameObject effect = DungeonEffectManager.GetInstance().PlayGui2DEffect( GameId.EffectId.Dungeon_ShockWave_01, this.transform.position, SSEffect.UpdateMode.Normal );
		effect.transform.localScale = new Vector3( effect.transform.localScale.x * 2, effect.transform.localScale.y * 2, effect.transform.localScale.z * 2 );
		GameObject canvas = GameObject.Find( "Canvas-ObjectEffect_Ball" );
		
		SSEffect eff = effect.GetComponent<SSEffect>();
		eff.SetAutoDestroyFlag( true );

		Lib.AudioManager.PlaySE( SoundDataName.Dungeon_SE_CueSheetName ,SoundDataName.Dungeon_SE_028, -1 );
		
		// Damage is dealt only if the player is grounded and IsUnitThrough is false. Otherwise
		// only the effect and sound happen.
		GameObject player = m_SceneManager.GetPlayer();
		// 地上にいる場合のみ攻撃
		if( !player.GetComponentInChildren<LandCheck>().LandingFlag ) {
			return;
		}
		
		// 攻撃とマリオルーレット中
		if( player.GetComponent<Player>().IsUnitThrough() ) {
			return;
		}
		// 攻撃
		m_SceneManager.Battle_NormalAttack( GetComponent<UnitStatus>(), player.GetComponent<UnitStatus>() );
	}

	/// <summary>
	/// Called by the End animation event. Returning to Wait turns gravity back on and lets Update
	/// count down the interval set when this attack started.
	/// </summary>
	private void AttackEnd() {
		ChangeState( State.Wait );
	}
	#endregion
}

// 周囲攻撃
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Melee attack against the player. Once the trigger area has seen the player, Update repeats the
/// attack animation on a cooldown. The Attack event damages player colliders in the attack area
/// with knockback, and the End event returns to Wait.
/// </summary>
public class EnemyAction_NearAttack : MonoBehaviour, IEnemyAction {
	enum State {
		Wait,
		Attack,
	};

	#region const
	private const string Tag_Player		= "Player";
	private const string KeyName_Attack	= "Attack";
	#endregion

	#region 変数
	[SerializeField] State	m_State;							//!< 行動状態
	[SerializeField] float	m_IntervalTime		= 0.1f;			//!< 攻撃を行う間隔
	/// <summary>
	/// Knockback given to each hit. The default pushes strongly toward negative x with a small
	/// upward component.
	/// </summary>
	[SerializeField]
	Vector3					m_AddForce			= new Vector3( -1000, 100, 0 );	//!< 加算する力

	private float	m_IntervalTimeNow	= 0;		//!< 攻撃を行う間隔
	DungeonSceneManger              m_SceneManager;

	EnemyTriggerArea				m_AttackStartTrigger;		//!< 攻撃を開始するかどうかの判定用
	Enemy_AnimationEvent			m_Event;					//!< アニメーションイベント
	AttackAreaCollider				m_AttackArea;				//!< 攻撃用の判定
	Animator						m_Animator;					//!< アニメーター
	UnitStatus						m_Status;					//!< 攻撃者のステータス

	/// <summary>
	/// Set the first time a Player-tagged collider reaches the trigger area, and never cleared in
	/// this class, so attacks keep repeating afterwards.
	/// </summary>
	bool							m_AttackStartFlag	= false;	//!< 攻撃を開始するか
	#endregion

	#region system
	public void HitStop() {
		// アニメーションを再生予約済みなら解除
		ChangeState( State.Wait );
	}

	public void Destroy() {
		m_AttackStartTrigger.RemoveFunc( AttackStart );
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.Attack, Attack );
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.End, AttackEnd );
	}

	//初期化
	public void Init( EnemyAction actionManager ) {
        m_SceneManager = DungeonSceneManger.GetInstance ();

		m_AttackStartTrigger = GetComponentInChildren<EnemyTriggerArea>();
		// Each hookup is skipped if its component is missing. Attacks start only through
		// AttackStart, so without a trigger area this unit never attacks.
		if( m_AttackStartTrigger != null ) {
			m_AttackStartTrigger.AddFunc( AttackStart );
		}
		// アニメーションイベントのハンドラ追加
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		if( m_Event != null ) {
			m_Event.AddCallback( Enemy_AnimationEvent.EventType.Attack, Attack );
			m_Event.AddCallback( Enemy_AnimationEvent.EventType.End, AttackEnd );
		}
		// 攻撃判定
		m_Animator = GetComponentInChildren<Animator>();
		m_AttackArea = GetComponentInChildren<AttackAreaCollider>();
		m_Status = GetComponent<UnitStatus>();
	}

	void ChangeState( State state ) {
		m_State = state;
		switch( state ) {
		case State.Wait:
			m_Animator.SetBool( KeyName_Attack, false );
			break;
		case State.Attack:
			m_Animator.SetBool( KeyName_Attack, true );
			break;
		}
	}
	
	// Update is called once per frame
	void Update() {
		if( Time.timeScale == 0 ) {
			// ポーズ中なら何もしない
			return;
		}
		if( !m_AttackStartFlag ) {
			return;
		}
		if( m_State != State.Wait ) {
			return;
		}
		// 攻撃間隔処理
		if( 0 < m_IntervalTime && 0 < m_IntervalTimeNow ) {
			// With the default 0.1 s and rate 1, the next attack begins about 0.1 s plus one frame
			// after returning to Wait.
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}
		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		m_IntervalTimeNow = m_IntervalTime * rate;

		ChangeState( State.Attack );
	}

	/// <summary>
	/// Callback from EnemyTriggerArea. Any collider not tagged Player is ignored.
	/// </summary>
	public void AttackStart( Collider col ) {
		if( col.gameObject.tag != Tag_Player ) {
			return;
		}
		m_AttackStartFlag = true;
	}

	public void Attack() {
		// 攻撃対象をすべてチェック
		HashSet<Collider> colliders = m_AttackArea.ColliderList;
		// Walks the attack area's current collider set and skips colliders without UnitStatus.
		// Each Player not in IsUnitThrough gets one Battle_NormalAttack with m_AddForce as
		// knockback.
		foreach( Collider col in colliders ) {
			UnitStatus status = col.GetComponent<UnitStatus>();
			if( status == null ) {
				continue;
			}
			// プレイヤーだったら攻撃
			if( status.gameObject.tag == Tag_Player ) {
				// 攻撃とマリオルーレット中
				if( status.GetComponent<Player>().IsUnitThrough() ) {
					continue;
				}
                var option = new DamageCalc.Option
                {
                    m_Knockback = m_AddForce,
                };
                m_SceneManager.Battle_NormalAttack ( m_Status, status, option );
			}
		}
	}

	/// <summary>
	/// End event handler. HitStop also lands in Wait, so an interrupted attack goes back to the
	/// cooldown.
	/// </summary>
	public void AttackEnd() {
		ChangeState( State.Wait );
	}
	#endregion
}

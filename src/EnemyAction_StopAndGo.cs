// 止まってから前に出る
using UnityEngine;

/// <summary>
/// Pauses, then steps forward. While grounded and waiting, Update counts down, switches to Move and
/// starts a linear iTween MoveAdd on this object after a short delay. The animation's End event
/// sets Wait again.
/// </summary>
public class EnemyAction_StopAndGo : MonoBehaviour, IEnemyAction {
	enum State {
		Wait,
		Move,
	};

	#region const
	private const string KeyName_Move	= "Move";
	#endregion

	#region 変数
	[SerializeField] State			m_State;
	EnemyAction						m_ActionManager;			//!< 行動管理
	#endregion

	#region 外部データから設定する予定の情報
	[HeaderAttribute("外部データから設定する予定の情報")]
	[SerializeField] float	m_IntervalTime		= 1.0f;		//!< 移動間隔
	[SerializeField] float	m_MoveDistance		=-2.0f;		//!< 移動距離
	[SerializeField] float	m_MoveTime			= 2.0f / 3.0f;		//!< 移動時間
	[SerializeField] float	m_DelayTime			= 1.0f / 6.0f;		//!< 移動までの待機時間

	/// <summary>
	/// Starts at 0, so the first grounded Update moves immediately.
	/// </summary>
	[DisableAttribute, SerializeField] private float	m_IntervalTimeNow	= 0;		//!< 行動を行う間隔
	#endregion

	#region 外部参照
	private Enemy_AnimationEvent	m_Event;					//!< アニメーションイベント
	private Animator				m_Animator;					//!< アニメーター
	private LandCheck				m_LandCheck;				//!< 着地判定
	#endregion

	#region system
	public void HitStop() {
		// 移動予約済みなら解除
		iTween.Stop( this.gameObject );
		ChangeState( State.Wait );
	}

	public void Destroy() {
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.End, MoveEnd );
	}

	void ChangeState( State state ) {
		m_State = state;
		switch( state ) {
		case State.Wait:
			m_Animator.SetBool( KeyName_Move, false );
			break;
		case State.Move:
			m_Animator.SetBool( KeyName_Move, true );
			break;
		}
	}

	//初期化
	public void Init( EnemyAction actionManager ) {
		m_ActionManager     = actionManager;
		// アニメーションイベントのハンドラ追加
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		// Only the End event is used; the move itself is started from Update.
		m_Event.AddCallback( Enemy_AnimationEvent.EventType.End, MoveEnd );
		// アニメーター
		m_Animator = GetComponentInChildren<Animator>();
		// 着地判定
		m_LandCheck = GetComponentInChildren<LandCheck>();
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
			// While airborne, the countdown is refilled to the unscaled interval, so a full
			// interval must pass after landing.
			return;
		}
		// 行動間隔処理
		if( 0 < m_IntervalTime && 0 < m_IntervalTimeNow ) {
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}
		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		m_IntervalTimeNow = m_IntervalTime * rate;

		ChangeState( State.Move );
		// With distance -2 and rate 1, the unit waits 1/6 s, then moves 2 units toward negative x
		// over 2/3 s. Delay and time scale by rate; distance does not.
		iTween.MoveAdd(
			this.gameObject,
			iTween.Hash(
				"amount",new Vector3( m_MoveDistance, 0, 0 ),
				"time", m_MoveTime * rate,
				"easetype", "linear",
				"delay", m_DelayTime * rate
				)
			);
	}

	/// <summary>
	/// Wait is set by the animation's End event, not by the tween finishing, so the animation
	/// length decides when counting resumes.
	/// </summary>
	private void MoveEnd() {
		ChangeState( State.Wait );
	}
	#endregion
}

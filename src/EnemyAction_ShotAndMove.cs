// 弾を飛ばして移動
using UnityEngine;

/// <summary>
/// Combines a sideways move with a shot. Each trigger starts an iTween MoveAdd of m_Distance on the
/// target and the attack animation in the same frame. The Attack event then spawns the bullet, and
/// the End event returns to Wait.
/// </summary>
public class EnemyAction_ShotAndMove : MonoBehaviour, IEnemyAction {

	#region structs
	enum State {
		Wait,
		Shot,
	};
	#endregion

	#region const
	private const string KeyName_Attack	= "Attack";
	#endregion

	#region 変数
	/// <summary>
	/// Shot blocks Update until AnimationEnd or HitStop sets Wait.
	/// </summary>
	[SerializeField] State	m_State;
	#endregion

	#region 外部データから設定する予定の情報
	[SerializeField][HeaderAttribute("外部データから設定する予定の情報")]
	private float	m_Distance			=-18;	// 移動距離
	/// <summary>
	/// Read as frames at 60 fps, so 3000 gives 50 s before rate scaling.
	/// </summary>
	[SerializeField]
	private int		m_MoveFrame			= 3000;	// 移動にかかる時間(フレーム)
	[SerializeField]
	private float	m_OffsetY			= 0.5f;
	[SerializeField]
	private float	m_ShotMoveTime		= 36.0f;// おそらく敵によって違うのでデータにしない
	[SerializeField]
	private float	m_IntervalTime		= 1.0f;		//!< 行動を行う間隔

	[SerializeField] EnemyAction	m_ActionManager;			//!< 行動管理
	private Enemy_AnimationEvent	m_Event;
	private Animator				m_Animator;
	/// <summary>
	/// The object moved by the tween, whose UnitStatus is also given to each bullet.
	/// </summary>
	[SerializeField] GameObject		m_TargetObject;				//!< 移動するオブジェクト
	[SerializeField] float			m_IntervalTimeNow;			//!< 現在の行動管理のカウント
	#endregion

	#region system
	public void HitStop() {
		// アニメーションを再生予約済みなら解除
		ChangeState( State.Wait );
	}

	public void Destroy() {
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.Attack, Shot );
		m_Event.RemoveCallback( Enemy_AnimationEvent.EventType.End, AnimationEnd );
	}

	//初期化
	public void Init( EnemyAction actionManager, GameObject target ) {
		m_ActionManager		= actionManager;
		m_TargetObject		= target;
		// アニメーションイベントのハンドラ追加
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		// Shot runs on the Attack event and AnimationEnd on the End event. Destroy removes the
		// same pair.
		m_Event.AddCallback( Enemy_AnimationEvent.EventType.Attack, Shot );
		m_Event.AddCallback( Enemy_AnimationEvent.EventType.End, AnimationEnd );
		// アニメーター
		m_Animator = GetComponentInChildren<Animator>();
	}

	void ChangeState( State state ) {
		m_State = state;
		switch( state ) {
		case State.Wait:
			m_Animator.SetBool( KeyName_Attack, false );
			break;
		case State.Shot:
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
		if( m_State != State.Wait ) {
			return;
		}
		// 攻撃間隔処理
		if( 0 < m_IntervalTime && 0 < m_IntervalTimeNow ) {
			// Counting happens only in Wait. An interval of 0 or less skips it, so the action
			// fires whenever Wait is reached.
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}

		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;

		// 3000 / 60 = 50 s. With rate 0.8, the tween takes 40 s.
		float time = m_MoveFrame / 60.0f;
		iTween.Init( m_TargetObject.gameObject );
		iTween.MoveAdd(
			m_TargetObject.gameObject,
			iTween.Hash(
				"x", m_Distance,
				"easeType", "easeOutExpo",
				"time", time * rate
				)
			);
		m_IntervalTimeNow = m_IntervalTime * rate;

		// The move has already been issued, so the tween keeps running independently of the Shot
		// state and of HitStop.
		ChangeState( State.Shot );
	}

	// 弾を生成
	private void Shot() {
		// Spawns at this unit's position raised by m_OffsetY.
		Vector3 pos = this.transform.position;
		pos.y += m_OffsetY;
		GameObject obj = BulletManager.GetInstance().CreateBullet( 1, pos, m_TargetObject.GetComponent<UnitStatus>() );
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		// 目標地点
		Vector3 fromPos = new Vector3( 0, 0, 0 );
		// The target point is the fixed vector (-60, 0, 0), independent of where the shooter is.
		fromPos.x -= 60;
		float move_time = m_ShotMoveTime;
		obj.GetComponent<Bullet>().Move_Old( fromPos, move_time );
		obj.tag = "EnemyBullet";
	}

	private void AnimationEnd() {
		ChangeState( State.Wait );
	}
	#endregion
}

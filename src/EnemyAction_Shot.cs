// 弾を飛ばす
using UnityEngine;

/// <summary>
/// Fires a bullet on a cooldown. Update starts the attack animation, the Attack event calls Shot to
/// spawn the bullet, and the End event calls AnimationEnd to allow the next countdown. HitStop can
/// force Wait at any point.
/// </summary>
public class EnemyAction_Shot : MonoBehaviour, IEnemyAction {

	enum State {
		Wait,
		Shot,
	};

	#region const
	private const string KeyName_Attack	= "Attack";
	#endregion

	#region 変数
	/// <summary>
	/// Shot blocks Update, and only AnimationEnd or HitStop sets Wait again.
	/// </summary>
	[SerializeField] State	m_State;
	#endregion

	#region 外部データから設定する予定の情報
	/// <summary>
	/// Height added to this unit's position to get the bullet's spawn point.
	/// </summary>
	[SerializeField][HeaderAttribute("外部データから設定する予定の情報")]
	private float	m_OffsetY			= 0.5f;
	/// <summary>
	/// Passed to Move_Old unchanged; unlike the cooldown, it is not scaled by the player's rate.
	/// </summary>
	[SerializeField]
	private float	m_ShotMoveTime		= 36.0f;		// おそらく敵によって違うのでデータにしない
	[SerializeField]
	private float	m_IntervalTime		= 2.0f;		//!< 攻撃を行う間隔

	[SerializeField] EnemyAction	m_ActionManager;			//!< 行動管理
	private Enemy_AnimationEvent	m_Event;
	private Animator				m_Animator;
	/// <summary>
	/// Its UnitStatus is handed to CreateBullet.
	/// </summary>
	[SerializeField] GameObject		m_TargetObject;				//!< 発射する弾の対象オブジェクト
	[SerializeField] float			m_IntervalTimeNow;			//!< 現在のカウント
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
		m_ActionManager     = actionManager;
		m_TargetObject		= target;
		// アニメーションイベントのハンドラ追加
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		// Init must run before Update, since ChangeState uses the m_Animator set below.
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
			// The countdown set when the last shot started runs only after the animation has
			// returned to Wait. With the default 2.0 s and rate 1, that is 2 s after the animation
			// ends.
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}
		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		m_IntervalTimeNow = m_IntervalTime * rate;

		ChangeState( State.Shot );
	}

	// 弾を生成
	private void Shot() {
		// The spawn point is this unit's position raised by m_OffsetY, e.g. y 1.0 becomes 1.5.
		Vector3 pos = this.transform.position;
		pos.y += m_OffsetY;
		GameObject obj = BulletManager.GetInstance().CreateBullet( 1, pos, m_TargetObject.GetComponent<UnitStatus>() );
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		// 目標地点
		Vector3 fromPos = new Vector3( 0, 0, 0 );
		// The target point is the fixed vector (-60, 0, 0), built without reference to the
		// shooter's position.
		fromPos.x -= 60;
		float move_time = m_ShotMoveTime;
		obj.GetComponent<Bullet>().Move_Old( fromPos, move_time );
		// The tag is set after the bullet has been created and started moving.
		obj.tag = "EnemyBullet";
	}

	private void AnimationEnd() {
		ChangeState( State.Wait );
	}
	#endregion
}

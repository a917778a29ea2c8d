// ジャンプ
using UnityEngine;

/// <summary>
/// Makes the unit jump repeatedly. While grounded, Update counts down and then applies m_Force
/// once. LandCheck's landing callback keeps the Jump animator flag in step with being airborne.
/// RequireComponent ensures a Rigidbody exists.
/// </summary>
[RequireComponent( typeof( Rigidbody ) )]
public class EnemyAction_Jump : MonoBehaviour, IEnemyAction {

	#region 変数
	[SerializeField] EnemyAction	m_ActionManager;			//!< 行動管理
	[SerializeField] Rigidbody		m_Body;						//!< 移動に使用するrigidbody
	[SerializeField] Animator		m_Animator;					//!< アニメーター
	[SerializeField] LandCheck		m_LandCheck;				//!< 着地判定
	[SerializeField] float			m_IntervalTimeNow;			//!< 現在の行動管理のカウント
	#endregion

	#region 外部データから設定する予定の情報
	[SerializeField][HeaderAttribute("外部データから設定する予定の情報")]
	private Vector3	m_Force	=new Vector3( 0, 800, 0 );		// ジャンプ力
	[SerializeField]
	private float	m_IntervalTime		= 0.5f;		//!< 行動のクールタイム
	#endregion

	#region system
	public void HitStop() {
		// このアクションのスタンはないので何もしない
	}

	public void Destroy() {
	}

	/// <summary>
	/// Registered with LandCheck in Init. It sets Jump to true while airborne and to false once
	/// landed.
	/// </summary>
	public void LandingCallback( LandCheck landCheck ) {
		m_Animator.SetBool( "Jump", !landCheck.LandingFlag );
	}

	//初期化
	public void Init( EnemyAction actionManager ) {
		m_ActionManager = actionManager;
		m_LandCheck = GetComponentInChildren<LandCheck>();
		m_Body     = GetComponent<Rigidbody>();
		m_Animator = GetComponentInChildren<Animator>();

		// 着地関数を登録
		if( m_LandCheck != null ) {
			m_LandCheck.AddLandingCallback( LandingCallback );
		} else {
			Debug.LogError( "LancCheck コンポーネントを子のオブジェクトとして生成してください" );
		}
	}

	//初期化
	public void SetJumpForce( Vector3 force ) {
		m_Force = force;
	}

	//初期化
	public void SetIntervalTime( float time ) {
		// Sets both the base interval and the current countdown, so the next jump waits one full
		// unscaled interval.
		m_IntervalTime = time;
		m_IntervalTimeNow = time;
	}

	// Update is called once per frame
	void Update() {
		if( Time.timeScale == 0 ) {
			// ポーズ中なら何もしない
			return;
		}
		if( m_LandCheck == null ) {
			// まだ生成される前に更新してきてるケースがあるのでチェック
			return;
		}
		// 着地判定
		if( !m_LandCheck.LandingFlag ) {
			// The countdown runs only while grounded. Unlike some other actions, it is not
			// refilled in the air, so time already counted is kept.
			return;
		}

		// 発動間隔処理
		if( 0 < m_IntervalTimeNow ) {
			// Only the current countdown is checked here. When it is 0, this frame jumps.
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}
		// ジャンプ処理
		m_LandCheck.JumpAction();
		// JumpAction is called on LandCheck before the force is added. AddForce uses the default
		// ForceMode.Force.
		m_Body.AddForce( m_Force );

		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		// The cooldown is scaled by the player's rate, e.g. 0.5 s × 1.5 = 0.75 s.
		m_IntervalTimeNow = m_IntervalTime * rate;
	}
	#endregion
}

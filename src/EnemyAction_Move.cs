// 横に移動
using UnityEngine;

/// <summary>
/// Slides the target object along x by m_Distance on a timer using iTween. Both the move time and
/// the next cooldown are scaled by the player's EnemyActionSpeedRate.
/// </summary>
public class EnemyAction_Move : MonoBehaviour, IEnemyAction {

	#region 外部データから設定する予定の情報
	[SerializeField][HeaderAttribute("外部データから設定する予定の情報")]
	private float	m_Distance	=-18;		// 移動距離
	[SerializeField]
	private int		m_MoveFrame	= 2000;		// 移動にかかる時間(フレーム)
	[SerializeField]
	private float	m_IntervalTime		= 0.5f;	//!< 攻撃を行う間隔
	#endregion

	#region 変数
	[SerializeField] EnemyAction	m_ActionManager;			//!< 行動管理
	[SerializeField] GameObject		m_TargetObject;				//!< 移動するオブジェクト
	/// <summary>
	/// Starts at its serialized value, and a value of 0 makes the first Update move at once.
	/// </summary>
	[SerializeField] float			m_IntervalTimeNow;			//!< 現在の行動管理のカウント
	#endregion

	#region system
	public void HitStop() {
		// このアクションのスタンはないので何もしない
	}

	public void Destroy() {
	}

	//初期化
	public void Init( EnemyAction actionManager, GameObject target, int moveFrame, float intervalTime ) {
		m_ActionManager		= actionManager;
		m_TargetObject		= target;
	}

	// Update is called once per frame
	void Update() {
		if( Time.timeScale == 0 ) {
			// ポーズ中なら何もしない
			return;
		}
		// 攻撃間隔処理
		if( 0 < m_IntervalTime && 0 < m_IntervalTimeNow) {
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}

		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;

		// m_MoveFrame is read as frames at 60 fps, so 2000 frames give about 33.3 s before scaling
		// by rate. With easeOutExpo, most of the distance is covered early.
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
		// The cooldown starts as soon as the tween is issued, not when it finishes.
		m_IntervalTimeNow = m_IntervalTime * rate;
	}
	#endregion
}

// 姿を隠す
using UnityEngine;

/// <summary>
/// Toggles the target's visibility on a timer, but only while the enemy is in pinball mode. Each
/// trigger fades the target and the enemy's pinball effect to m_NextAlpha, then flips m_NextAlpha
/// between 0 and 1.
/// </summary>
public class EnemyAction_Hide : MonoBehaviour, IEnemyAction {

	#region 外部データから設定する予定の情報
	[HeaderAttribute("外部データから設定する予定の情報")]
	[SerializeField] float	m_Distance	= -18;		// 移動距離
	[SerializeField] int	m_MoveFrame	= 2000;		// 移動にかかる時間(フレーム)
	[SerializeField] float	m_IntervalTime = 1.0f;	// 行動間隔
	#endregion

	#region 変数
	[SerializeField] EnemyAction	m_ActionManager;			//!< 行動管理
	[SerializeField] GameObject		m_TargetObject;				//!< 移動するオブジェクト
	[SerializeField] float			m_IntervalTimeNow;			//!< 現在の行動管理のカウント

	/// <summary>
	/// The alpha to fade to on the next trigger. It starts at 0, so the first trigger hides the
	/// enemy.
	/// </summary>
	float m_NextAlpha;
	Enemy m_Enemy;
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
		if( m_TargetObject != null ) {
			m_Enemy = m_TargetObject.GetComponentInChildren<Enemy>();
		}
	}

	void Update() {
		if( Time.timeScale == 0 ) {
			// ポーズ中なら何もしない
			return;
		}
		// Outside pinball mode the countdown is frozen, so the remaining time is kept until the
		// mode returns.
		if( m_Enemy != null && !m_Enemy.IsPinballMode ) {
			return;
		}

		// 発動間隔処理
		if( 0 < m_IntervalTime && 0 < m_IntervalTimeNow ) {
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0 ) {
				m_IntervalTimeNow = 0;
			}
			return;
		}

		// 攻撃間隔に影響する個別の効果
		float rate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;

		float time = m_MoveFrame / 60.0f;
		// Hiding takes 0.2 s and is followed by the full interval. Showing takes 0.3 s and is
		// followed by half the interval. With interval 1.0 and rate 1, the enemy stays hidden
		// about 1 s and visible about 0.5 s.
		if( m_NextAlpha == 0 ) {
			float duration = 0.2f;
			iTween.FadeTo( m_TargetObject.gameObject, iTween.Hash( "alpha", m_NextAlpha, "time", duration ) );
			m_Enemy.SetPinBallEffectFade( m_NextAlpha, duration );
			m_NextAlpha = 1;
			m_IntervalTimeNow = m_IntervalTime * rate;
		} else {
			float duration = 0.3f;
			iTween.FadeTo( m_TargetObject.gameObject, iTween.Hash( "alpha", m_NextAlpha, "time", duration ) );
			m_Enemy.SetPinBallEffectFade( m_NextAlpha, duration );
			m_NextAlpha = 0;
			m_IntervalTimeNow = m_IntervalTime * rate / 2;
		}
	}
	#endregion
}

/*
 * Runs a two-state summon cycle for an enemy. While waiting, Update counts down an interval, then
 * enters the summon state: it sets the Attack animator flag and plays a magic-circle effect and a
 * sound at the summon point. The animation's Attack event calls Summon, which spawns a random
 * linked enemy at that same point and starts its action. The End event then puts the enemy back
 * into the wait state. Update and ChangeState rely on the components Init caches, and Destroy
 * removes the two callbacks Init registered.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敵の召喚処理
/// </summary>
public class EnemyAction_Summon : MonoBehaviour, IEnemyAction
{
	/// <summary>
	/// 召喚ポイントオブジェクト名
	/// </summary>
	private const string SummonPosName = "SummonPos";

	/// <summary>
	/// 攻撃アニメキー
	/// </summary>
	private const string KeyName_Attack = "Attack";

	/// <summary>
	/// 状態
	/// </summary>
	[SerializeField]
	private State m_State = State.Wait;

	/// <summary>
	/// インターバルの時間
	/// </summary>
	[SerializeField]
	private float m_IntervalTime = 1.3f;

	/// <summary>
	/// インターバルの現在時間
	/// </summary>
	[Disable]
	[SerializeField]
	private float m_IntervalTimeNow = 0.0f;

	/// <summary>
	/// アクションマネージャークラス
	/// </summary>
	EnemyAction m_ActionManager = null;

	/// <summary>
	/// アニメーションイベントクラス
	/// </summary>
	private Enemy_AnimationEvent m_Event = null;

	/// <summary>
	/// アニメーションクラス
	/// </summary>
	private Animator m_Animator = null;

	/// <summary>
	/// データベースの敵データ
	/// </summary>
	[SerializeField]
	private EnemyDatabase.Data m_Database = null;

	/// <summary>
	/// 召喚ポイント
	/// </summary>
	[SerializeField]
	private Transform m_SummonPos = null;


	#region Unity System Method
	/// <summary>
	/// ヒットストップ時の処理
	/// </summary>
	public void HitStop()
	{
		// Returning to Wait clears the Attack flag, and Update then resumes the interval countdown
		// from whatever time remains.
		ChangeState(State.Wait);
	}
	#endregion // Unity System Method


	/// <summary>
	/// 破棄
	/// </summary>
	public void Destroy()
	{
		// These are the same method groups that Init passed in, and delegate equality lets
		// List.Remove find them.
		m_Event.RemoveCallback(Enemy_AnimationEvent.EventType.Attack, Summon);
		m_Event.RemoveCallback(Enemy_AnimationEvent.EventType.End, AnimationEnd);
	}


	/// <summary>
	/// 状態の変更
	/// </summary>
	/// <param name="state">状態</param>
	private void ChangeState( State state )
	{
		m_State = state;
		// The Attack animator bool is the only thing that tells the two states apart on the
		// animation side.
		switch( state ) {
		case State.Wait:
			m_Animator.SetBool(KeyName_Attack, false);
			break;
		case State.Summon:
			m_Animator.SetBool(KeyName_Attack, true);
			break;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="actionManager">アクションマネージャークラス</param>
	/// <param name="data">データベースの敵データ</param>
	public void Init(EnemyAction actionManager, EnemyDatabase.Data data)
	{
		m_ActionManager = actionManager;
		m_Database = data;
		m_Event = GetComponentInChildren<Enemy_AnimationEvent>();
		m_Event.AddCallback(Enemy_AnimationEvent.EventType.Attack, Summon);
		m_Event.AddCallback(Enemy_AnimationEvent.EventType.End, AnimationEnd);

		// プレハブのオプションを取得
		EnemyPrefabOptionData prefabOption = GetComponentInChildren<EnemyPrefabOptionData>();
		if( prefabOption != null ) {
			// ポイントリストを取得
			List<Transform> pointList = prefabOption.PointList;
			// Only the first point is used; an empty list leaves the serialized m_SummonPos
			// unchanged.
			if( 0 < pointList.Count ) {
				// ポイントが登録されていたら設定
				m_SummonPos = pointList[0];
			}
		}
		m_Animator = GetComponentInChildren<Animator>();	// Animatorを取得
	}


	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// ポーズ中は停止
		if( Time.timeScale == 0.0f ) {
			return;
		}

		// 待機中でないなら終了
		if( m_State != State.Wait ) {
			return;
		}
		// インターバルがあり、時間が残っているなら
		if( 0.0f < m_IntervalTime
		&& 0.0f < m_IntervalTimeNow ) {
			// The countdown runs only while waiting and is clamped to zero, so the following frame
			// falls through to start a summon. If m_IntervalTime is zero or less, a summon starts
			// as soon as the state returns to Wait.
			m_IntervalTimeNow -= Time.deltaTime;
			if( m_IntervalTimeNow <= 0.0f ) {
				m_IntervalTimeNow = 0.0f;
			}
			return;
		}

		// The next interval is the base time scaled by the player's rate, for example 1.3 × 0.5 =
		// 0.65 seconds. It is set before the summon begins, so the countdown starts only after
		// AnimationEnd restores Wait.
		float EnemyActionSpeedRate = DungeonSceneManger.GetInstance().GetPlayer().GetComponent<Player>().EnemyActionSpeedRate;
		m_IntervalTimeNow = m_IntervalTime * EnemyActionSpeedRate;

		ChangeState( State.Summon );	// 召喚状態に変更

		// 召喚エフェクトの再生
		// ダンジョンを保持しているGameObjectを取得
		MapGenerator mapGenerator = MapGenerator.GetInstance();

		// 召喚ポイントのワールド座標
		Vector3 worldPoint = m_SummonPos.position;
		// The effect is placed at the summon point's world position and then shrunk to half its
		// scale.
		GameObject summonEffect = DungeonEffectManager.GetInstance().PlayGui2DEffect(GameId.EffectId.Dungeon_MagicCircle_01, worldPoint, SSEffect.UpdateMode.Normal);
		summonEffect.transform.localScale /= 2.0f;

		GameObject ObjectEffect_Ball = GameObject.Find("Canvas-ObjectEffect_Ball");
		UITraceObject dropEffect = summonEffect.AddComponent<UITraceObject>();
		dropEffect.Init(DungeonSceneManger.GetInstance().MainCamera, mapGenerator.gameObject, ObjectEffect_Ball.GetComponent<Canvas>().worldCamera);
		// The trace offset is stored relative to the map object's position rather than in world
		// space.
		worldPoint -= mapGenerator.gameObject.GetComponent<Transform>().position;
		dropEffect.SetTraceOffset(worldPoint);

		SSEffect effect = summonEffect.GetComponent<SSEffect>();
		// The effect object removes itself, so this method keeps no reference to it.
		effect.SetAutoDestroyFlag( true );		// 自動削除設定

		Lib.AudioManager.PlaySE( SoundDataName.Dungeon_SE_CueSheetName, SoundDataName.Dungeon_SE_004 );	// 召喚SEの再生
	}


	/// <summary>
	/// 召喚
	/// </summary>
	private void Summon()
	{
		// IDリストが空なら処理を抜ける
		if( m_Database.m_LinkEnemyId.Count <= 0 ) {
			// With no linked IDs nothing spawns, but the End event still returns the state to
			// Wait.
			return ;
		}

		// 召喚する敵のIDを取得
		int id = Random.Range(0, m_Database.m_LinkEnemyId.Count);

		// 敵の生成
		GameObject obj = MapGenerator.GetInstance().EnemyGenerate( m_Database.m_LinkEnemyId[id], m_SummonPos.position );

		// アクション開始
		obj.GetComponent<EnemyAction>().StartAction();
	}


	/// <summary>
	/// アニメーションの終了時処理
	/// </summary>
	private void AnimationEnd()
	{
		// The End animation event triggers this, reopening Update's interval countdown.
		ChangeState(State.Wait);
	}


	#region Private Enum
	/// <summary>
	/// 行動パターン
	/// </summary>
	private enum State
	{
		/// <summary>
		/// 待機
		/// </summary>
		Wait,

		/// <summary>
		/// 召喚
		/// </summary>
		Summon
	}
	#endregion // End Private Enum
}

using UnityEngine;

/// <summary>
/// マップのスクロール管理.
/// The player stays near x = 0 while the map moves to the left, so the distance scrolled is the
/// player's progress through the floor in map cells. MapGenerator places the cells in local space
/// at x = cell index, which lines up with the world once the map root sits at -distance.
/// </summary>
[DisallowMultipleComponent]
public class ScrollMap : MonoBehaviour
{
	/// <summary>基本のスクロール速度(1秒あたりのマス数).</summary>
	[SerializeField]
	private float m_DefaultSpeed = 5.0f;

	/// <summary>
	/// 速度上昇の上限率. SpeedRate reaches 1 when the speed is this much above the default, so 1 means
	/// at double speed.
	/// </summary>
	[SerializeField]
	private float m_MaxSpeedUpRate = 1.0f;

	/// <summary>初期X座標.</summary>
	private float m_BasePosX;

	/// <summary>現在の速度.</summary>
	private float m_Speed;

	/// <summary>スクロールした距離.</summary>
	[SerializeField]
	private float m_MoveDistance = 0.0f;

	/// <summary>スクロール開始フラグ.</summary>
	private bool m_ScrollFlag = false;

	/// <summary>停止フラグ(リザルト・ゲームオーバー中).</summary>
	private bool m_StopFlag = false;

	public float DefaultSpeed { get { return m_DefaultSpeed; } }

	/// <summary>
	/// Setting the distance does not move the map; SetStageTransform places it.
	/// </summary>
	public int MoveDistance
	{
		set { m_MoveDistance = value; }
	}

	void Awake()
	{
		m_Speed = m_DefaultSpeed;
		m_BasePosX = transform.localPosition.x;
	}

	void Update()
	{
		if (!m_ScrollFlag || m_StopFlag)
		{
			return;
		}

		// Scaled time, so a pause (time scale 0) stops the scroll as well.
		m_MoveDistance += m_Speed * Time.deltaTime;

		SetStagePosition(-m_MoveDistance);
	}

	// スクロール開始
	public void StartScroll()
	{
		m_ScrollFlag = true;
	}

	// スクロール停止・再開
	public void SetStopFlag(bool flag)
	{
		m_StopFlag = flag;
	}

	/// <summary>
	/// The speed is the base speed (the default plus the combo bonus) plus a temporary bonus from
	/// skills.
	/// </summary>
	public void SetSpeed(float speed, float addSpeed)
	{
		m_Speed = speed + addSpeed;

		if (m_Speed < 0.0f)
		{
			m_Speed = 0.0f;
		}
	}

	/// <summary>
	/// How far the speed is above the default, from 0 (default or slower) to 1 (m_MaxSpeedUpRate
	/// above it). The speed-up effect and gauge show this.
	/// </summary>
	public float SpeedRate()
	{
		return Mathf.Clamp01((m_Speed - m_DefaultSpeed) / (m_DefaultSpeed * m_MaxSpeedUpRate));
	}

	public float GetMoveDistance()
	{
		return m_MoveDistance;
	}

	/// <summary>
	/// Puts the map at x (a scroll of -x cells), as when a saved game resumes.
	/// </summary>
	public void SetStageTransform(int x)
	{
		SetStagePosition(x);
	}

	private void SetStagePosition(float x)
	{
		Vector3 pos = transform.localPosition;
		pos.x = m_BasePosX + x;
		transform.localPosition = pos;
	}
}

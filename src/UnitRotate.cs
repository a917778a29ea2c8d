using UnityEngine;

public class UnitRotate : MonoBehaviour
{
	///	<summary>
	///	回転方向.
	///	</summary>
	public enum RotateDirection
	{
		Left	= 0,
		Right,
	}

	/// <summary>
	/// Same 60-frames-per-second conversion as UnitMove, but advanced in FixedUpdate by the fixed
	/// time step.
	/// </summary>
	private const float	FPS = 60.0f;				///< FPS.
	private const float	FPSCorrect = 1.0f / FPS;	///< 時間補正用.

	private Transform		m_Transform		= null;		///< Transform.
	private RectTransform	m_RectTransform	= null;		///< RectTransform.

	//	<summary>
	/// <para>開始回転値.</para>
	//	</summary>
	[SerializeField]
	private	Vector3			m_StartRotate;
	//	<summary>
	/// <para>終了回転値.</para>
	//	</summary>
	[SerializeField]
	private	Vector3			m_EndRotate;

	//	<summary>
	/// <para>終了時間.</para>
	//	</summary>
	[SerializeField]
	private	float			m_EndTime;
	//	<summary>
	/// <para>更新時間.</para>
	//	</summary>
	[SerializeField]
	private	float			m_Time;

	//	<summary>
	///	<para>回転方向.</para>
	//	</summary>
	[SerializeField]
	private	RotateDirection	m_RotateDirection;

	//	<summary>
	///	<para>RectTransform使用.</para>
	//	</summary>
	[SerializeField]
	private	bool			m_UseRectTransform;

	//	<summary>
	/// <para>位置更新中か.</para>
	//	</summary>
	private	bool			m_RotateFlag		= false;

	public	bool	UseRectTransform
	{
		get { return m_UseRectTransform; }
	}

	public	void	SetUseRectTransformFlag( bool flag )
	{
		m_UseRectTransform = flag;
	}

	public	bool	IsRotate
	{
		get { return m_RotateFlag; }
	}

	void Awake()
	{
		//	<summary>
		/// <para>transform取得</para>
		//	</summary>
		m_Transform = transform;
		m_RectTransform = GetComponent<RectTransform>();
	}

	void FixedUpdate()
	{
		//	<summary>
		/// <para>回転どかされていないなら終了.</para>
		//	</summary>
		if( !m_RotateFlag )
		{
			return;
		}

		//	<summary>
		/// <para>回転係数.</para>
		//	</summary>
		float	coef = 0.0f;

		//	<summary>
		/// <para>移動時間加算.</para>
		//	</summary>
		m_Time += Time.fixedDeltaTime;

		//	<summary>
		/// <para>時間を超えてる.</para>
		//	</summary>
		if( m_EndTime <= m_Time )
		{
			//	<summary>
			/// <para>時間補正.</para>
			//	</summary>
			m_Time = m_EndTime;
			// The final lerp lands exactly on the target, after which any axis at or above 360 is
			// wrapped back once.
			coef = 1.0f;

			//	<summary>
			/// <para>終了.</para>
			//	</summary>
			m_RotateFlag = false;
		}
		else
		{
			//	<summary>
			///	<para>移動係数算出.</para>
			//	</summary>
			coef = m_Time / m_EndTime;
		}

		//	<summary>
		/// <para>角度更新.</para>
		//	</summary>
		Vector3	rotate;

		//	<summary>
		/// <para>移動.</para>
		//	</summary>
		rotate = Vector3.Lerp( m_StartRotate, m_EndRotate, coef );

		//	<summary>
		/// <para>回転中じゃない.</para>
		//	</summary>
		if( !m_RotateFlag )
		{
			//	<summary>
			/// <para>360度以上は補正.</para>
			//	</summary>
			if( 360.0f <= rotate.x )
			{
				rotate.x -= 360.0f;
			}
			if( 360.0f <= rotate.y )
			{
				rotate.y -= 360.0f;
			}
			if( 360.0f <= rotate.z )
			{
				rotate.z -= 360.0f;
			}
		}

		if( UseRectTransform )
		{
			m_RectTransform.localEulerAngles = rotate;
		}
		else
		{
			//	<summary>
			/// <para>ローカル更新.</para>
			//	</summary>
			m_Transform.localEulerAngles = rotate;
		}
	}

	///	<summary>
	/// <para>回転値Set.</para>
	///	</summary>
	public	void	Set( Vector3 rot, int useFrame, RotateDirection rotDir )
	{
		if( m_RotateFlag )
		{
			Cancel();
		}

		if( 0 == useFrame )
		{
			if( UseRectTransform )
			{
				m_RectTransform.localEulerAngles = rot;
			}
			else
			{
				m_Transform.localEulerAngles = rot;
			}
			return;
		}

		m_RotateFlag = true;
		m_RotateDirection = rotDir;
		m_Time = 0.0f;
		m_EndTime = useFrame * FPSCorrect;

		if( UseRectTransform )
		{
			m_StartRotate = m_RectTransform.localEulerAngles;
		}
		else
		{
			m_StartRotate = m_Transform.localEulerAngles;
		}

		//	<summary>
		/// <para>縦方向.</para>
		//	</summary>
		if( 180.0f < Mathf.Abs( rot.x - m_StartRotate.x ) )
		{
			//	<summary>
			///	<para>回転方向を考慮.</para>
			//	</summary>
			if( rot.x < m_StartRotate.x )
			{
				rot.x += 360.0f;
			}
			else
			{
				rot.x -= 360.0f;
			}
		}
		//	<summary>
		/// <para>横方向.</para>
		//	</summary>
		if( 180.0f < Mathf.Abs( rot.z - m_StartRotate.z ) )
		{
			//	<summary>
			///	<para>回転方向を考慮.</para>
			//	</summary>
			if( rot.z < m_StartRotate.z )
			{
				rot.z += 360.0f;
			}
			else
			{
				rot.z -= 360.0f;
			}
		}

		//	<summary>
		/// <para>方向考慮.</para>
		//	</summary>
		switch( m_RotateDirection )
		{
		//<summary>
		//<para>左</para>
		//</summary>
		case RotateDirection.Left:
		{
			// Left forces y to decrease: the target is lowered by whole turns until it is no more
			// than 1 degree above the start.
			while( m_StartRotate.y < rot.y - 1.0f )
			{
				rot.y -= 360.0f;
			}
		}
		break;

		//	<summary>
		/// <para>右</para>
		//	</summary>
		case RotateDirection.Right:
		{
			// Right forces y to increase; the 1-degree slack keeps a near-equal target from
			// causing an extra full spin.
			while( rot.y < m_StartRotate.y - 1.0f )
			{
				rot.y += 360.0f;
			}
		}
		break;
		}

		m_EndRotate = rot;
	}

	///	<summary>
	/// <para>キャンセル.</para>
	///	</summary>
	public	void	Cancel()
	{
		if( !m_RotateFlag )
		{
			return;
		}

		m_RotateFlag = false;
	}

	public	void	ForceEnd()
	{
		// Setting the time to the end makes the next step apply the final angles and stop at once.
		m_Time = m_EndTime;

		FixedUpdate();
	}

	/// <summary>
	/// Only the three west-facing directions turn left; every other value, including unexpected
	/// ones, turns right.
	/// </summary>
	public	static RotateDirection	Dir8ToRotateDirection( Define.Dir8 dir8 )
	{
		switch( dir8 )
		{
		case Define.Dir8.SW:
		case Define.Dir8.W:
		case Define.Dir8.NW:
			{
				return RotateDirection.Left;
			}
		}

		return RotateDirection.Right;
	}
}

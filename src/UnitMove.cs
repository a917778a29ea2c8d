using UnityEngine;

[System.Serializable]
public class UnitMove : MonoBehaviour
{
	/// <summary>
	/// Durations are given in frames and converted to seconds assuming 60 frames per second, so 30
	/// frames becomes 0.5 seconds whatever the real frame rate.
	/// </summary>
	private const float	FPS = 60.0f;				///< FPS.
	private const float	FPSCorrect = 1.0f / FPS;	///< 時間補正用.

	///	<summary>
	/// <para>タイプ.</para>
	///	</summary>
	public enum MoveType
	{
		Normal	= 0,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	/// <summary>
	/// Holds the turn-to-face-target settings; it is replaced and reset by SetMove, so direction
	/// must be set after starting a move.
	/// </summary>
	[System.Serializable]
	private class Option
	{
		//	<summary>
		/// <para>方向更新.</para>
		//	</summary>
		public bool m_UpdateDirection;

		///	<summary>
		/// <para>回転時間.</para>
		///	</summary>
		public int m_RotateFrame;

		///	<summary>
		/// <para>回転.</para>
		///	</summary>
		public UnitRotate m_Rotate;

		public Option()
		{
		}

		///	<summary>
		/// <para>初期化.</para>
		///	</summary>
		public void	Init()
		{
			m_UpdateDirection = false;
			m_RotateFrame = 0;
			m_Rotate = null;
		}
	}

	private Transform		m_Transform		= null;		///< Transform.
	private RectTransform	m_RectTransform	= null;		///< RectTransform.

	//	<summary>
	///	<para>開始位置.</para>
	//	</summary>
	[SerializeField]
	private Vector3 m_StartPos;

	//	<summary>
	///	<para>終了位置.</para>
	//	</summary>
	[SerializeField]
	private	Vector3 m_EndPos;

	//	<summary>
	///	<para>終了時間.</para>
	//	</summary>
	[SerializeField]
	private	float	m_EndTime;

	//	<summary>
	///	<para>移動時間.</para>
	//	</summary>
	[SerializeField]
	private	float	m_MoveTime;

	//	<summary>
	///	<para>移動タイプ.</para>
	//	</summary>
	[SerializeField]
	private	MoveType	m_MoveType;

	///	<summary>
	/// <para>AnimationCurve</para>
	///	</summary>
	[SerializeField]
	private	UnityEngine.AnimationCurve	m_Curve = UnityEngine.AnimationCurve.Linear( 0, 0, 1, 1 );

	//	<summary>
	//	<para>オプション.</para>
	//	</summary>
	[SerializeField]
	private Option	m_Option;

	///	<summary>
	/// <para>タイムスケール影響を受けるか?.</para>
	///	</summary>
	[SerializeField]
	private	bool	m_AffectedTimescale = true;

	///	<summary>
	/// <para>タイムスケール影響Set.</para>
	///	</summary>
	public	void	SetAffectedTimescale( bool flag )
	{
		m_AffectedTimescale = flag;
	}

	///	<summary>
	/// <para>RectTransformか?.</para>
	///	</summary>
	[SerializeField]
	private	bool	m_UseRectTransform;

	///	<summary>
	/// <para>RectTransformか?.</para>
	///	</summary>
	public bool	UseRectTransform
	{
		get { return m_UseRectTransform; }
	}

	///	<summary>
	/// <para>移動中か.</para>
	///	</summary>
	private	bool	m_MovingFlag;

	///	<summary>
	/// <para>移動中か.</para>
	///	</summary>
	public	bool	IsMoving
	{
		get { return m_MovingFlag; }
	}

	/// <summary>
	/// The Option is recreated here, so any value serialized in the inspector is discarded at
	/// startup.
	/// </summary>
	void Awake()
	{
		//	<summary>
		/// <para>transform取得</para>
		//	</summary>
		m_Transform = transform;
		m_RectTransform = GetComponent<RectTransform>();

		m_Option = new Option();
	}

	// Use this for initialization
	void Start ()
	{	
	}

	// Update is called once per frame
	void Update ()
	{
		//	<summary>
		/// <para>動作していない.</para>
		//	</summary>
		if( !IsMoving )
		{
			return;
		}

		//	<summary>
		/// <para>移動係数.</para>
		//	</summary>
		float	coef = 0.0f;

		// With the flag off, the move keeps its pace while Time.timeScale is zero or slowed, which
		// suits paused menus.
		if(m_AffectedTimescale) {
			//	<summary>
			/// <para>移動時間加算.</para>
			//	</summary>
			m_MoveTime += Time.deltaTime;
		} else {
			//	<summary>
			/// <para>移動時間加算.</para>
			//	</summary>
			m_MoveTime += Time.unscaledDeltaTime;
		}

		//	<summary>
		/// <para>時間ぴったり.</para>
		/// <para>時間を超えてる.</para>
		//	</summary>
		if( m_EndTime <= m_MoveTime )
		{
			//	<summary>
			/// <para>時間と係数補正.</para>
			//	</summary>
			m_MoveTime = m_EndTime;
			// Snapping to exactly 1 guarantees the object lands on the end position instead of a
			// fraction short of it.
			coef = 1.0f;

			//	<summary>
			/// <para>回転終了.</para>
			//	</summary>
			if( m_Option.m_UpdateDirection )
			{
				// Finishing the rotation together with the move keeps the facing from lagging
				// behind the arrival.
				m_Option.m_Rotate.ForceEnd();
			}

			//	<summary>
			/// <para>終了.</para>
			//	</summary>
			m_MovingFlag = false;
		}
		else
		{
			//	<summary>
			///	<para>経過時間が一定未満.</para>
			///	<para>移動係数算出.</para>
			//	</summary>
			coef = m_MoveTime / m_EndTime;
		}

		//	<summary>
		/// <para>移動位置.</para>
		//	</summary>
		Vector3	movePos;

		//	<summary>
		/// <para>移動タイプ.</para>
		//	</summary>
		switch( m_MoveType )
		{
			//	<summary>
			/// <para>タイプ normal.</para>
			//	</summary>
			default:
			// Unknown type values fall back to the curve, which defaults to a linear 0-to-1 ramp.
			case MoveType.Normal:
			{
				//	<summary>
				/// <para>移動.</para>
				//	</summary>
				float	curveView = m_Curve.Evaluate(coef);
				movePos = Vector3.Lerp( m_StartPos, m_EndPos, curveView );
			}
			break;

			//	<summary>
			/// <para>タイプ ease in.</para>
			//	</summary>
			case MoveType.EaseIn:
			{
				//	<summary>
				/// <para>移動.</para>
				//	</summary>
				float	easeInCoef = -1.0f * Mathf.Cos( ( coef * Mathf.PI * 0.5f ) / 1.0f ) + 1.0f;
				movePos = Vector3.Lerp( m_StartPos, m_EndPos, easeInCoef );
			}
			break;

			//	<summary>
			/// <para>タイプ ease out.</para>
			//	</summary>
			case MoveType.EaseOut:
			{
				//	<summary>
				/// <para>移動.</para>
				//	</summary>
				float	easeInCoef = 1.0f * Mathf.Sin( ( coef * Mathf.PI * 0.5f ) / 1.0f );
				movePos = Vector3.Lerp( m_StartPos, m_EndPos, easeInCoef );
			}
			break;

			//	<summary>
			/// <para>タイプ ease in out.</para>
			//	</summary>
			case MoveType.EaseInOut:
			{
				//	<summary>
				/// <para>移動.</para>
				//	</summary>
				float	easeInOut = -0.5f * ( Mathf.Cos( ( coef * Mathf.PI ) / 1.0f ) - 1.0f );
				movePos = Vector3.Lerp( m_StartPos, m_EndPos, easeInOut );
			}
			break;
		}

		if( UseRectTransform )
		{
			m_RectTransform.anchoredPosition = movePos;
		}
		else
		{
			//	<summary>
			/// <para>ローカルポジション更新.</para>
			//	</summary>
			m_Transform.localPosition = movePos;
		}
	}

	///	<summary>
	/// <para>目的位置Set.</para>
	///	</summary>
	public	void	SetMove( Vector3 pos, int moveFrame, MoveType type = MoveType.Normal )
	{
		// Starting a new move drops the old one where it stands; the next start point is the
		// current position.
		if( m_MovingFlag )
		{
			Cancel();
		}

		// A zero-frame move teleports at once and leaves IsMoving false.
		if( 0 == moveFrame )
		{
			if( UseRectTransform )
			{
				m_RectTransform.anchoredPosition = pos;
			}
			else
			{
				transform.localPosition = pos;
			}
			return;
		}

		m_MovingFlag = true;

		m_MoveTime = 0.0f;
		// Example: 120 frames gives an end time of 2 seconds.
		m_EndTime = moveFrame * FPSCorrect;

		if( UseRectTransform )
		{
			m_StartPos = m_RectTransform.anchoredPosition;
		}
		else
		{
			m_StartPos = m_Transform.localPosition;
		}
		m_EndPos = pos;

		m_MoveType = type;

		// Resetting here clears any direction setting from the previous move.
		m_Option.Init();
	}

	///	<summary>
	/// <para>キャンセル.</para>
	///	</summary>
	public	void	Cancel()
	{
		if( !m_MovingFlag )
		{
			return;
		}

		m_MovingFlag = false;
	}

	///	<summary>
	/// <para>終了位置のワールド座標.</para>
	///	</summary>
	private	Vector3	EndWorldPos( Vector3 current )
	{
		Vector3	delta = m_EndPos - current;
		Transform	parent = m_Transform.parent;
		return m_Transform.position + ( parent != null ? parent.TransformVector( delta ) : delta );
	}

	///	<summary>
	/// <para>RectTransformフラグSet.</para>
	///	</summary>
	public	void	SetRectTransformFlag( bool flag )
	{
		// The start point is re-read from the newly chosen transform so an in-progress move does
		// not jump between coordinate spaces.
		m_UseRectTransform = flag;

		//	<summary>
		/// <para>開始座標更新.</para>
		//	</summary>
		if( UseRectTransform )
		{
			m_StartPos = m_RectTransform.anchoredPosition;
		}
		else
		{
			m_StartPos = m_Transform.localPosition;
		}
	}

	///	<summary>
	/// <para>方向更新フラグSet.</para>
	///	</summary>
	public	void	SetUpdateDirectionFlag( bool flag, int useFrame, UnitRotate.RotateDirection rotDir )
	{
		m_Option.m_UpdateDirection = flag;

		if( flag )
		{
			//	<summary>
			/// <para>使用フレーム.</para>
			//	</summary>
			m_Option.m_RotateFrame = useFrame;
			//	<summary>
			///	<para>回転コンポーネント.</para>
			//	</summary>
			m_Option.m_Rotate = GetComponent<UnitRotate>();

			//	<summary>
			/// <para>RectTransform使用.</para>
			//	</summary>
			if( UseRectTransform )
			{
				//	<summary>
				/// <para>向き設定.</para>
				//	</summary>
				if( m_Option.m_UpdateDirection )
				{
					// LookAt is used only to compute the facing angles; the original angles are
					// restored so the turn can be animated by UnitRotate instead.
					Vector3	store = m_RectTransform.localEulerAngles;

					m_RectTransform.LookAt( EndWorldPos( m_RectTransform.anchoredPosition ) );

					Vector3	newDirection = m_RectTransform.localEulerAngles;

					m_RectTransform.localEulerAngles = store;

					//	<summary>
					/// <para>回転セット.</para>
					//	</summary>
					m_Option.m_Rotate.Set( newDirection, m_Option.m_RotateFrame, rotDir );
				}
			}
			else
			{
				//	<summary>
				/// <para>向き設定.</para>
				//	</summary>
				if( m_Option.m_UpdateDirection )
				{
					Vector3	store = m_Transform.localEulerAngles;

					m_Transform.LookAt( EndWorldPos( m_Transform.localPosition ) );

					Vector3	newDirection = m_Transform.localEulerAngles;

					m_Transform.localEulerAngles = store;

					//	<summary>
					/// <para>回転セット.</para>
					//	</summary>
					m_Option.m_Rotate.Set( newDirection, m_Option.m_RotateFrame, rotDir );
				}
			}
		}
	}
}

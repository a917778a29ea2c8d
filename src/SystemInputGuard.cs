using UnityEngine;

/// <summary>
/// 入力ガード
/// A full-screen transparent image that swallows every tap while it is active. Set and Clear are
/// reference counted like LoadWait, so overlapping locks release only on the last Clear. It is
/// created on first use when the scene has none, and then kept across scene loads.
/// </summary>
public class SystemInputGuard : MonoBehaviour
{
	[SerializeField]
	private GameObject		m_GuardObject;		// タップを受け止めるオブジェクト

	[SerializeField]
	[Disable]
	private int				m_GuardCount = 0;	// ガードの参照カウント

	private static SystemInputGuard m_Instance = null;

	void Awake()
	{
		m_GuardObject.SetActive( 0 < m_GuardCount );
	}

	// 入力ガードを有効にする
	public static void SetInputGuard()
	{
		SystemInputGuard instance = GetInstance();
		instance.m_GuardCount++;
		instance.m_GuardObject.SetActive( true );
	}

	// 入力ガードを解除する
	public static void ClearInputGuard()
	{
		SystemInputGuard instance = GetInstance();
		if( 0 < instance.m_GuardCount )
		{
			instance.m_GuardCount--;
		}
		if( instance.m_GuardCount == 0 )
		{
			instance.m_GuardObject.SetActive( false );
		}
	}

	private static SystemInputGuard GetInstance()
	{
		if( m_Instance == null )
		{
			m_Instance = FindObjectOfType<SystemInputGuard>();
			if( m_Instance == null )
			{
				GameObject obj = new GameObject( "SystemInputGuard" );
				m_Instance = obj.AddComponent<SystemInputGuard>();
				DontDestroyOnLoad( obj );
			}
		}
		return m_Instance;
	}
}

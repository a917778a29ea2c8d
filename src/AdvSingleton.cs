/*
 * Each closed type T gets its own static instance through the self-referencing constraint, found
 * lazily by scene search or registered in Awake, with later duplicates destroyed.
 */
using UnityEngine;

public class AdvSingleton<T> : MonoBehaviour where T : AdvSingleton<T>
{
	#region シングルトン化
	protected static T m_Instance;

	public static T GetInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = (T)FindObjectOfType(typeof(T));
			
			if (m_Instance == null)
			{
				Debug.Log(typeof(T) + "存在しない");
				Debug.Break();
			}
		}
		
		return m_Instance;
	}
	
	private bool CheckInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = (T)this;
			return true;
		}
		
		if (m_Instance == this)
		{
			return true;
		}
		
		Destroy (this);
		return false;
	}
	
	void Awake()
	{
		CheckInstance();
	}
	#endregion
}

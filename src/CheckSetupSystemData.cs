/*
 * Polls the sibling SetupSystemData each frame and removes only this checker component once it
 * reports initialization finished.
 */
using UnityEngine;

[RequireComponent(typeof(SetupSystemData))]
public class CheckSetupSystemData : MonoBehaviour
{
	private SetupSystemData m_SystemData;


	void Start()
	{
		m_SystemData = GetComponent<SetupSystemData>();
	}

	void Update()
	{
		if( m_SystemData == null )
		{
			return;
		}
		
		if( m_SystemData.IsInitEnd() )
		{
			Destroy(this);
		}
	}
}

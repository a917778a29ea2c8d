using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SetupAssetData の初期化をまとめる
/// Sits on the root of the SetupAssetData object, before the other components, so that the
/// title's GetComponent("ISetupSystemData") finds it. Init starts every other ISetupSystemData on
/// the object and its children one at a time, in component order, each after the previous one
/// reports IsInitEnd, since later ones load through the earlier ones (FileManager first).
/// </summary>
public class SetupSystemData : MonoBehaviour, ISetupSystemData
{
	private bool m_InitEnd = false;
	private bool m_InitStart = false;

	/// <summary>
	/// The title scene's own object starts itself; one that the title makes is started by its Init first.
	/// </summary>
	void Start()
	{
		Init();
	}

	public void Init()
	{
		if( m_InitStart )
		{
			return;
		}
		m_InitStart = true;
		StartCoroutine( CoInit() );
	}

	public bool IsInitEnd()
	{
		return m_InitEnd;
	}

	private IEnumerator CoInit()
	{
		// A frame first: the object that this one replaces goes at the end of the frame, and the parts find these.
		yield return null;

		List<ISetupSystemData> list = new List<ISetupSystemData>();
		foreach( MonoBehaviour component in GetComponentsInChildren<MonoBehaviour>( true ) )
		{
			ISetupSystemData setup = component as ISetupSystemData;
			if( setup != null && !ReferenceEquals( setup, this ) )
			{
				list.Add( setup );
			}
		}

		foreach( ISetupSystemData setup in list )
		{
			setup.Init();
			while( !setup.IsInitEnd() )
			{
				yield return null;
			}
		}

		m_InitEnd = true;
	}
}

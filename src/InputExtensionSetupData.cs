/*
 * Satisfies ISetupSystemData with no initialization work, reporting setup finished immediately.
 */
using UnityEngine;

//
//	InputExtensionDataセットアップ
//
public class InputExtensionSetupData : InputExtension , ISetupSystemData
{
	public void Init()
	{
	}

	public bool IsInitEnd()
	{
		return true;
	}
}

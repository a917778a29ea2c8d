using UnityEngine;

/// <summary>
/// MonitorSwitch.cs
/// ライブの記録を見るか見ないか
/// </summary>
public class MonitorSwitch : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// The monitor is shown only in live VR mode; otherwise the object turns itself off at
		// start.
		if( DebugManager.GetLiveVRMode() ){
			gameObject.SetActive( true );
		}
		else{
			gameObject.SetActive( false );
		}
	}
}

/*
 * Registers the Android app for push notifications through a Java registrar class and mirrors its
 * receive-enabled flag into PlayerPrefs. CoRegister clears the registrar cache, starts
 * registration in the background, and then polls each frame until OnRegister has stored an id and
 * the saved flag reads 1. Each of the two waits gives up after m_RequestTimeOut seconds.
 * UnRegister turns the flag off on the Java side and saves the value it reads back.
 */
using System.Collections;
using UnityEngine;

public class PushNotificationManager : MonoBehaviour, ISetupSystemData
{
	[SerializeField]
	string m_RegisterId = string.Empty;

	[SerializeField]
	float m_RequestTimeOut = 5.0f;

	static PushNotificationManager m_Instance;

	[SerializeField]
	public static string m_NotificationActivateKeyName = "EnabledNotification";

	public string RegisterId { get{ return m_RegisterId; } }

	public void Init()
	{
	}

	public bool IsInitEnd()
	{
		return true;
	}

	public IEnumerator CoRegister(bool manualActivate = false)
	{
		// Real time is used so the timeout still advances when Time.timeScale is zero.
		float requestTime = Time.realtimeSinceStartup;

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");

		AndroidJavaClass registrar = new AndroidJavaClass("info.snaka.unitygcmplugin.GcmRegistrar");

		registrar.CallStatic("clearCache", appContext);

		registrar.CallStatic("registerInBackground", appContext, manualActivate);

		// OnRegister fills m_RegisterId. An id already set by an earlier call skips this wait at
		// once.
		while( m_RegisterId == string.Empty )
		{
			if ( Time.realtimeSinceStartup - requestTime > m_RequestTimeOut )
			{
				Debug.LogError("Get NotificationID TimeOut...");
				break;
			}

			yield return null;
		}

		// The clock restarts, so the second wait gets its own full timeout.
		requestTime = Time.realtimeSinceStartup;

		// A missing key reads as 0, and a saved 0 also keeps this loop waiting until it times out.
		while ( PlayerPrefs.GetInt( m_NotificationActivateKeyName ) != 1 )
		{
			if ( Time.realtimeSinceStartup - requestTime > m_RequestTimeOut )
			{
				Debug.LogError("Update NotificationState TimeOut...");
				break;
			}

			yield return null;
		}
	}

	public void OnRegister(string registerId)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");

		AndroidJavaClass registrar = new AndroidJavaClass("info.snaka.unitygcmplugin.GcmRegistrar");

		// The Java bool becomes 1 or 0, the value that CoRegister's second loop compares with 1.
		int enableActivate = System.Convert.ToInt32(registrar.CallStatic<bool>("getActivateReceiveFlag", appContext));

		PlayerPrefs.SetInt( m_NotificationActivateKeyName, enableActivate );
		PlayerPrefs.Save();

		Debug.Log( "enableActivate:" + enableActivate );
		// The id is set after the flag is saved, so by the time CoRegister's first loop ends the
		// flag is already in PlayerPrefs.
		m_RegisterId = registerId;
	}

	public void UnRegister()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");
		
		AndroidJavaClass registrar = new AndroidJavaClass("info.snaka.unitygcmplugin.GcmRegistrar");

		registrar.CallStatic("setActivateReceiveFlag", appContext, false);

		// The flag is read back rather than 0 being written directly, so PlayerPrefs holds
		// whatever the Java side reports.
		int enableActivate = System.Convert.ToInt32( registrar.CallStatic<bool>("getActivateReceiveFlag", appContext) );

		PlayerPrefs.SetInt( m_NotificationActivateKeyName, enableActivate );
		PlayerPrefs.Save();

		Debug.Log( "disableActivate:" + enableActivate );
		Debug.Log("DeActivate");
	}

	/// <summary>
	/// The scene object is found once and cached. If none exists, this returns null.
	/// </summary>
	public static PushNotificationManager GetInstance()
	{
		if(null == m_Instance)
		{
			m_Instance = (PushNotificationManager)FindObjectOfType(typeof(PushNotificationManager));
		}
		return m_Instance;
	}
}

/*
 * Shakes the object it is attached to around the position captured when the shake starts, with an
 * amplitude that decays toward zero. Init stores the data and end callback, Shake reads amplitude
 * and duration and starts the interpolation, and Update moves the object each frame until the
 * interpolation ends or a forced stop is requested. On finishing it restores the position, runs
 * the end callback and the synced cameras' callbacks, and destroys itself; OnDestroy runs any
 * callbacks left if the component goes away earlier.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// カメラ揺らしの制御
/// </summary>
public class AdvShakeController : MonoBehaviour {
	/// <summary>
	/// 強制終了するかどうか
	/// </summary>
	public bool IsForcedTermination {
		set {
			m_IsForcedTermination = value;
		}
	}

	/// <summary>
	/// シェイク中フラグ
	/// </summary>
	private bool m_IsShaking = false;

	/// <summary>
	/// シェイク中フラグ
	/// </summary>
	public bool IsShaking {
		get {
			return m_IsShaking;
		}
	}

	/// <summary>
	/// シェイク終了デリゲート　⇒演出専用の終了ではなく汎用シェイクの終了
	/// </summary>
	private Action m_OnShakeEndDelegate = null;

	/// <summary>
	/// カメラ揺らしのデータ
	/// </summary>
	private AdvShakeData m_Data = null;

	/// <summary>
	/// 強制終了処理
	/// </summary>
	private bool m_IsForcedTermination = false;

	/// <summary>
	/// シェイクの補間処理
	/// </summary>
	private AdvUtility.Lerp	m_Lerp = new AdvUtility.Lerp();

	/// <summary>
	/// シェイクに使う係数
	/// </summary>
	private float m_Coefficient = 0f;

	/// <summary>
	/// シェイクに使う時間
	/// </summary>
	private float	m_ShakeTime = 0f;
	
	/// <summary>
	/// 元いた座標
	/// </summary>
	private Vector3 m_OriginalPos = Vector3.zero;
	/// <summary>
	/// シェイク終了時に呼ぶ関数達
	/// </summary>
	private List<Action> m_OnSyncEndCameraDelegateList = new List<Action>();
	/// <summary>
	/// カメラを追加する
	/// </summary>
	public void SetSyncEndCamera( Action cameraDelegate ) {
		m_OnSyncEndCameraDelegateList.Add( cameraDelegate );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( AdvShakeData data, Action onShakeEndDelegate ) {

		m_Data = data;
		m_OnShakeEndDelegate = onShakeEndDelegate;

		m_Lerp.Clear();
		m_Coefficient = 0f;
		m_ShakeTime = 0f;

		m_IsForcedTermination = false;
	}

	/// <summary>
	/// カメラを揺らす
	/// </summary>
	public void Shake() {
		m_IsShaking = true;
		if( m_Data.ShakingDataList.ContainsKey( "x" ) ) {
			// x is the starting amplitude and y the duration; a missing key leaves the 0 set by
			// Init.
			m_Coefficient = (float)m_Data.ShakingDataList[ "x" ];
		}
		if( m_Data.ShakingDataList.ContainsKey( "y" ) ) {
			m_ShakeTime = (float)m_Data.ShakingDataList[ "y" ];
		}
		// Interpolates the amplitude from m_Coefficient down to 0 over m_ShakeTime.
		m_Lerp.Init( m_ShakeTime, m_Coefficient, 0f );
		m_OriginalPos = gameObject.transform.position;
	}

	/// <summary>
	/// シェイクが終了した
	/// </summary>
	private void OnShakeEnd() {
		gameObject.transform.position = m_OriginalPos;
		if( m_OnShakeEndDelegate != null ) {
			Action onEnd = m_OnShakeEndDelegate;
			m_OnShakeEndDelegate = null;
			onEnd();
		}
		if (m_OnSyncEndCameraDelegateList.Count > 0) {
			foreach (var endCamera in m_OnSyncEndCameraDelegateList) {
				// Each synced camera's callback puts that camera back at its own saved position
				// and removes its sync component.
				endCamera.Invoke();
			}
		}
		m_OnSyncEndCameraDelegateList.Clear();
		// OnDestroy finds both callbacks already cleared, so neither runs a second time.
		Destroy(this);
	}

	/// <summary>
	/// 毎フレーム呼ばれる関数
	/// </summary>
	void Update() {
		if( ! m_IsShaking ) return;

		//揺れ幅を徐々に減衰させる
		m_Lerp.Update();
		m_Coefficient = m_Lerp.CurrentValue;

		float randX = m_OriginalPos.x;
		float randY = m_OriginalPos.y;
		float randZ = m_OriginalPos.z;
		switch( m_Data.ShakeAxis )
		{
		case AdvShakeData.ShakeAxisType.X:
			// insideUnitSphere components lie in -1..1, so with amplitude 0.3 the x position stays
			// within 0.3 of the original; the other axes keep their original values.
			randX = m_OriginalPos.x + UnityEngine.Random.insideUnitSphere.x * m_Coefficient;
			break;
		case AdvShakeData.ShakeAxisType.Y:
			randY = m_OriginalPos.y + UnityEngine.Random.insideUnitSphere.y * m_Coefficient;
			break;
		case AdvShakeData.ShakeAxisType.Z:
			randZ = m_OriginalPos.z + UnityEngine.Random.insideUnitSphere.z * m_Coefficient;
			break;
		case AdvShakeData.ShakeAxisType.All:
			// Each axis takes its own insideUnitSphere sample.
			randX = m_OriginalPos.x + UnityEngine.Random.insideUnitSphere.x * m_Coefficient;
			randY = m_OriginalPos.y + UnityEngine.Random.insideUnitSphere.y * m_Coefficient;
			randZ = m_OriginalPos.z + UnityEngine.Random.insideUnitSphere.z * m_Coefficient;
			break;
		default:
			m_IsShaking = false;
            OnShakeEnd();
			break;
		}
		gameObject.transform.position = new Vector3( randX, randY, randZ );

		// A forced stop, set through IsForcedTermination, takes effect after this frame's move,
		// and OnShakeEnd then puts the object back.
		if( m_Lerp.IsEnd() || m_IsForcedTermination ) {
			m_IsShaking = false;
            OnShakeEnd();
		}
	}

	private void OnDestroy() {
		// Reached when the component is destroyed before OnShakeEnd ran, so the data and synced
		// cameras still learn the shake is over.
		if( m_OnShakeEndDelegate != null ) {
			m_OnShakeEndDelegate();
		}

		if (m_OnSyncEndCameraDelegateList.Count > 0) {
			foreach (var endCamera in m_OnSyncEndCameraDelegateList) {
				endCamera.Invoke();
			}
		}
		m_OnSyncEndCameraDelegateList.Clear();
	}
}
